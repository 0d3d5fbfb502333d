/*
 * Serves db commands, one file per table name, all under one lock: tb and tr return the file,
 * tbsave overwrites it, and tdmake changes one record through m.
 */
using System.IO;

namespace belmeza.client
{
    /// <summary>
    /// Tables of records, one file each under AppState.path + "5b/".
    /// </summary>
    public class TextStore : RecordFields
    {
        private static readonly object lo = new object();

        public static string w(string g)
        {
            string db = Gt3(g, "db");
            // rest starts one character past the db value, e.g. after "`dbusers^" it is what
            // follows the "^".
            int i = g.IndexOf("`db" + db) + db.Length + 3;
            string rest = i < g.Length ? g.Substring(i + 1) : "";
            string ph = AppState.path + "5b/" + db + ".txt";
            lock (lo)
            {
                switch (Gt3(g, "22"))
                {
                    case "tb":
                    case "tr":
                        return ReadText(ph);
                    case "tbsave":
                        WriteText(rest, ph);
                        break;
                    case "tdmake":
                        // rest is a selector and then vv, e.g. "idx`vv02New" sets field 02 of
                        // record idx.
                        int e = rest.IndexOf('`');
                        string sel = e == -1 ? rest : rest.Substring(0, e);
                        WriteText(m("`22make`ss" + sel + "`vv" + Gt3("`" + rest, "vv"), ReadText(ph)), ph);
                        break;
                }
            }
            return "";
        }
    }
}
