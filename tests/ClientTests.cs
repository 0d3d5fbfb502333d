/*
 * Tests the client through form1.w and its parts, all on the one shared Client.F window, whose
 * data folder is a fresh temporary directory. They cover the tab list, the local web server,
 * page-by-page printing, the drop window's hand-off, and system commands with error logging.
 */
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using belmeza.client;
using Xunit;

public class ClientTests
{
    [Fact]
    public void TabsOpenFrontAndClose()
    {
        var f = Client.F;
        // The window starts with tab pP_2 on /?j=main, and each record in the list is led by "^".
        Assert.StartsWith("^`idpP_2`ur/?j=main", f.tabb.tabs());
        f.w("`11tab`22new`idpP_7`urhttp://a/");
        f.w("`11tab`22new`idpP_8`urhttp://b/");
        Assert.Equal("pP_8", f.w("`11tab`22id"));
        Assert.Equal("`idpP_8`urhttp://b/", f.tabb.tabThis(""));
        // With no id, close closes the front tab, pP_8, so pP_7 comes back to front.
        f.w("`11tab`22close");
        Assert.Equal("pP_7", f.w("`11tab`22id"));
        string ph = Client.Put("tx/a.txt", "old text");
        // Here the tab id comes in field @i rather than id.
        Assert.Equal("`ok", f.w("`11tab`22textarea`@ipP_7`ph" + ph));
        Assert.Equal("old text", f.tabb.webb3.tx4.Text);
        f.tabb.webb3.tx4.Text = "new text";
        f.w("`11tab`22close`@ipP_7");
        Assert.Equal("new text", File.ReadAllText(ph));
        Assert.DoesNotContain("pP_7", f.tabb.tabs());
    }

    [Fact]
    public void WebServerAnswersPagesAndFiles()
    {
        var f = Client.F;
        Client.Put("5/main.js", "var a;<htm><b id=h>hi</b></htm>");
        var wc = new WebClient();
        // Without 5=3 the page links the script and omits its <htm> part; with 5=3 that markup is
        // inlined.
        string page = wc.DownloadString(webserver.address + "?j=main");
        Assert.Contains("<script src=\"/5/main.js\">", page);
        Assert.DoesNotContain("<b id=h>", page);
        Assert.Contains("<b id=h>hi</b>", wc.DownloadString(webserver.address + "?j=main&5=3"));
        Assert.Equal("var a;<htm><b id=h>hi</b></htm>", wc.DownloadString(webserver.address + "5/main.js"));
        // A missing file comes back as a WebException with status 404.
        var e = Assert.Throws<WebException>(() => wc.DownloadString(webserver.address + "5/none.js"));
        Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)e.Response).StatusCode);
    }

    [Fact]
    public void PrintDrawsPageByPage()
    {
        string tx = "^`tydef`ls1^`l310`t310`txone^`pg2`l310`t340`w3100`h320`txtwo";
        var bmp = new Bitmap(200, 100);
        Graphics gr = Graphics.FromImage(bmp);
        // The def record is skipped, "one" is on page 1 by default and "two" is on page 2, so only
        // page 1 reports more.
        Assert.True(draw23.printDraw(ref gr, tx, 1));
        Assert.False(draw23.printDraw(ref gr, tx, 2));
    }

    class Receiver : IFileReceiver
    {
        public string got = "";
        /// <summary>
        /// Collects every string handed over, so the test can compare what the drop passed on.
        /// </summary>
        public string w(string g) { return got += g; }
    }

    [Fact]
    public void DropWindowHandsFilesOn()
    {
        var f = Client.F;
        f.w("`11addwin");
        Assert.Same(f.tabb.webb3, addwin.Instance.fileReceiver);
        var r = new Receiver();
        addwin.Instance.fileReceiver = r;
        // OnDragDrop is protected, so reflection invokes it to imitate a drop.
        var drop = typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance);
        var files = new DataObject(DataFormats.FileDrop, new[] { "a.txt", "b.txt" });
        drop.Invoke(addwin.Instance, new object[] { new DragEventArgs(files, 0, 0, 0, DragDropEffects.All, DragDropEffects.All) });
        // With isFile set, the file names are joined by "|" after "`22addwinCode`^".
        Assert.Equal("`22addwinCode`^a.txt|b.txt", r.got);
        addwin.isFile = false;
        r.got = "";
        drop.Invoke(addwin.Instance, new object[] { new DragEventArgs(files, 0, 0, 0, DragDropEffects.All, DragDropEffects.All) });
        // With isFile false, the same drop hands nothing on.
        Assert.Equal("", r.got);
        f.w("`11addwin`22close");
        Assert.Null(addwin.Instance);
    }

    [Fact]
    public void SystemCommandsAnswerAndLogErrors()
    {
        var f = Client.F;
        Assert.Equal("", f.w("`11sys`22istest"));
        // An unknown command answers "3324 error" and logs it to 5b/erlog.txt.
        Assert.Equal("3324 error", f.w("`11sys`22nosuch"));
        Assert.Contains("2sys 3324 error", File.ReadAllText(AppState.path + "5b/erlog.txt"));
        string cp = f.w("`11sys`22cpu");
        Assert.StartsWith("`cp", cp);
        Assert.NotEqual("`cp", cp);
        string hd = f.w("`11sys`22gethd");
        // gethd answers `hd, a non-empty serial, and then the whole cpu answer.
        Assert.Matches("^`hd[^`]+" + cp + "$", hd);
    }
}
