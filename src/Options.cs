using System.Windows.Forms;

namespace OpalCalc
{
    /// <summary>The Options window: every setting that the prefs file holds.</summary>
    public class Options : Form
    {
        public bool optlock = true;
        public CheckBox hkcShowHide = new CheckBox();
        OpalTextBox rtbi;
        Calculator calculator;

        public Options(OpalTextBox rtbi, Calculator calculator)
        {
            this.rtbi = rtbi;
            this.calculator = calculator;
        }

        public void setFormFields() { }
    }
}
