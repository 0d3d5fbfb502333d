/*
 * Checks the RecordFields string helpers against one two-record list, then saves a table through
 * Client.F, changes one of its records and reads it back.
 */
using belmeza.client;
using Xunit;

public class RecordTests
{
    [Fact]
    public void RecordStringsReadAndChange()
    {
        // Each record starts with ^, and each field is a backtick, a two-character key and a value
        // that runs to the next backtick or ^, as the Gt3 asserts show.
        string list = "^`idpP_2`urhttp://x/`02Old^`idpP_3`pmabc";
        Assert.Equal("http://x/", RecordFields.Gt3(list, "ur"));
        Assert.Equal("Old", RecordFields.Gt3(list, "02"));
        // A key that is absent gives an empty string, not null.
        Assert.Equal("", RecordFields.Gt3(list, "zz"));
        Assert.Equal("`idpP_3`pmabc", RecordFields.m("`ssidpP_3", list));
        Assert.Equal("pP_3", RecordFields.m("`zdid`sspmabc", list));
        Assert.Equal("", RecordFields.m("`ssidpP_9", list));
        // The make form with ss and vv changes the 02 value only in the record whose id matches,
        // and leaves the other record as it is.
        Assert.Equal("^`idpP_2`urhttp://x/`02New^`idpP_3`pmabc", RecordFields.m("`22make`ssidpP_2`vv02New", list));
        Assert.Equal("^`idpP_2`urhttp://x/`02Old^`idpP_3`pmabc`h2a`hsb", RecordFields.m("`22make^`ssidpP_3`h2a`hsb", list));
        Assert.Equal("`ty3`@d5", RecordFields.m("`22make`vv@d5", "`ty3"));
        Assert.Equal("`ph1`pmx", RecordFields.m("gt`22make^`pmx", "`ph1"));
        // The save form replaces the record that ss matches. When no record matches, the new
        // record is appended. An empty replacement removes the matched record.
        Assert.Equal("^`idpP_2`urhttp://x/`02Old^`idpP_4", RecordFields.m("`22save`ssidpP_3^`idpP_4", list));
        Assert.Equal("^`idpP_2`urhttp://x/`02Old^`idpP_3`pmabc^`idpP_5", RecordFields.m("`22save`ssidpP_5^`idpP_5", list));
        Assert.Equal("^`idpP_3`pmabc", RecordFields.m("`22save`ssidpP_2^", list));
        Assert.Equal("`idpP_3`pmabc", RecordFields.gt3ss(list, "idpP_3"));
        // A bare key with no value matches no record here.
        Assert.Equal("", RecordFields.gt3ss(list, "id"));
        Assert.Equal("`urhttp://x/", RecordFields.addg(list, "ur"));
        Assert.Equal("", RecordFields.addg(list, "01"));
        Assert.Equal("<b>hi</b>", RecordFields.Gtt("a<htm><b>hi</b></htm>z", "htm"));
    }

    [Fact]
    public void TableIsSavedAndOneRecordMade()
    {
        var f = Client.F;
        f.w("`11db`22tbsave`dbt1`^`@i1`st1^`@i2`st1");
        // Saving the table leaves t1.txt under AppState.path plus 5b. The tdmake call that follows
        // changes st only in record @i2.
        Assert.True(System.IO.File.Exists(AppState.path + "5b/t1.txt"));
        f.w("`11db`22tdmake`dbt1`@i2`vvst3");
        Assert.Equal("^`@i1`st1^`@i2`st3", f.w("`11db`22tb`dbt1`"));
    }
}
