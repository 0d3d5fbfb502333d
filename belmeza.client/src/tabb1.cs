/*
 * Hosts a set of browser tabs in one panel: each tab is a webb1 control kept in the static tabw
 * table under an id and docked to fill the panel, with only the front tab visible. Commands arrive
 * as backtick-keyed field strings through w, which opens, closes or refreshes tabs, or attaches a
 * textarea or iframe to a tab. A record for each tab is kept in tabs3, and taborder keeps ids with
 * the newest front tab first, so closing a tab brings back the one shown before it. Any change to
 * tabs3 passed through tabChc bumps tabCh, which callers can poll to notice updates.
 */
using System;
using System.Windows.Forms;
using System.Management;
namespace belmeza.client
{
    public class tabb1:Panel
    {
        /// <summary>
        /// Static, so it is shared by every tabb1 instance; closing works on it without an
        /// instance.
        /// </summary>
        public static System.Collections.Hashtable tabw = new System.Collections.Hashtable();
        /// <summary>
        /// Set by tabNew, tabClose, tabRead and tabFront to the tab they last touched; Navigate
        /// sends its URL here.
        /// </summary>
        public webb1 webb3;
        /// <summary>
        /// Copy of tabs3 taken at the last tabChc, used to tell whether tabs3 has changed since.
        /// </summary>
        private string oldtabs;
        private string tabs3 = "";//0比id，1比，ur，2比，t，3比，ai（建立id和真实id的关系100000）
        public string tabId = "";
        /// <summary>
        /// Incremented before use, so the first generated id is pP_2.
        /// </summary>
        private int idc = 1;
        public int tabCh = 1;
        /// <summary>
        /// Ids are separated by '^', e.g. "^pP_3^pP_2^", so ts[1] after a Split is the front tab.
        /// </summary>
        private string taborder = "^";//第一个是最上面的前端的
        public tabb1()
        {
        }
        #region 系统
        /// <summary>
        /// Takes the command from field 22, or from field 11 when 22 is empty. A string that does
        /// not start with a backtick gets "`22" put in front, so a bare word such as "close"
        /// becomes the command. Unknown commands return "".
        /// </summary>
        public string w(string g)
        {
            if (g[0] != '`') g = "`22" + g;
            string ne = RecordFields.Gt3(g, "22");
            if (ne == "") ne = RecordFields.Gt3(g, "11");
            string s3 = "";
            switch (ne)
            {
                case "ur"://建立一个新的空页面
                    tabNew(g);//建立一个新页面，如果id重复，就同一页面刷新
                    break;
                case "new"://建立一个新的空页面
                    tabNew(g);//建立一个新页面，如果id重复，就同一页面刷新
                    break;
                case "id":
                    s3 = tabId;
                    break;
                case "close":
                    tabClose(RecordFields.Gt3(g, "@i"));
                    break;
                case "reread":
                    tabRead(RecordFields.Gt3(g, "@i"));
                    break;
                case "textarea":
                    s3 = textareaadd(g);
                    break;
                case "iframe":
                   s3= iframeadd(g);
                   break;
            }
            return s3;
        }
        public webb1 web(string i)
        {
            if (tabw[i] == null)
            {
                return null;
            }
            return (webb1)tabw[i];
        }
        private string textareaadd(string g)
        {
            string id = RecordFields.Gt3(g, "@i");
            webb1 w = web(id);
            if (w == null)
            {
                return "`er1";
            }
            if (w.tx4 == null)
            {
                w.tx4 = new textarea();
            }
            w.Controls.Add(w.tx4);
           
            string v1 = RecordFields.Gt3(g, "t3");
            if (v1 != "")
                w.tx4.Top = Int32.Parse(v1);
            v1 = RecordFields.Gt3(g, "l3");
            if (v1 != "")
                w.tx4.Left = Int32.Parse(v1);
            v1 = RecordFields.Gt3(g, "w3");
            if (v1 != "")
                w.tx4.Width = Int32.Parse(v1);
            v1 = RecordFields.Gt3(g, "h3");
            if (v1 != "")
                w.tx4.Height = Int32.Parse(v1);
            // Keeping the path in txph lets tabClose and closing write the edited text back to the
            // same place.
            v1 = RecordFields.Gt3(g, "ph");
            if (v1 != "")
            {
                w.tx4.Text = RecordFields.ReadText(v1);
                w.txph = v1;
            }
            return "`ok";
        }
        /// <summary>
        /// Works like textareaadd, but for the tab's iframe, and navigates it when ur is present.
        /// </summary>
        private string iframeadd(string g)
        {
            string id = RecordFields.Gt3(g, "@i");
            webb1 w = web(id);
            if (w == null)
            {
                return "`er1";
            }
            if (w.wb4 == null)
            {
                w.wb4 =new iframe();
            }
            w.Controls.Add(w.wb4);
            string v1 = RecordFields.Gt3(g, "t3");
            if (v1 != "")
                w.wb4.Top = Int32.Parse(v1);
            v1 = RecordFields.Gt3(g,"l3");
            if (v1 != "")
                w.wb4.Left = Int32.Parse(v1);
            v1 = RecordFields.Gt3(g, "w3");
            if (v1 != "")
                w.wb4.Width = Int32.Parse(v1);
            v1 = RecordFields.Gt3(g, "h3");
            if (v1 != "")
                w.wb4.Height =Int32.Parse( v1);
            v1 = RecordFields.Gt3(g, "ur");
            if (v1 != "")
                w.wb4.Navigate(v1);
            return "`ok";
        }
        #endregion
        public void Navigate(string ur)
        {
            // With no tab yet, tabNew("") creates one with a generated id, because tabId is empty.
            if (webb3 == null)
            {
                tabNew("");
            }
            webb3.Navigate(ur);
        }
        public string tabs()
        {
            return tabs3;
        }
       
        public webb1 firstrun(string g)
        {
            string ur = RecordFields.Gt3(g, "ur");
            // Without a URL this closes the current tab instead of opening one, and returns webb3.
            if (ur == "")
            {
                tabClose("");
            }
            else
            { tabNew(g); }            
            return webb3;
        }
        //ur:要激活的页面的真实网址
        public string tabNew(string g)
        {
            string id = RecordFields.Gt3(g, "id");
            if (id == "" && RecordFields.Gt3(g, "ne") == "w")
            {
                idc++;
                id = "pP_" + idc;
            }
            else if (id=="")
            { 
                id = tabId;
                if (id == "" || !tabId.StartsWith("pP_"))
                {
                    idc++;
                    id = "pP_" + idc;
                }
            }
            
            string t2 = RecordFields.gt3ss(tabs3, "id" + id);
            if (t2 == "")
            {
                // A new record holds the id plus the 01 and ur fields copied from g.
                tabs3 = tabs3 + "^`id" + id + RecordFields.addg(g, "01") + RecordFields.addg(g, "ur");
                tabw[id] = new webb1();
                webb3 = (webb1)tabw[id];
                webb3.Dock = System.Windows.Forms.DockStyle.Fill;
                if (AppState.fm1 != null)
                    webb3.ObjectForScripting = AppState.fm1;
                this.Controls.Add(webb3);
                // Puts the id into the control's own g, so the title handler can find the tab's
                // record.
                webb3.g = RecordFields.m("`22make`vvid" + id, webb3.g);
                webb3.DocumentTitleChanged += new EventHandler(webb3_DocumentTitleChanged);
                // Pop-up windows are cancelled and opened as a new tab instead.
                webb3.NewWindow += new System.ComponentModel.CancelEventHandler(newWin);
                string url = webb1.urlWork(RecordFields.Gt3(g, "ur"));
                if (url != "")
                {
                    webb3.Navigate(url);
                }
            }
            else
            {
                webb3 = (webb1)tabw[id];
                bool go = false;
                if (RecordFields.Gt3(g, "go") == "1")
                {
                    go = true;
                }
                else if (RecordFields.Gt3(g, "01") == "" && RecordFields.Gt3(t2, "01") == "")
                {
                    go = true;
                }
                if (go)
                {
                    string url = webb1.urlWork(RecordFields.Gt3(g, "ur"));
                    if (url != "")
                    {
                        webb3.Navigate(url);
                    }
                }
            }
            if (tabw[id] == null)
            {
                return "`--er`08浏览器已经关闭";
            }
            // ba=ck keeps the current tab in front; tabFront returns at once because the id equals
            // tabId.
            if (RecordFields.Gt3(g, "ba") == "ck")
            {
                id = tabId;
            }
            tabFront(id);
            return "";
        }
        private void newWin(object so, System.ComponentModel.CancelEventArgs e)
        {
            webb1 Web1 = (webb1)so;
            // The URL of the pop-up is taken from the opener's StatusText.
            string url = Web1.StatusText;
            tabNew("`ur" + url);
            e.Cancel = true;
        }
        private void webb3_DocumentTitleChanged(object sender, EventArgs e)
        {
            webb1 w = (webb1)sender;
            string s = w.DocumentTitle.Trim();
            // Empty titles are ignored, so the last real title stays in the record.
            if (s == "")
                return;
            // The trimmed title goes into field 02 of the record whose id is stored in the
            // control's g.
            tabs3 = RecordFields.m("`22make`ssid" + RecordFields.Gt3(w.g, "id") + "`vv02" + s, tabs3);
            tabChc();
        }
        //i为空时就是当前页面
        public string tabClose(string i)
        {
            // An empty or null id means the current front tab.
            if (i == "" || i == null)
                i = tabId;
            tabs3 = RecordFields.m("`22save`ssid" + i + "^", tabs3);
            if (tabw[i] != null)
            {
                webb3 = (webb1)tabw[i];
                // The text is saved before the textarea is disposed, so edits are not lost.
                if (!string.IsNullOrEmpty(webb3.txph))
                {
                    RecordFields.WriteText(webb3.tx4.Text, webb3.txph);
                }
                if (webb3.tx4 != null && !webb3.tx4.IsDisposed)
                {
                    webb3.tx4.Dispose();
                }
                if (webb3.wb4 != null && !webb3.wb4.IsDisposed)
                {
                    webb3.wb4.Dispose();
                }
                webb3.Dispose();
                tabw.Remove(i);
            }
            // After the id is removed, the tab shown before becomes the first entry.
            taborder = taborder.Replace("^" + i + "^", "^");
            string[] ts = taborder.Split('^');
           
            // With every tab closed, taborder is "^", and Split gives two empty strings, so tabId
            // becomes "".
            if (ts.Length > 1)
            {
                tabId = ts[1];//表示当前页面也销毁啦
                if (tabw[tabId] != null)
                {
                    webb3 = (webb1)tabw[tabId];
                    webb3.Visible = true;
                }
            }
            else
            { tabId = ""; }
                tabChc();
            return "";
        }
        public string tabRead(string i)
        {
            if (i == "" || i == null)
                i = tabId;
            if (tabw[i] != null)
            {
                webb3 = (webb1)tabw[i];
                webb3.Refresh();
            }
            return "";
        }
        //id是实际的id
        public string tabFront(string i)
        {
            if (tabw[i] == null || i == tabId)
            {
                return "";
            }
            if (tabId != null && tabId != "")
            {
                webb1 web = (webb1)tabw[tabId];
                web.Visible = false;
            }
            tabId = i;
            webb3 = (webb1)tabw[i];
            webb3.Visible = true;
            taborder = "^" + i + taborder.Replace("^" + i + "^", "^");
          
            tabChc();
            return "";
        }
        public string tabThis(string g)
        {
            return RecordFields.gt3ss(tabs3, "id" + tabId);
        }

        public void tabAllClose(string g)
        {
            // The keys are copied first because tabClose removes entries from tabw during the
            // loop.
            foreach (string i in new System.Collections.ArrayList(tabw.Keys)) tabClose(i);
        }
        public void tabChc()
        {
            // tabCh only grows when tabs3 differs from the last snapshot.
            if (oldtabs == tabs3)
            {
                return;
            }
           
            tabCh++;
            oldtabs = tabs3;
        }
        /// <summary>
        /// Saves linked text and disposes every tab that is not yet disposed. It leaves the entries
        /// in tabw and does not change tabs3 or taborder.
        /// </summary>
        public static void closing()
        {
            webb1 tt;
            foreach (System.Collections.DictionaryEntry jt in tabw)
            {
                tt = (webb1)jt.Value;
                if (!tt.IsDisposed)
                {
                    if (!string.IsNullOrEmpty(tt.txph))
                    {
                        RecordFields.WriteText(tt.tx4.Text,tt.txph);
                    }
                    if (tt.tx4 != null && !tt.tx4.IsDisposed)
                    {
                        tt.tx4.Dispose();
                    }
                    tt.Dispose();
                }
            }
        }
    }
}
