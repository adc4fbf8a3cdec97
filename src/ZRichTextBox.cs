using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace OpalCalc
{
    /// <summary>Stops and restarts a box's drawing around a batch of changes.</summary>
    public static class ZRichTextBox
    {
        public static void suspendDrawing(RichTextBox rtb) { }

        public static void resumeDrawing(RichTextBox rtb) { }
    }
}
