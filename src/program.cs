/*
 * Starts the application by creating the shared timer and writing a startup log line when disk
 * debugging is on. In single-instance mode it exits early while an earlier process is still alive.
 * Otherwise it records its own process id, builds the main form, applies the command-line
 * arguments to it and runs the message loop.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace OpalCalc
{
    public enum TokenType { SPACE, WORD, NEWLINE, NUMBER, OPERATOR, END, NULL, LBRACKET, RBRACKET }
    public enum measure { NULL, LENGTH, AREA, VOLUME, MASS, LINEDENSITY, DENSITY, ENERGY, FORCE, POWER, PRESSURE, SPEED, VOLUMESPREAD, TORQUE, MASSSPREAD, DATA, CURRENCY, BLANK, TIME, PC, ACTIVITY}
    public static class AppGlobals
    {
        public static wtimer Timer;
    }

    public static class Program
    {
        public static Form1 frm;

        [STAThread]
        static void Main(string[] args)
        {
            AppGlobals.Timer = new wtimer();
            debugStartup("Start of Main", Calculator.debugToDisk);

            // With "Allow only one instance" on, oneinstance.dat is kept in the user folder, and a
            // second start ends while the process named in instance.pid still runs.
            string userPath = Calculator.userFolder();
            string pidFile = userPath + "instance.pid";
            if (File.Exists(userPath + "oneinstance.dat") && File.Exists(pidFile))
            {
                try
                {
                    // If reading or parsing the id fails, or no process has that id, the catch
                    // lets this start continue.
                    if (!Process.GetProcessById(Convert.ToInt32(File.ReadAllText(pidFile))).HasExited) { return; }
                }
                catch { }
            }
            // Every start that gets this far records its own id, so the next start checks against
            // this process. A failed write is ignored.
            try { File.WriteAllText(pidFile, Process.GetCurrentProcess().Id.ToString()); } catch { }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            frm = new Form1();
            // createNewInstance starts a copy with "X Y true"; a single argument is a file to open.
            if (args.Length == 3)
            {
                frm.XwindowOffset = Convert.ToInt32(args[0]);
                frm.YwindowOffset = Convert.ToInt32(args[1]);
                frm.clone = Convert.ToBoolean(args[2]);
            }
            else if (args.Length == 1)
            {
                frm.openFileOnEntry = args[0];
            }
            Application.Run(frm);
        }

        public static void debugStartup(string text, bool toDisk)
        {
            if (toDisk)
            {
                // Each call appends one line to startup-log.txt beside the executable: the time to
                // the millisecond, then the text.
                File.AppendAllText(Path.Combine(Application.StartupPath, "startup-log.txt"), DateTime.Now.ToString("HH:mm:ss.fff") + " " + text + "\r\n");
            }
        }
    }
}
