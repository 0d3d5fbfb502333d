/*
 * Opens the Browser window, first handing the first command-line argument, if any, to the tab
 * panel's Navigate, then runs the message loop.
 */
using System;
using System.Windows.Forms;

namespace Browser
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            var f = new form3();
            if (args.Length > 0) f.tabs.Navigate(args[0]);
            Application.Run(f);
        }
    }
}
