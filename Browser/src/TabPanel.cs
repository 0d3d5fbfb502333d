/*
 * Manages a set of tab windows, web tabs and editor tabs, inside one panel, driven by
 * backtick-tagged command strings. HandleCommand parses a command and sends it to tabNew, tabWork,
 * tabClose, tabFront or restoreTab. These methods keep three pieces of state in step: the static
 * record string tabs3, the static TabWindows table of live controls keyed by tab id, and the
 * instance fields tabId and taborder. Restored tabs exist only as records until tabFront creates
 * their controls. Text areas attached to tabs write their text back to their file when the tab
 * closes or when closing runs.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;

namespace Browser
{
    public class TabPanel : Panel
    {
        /// <summary>
        /// Id of the visible tab, or "" when none is current; tabFront and tabClose are the only
        /// methods that change it.
        /// </summary>
        public object tabId;
        /// <summary>
        /// Registry of every tab as '^'-separated records that DataHelper.m looks up and edits; it
        /// is static, so all panels share it.
        /// </summary>
        public static string tabs3 = "";
        /// <summary>
        /// Change counter that tabFront and tabChc increment so other code can tell the tab set or
        /// focus changed.
        /// </summary>
        public object tabCh;
        /// <summary>
        /// Live tab controls keyed by tab id. Static like tabs3, and entries are added in tabNew
        /// and newWeb and removed in tabClose.
        /// </summary>
        public static Hashtable TabWindows = new Hashtable();
        /// <summary>
        /// Sequence for generated "pP_" ids. It starts at 1 and is incremented before use, so the
        /// first generated id is pP_2.
        /// </summary>
        public object PendingCounter;
        /// <summary>
        /// Most-recent-first list of ids in the form "^A^B^"; tabClose uses it to pick the next tab
        /// to show.
        /// </summary>
        public object taborder;
        /// <summary>
        /// Snapshot of tabs3 taken at the last tabChc bump, used to skip the bump when nothing
        /// changed.
        /// </summary>
        public object oldtabs;

        /// <summary>
        /// JScript engine for the "eval" command, created on first use and reused afterwards.
        /// </summary>
        private Microsoft.JScript.Vsa.VsaEngine scriptEngine;

        public TabPanel()
        {
            Init();
        }

        /// <summary>
        /// Walks every registered tab, saves each live text area's text to its txph file, then
        /// disposes the text area and the tab. It stops at the first entry whose value is not a
        /// Control, and entries stay in TabWindows.
        /// </summary>
        public static void closing()
        {
            foreach (DictionaryEntry entry in TabWindows)
            {
                var tv = entry.Value as Control;
                if (tv == null) break;
                if (!tv.IsDisposed)
                {
                    var tx4 = MemberValue(tv, "tx4") as Control;
                    if (tx4 != null && !tx4.IsDisposed)
                    {
                        var txph = System.Convert.ToString(MemberValue(tv, "txph"));
                        if (!string.IsNullOrEmpty(txph))
                        {
                            belmeza.client.TextFileStore.WriteText(tx4.Text, txph);
                        }
                        tx4.Dispose();
                    }
                    tv.Dispose();
                }
            }
        }

        private void Init()
        {
            tabId = "";
            tabCh = 1;
            PendingCounter = 1;
            taborder = "^";
        }

        /// <summary>
        /// A command without a leading backtick is taken as a bare verb and gets the "22" key
        /// prefixed. Anything from the first '^' onward goes into tx with the '^' kept, e.g.
        /// "work`idA^x" gives g "`22work`idA" and tx "^x". An empty string throws
        /// IndexOutOfRangeException at g[0]. The return value is a record string, a tab control,
        /// DBNull.Value when no tab is found, or "" by default.
        /// </summary>
        public virtual object HandleCommand(string g)
        {
            string tx;
            int c;
            string ty;
            object t;
            if (g[0] != '`') g = "`22" + g;
            tx = "";
            c = g.IndexOf('^');
            if (c != -1)
            {
                tx = g.Substring(c);
                g = g.Substring(0, c);
            }
            ty = belmeza.client.DataHelper.Gt3(g, "22");
            t = "";
            switch (ty)
            {
                // Returns the registry record of the given id, or of the current tab when no id is
                // passed.
                case "getg":
                    t = belmeza.client.DataHelper.Gt3(g, "id");
                    if (Equals(t, "")) t = tabId;
                    return belmeza.client.DataHelper.m("`ssid" + t, tabs3);
                // The number passed to tabWork selects its behaviour: 2 only brings the tab to the
                // front, 1 may open a new tab, and 4 also navigates.
                case "work":
                    tabWork(g, 2, tx);
                    break;
                case "ur":
                    tabWork(g, 1, tx);
                    break;
                case "go":
                    tabWork(g, 4, tx);
                    break;
                case "new":
                    tabNew(g, tx);
                    break;
                case "id":
                    return tabId;
                case "this":
                    if (Equals(tabId, "")) return DBNull.Value;
                    if (IsNothing(TabWindows[tabId])) return DBNull.Value;
                    return TabWindows[tabId];
                case "eval":
                    // Script errors are returned as the exception message instead of being thrown
                    // to the caller.
                    try
                    {
                        if (scriptEngine == null) scriptEngine = Microsoft.JScript.Vsa.VsaEngine.CreateEngineWithType(typeof(TabPanel).TypeHandle);
                        // TrimStart drops the '^' separator so only the script text is evaluated.
                        return Microsoft.JScript.Eval.JScriptEvaluate(tx.TrimStart('^'), scriptEngine);
                    }
                    catch (Exception e)
                    {
                        return e.Message;
                    }
                // Only tabs whose record has no "ty" value, which are web tabs, and that already
                // have a live control get refreshed.
                case "refresh":
                    t = belmeza.client.DataHelper.Gt3(g, "id");
                    if (Equals(t, "")) t = tabId;
                    g = belmeza.client.DataHelper.m("`ssid" + t, tabs3);
                    if (g != "")
                        if (Equals(DataUtil.Gt3(g, "ty"), "") && !IsNothing(TabWindows[t]))
                            ((Control)TabWindows[t]).Refresh();
                    break;
                case "close":
                    tabClose(belmeza.client.DataHelper.Gt3(g, "id"));
                    break;
                case "textarea":
                    t = textareaadd(g);
                    break;
                case "gettextarea":
                    return gettextarea(belmeza.client.DataHelper.Gt3(g, "id"));
                case "getiframe":
                    return getiframe(belmeza.client.DataHelper.Gt3(g, "id"));
                case "item":
                    return getItem(belmeza.client.DataHelper.Gt3(g, "id"));
                case "iframe":
                    t = iframeadd(g);
                    break;
                case "rtab":
                    t = restoreTab(g, tx);
                    break;
            }
            return t;
        }

        /// <summary>
        /// Routes the ur, work and go commands. With an id, an unknown tab is created for modes 1
        /// and 4, and a known tab is brought to the front and, for mode 4, navigated. Without an
        /// id, the current tab is used: nothing happens for an edit tab, a generated "pP_" tab
        /// navigates in place, and otherwise mode 1 opens a new tab.
        /// </summary>
        public virtual void tabWork(string g, object n, object tx)
        {
            string g2;
            string ur;
            string ty;
            g2 = belmeza.client.DataHelper.Gt3(g, "id");
            string tv = "";
            if (g2 != "")
            {
                tv = belmeza.client.DataHelper.m("`ssid" + g2, tabs3);
                if (tv == "")
                {
                    if (Equals(n, 1) || Equals(n, 4))
                    {
                        tabNew(g, "");
                    }
                }
                else
                {
                    tabFront(g2);
                    if (Equals(n, 4))
                    {
                        ur = belmeza.client.WebTab.urlWork(belmeza.client.DataHelper.Gt3(g, "ur"));
                        if (ur != "") ((dynamic)TabWindows[g2]).Navigate(ur);
                    }
                }
            }
            else
            {
                tv = belmeza.client.DataHelper.m("`ssid" + tabId, tabs3);
                ty = belmeza.client.DataHelper.Gt3(tv, "ty");
                if (ty == "edit") return;
                if (System.Convert.ToString(tabId).StartsWith("pP_", StringComparison.Ordinal))
                {
                    ur = belmeza.client.WebTab.urlWork(belmeza.client.DataHelper.Gt3(g, "ur"));
                    if (ur != "") ((dynamic)TabWindows[tabId]).Navigate(ur);
                }
                else if (Equals(n, 1))
                {
                    tabNew(g, "");
                }
            }
        }

        /// <summary>
        /// Creates a tab from a command record and returns "`id" plus its id. A record without an
        /// id gets a fresh "pP_" id prepended. An id that is already registered is only brought to
        /// the front, and null is returned.
        /// </summary>
        public virtual object tabNew(object g, object tx)
        {
            object g2;
            string ph;
            string tm;
            g2 = belmeza.client.DataHelper.Gt3(System.Convert.ToString(g), "id");
            if (Equals(g2, ""))
            {
                PendingCounter = System.Convert.ToDouble(PendingCounter) + 1;
                g2 = "pP_" + PendingCounter;
                g = "`id" + g2 + g;
            }
            else
            {
                var tv = belmeza.client.DataHelper.m("gt`ssid" + g2, tabs3);
                if (tv != "")
                {
                    tabFront(g2);
                    return null;
                }
            }
            var ty = DataUtil.Gt3(g, "ty");
            // For edit tabs, the MD5 of the lower-cased path is stored under "pm". A second
            // request for the same file brings the existing tab to the front instead of opening a
            // duplicate.
            if (Equals(ty, "edit"))
            {
                try
                {
                    ph = belmeza.client.DataHelper.Gt3(System.Convert.ToString(g), "ph");
                    if (ph != "")
                    {
                        tm = belmeza.client.PasswordHasher.GetMD5(ph.ToLower());
                        if (tabs3.IndexOf("`pm" + tm, StringComparison.Ordinal) != -1)
                        {
                            g2 = belmeza.client.DataHelper.m("`zdid`sspm" + tm, tabs3);
                            tabFront(g2);
                            return "`id" + g2;
                        }
                        g = belmeza.client.DataHelper.m("gt`22make^`pm" + tm, System.Convert.ToString(g));
                    }

                    // The editor control is stored before the record is appended, so an exception
                    // from te leaves tabs3 unchanged; the error is shown in a message box.
                    TabWindows[g2] = form3.A.edit3b.te(g);
                    tabs3 += "^" + g;
                    dynamic pp = TabWindows[g2];
                    pp.Dock = DockStyle.Fill;
                    Controls.Add((Control)pp);
                    pp.ShowVRuler = false;
                    var text = System.Convert.ToString(tx);
                    // tx keeps its leading '^' from HandleCommand, so text after that first
                    // character becomes the editor content. Otherwise read3 loads the editor.
                    if (text.Length > 1)
                        pp.Text = text.Substring(1);
                    else
                        form3.A.edit3b.read3(pp);
                }
                catch (Exception e)
                {
                    MessageBox.Show("32433" + e.Message);
                }
            }
            else
            {
                // Web tabs get their record appended first, then newWeb builds the control from
                // the same record.
                tabs3 += "^" + g;
                newWeb(g);
            }
            // A record with "ba" equal to "ck" keeps focus on the current tab, so the new tab
            // opens in the background.
            if (belmeza.client.TextFileStore.Gt3(System.Convert.ToString(g), "ba") == "ck") g2 = tabId;
            tabFront(g2);
            tabChc();
            return "`id" + g2;
        }

        /// <summary>
        /// Closes the given tab, or the current one when i is empty or null, and returns "" in
        /// every case. Attached text areas are saved to their txph file before disposal. The next
        /// tab shown is the first id in taborder that still has a live control; if none has one,
        /// tabId stays "".
        /// </summary>
        public virtual string tabClose(object i)
        {
            object k;
            string[] j;
            if (Equals(i, "") || IsNothing(i)) i = tabId;
            if (Equals(i, "") || IsNothing(i)) return "";
            // The registry is updated through a save command before the control is torn down.
            tabs3 = belmeza.client.DataHelper.m("`22save`ssid" + i + "^", tabs3);
            if (!IsNothing(TabWindows[i]))
            {
                k = TabWindows[i];
                var tx4 = MemberValue(k, "tx4") as Control;
                if (tx4 != null)
                {
                    if (!tx4.IsDisposed)
                    {
                        var txph = System.Convert.ToString(MemberValue(k, "txph"));
                        if (!string.IsNullOrEmpty(txph))
                        {
                            belmeza.client.TextFileStore.WriteText(tx4.Text, txph);
                        }
                        tx4.Dispose();
                    }
                }
                var wb4 = MemberValue(k, "wb4") as Control;
                if (wb4 != null)
                {
                    if (!wb4.IsDisposed)
                    {
                        wb4.Dispose();
                    }
                }
                ((Control)k).Dispose();
                TabWindows.Remove(i);
            }
            taborder = System.Convert.ToString(taborder).Replace("^" + i + "^", "^");
            // taborder starts with '^', so j[0] is always "" and the scan begins at index 1.
            j = System.Convert.ToString(taborder).Split('^');
            tabId = "";
            for (var n = 1; n < j.Length; n++)
            {
                if (!IsNothing(TabWindows[j[n]]))
                {
                    tabId = j[n];
                    ((Control)TabWindows[tabId]).Visible = true;
                    var tv = belmeza.client.DataHelper.m("gt`ssid" + tabId, tabs3);
                    if (Equals(DataUtil.Gt3(tv, "ty"), "edit")) form3.A.edit3b.thisTec = TabWindows[tabId];
                    break;
                }
            }
            tabChc();
            return "";
        }

        /// <summary>
        /// Attaches a text area to an existing tab and returns "`er1" when the id has no live tab,
        /// otherwise "`ok". Position and size come from t3, l3, w3 and h3, and int.Parse throws
        /// FormatException on non-numeric values. A given "ph" path is read into the text area and
        /// stored as txph, which tabClose and closing use to write it back.
        /// </summary>
        public virtual string textareaadd(object g)
        {
            string j;
            string t;
            j = belmeza.client.DataHelper.Gt3(System.Convert.ToString(g), "id");
            dynamic thTabp = TabWindows[j];
            if (IsNothing((object)thTabp)) return "`er1";
            if (IsNothing((object)thTabp.tx4))
                thTabp.tx4 = new belmeza.client.textarea();
            // Runs even when tx4 already existed, so repeated calls re-add the same control and
            // only update its layout and content.
            thTabp.Controls.Add(thTabp.tx4);
            t = belmeza.client.DataHelper.Gt3(System.Convert.ToString(g), "t3");
            if (t != "") thTabp.tx4.Top = int.Parse(t);
            t = belmeza.client.DataHelper.Gt3(System.Convert.ToString(g), "l3");
            if (t != "") thTabp.tx4.Left = int.Parse(t);
            t = belmeza.client.DataHelper.Gt3(System.Convert.ToString(g), "w3");
            if (t != "") thTabp.tx4.Width = int.Parse(t);
            t = belmeza.client.DataHelper.Gt3(System.Convert.ToString(g), "h3");
            if (t != "") thTabp.tx4.Height = int.Parse(t);
            t = belmeza.client.DataHelper.Gt3(System.Convert.ToString(g), "ph");
            if (t != "")
            {
                thTabp.tx4.Text = belmeza.client.TextFileStore.ReadText(t);
                thTabp.txph = t;
            }
            return "`ok";
        }

        /// <summary>
        /// Returns DBNull.Value for an unknown id and null when the tab has no tx4 member.
        /// </summary>
        public virtual object gettextarea(object i)
        {
            object thTabp;
            thTabp = TabWindows[i];
            if (IsNothing(thTabp)) return DBNull.Value;
            return MemberValue(thTabp, "tx4");
        }

        public virtual object getiframe(object i)
        {
            object thTabp;
            thTabp = TabWindows[i];
            if (IsNothing(thTabp)) return DBNull.Value;
            return MemberValue(thTabp, "wb4");
        }

        /// <summary>
        /// An empty or null id falls back to the current tab.
        /// </summary>
        public virtual object getItem(object i)
        {
            object thTabp;
            if (IsNothing(i) || Equals(i, "")) i = tabId;
            thTabp = TabWindows[i];
            if (IsNothing(thTabp)) return DBNull.Value;
            return thTabp;
        }

        /// <summary>
        /// Same flow as textareaadd for an iframe control, except that a "ur" value is navigated as
        /// given, without urlWork.
        /// </summary>
        public virtual string iframeadd(object g)
        {
            string j;
            string t;
            j = belmeza.client.DataHelper.Gt3(System.Convert.ToString(g), "id");
            dynamic thTabp = TabWindows[j];
            if (IsNothing((object)thTabp)) return "`er1";
            if (IsNothing((object)thTabp.wb4)) thTabp.wb4 = new belmeza.client.iframe();
            thTabp.Controls.Add(thTabp.wb4);
            t = belmeza.client.DataHelper.Gt3(System.Convert.ToString(g), "t3");
            if (t != "") thTabp.wb4.Top = int.Parse(t);
            t = belmeza.client.DataHelper.Gt3(System.Convert.ToString(g), "l3");
            if (t != "") thTabp.wb4.Left = int.Parse(t);
            t = belmeza.client.DataHelper.Gt3(System.Convert.ToString(g), "w3");
            if (t != "") thTabp.wb4.Width = int.Parse(t);
            t = belmeza.client.DataHelper.Gt3(System.Convert.ToString(g), "h3");
            if (t != "") thTabp.wb4.Height = int.Parse(t);
            t = belmeza.client.DataHelper.Gt3(System.Convert.ToString(g), "ur");
            if (t != "") thTabp.wb4.Navigate(t);
            return "`ok";
        }

        /// <summary>
        /// Adds saved tabs back to the registry without creating controls, and returns how many
        /// were added. tx has the form "^cur^rec1^rec2", where the first part is the id to bring
        /// forward. Edit records, records without a URL and non-generated ids already registered
        /// are skipped. Each "pP_" record takes a fresh id, and if it matches the saved current id,
        /// tv follows the new id. k[0] is then cleared so a later record cannot match again.
        /// </summary>
        public virtual double restoreTab(object g2, object tx)
        {
            object j;
            string g;
            string[] k;
            double i;
            object ty;
            var s = System.Convert.ToString(tx);
            if (s.Length > 0 && s[0] == '^') s = s.Substring(1);
            k = s.Split('^');
            string tv = k[0];
            i = 0;
            if (tv == "") return 0;
            for (var n = 1; n < k.Length; n++)
            {
                j = DataUtil.Gt3(k[n], "id");
                if (Equals(j, "")) continue;
                if (System.Convert.ToString(j).StartsWith("pP_", StringComparison.Ordinal))
                {
                    PendingCounter = System.Convert.ToDouble(PendingCounter) + 1;
                    if (Equals(j, k[0]))
                    {
                        j = "pP_" + PendingCounter;
                        tv = (string)j;
                        k[0] = "";
                    }
                    else
                        j = "pP_" + PendingCounter;
                }
                else
                {
                    if (belmeza.client.DataHelper.m("gt`ssid" + j, tabs3) != "") continue;
                }
                ty = DataUtil.Gt3(k[n], "ty");
                g = "";
                if (Equals(ty, "edit")) continue;
                g = "`id" + j;
                var n2 = DataUtil.Gt3(k[n], "01");
                if (!Equals(n2, "")) g += "`01" + n2;
                n2 = DataUtil.Gt3(k[n], "02");
                if (!Equals(n2, "")) g += "`02" + n2;
                n2 = DataUtil.Gt3(k[n], "u2");
                // "u2" takes precedence over "ur" as the URL to restore.
                if (Equals(n2, ""))
                {
                    n2 = DataUtil.Gt3(k[n], "ur");
                }
                if (Equals(n2, "")) continue;
                g += "`ur" + n2;
                tabs3 += "^" + g;
                i++;
            }
            // tabFront creates the web control on demand, because the loop above only appended
            // records.
            tabFront(tv);
            tabChc();
            return i;
        }

        /// <summary>
        /// Shows tab i and hides the previous one, returning "" in all cases. It returns early when
        /// i has no record or is already current. Before switching it calls recordHashes for the
        /// outgoing tab. A registered web tab without a control is built here first.
        /// </summary>
        public virtual string tabFront(object i)
        {
            string j;
            object n;
            j = belmeza.client.DataHelper.m("`ssid" + i, tabs3);
            if (j == "") return "";
            if (IsNothing(TabWindows[i]))
            {
                if (Equals(DataUtil.Gt3(j, "ty"), ""))
                {
                    newWeb(j);
                }
            }
            if (Equals(i, tabId)) return "";
            if (!IsNothing(tabId) && !Equals(tabId, ""))
                ((Control)TabWindows[tabId]).Visible = false;
            recordHashes(tabId);
            tabId = i;
            ((Control)TabWindows[i]).Visible = true;
            j = belmeza.client.DataHelper.m("gt`ssid" + i, tabs3);
            n = DataUtil.Gt3(j, "ty");
            if (Equals(n, "edit"))
            {
                form3.A.edit3b.thisTec = TabWindows[i];
            }
            // Moves i to the head of the order list, e.g. "^A^B^" with i = B becomes "^B^A^", and
            // the initial "^" with i = A becomes "^A^".
            taborder = "^" + i + System.Convert.ToString(taborder).Replace("^" + i + "^", "^");
            tabCh = System.Convert.ToDouble(tabCh) + 1;
            return "";
        }

        /// <summary>
        /// oldtabs starts null, so the first call always bumps tabCh.
        /// </summary>
        public virtual void tabChc()
        {
            if (Equals(oldtabs, tabs3)) return;
            tabCh = System.Convert.ToDouble(tabCh) + 1;
            oldtabs = tabs3;
        }

        /// <summary>
        /// Builds a web control for a record whose id has no live control, and does nothing if one
        /// exists.
        /// </summary>
        public virtual void newWeb(object g)
        {
            object j;
            dynamic k;
            j = DataUtil.Gt3(g, "id");
            if (!IsNothing(TabWindows[j])) return;
            TabWindows[j] = new belmeza.client.WebTab();
            k = TabWindows[j];
            k.Dock = DockStyle.Fill;
            if (!IsNothing(belmeza.client.AppSettings.fm1))
                k.ObjectForScripting = belmeza.client.AppSettings.fm1;
            Controls.Add((Control)k);
            k.g = belmeza.client.DataHelper.m("`22make`vvid" + j, System.Convert.ToString((object)k.g));
            // The lambda captures this tab's id, so title changes update the right record even
            // after other tabs are opened.
            k.documentTitle = new Action<string>(ti => web_DocumentTitleChanged(ti, j));
            // Pages asking for a new window are routed to urlNewGo and open as new tabs.
            k.newWindow = new Action<string>(urlNewGo);
            var ur = belmeza.client.WebTab.urlWork(belmeza.client.DataHelper.Gt3(System.Convert.ToString(g), "ur"));
            if (ur != "") k.Navigate(ur);
        }

        /// <summary>
        /// Opens a new tab for the URL; it does not navigate the current tab.
        /// </summary>
        public virtual void Navigate(object ur)
        {
            urlNewGo(System.Convert.ToString(ur));
        }

        /// <summary>
        /// Runs only for edit tabs. It stores a strhash of the editor text under "h2" and the value
        /// from edit3b.hs under "hs" in the tab's record.
        /// </summary>
        public virtual void recordHashes(object i)
        {
            string j;
            string ty;
            j = belmeza.client.DataHelper.m("`ssid" + i, tabs3);
            ty = belmeza.client.DataHelper.Gt3(j, "ty");
            if (ty != "edit") return;
            var gg = ((Control)TabWindows[i]).Text;
            gg = belmeza.client.PasswordHasher.strhash(gg);
            object hs = form3.A.edit3b.hs(TabWindows[i]);
            tabs3 = belmeza.client.DataHelper.m("`22make^`ssid" + i + "`h2" + gg + "`hs" + hs, tabs3);
        }

        public virtual void urlNewGo(string g)
        {
            // A bare URL is wrapped as a "ur" value; an empty string throws
            // IndexOutOfRangeException at g[0].
            if (g[0] != '`') g = "`ur" + g;
            tabNew(g, "");
        }

        public virtual void web_DocumentTitleChanged(string ti, object i)
        {
            // Empty titles are ignored, so a page with no title keeps its last stored one.
            if (ti == "") return;
            tabs3 = belmeza.client.DataHelper.m("`22make`ssid" + i + "`vv02" + ti, tabs3);
            tabChc();
        }

        /// <summary>
        /// Treats DBNull like null, matching the DBNull.Value results returned elsewhere in this
        /// class.
        /// </summary>
        private static bool IsNothing(object value)
        {
            return value == null || value is DBNull;
        }

        /// <summary>
        /// Reads a public instance field first, then a property of that name, and returns null if
        /// neither exists. This lets tx4, txph and wb4 be read from any tab type, and tabs lacking
        /// them yield null.
        /// </summary>
        private static object MemberValue(object target, string name)
        {
            if (IsNothing(target)) return null;
            var field = target.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (field != null) return field.GetValue(target);
            var property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            return property != null ? property.GetValue(target, null) : null;
        }
    }
}
