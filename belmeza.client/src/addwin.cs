/*
 * A small, borderless, half-transparent, topmost red window that takes files dragged onto it and
 * passes their paths as one delimited string to an optional IFileReceiver. Open creates and shows
 * a window only when the static Instance is null, so repeated calls reuse the one already open;
 * close tears it down. Drops are accepted only while the static isFile flag is true.
 */
namespace belmeza.client
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class addwin : System.Windows.Forms.Form
    {
        public static bool isFile = false;
        public IFileReceiver fileReceiver = null;
        public static addwin Instance = null;
        public static string MessagePrefix = "`22addwinCode";

        private System.ComponentModel.IContainer components = null;
        public addwin()
        {
            InitializeComponent();
       }
        public static void Open()
        {
            if (Instance != null)
            {
                return;
            }
            Instance = new addwin();
            Instance.Show();
        }
        public static void Open(IFileReceiver af)
        {
            if (Instance != null)
            {
                return;
            }
            Instance = new addwin();
            Instance.fileReceiver = af;
            Instance.Show();
        }
        /// <summary>
        /// Requires Instance to be non-null; clearing Instance afterwards lets a later Open create
        /// a fresh window.
        /// </summary>
        public static void close()
        {
            Instance.Close();
            Instance.Dispose();
            Instance = null;
        }
        private void addwin_Load(object sender, System.EventArgs e)
        {
            this.Width = 32;
        }


        private void addwin_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            form1.FormMouseDown(this.Handle);
        }

        private void addwin_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // isFile is static, so it gates drops for every addwin; while false, Effect stays
            // unset and the drop is not accepted.
            if (isFile)
            {
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    e.Effect = DragDropEffects.All;
                }
            }
        }

        private void addwin_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            if (isFile)
            {
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    string[] F = (string[])e.Data.GetData(DataFormats.FileDrop);
                    if (fileReceiver != null)
                    {
                        // Dropping C:\a.txt and C:\b.txt sends MessagePrefix followed by
                        // "`^C:\a.txt|C:\b.txt".
                        fileReceiver.w(MessagePrefix + "`^" + string.Join("|", F));
                    }
                    Activate();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AllowDrop must be true here or DragEnter and DragDrop never fire.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Red;
            this.ClientSize = new System.Drawing.Size(32, 32);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "addwin";
            this.Opacity = 0.5D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "add";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.addwin_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.addwin_DragDrop);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.addwin_MouseDown);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.addwin_DragEnter);
            this.ResumeLayout(false);
        }
    }
}
