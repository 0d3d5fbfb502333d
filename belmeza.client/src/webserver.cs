using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace belmeza.client
{
    /// <summary>
    /// The local web server the tabs load their pages from, answering one request at a time.
    /// </summary>
    public class webserver
    {
        public static string address = "http://127.0.0.1:" + ConfigurationManager.AppSettings["webPort"] + "/";
        private static HttpListenerRequest request;

        public static void start()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(address);
            listener.Start();
            new Thread(() =>
            {
                while (true) answer(listener.GetContext());
            }) { IsBackground = true }.Start();
        }

        public static string searchName(string k)
        {
            // Gives "" before any request arrives, or when the key is absent.
            return request == null ? "" : request.QueryString[k] ?? "";
        }

        private static void answer(HttpListenerContext c)
        {
            request = c.Request;
            byte[] b = null;
            // The leading slash is dropped, so "/5/main.js" maps to AppState.path + "5/main.js".
            string ph = RecordFields.filepath(System.Uri.UnescapeDataString(c.Request.Url.AbsolutePath).Substring(1));
            if (c.Request.Url.AbsolutePath == "/")
            {
                c.Response.ContentType = "text/html; charset=utf-8";
                b = Encoding.UTF8.GetBytes(HtmlPageBuilder.BuildHtmlPage(c.Request.UserAgent ?? ""));
            }
            else if (File.Exists(ph)) b = File.ReadAllBytes(ph);
            else c.Response.StatusCode = 404;
            if (b != null) c.Response.OutputStream.Write(b, 0, b.Length);
            // Closing sends the response, including a 404 with no body.
            c.Response.Close();
        }
    }
}
