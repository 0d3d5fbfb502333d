/*
 * Drives the Browser window's w with command records and checks the tab panel's static state:
 * tabs3, the list of tab records, and TabWindows, the map from tab id to control. All tests share
 * one form3, so they read ids back through w.
 */
using System.IO;
using System.Linq;
using belmeza.client;
using Browser;
using ICSharpCode.TextEditor;
using Xunit;

public class BrowserTests
{
    static readonly form3 B = new form3();

    [Fact]
    public void WebTabsOpenFrontAndClose()
    {
        // `22new opens a tab and brings it to front, so `22id then names it.
        B.w("`22new`urhttp://a/");
        string first = (string)B.w("`22id");
        B.w("`22new`urhttp://b/");
        string second = (string)B.w("`22id");
        Assert.Contains("`id" + first + "`22new`urhttp://a/", TabPanel.tabs3);
        Assert.Equal(second, B.w("`22id"));
        Assert.Equal("`id" + second + "`22new`urhttp://b/", B.w("`22getg"));
        Assert.IsType<WebTab>(TabPanel.TabWindows[second]);
        ((WebTab)TabPanel.TabWindows[first]).documentTitle("First page");
        // A page title joins the tab's record in tabs3 as field 02, but getg still returns the
        // record without it.
        Assert.Contains("`id" + first + "`22new`urhttp://a/`02First page", TabPanel.tabs3);
        Assert.DoesNotContain("`02", (string)B.w("`22getg"));
        // With no id, close closes the front tab and the one before comes back.
        B.w("`22close");
        Assert.Equal(first, B.w("`22id"));
        Assert.DoesNotContain("`id" + second, TabPanel.tabs3);
    }

    [Fact]
    public void EditorTabOpensOnceAndRecordsItsHashes()
    {
        string ph = Client.Put("edit/e.txt", "some text");
        B.w("`22new`tyedit`ph" + ph);
        string id = (string)B.w("`22id");
        var tec = Assert.IsType<TextEditorControl>(TabPanel.TabWindows[id]);
        Assert.Equal("some text", tec.Text);
        B.w("`22work`urhttp://w/");
        Assert.Equal(id, B.w("`22id"));
        int tabs = TabPanel.TabWindows.Count;
        B.w("`22new`urhttp://c/");
        // Opening the same file again refocuses its tab, so only the web tab c adds to the count.
        B.w("`22new`tyedit`ph" + ph);
        Assert.Equal(id, B.w("`22id"));
        Assert.Equal(tabs + 1, TabPanel.TabWindows.Count);
        tec.Text = "edited";
        B.w("`22new`urhttp://d/");
        // After leaving the edited tab, h2 holds the hash of the editor's text and hs the hash of
        // the file as read.
        string r = (string)B.w("`22getg`id" + id);
        Assert.Equal(PasswordHasher.strhash("edited"), RecordFields.Gt3(r, "h2"));
        Assert.Equal(PasswordHasher.strhash("some text"), RecordFields.Gt3(r, "hs"));
    }

    [Fact]
    public void SavedTabsRestoreTheWebTabs()
    {
        int before = TabPanel.tabs3.Split('^').Length;
        // The rtab body is the front id and then the records; only the two web records are
        // restored, dropping the edit record, and the count comes back as a double.
        object n = B.w("`22rtab^pP_50^`idpP_50`urhttp://r1/^`idpP_51`02Two`urhttp://r2/^`idpP_52`tyedit`ph/tmp/x.txt");
        Assert.Equal(2.0, n);
        Assert.Equal(before + 2, TabPanel.tabs3.Split('^').Length);
        Assert.Contains("`02Two`urhttp://r2/", TabPanel.tabs3);
        Assert.DoesNotContain("/tmp/x.txt", TabPanel.tabs3);
        B.w("`22rtab^rs1^`idrs1`urhttp://r3/^`idrs2`urhttp://r4/");
        // go with a restored id brings that tab to front.
        B.w("`22go`idrs2`urhttp://g/");
        Assert.Equal("rs2", B.w("`22id"));
    }

    [Fact]
    public void EvalRunsScripts()
    {
        Assert.Equal(3.0, B.w("`22eval^1+2"));
        // A syntax error gives a non-empty string instead of throwing.
        Assert.False(string.IsNullOrEmpty(B.w("`22eval^1+(") as string));
    }

    [Fact]
    public void TextareaOnAWebTabIsSavedOnClose()
    {
        string ph = Client.Put("edit/t.txt", "area text");
        B.w("`22new`urhttp://t/");
        string id = (string)B.w("`22id");
        // textarea answers `ok and loads the file into a text box on the tab; closing the tab
        // writes the text back.
        Assert.Equal("`ok", B.w("`22textarea`id" + id + "`ph" + ph));
        var tx4 = ((WebTab)TabPanel.TabWindows[id]).tx4;
        Assert.Equal("area text", tx4.Text);
        tx4.Text = "changed";
        B.w("`22close`id" + id);
        Assert.Equal("changed", File.ReadAllText(ph));
    }
}
