using System.Windows.Forms;

namespace belmeza.client
{
    /// <summary>
    /// A tab's browser, with the text box and browser a page may lay over it.
    /// </summary>
    public class webb1 : WebBrowser, IFileReceiver
    {
        public textarea tx4;
        public string txph;
        public iframe wb4;
        public string g = "";

        public static string urlWork(string ur)
        {
            if (ur == "" || ur.Contains(":")) return ur;
            return webserver.address + ur.TrimStart('/');
        }

        string IFileReceiver.w(string g)
        {
            if (Document != null) Document.InvokeScript("w", new object[] { g });
            return "";
        }
    }
}
