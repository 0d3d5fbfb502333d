/*
 * Draws the text items of one print page and reports whether any item lies on a later page. Each
 * record gives a page pg (default 1), a position l3/t3, an optional box w3/h3 and text tx; records
 * typed def are skipped.
 */
using System.Drawing;

namespace belmeza.client
{
    /// <summary>
    /// Draws one page of print23's list of text items.
    /// </summary>
    public class draw23
    {
        public static bool printDraw(ref Graphics gr, string tx, int page)
        {
            bool more = false;
            foreach (string r in tx.Split('^'))
            {
                if (r == "" || RecordFields.Gt3(r, "ty") == "def") continue;
                string v = RecordFields.Gt3(r, "pg");
                int pg = v == "" ? 1 : int.Parse(v);
                // Example: an item on page 2 makes page 1 return true, while page 2 returns false.
                if (pg > page) more = true;
                if (pg != page) continue;
                float l = num(r, "l3"), t = num(r, "t3"), w = num(r, "w3"), h = num(r, "h3");
                string s = RecordFields.Gt3(r, "tx");
                // A positive width and height wrap the text in the box; otherwise it starts at the
                // point.
                if (w > 0 && h > 0) gr.DrawString(s, SystemFonts.DefaultFont, Brushes.Black, new RectangleF(l, t, w, h));
                else gr.DrawString(s, SystemFonts.DefaultFont, Brushes.Black, l, t);
            }
            return more;
        }

        private static float num(string r, string k)
        {
            string v = RecordFields.Gt3(r, k);
            // The invariant culture makes "10.5" parse under any locale; non-numeric text throws.
            return v == "" ? 0 : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
