namespace OpalCalc
{
    using System;
    using System.Windows.Forms;

    // zoom
    using System.Runtime.InteropServices;

    /// <summary>An extension of RichTextBox class</summary>
    public class QARichTextBox : System.Windows.Forms.RichTextBox
    {
        /// <summary>The windows message for the mouse wheel</summary>
        private const int WM_MOUSEWHEEL = 522;

        /// <summary>zoom factor message</summary>
        private const uint EM_SETZOOM = 1249;

        /// <summary>handle for the module</summary>
        private static System.IntPtr moduleHandle;

        /// <summary>
        /// Gets the create parameters
        /// </summary>
        protected override System.Windows.Forms.CreateParams CreateParams
        {
            // The RichEdit50W window class is registered by msftedit.dll, so the library has to be
            // loaded before the window is created. The static handle means it is loaded once per
            // process.
            get
            {
                if (moduleHandle == System.IntPtr.Zero)
                {
                    moduleHandle = LoadLibrary("msftedit.dll");
                    // A zero handle means LoadLibrary failed, and any value below 32 is treated as
                    // failure too.
                    if ((long)moduleHandle < 32)
                    {
                        throw new System.ComponentModel.Win32Exception(
                            Marshal.GetLastWin32Error(), "Could not load Msftedit.dll");
                    }
                }

                // instantiate createparams
                CreateParams cp = base.CreateParams;

                // specify the window class of the Rich Text Box
                cp.ClassName = "RichEdit50W";
                return cp;
            }
        }

        /// <summary>The windows procedure</summary>
        /// <param name="m">window message</param>
        protected override void WndProc(ref Message m)
        {
            // The base handler runs first and applies the Ctrl+wheel zoom. The zoom is then
            // undone.
            base.WndProc(ref m);

            // check to see if the message is WM_MOUSEWHEEL and the ModifierKeys are
            // pressing a Control key
            if (m.Msg == WM_MOUSEWHEEL && ModifierKeys == Keys.Control)
            {
                // pass in zero to return the zoom back to normal
                SendMessage(Handle, EM_SETZOOM, System.IntPtr.Zero, System.IntPtr.Zero);
            }
        }

        /// <summary>
        /// raw access to keyboard messages
        /// </summary>
        /// <param name="msg">The windows message</param>
        /// <param name="keyData">The key</param>
        /// <returns>true if ok</returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl+C copies every question and answer from the main form, not the current
            // selection. Returning true stops the box's own copy.
            if (keyData == (Keys.C | Keys.Control))
            {
                // Clipboard.SetText throws if given a null or empty string.
                Clipboard.SetText(Program.frm.accumulateQA());
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>Loads the given library into the process</summary>
        /// <param name="lpFileName">the file name of the library</param>
        /// <returns>handle to the loaded module</returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern System.IntPtr LoadLibrary(string lpFileName);

        /// <summary>
        /// Defines the windows function that SendMessage is part of the USER32 dll
        /// </summary>
        /// <param name="hWnd">a handle to the window</param>
        /// <param name="Msg">the windows message</param>
        /// <param name="wParam">message word param</param>
        /// <param name="lParam">message long param</param>
        /// <returns>returns a windows message</returns>
        [DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern System.IntPtr SendMessage(System.IntPtr hWnd, uint Msg, System.IntPtr wParam, System.IntPtr lParam);
    }
}
