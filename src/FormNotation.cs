using System.Windows.Forms;

namespace OpalCalc
{
    /// <summary>The custom number notation window.</summary>
    public class FormNotation : Form
    {
    }
}
