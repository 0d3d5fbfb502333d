/*
 * Builds the client's main window around one tab control, starts the local web server and opens
 * the configured startUrl as the first tab. Page calls to w dispatch on field 11 to tabs,
 * printing, system commands, uploads, the db store or the drop window, and any other value answers
 * "". FormMouseDown drags a window while the left button is held.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace belmeza.client
{
    /// <summary>
    /// The main window: its pages call w through window.external.
    /// </summary>
    [ComVisible(true)]
    public class form1 : Form
    {
        public tabb1 tabb;

        public form1()
        {
            Text = "belmeza";
            ClientSize = new Size(1000, 700);
            tabb = new tabb1();
            tabb.Dock = DockStyle.Fill;
            Controls.Add(tabb);
            AppState.fm1 = this;
            webserver.start();
            tabb.firstrun("`ur" + ConfigurationManager.AppSettings["startUrl"]);
            FormClosing += (s, e) => tabb1.closing();
        }

        public string w(string g)
        {
            switch (RecordFields.Gt3(g, "11"))
            {
                case "tab":
                    return tabb.w(g);
                case "print":
                    return print23.Dispatch(g);
                case "sys":
                    return HardwareId.RunCommand(g);
                case "updown":
                    return updown23.addWork(g);
                case "db":
                    return TextStore.w(g);
                case "addwin":
                    // "close" closes the drop window; any other 22 value opens it for files over
                    // the current tab's browser.
                    if (RecordFields.Gt3(g, "22") == "close")
                        addwin.close();
                    else
                    {
                        addwin.isFile = true;
                        addwin.Open(tabb.webb3);
                    }
                    break;
            }
            return "";
        }

        /// <summary>
        /// The borderless window follows the mouse while the left button is held.
        /// </summary>
        public static void FormMouseDown(IntPtr handle)
        {
            Control f = Control.FromHandle(handle);
            Point p = Control.MousePosition, l = f.Location;
            // The loop runs until the left button is released: DoEvents keeps the window
            // responsive, and Sleep stops it from spinning. Example: moving the mouse 5 pixels
            // right moves the window 5 pixels right.
            while ((Control.MouseButtons & MouseButtons.Left) != 0)
            {
                f.Location = new Point(l.X + Control.MousePosition.X - p.X, l.Y + Control.MousePosition.Y - p.Y);
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}
