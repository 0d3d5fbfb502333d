/*
 * Builds the Browser's main window and fills it with one docked TabPanel. It stores itself in
 * form3.A and AppSettings.fm1 while it is being built. Page calls to w go straight to the panel's
 * HandleCommand, and closing the window calls TabPanel.closing.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Browser
{
    /// <summary>
    /// The Browser's main window: its pages call w through window.external.
    /// </summary>
    [ComVisible(true)]
    public class form3 : Form
    {
        public static form3 A;
        public edit3 edit3b = new edit3();
        public TabPanel tabs;

        public form3()
        {
            Text = "Browser";
            ClientSize = new Size(1000, 700);
            A = this;
            belmeza.client.AppSettings.fm1 = this;
            tabs = new TabPanel();
            tabs.Dock = DockStyle.Fill;
            Controls.Add(tabs);
            FormClosing += (s, e) => TabPanel.closing();
        }

        public object w(string g)
        {
            return tabs.HandleCommand(g);
        }
    }
}
