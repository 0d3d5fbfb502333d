/*
 * Dispatch splits the request at its first '^', passes the head to RecordFields.Gt3 with "22" to
 * choose between preview and print, and hands the tail to the chosen path. Both paths store the
 * text and a settings string from TextStore.m in static fields, attach the same two PrintDocument
 * handlers and reset the page counter before the dialog runs. During rendering, the page-settings
 * handler sets orientation from the "ls" value, and the page handler counts pages and lets
 * draw23.printDraw draw each one and decide whether another follows.
 */
namespace belmeza.client{using System;
//------------------------------------------------------------‐
public class print23{static int pagec;
static string tx;
static string defstr;

public static string Dispatch(string g){string cm;int i=g.IndexOf("^");
// Substring(i) keeps the '^', so "abc^xyz" gives cm "abc" and g "^xyz". Without a '^', the whole
// string serves as both selector and payload.
if(i!=-1){cm=g.Substring(0,i);g=g.Substring(i);}
else cm=g;
// Returned unchanged when the selector is neither "preview" nor "print".
string a="`er3232";
string frm=RecordFields.Gt3(cm,"22");
switch(frm){
case "preview":a=printPreview(g);break;
case "print":a=print(g);break;
}
return a;}

//------------------------------------------------------------‐
static string printPreview(string t){tx=t;
System.Drawing.Printing.PrintDocument docToPrint=new System.Drawing.Printing.PrintDocument();
System.Windows.Forms.PrintPreviewDialog pd=new  System.Windows.Forms.PrintPreviewDialog();
defstr=TextStore.m("`sstydef",t);
docToPrint.QueryPageSettings+=new System.Drawing.Printing.QueryPageSettingsEventHandler(printDocument1_QueryPageSettings);
docToPrint.PrintPage+=new System.Drawing.Printing.PrintPageEventHandler(printDocument1_PrintPage);
pd.Document=docToPrint;
// The counter must start at zero so the first PrintPage call draws page 1.
pagec=0;pd.ShowDialog();
// ShowDialog is modal, so both objects can be disposed once it returns.
pd.Dispose();docToPrint.Dispose();
return "";}

//------------------------------------------------------------‐
static string print(string t){tx=t;
System.Drawing.Printing.PrintDocument docToPrint=new System.Drawing.Printing.PrintDocument();
System.Windows.Forms.PrintDialog pd=new  System.Windows.Forms.PrintDialog();
defstr=TextStore.m("`sstydef",t);
docToPrint.QueryPageSettings+=new System.Drawing.Printing.QueryPageSettingsEventHandler(printDocument1_QueryPageSettings);
docToPrint.PrintPage+=new System.Drawing.Printing.PrintPageEventHandler(printDocument1_PrintPage);
pd.AllowSomePages=true;
pd.ShowHelp=true;
pagec=0;
pd.Document=docToPrint;
  System.Windows.Forms.DialogResult result=pd.ShowDialog(AppState.fm1);
if(result==  System.Windows.Forms.DialogResult.OK){
// The job prints only when the dialog returns OK. A cancel still returns "".
docToPrint.Print();}
pd.Dispose();docToPrint.Dispose();
return "";}

//------------------------------------------------------------‐
private  static void printDocument1_QueryPageSettings(object sender,System.Drawing.Printing.QueryPageSettingsEventArgs e){
string ls=RecordFields.Gt3(defstr,"ls");
// Any value other than "1", including an empty one, gives portrait.
if(ls=="1")e.PageSettings.Landscape=true;
else e.PageSettings.Landscape=false;
}

//------------------------------------------------------------‐
static void printDocument1_PrintPage(object sender,System.Drawing.Printing.PrintPageEventArgs e){
  pagec++;
System.Drawing.Graphics graphics=e.Graphics;
bool ha=draw23.printDraw(ref graphics,tx,pagec);
e.HasMorePages=ha;
// Resetting after the last page lets a later rendering of the same document start again at page 1.
if(ha==false)pagec=0;}

}
//------------------------------------------------------------‐
} //namespace
