/*
 * Field lookups, record selection and a small command interpreter, m, over backtick-and-caret
 * text, plus UTF-8 file helpers that resolve names under AppState.path. Gt3 underlies every
 * lookup, and m builds on isSel to pick records and setField to change them.
 */
using System;
using System.IO;
using System.Text;

namespace belmeza.client
{
    /// <summary>
    /// Records are fields of a backtick, a two-character key and a value; a list is records
    /// joined by "^". DataHelper, TextFileStore and TextStore are other names of it.
    /// </summary>
    public class RecordFields
    {
        public static string Gt3(string g, string k)
        {
            int i = g.IndexOf("`" + k, StringComparison.Ordinal);
            if (i == -1) return "";
            i += k.Length + 1;
            int e = g.IndexOfAny(new[] { '`', '^' }, i);
            return e == -1 ? g.Substring(i) : g.Substring(i, e - i);
        }

        public static string addg(string g, string k)
        {
            return g.IndexOf("`" + k, StringComparison.Ordinal) == -1 ? "" : "`" + k + Gt3(g, k);
        }

        public static string gt3ss(string list, string sel)
        {
            foreach (string r in list.Split('^'))
            {
                if (isSel(r, sel)) return r;
            }
            return "";
        }

        private static bool isSel(string r, string sel)
        {
            // sel is a two-character key followed by the wanted value, e.g. "idpP_7"; a sel
            // shorter than two characters throws.
            string k = sel.Substring(0, 2);
            return r.IndexOf("`" + k, StringComparison.Ordinal) != -1 && Gt3(r, k) == sel.Substring(2);
        }

        public static string Gtt(string s, string tag)
        {
            // Example: "<htm>x</htm>" with tag htm gives "x"; a missing opening or closing tag
            // gives "".
            int i = s.IndexOf("<" + tag + ">", StringComparison.Ordinal);
            if (i == -1) return "";
            i += tag.Length + 2;
            int e = s.IndexOf("</" + tag + ">", i, StringComparison.Ordinal);
            return e == -1 ? "" : s.Substring(i, e - i);
        }

        public static string m(string cmd, string g)
        {
            // The part after the first "^" is the body; the head, cut to start at its first
            // backtick, holds verb 22 and the selector ss. Without ss, g is handled as one record.
            string body = "";
            int c = cmd.IndexOf('^');
            if (c != -1)
            {
                body = cmd.Substring(c + 1);
                cmd = cmd.Substring(0, c);
            }
            c = cmd.IndexOf('`');
            cmd = c == -1 ? "" : cmd.Substring(c);
            string verb = Gt3(cmd, "22");
            string sel = null;
            if (cmd.Contains("`ss")) sel = Gt3(cmd, "ss");
            else if (verb == "make" && body.Contains("`ss")) sel = Gt3(body, "ss");
            string[] rs = sel == null ? new[] { g } : g.Split('^');
            switch (verb)
            {
                case "make":
                    for (int i = 0; i < rs.Length; i++)
                    {
                        if (sel != null && !isSel(rs[i], sel)) continue;
                        if (cmd.Contains("`vv")) rs[i] = setField(rs[i], Gt3(cmd, "vv"));
                        foreach (string f in body.Split('`'))
                        {
                            if (f.Length >= 2 && !f.StartsWith("ss", StringComparison.Ordinal)) rs[i] = setField(rs[i], f);
                        }
                    }
                    return string.Join("^", rs);
                case "save":
                    var sb = new StringBuilder();
                    bool put = false;
                    for (int i = 0; i < rs.Length; i++)
                    {
                        if (sel == null || isSel(rs[i], sel))
                        {
                            // The body replaces only the first match, and later matches are
                            // dropped, so an empty body deletes every match; with no match, a
                            // non-empty body is appended. Example: body "`idb`urnew" for "idb"
                            // turns "`ida^`idb`urold" into "`ida^`idb`urnew".
                            if (!put && body != "") sb.Append(i == 0 ? "" : "^").Append(body);
                            put = true;
                        }
                        else sb.Append(i == 0 ? "" : "^").Append(rs[i]);
                    }
                    if (!put && body != "") sb.Append("^").Append(body);
                    return sb.ToString();
                default:
                    // Any other verb returns the first selected record, or with zd only the field
                    // that zd names.
                    foreach (string r in rs)
                    {
                        if (sel == null || isSel(r, sel))
                            return cmd.Contains("`zd") ? Gt3(r, Gt3(cmd, "zd")) : r;
                    }
                    return "";
            }
        }

        // f is a key and its value together, such as "02Title".
        private static string setField(string r, string f)
        {
            // Example: setField("`02Old`03x", "02New") gives "`02New`03x"; a missing key is
            // appended.
            string k = f.Substring(0, 2);
            int i = r.IndexOf("`" + k, StringComparison.Ordinal);
            if (i == -1) return r + "`" + f;
            int e = r.IndexOfAny(new[] { '`', '^' }, i + 3);
            return r.Substring(0, i) + "`" + f + (e == -1 ? "" : r.Substring(e));
        }

        public static string filepath(string ph)
        {
            // Relative names go under AppState.path, which ends in a separator.
            return Path.IsPathRooted(ph) ? ph : AppState.path + ph;
        }

        public static string ReadText(string ph)
        {
            string f = filepath(ph);
            return File.Exists(f) ? File.ReadAllText(f, Encoding.UTF8) : "";
        }

        public static void WriteText(string text, string ph)
        {
            string f = filepath(ph);
            // Creating the folder first lets names such as "tx/a.txt" land in new subfolders.
            Directory.CreateDirectory(Path.GetDirectoryName(f));
            File.WriteAllText(f, text, Encoding.UTF8);
        }

        public static int IntTime()
        {
            // Whole local minutes since the fixed start; one day adds 1440.
            return (int)(DateTime.Now - new DateTime(2000, 1, 1)).TotalMinutes;
        }
    }

    public class DataHelper : RecordFields { }

    public class TextFileStore : RecordFields { }
}
