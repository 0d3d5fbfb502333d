// Stands in for the server's file module that updown23 talks to, on loopback:
//   FileServer.exe [port, 8090] [folder, ./files]
// `11file`22updown23md5`ph<sp>          answers `hs<md5>`si<size> (404 when there is no such file)
// `11file`22updown23read`ph<sp>`dc<from>`dl<length>   answers those bytes
// `11file`22updown23write`ph<sp>`dc<from>             takes the posted bytes at that offset (0 starts the file anew)
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace FileServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : "8090";
            string root = Path.GetFullPath(args.Length > 1 ? args[1] : "files");
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("FileServer on 127.0.0.1:" + port + " for " + root);
            while (true)
            {
                var c = listener.GetContext();
                try
                {
                    answer(c, root);
                }
                catch (Exception e)
                {
                    c.Response.StatusCode = e is FileNotFoundException || e is DirectoryNotFoundException ? 404 : 500;
                }
                c.Response.Close();
            }
        }

        static string field(string g, string k)
        {
            int i = g.IndexOf("`" + k, StringComparison.Ordinal);
            if (i == -1) return "";
            int e = g.IndexOfAny(new[] { '`', '^' }, i + 3);
            return e == -1 ? g.Substring(i + 3) : g.Substring(i + 3, e - i - 3);
        }

        static void answer(HttpListenerContext c, string root)
        {
            string g = Uri.UnescapeDataString(c.Request.RawUrl);
            string ph = Path.Combine(root, field(g, "ph").TrimStart('/', '\\'));
            byte[] b = new byte[0];
            switch (field(g, "22"))
            {
                case "updown23md5":
                    using (var md5 = MD5.Create())
                    {
                        string hs = BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(ph))).Replace("-", "").ToLowerInvariant();
                        b = Encoding.UTF8.GetBytes("`hs" + hs + "`si" + new FileInfo(ph).Length);
                    }
                    break;
                case "updown23read":
                    using (var s = File.OpenRead(ph))
                    {
                        s.Position = long.Parse(field(g, "dc"));
                        b = new byte[Math.Min(long.Parse(field(g, "dl")), s.Length - s.Position)];
                        s.Read(b, 0, b.Length);
                    }
                    break;
                case "updown23write":
                    long dc = long.Parse(field(g, "dc"));
                    Directory.CreateDirectory(Path.GetDirectoryName(ph));
                    using (var s = new FileStream(ph, dc == 0 ? FileMode.Create : FileMode.OpenOrCreate))
                    {
                        s.Position = dc;
                        c.Request.InputStream.CopyTo(s);
                    }
                    break;
                default:
                    c.Response.StatusCode = 404;
                    break;
            }
            c.Response.OutputStream.Write(b, 0, b.Length);
        }
    }
}
