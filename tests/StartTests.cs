/*
 * Starts the real main window through TestSetup.StartForm and checks its layout, the saving and
 * reloading of preferences, and that failed opens leave the sheet alone. Field reads private
 * fields of Form1 by reflection, and loadPreferences is reached the same way. Each test ends with
 * quitRoutine in a finally block, so the window is shut even when an assertion fails.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace OpalCalc.Tests
{
    public class StartTests
    {
        static T Field<T>(Form1 form, string name)
        {
            // GetField returns null for a name that is not a non-public instance field, so a wrong
            // name fails here with a NullReferenceException.
            return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        [Fact]
        public void StartBuildsTheWindow()
        {
            Form1 form = TestSetup.StartForm();
            try
            {
                Assert.True(form.startupComplete);
                Assert.NotNull(form.calculator);
                var container = Field<ToolStripContainer>(form, "toolStripContainer1");
                Assert.Same(container.TopToolStripPanel, form.toolStrip1.Parent);
                Assert.Same(container.BottomToolStripPanel, form.toolStrip2.Parent);
                Assert.Same(container.TopToolStripPanel, form.toolStrip3.Parent);
                var split = Field<SplitContainer>(form, "splitContainer1");
                Assert.Same(split.Panel1, form.rtbi.Parent);
                Assert.Same(split.Panel2, form.rtbo.Parent);
                Assert.True(form.dropBuiltinOperators.Items.Count > 1);
                Assert.Equal(form.rtbi.opalCalcTitle, form.Text);
            }
            finally
            {
                form.quitRoutine();
            }
        }

        [Fact]
        public void PrefsSavedAreLoadedBack()
        {
            Form1 form = TestSetup.StartForm();
            try
            {
                form.calculator.maxCycles = 33;
                form.calculator.colourProfile = "Debug";
                form.calculator.mathCustomNotation.padsymbol = 'x';
                form.rtbi.align = 'r';
                form.printExportGapType = "CSV";
                form.saveDefaultPrefs();
                // Factory defaults put the alignment back to 'l', which shows that the reload
                // below is what restores 'r'.
                form.resetFactoryDefaults();
                Assert.Equal('l', form.rtbi.align);

                var load = typeof(Form1).GetMethod("loadPreferences", BindingFlags.NonPublic | BindingFlags.Instance);
                // loadPreferences is private and reports success as the string "true".
                Assert.Equal("true", load.Invoke(form, new object[] { form.calculator.userPath + "defaultPrefs.txt" }));
                Assert.Equal(33, form.calculator.maxCycles);
                Assert.Equal("Debug", form.calculator.colourProfile);
                Assert.Equal('x', form.calculator.mathCustomNotation.padsymbol);
                Assert.Equal('r', form.rtbi.align);
                Assert.Equal("CSV", form.printExportGapType);
            }
            finally
            {
                form.quitRoutine();
            }
        }

        [Fact]
        public void AFileThatCannotBeOpenedLeavesTheSheetAsItWas()
        {
            Form1 form = TestSetup.StartForm();
            // Answers the "Error with loading file" message.
            Timer answer = new Timer { Interval = 100 };
            // A WinForms timer ticks on the UI thread while the modal message box pumps messages,
            // and each tick closes every open form except the main window.
            answer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f != form).ToList().ForEach(f => f.Close());
            try
            {
                form.rtbi.text = "1+1";
                form.rtbi.surgery(0, true);
                string title = form.Text;
                answer.Start();
                form.openDoc(Path.Combine(form.calculator.userPath, "missing.otxt"), true);
                // The user folder itself is a path that exists but is not a file.
                form.openDoc(form.calculator.userPath, true);
                Assert.Equal("1+1", form.rtbi.text);
                // Neither failed open changes the sheet's text or the window title.
                Assert.Equal(title, form.Text);
            }
            finally
            {
                form.quitRoutine();
                answer.Dispose();
            }
        }
    }
}
