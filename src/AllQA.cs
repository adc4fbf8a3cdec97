using System.Windows.Forms;

namespace OpalCalc
{
    /// <summary>The window that lists every sum with its answer.</summary>
    public class AllQA : Form
    {
        public bool qalock = true;
        public QARichTextBox txtAllQAb = new QARichTextBox();
    }
}
