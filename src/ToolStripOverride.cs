using System.Windows.Forms;

namespace OpalCalc
{
    /// <summary>The tool strips' renderer, painting them in the calculator's colour profile.</summary>
    public class ToolStripOverride : ToolStripProfessionalRenderer
    {
    }
}
