/*
 * Builds the HTML page text for a browser from two looked-up names and the data5 text; a "Gecko/"
 * match in data5 selects the "@sysf.js" script over "@sys.js". Mode "f" hands off to
 * BuildScriptPage for a page with no body markup.
 */
using System;
using System.Net;

namespace belmeza.client
{
    class HtmlPageBuilder
    {
        internal static string BuildHtmlPage(string data5)
        {
            string v = webserver.searchName("5");
            string jsname = webserver.searchName("j");
            // For example, "a/5/b" becomes "@@a/5/b.js" and "x" becomes "5/x.js".
            if (jsname.IndexOf("/5/") != -1) jsname = "@@" + jsname + ".js";
            else jsname = "5/" + jsname + ".js";
            string ss = "";
            // Any mode other than "3" or "f" behaves like "", leaving ss empty.
            switch (v)
            {
                case "":
                    break;
                case "3":
                    // In mode "3", text from the script file goes between the html23b and html23c
                    // divs, and "?5=3" is added to the script URL.
                    ss = RecordFields.ReadText(jsname);
                    ss = RecordFields.Gtt(ss, "htm");
                    jsname += "?5=3";
                    break;
                case "f":
                    return BuildScriptPage(jsname, data5);
            }
            // jsname is HTML-encoded because it sits inside a src attribute.
            return ""
            + "<html xmlns:v><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"><link href=\"@5.css\" rel=\"stylesheet\" type=\"text/css\"><head><body><script src=\"@sys" + (data5.IndexOf("Gecko/") == -1 ? "" : "f") + ".js\"></script><div id=html23div><div id=html23a></div><div id=html23b></div>" + ss + "<div id=html23c></div><div id=html23d></div><div id=html23e></div></div><script src=\"/" + WebUtility.HtmlEncode(jsname) + "\"></script></body></html>";
        }

        internal static string BuildScriptPage(string js, string data5)
        {
            return "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"><link href=\"@5.css\" rel=\"stylesheet\" type=\"text/css\"><script src=\"@sys" + (data5.IndexOf("Gecko/") == -1 ? "" : "f") + ".js\"></script><script src=\"/" + WebUtility.HtmlEncode(js) + "\"></script><head><head></body></html>";
        }
    }
}
