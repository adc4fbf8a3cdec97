/*
 * Lists key modifiers as powers of two, so combinations sum without overlap.
 */
using System.Windows.Forms;
namespace OpalCalc
{
    /// <summary>Enumeration of possible modifiers.</summary>
    public enum Modifier
    {
        None = 0,
        Alt = 1,
        Ctrl = 2,
        Shift = 4,
        Windows = 8
    }
}
