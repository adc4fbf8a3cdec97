using System.Windows.Forms;

namespace OpalCalc
{
    public partial class Form1 : Form
    {
        private void InitializeComponent()
        {
        }
    }
}
