using System.Windows.Forms;

namespace belmeza.client
{
    /// <summary>
    /// The browser a page lays over its tab.
    /// </summary>
    public class iframe : WebBrowser
    {
    }
}
