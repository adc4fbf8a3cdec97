using System;
using System.IO;
using Xunit;

// The tests share one process-wide user folder setting and WinForms state: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OpalCalc.Tests
{
    public static class TestSetup
    {
        /// <summary>Points the user folder (ApplicationData, which Mono reads from XDG_CONFIG_HOME) at a new empty folder and returns it.</summary>
        public static string NewUserFolder()
        {
            string root = Path.Combine(Path.GetTempPath(), "calc-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", root);
            return Calculator.userFolder();
        }

        /// <summary>Starts the main window as Program does, past the first-run question (a prefs file exists), with the user functions file given.</summary>
        public static Form1 StartForm(string userFunctions = null)
        {
            string userPath = NewUserFolder();
            File.WriteAllText(userPath + "defaultPrefs.txt", "");
            if (userFunctions != null)
            {
                File.WriteAllText(userPath + "userFunctions.txt", userFunctions);
            }
            Program.frm = new Form1();
            Program.frm.Show();
            System.Windows.Forms.Application.DoEvents();
            return Program.frm;
        }
    }
}
