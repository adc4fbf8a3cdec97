using System.Windows.Forms;

namespace OpalCalc
{
    /// <summary>The quick reference window.</summary>
    public class search : Form
    {
        Calculator calculator;

        public search(Calculator calculator)
        {
            this.calculator = calculator;
        }
    }
}
