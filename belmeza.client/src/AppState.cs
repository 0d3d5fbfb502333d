using System;
using System.Configuration;
using System.IO;
using System.Windows.Forms;

namespace belmeza.client
{
    /// <summary>
    /// What the whole program shares: the main window, the data folder and the server's address.
    /// AppSettings is another name of it.
    /// </summary>
    public class AppState
    {
        public static Form fm1;
        public static string path = folder(ConfigurationManager.AppSettings["path"]);
        public static string netAddress = ConfigurationManager.AppSettings["netAddress"] ?? "";

        private static string folder(string p)
        {
            if (string.IsNullOrEmpty(p)) return AppDomain.CurrentDomain.BaseDirectory;
            return p.EndsWith("/") || p.EndsWith("\\") ? p : p + Path.DirectorySeparatorChar;
        }

        public static void erlog(string s)
        {
            Directory.CreateDirectory(path + "5b");
            File.AppendAllText(path + "5b/erlog.txt", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + s + Environment.NewLine);
        }
    }

    public class AppSettings : AppState { }
}
