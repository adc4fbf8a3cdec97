using System;
using System.Windows.Forms;

namespace OpalCalc
{
    /// <summary>
    /// The window that lists every sum with its answer. While qalock is false, moving, resizing or
    /// maximising it stores its place, size and state in Program.frm, so they are saved with the
    /// prefs. Setting the text locks it again (showAllQA clears the lock after filling it).
    /// </summary>
    public class AllQA : Form
    {
        public bool qalock = true;
        public QARichTextBox txtAllQAb = new QARichTextBox();

        public AllQA()
        {
            Text = "All questions and answers (Ctrl+C copies them all)";
            StartPosition = FormStartPosition.Manual;
            txtAllQAb.Dock = DockStyle.Fill;
            txtAllQAb.WordWrap = false;
            txtAllQAb.TextChanged += txtAllQAb_TextChanged;
            Controls.Add(txtAllQAb);
            Move += storePlace;
            Resize += storePlace;
        }

        private void txtAllQAb_TextChanged(object sender, EventArgs e)
        {
            qalock = true;
        }

        private void storePlace(object sender, EventArgs e)
        {
            if (qalock || Program.frm == null) { return; }
            if (WindowState == FormWindowState.Minimized) { return; }
            Program.frm.qaWindowState = WindowState;
            // Only the normal state's bounds are kept, so un-maximising goes back to them.
            if (WindowState == FormWindowState.Normal)
            {
                Program.frm.qalocx = Location.X;
                Program.frm.qalocy = Location.Y;
                Program.frm.qawidth = Width;
                Program.frm.qaheight = Height;
            }
        }
    }
}
