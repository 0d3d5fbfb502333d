using System.Windows.Forms;

namespace belmeza.client
{
    /// <summary>
    /// The text box a page lays over its tab.
    /// </summary>
    public class textarea : TextBox
    {
        public textarea()
        {
            Multiline = true;
        }
    }
}
