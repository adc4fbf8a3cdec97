using System.Windows.Forms;

namespace OpalCalc
{
    /// <summary>The output pane: one answer a line, level with the input's lines.</summary>
    public class OutputRichTextBox : RichTextBox
    {
    }
}
