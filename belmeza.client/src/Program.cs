/*
 * Runs the client's main window, form1, on a single-threaded apartment message loop.
 */
using System;
using System.Windows.Forms;

namespace belmeza.client
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new form1());
        }
    }
}
