using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace OpalCalc
{
    /// <summary>The output pane: one answer a line, level with the input's lines.</summary>
    public class OutputRichTextBox : RichTextBox
    {
        /// <summary>
        /// Mono writes a character past 255, such as €, as \'20AC (its four hex digits), which no
        /// reader reads back; it is given as \u8364? instead. An escape of a character from 128 to
        /// 255 always starts with a hex digit of 8 or more, so it is never taken for one.
        /// </summary>
        public new string Rtf
        {
            get { return Regex.Replace(base.Rtf, @"\\'([0-7][0-9A-Fa-f]{3})", m => @"\u" + Convert.ToInt32(m.Groups[1].Value, 16) + "?"); }
            set { base.Rtf = value; }
        }
    }
}
