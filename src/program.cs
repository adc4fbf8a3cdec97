using System.Threading;
using System.Windows.Forms;

namespace OpalCalc
{
    public enum TokenType { SPACE, WORD, NEWLINE, NUMBER, OPERATOR, END, NULL, LBRACKET, RBRACKET }
    /// <summary>
    /// NULL is first, so a default measure value is NULL.
    /// </summary>
    public enum measure { NULL, LENGTH, AREA, VOLUME, MASS, LINEDENSITY, DENSITY, ENERGY, FORCE, POWER, PRESSURE, SPEED, VOLUMESPREAD, TORQUE, MASSSPREAD, DATA, CURRENCY, BLANK, TIME, PC, ACTIVITY}
    public static class AppGlobals
    {
        /// <summary>
        /// Static holder, so one timer instance is shared application-wide.
        /// </summary>
        public static wtimer Timer;
    }
}
