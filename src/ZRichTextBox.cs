using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace OpalCalc
{
    /// <summary>Stops and restarts a box's drawing around a batch of changes.</summary>
    public static class ZRichTextBox
    {
        // The same values as Form1 declares.
        const int WM_SETREDRAW = 11;
        const int WM_USER = 1024;
        const int EM_GETEVENTMASK = WM_USER + 59;
        const int EM_SETEVENTMASK = WM_USER + 69;

        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        // Suspends nest (print suspends rtbi and then calls _update, which suspends it again), so
        // only the outermost pair sends the messages; the event mask is kept for its resume.
        static Dictionary<RichTextBox, int> depth = new Dictionary<RichTextBox, int>();
        static Dictionary<RichTextBox, IntPtr> eventMask = new Dictionary<RichTextBox, IntPtr>();

        public static void suspendDrawing(RichTextBox rtb)
        {
            int d;
            depth.TryGetValue(rtb, out d);
            depth[rtb] = d + 1;
            if (d > 0 || !rtb.IsHandleCreated)
            {
                return;
            }
            SendMessage(rtb.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
            eventMask[rtb] = SendMessage(rtb.Handle, EM_GETEVENTMASK, IntPtr.Zero, IntPtr.Zero);
            SendMessage(rtb.Handle, EM_SETEVENTMASK, IntPtr.Zero, IntPtr.Zero);
        }

        public static void resumeDrawing(RichTextBox rtb)
        {
            int d;
            depth.TryGetValue(rtb, out d);
            if (d == 0)
            {
                return;
            }
            if (d > 1)
            {
                depth[rtb] = d - 1;
                return;
            }
            depth.Remove(rtb);
            IntPtr mask;
            if (eventMask.TryGetValue(rtb, out mask))
            {
                eventMask.Remove(rtb);
                if (rtb.IsHandleCreated)
                {
                    SendMessage(rtb.Handle, EM_SETEVENTMASK, IntPtr.Zero, mask);
                    SendMessage(rtb.Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
                }
            }
            rtb.Invalidate();
        }
    }
}
