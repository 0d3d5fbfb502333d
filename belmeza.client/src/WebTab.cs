using System;

namespace belmeza.client
{
    /// <summary>
    /// The Browser program's web tab: hands its title and new windows to the tab panel.
    /// </summary>
    public class WebTab : webb1
    {
        public Action<string> documentTitle, newWindow;

        public WebTab()
        {
            DocumentTitleChanged += (s, e) => documentTitle?.Invoke(DocumentTitle.Trim());
            NewWindow += (s, e) =>
            {
                newWindow?.Invoke(StatusText);
                e.Cancel = true;
            };
        }
    }
}
