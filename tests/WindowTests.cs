/*
 * Most tests start the main window and work its options, list, toolbar, function menu and
 * quick-reference windows as a user would, through controls found by name or type. find searches a
 * control's descendants by Name and insists on exactly one match. EveryExampleSheetLineAnswers
 * instead runs each built-in example sheet through a bare Calculator in en-GB and checks the lines
 * that should answer.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace OpalCalc.Tests
{
    public class WindowTests
    {
        static T find<T>(Control parent, string name) where T : Control
        {
            // Single throws when the name matches no control or more than one.
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void OptionsLoadFieldsQuietlyAndChangeSettings()
        {
            Form1 form = TestSetup.StartForm();
            try
            {
                form.showOptions();
                CheckBox programmer = find<CheckBox>(form.opt, "Use programmer syntax");
                programmer.Checked = !programmer.Checked;
                // Changing the box updates the calculator at once, with no OK step.
                Assert.Equal(programmer.Checked, form.calculator.useProgrammerSyntax);

                // Loading "Custom" into the list must not act as choosing it (which opens FormNotation).
                ComboBox notation = find<ComboBox>(form.opt, "Notation set");
                form.calculator.mathNotationSet = "Custom";
                form.opt.setFormFields();
                Assert.Equal("Custom", notation.SelectedItem);
                Assert.Null(form.notationForm);
                // The lock held while loading the fields is off again afterwards.
                Assert.False(form.opt.optlock);

                notation.SelectedItem = "Scientific";
                Assert.Equal("Scientific", form.calculator.mathNotationSet);
                notation.SelectedItem = "Custom";
                Assert.True(form.notationForm.Visible);

                // The custom notation's window changes the answers.
                find<NumericUpDown>(form.notationForm, "roundPlace").Value = 2;
                form.calculator.createAnswers("5/3");
                // With two decimal places, 5/3 = 1.666… rounds to 1.67.
                Assert.Equal("1.67", form.calculator.answerWhole[0]);

                // The global hotkey reads the same whether the key or the modifiers come first.
                Assert.Equal("Ctrl+Alt+N", form.hotkeys._setHotKey("N, Control, Alt", () => { }));
                Assert.Equal("Ctrl+Alt+N", form.hotkeys._setHotKey("Ctrl+Alt+N", () => { }));
            }
            finally
            {
                form.quitRoutine();
            }
        }

        [Fact]
        public void AllQAListsEachSumWithItsAnswerAndKeepsItsPlace()
        {
            Form1 form = TestSetup.StartForm();
            try
            {
                form.rtbi.text = "1+1\n£2*3";
                form.rtbi.surgery(0, true);
                form.rtbi._update();
                DateTime end = DateTime.Now.AddSeconds(10);
                // Waits up to ten seconds for the worker started by _update.
                while (form.bworker.IsBusy && DateTime.Now < end)
                {
                    Application.DoEvents();
                }
                // Fixed answers are then written over the worker's answers, so the list's content
                // does not depend on its timing.
                form.calculator.answerWhole = new string[] { "2", "£6.00" };
                form.printExportGapType = "Tab";
                form.showAllQA();
                string[] lines = form.allQaList.txtAllQAb.Text.Split('\n');
                // With the Tab gap, each line is the sum, a tab and its answer.
                Assert.Equal("1+1\t2", lines[0]);
                Assert.Equal("£2*3\t£6.00", lines[1]);

                form.allQaList.Location = new Point(123, 77);
                // Moving the list window records its position on the form.
                Assert.Equal(123, form.qalocx);
                Assert.Equal(77, form.qalocy);
            }
            finally
            {
                form.quitRoutine();
            }
        }

        [Fact]
        public void TheMainStripStaysLeftOfTheHelpStripWhateverTheHelpSays()
        {
            Form1 form = TestSetup.StartForm();
            try
            {
                Point main = form.toolStrip1.Location;
                // The window is widened and the long help text set before one pass of message
                // handling, so the check sees both changes.
                form.Width += 200;
                form.liveHelp.Text = "sqrt (n): The square root: sqrt(9) is 3, and a long help text besides";
                Application.DoEvents();
                Assert.Equal(main, form.toolStrip1.Location);
                // The help strip stays on the main strip's row, to its right, where the panel shows it.
                Assert.Equal(main.Y, form.toolStrip3.Top);
                Assert.True(form.toolStrip3.Left >= form.toolStrip1.Right);
            }
            finally
            {
                form.quitRoutine();
            }
        }

        [Fact]
        public void AnOwnFunctionWrittenWithASpaceBeforeItsBracketIsInsertedFromTheMenu()
        {
            Form1 form = TestSetup.StartForm("function hyp (a,b) { return Math.sqrt(a*a + b*b); }\r\n");
            try
            {
                var menu = (ToolStripComboBox)typeof(Form1).GetField("dropOwnFunctions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                menu.SelectedItem = "hyp";
                // The menu lists the function as "hyp" without the space, and choosing it inserts
                // that name into the empty sheet.
                Assert.Equal("hyp", form.rtbi.text);
            }
            finally
            {
                form.quitRoutine();
            }
        }

        [Fact]
        public void QuickReferenceNarrowsAsYouType()
        {
            Form1 form = TestSetup.StartForm();
            try
            {
                form.openQuicksearch();
                search window = Application.OpenForms.OfType<search>().Single();
                ListView list = window.Controls.OfType<ListView>().Single();
                int all = list.Items.Count;
                window.Controls.OfType<TextBox>().Single().Text = "SQRT";
                // Typing "SQRT" leaves at least one row but fewer than the full list.
                Assert.InRange(list.Items.Count, 1, all - 1);
                // Each row left mentions sqrt, ignoring case, in its first text or its third
                // column.
                Assert.All(list.Items.Cast<ListViewItem>(), row => Assert.Contains("sqrt", row.Text + row.SubItems[2].Text, StringComparison.OrdinalIgnoreCase));
                window.Close();
            }
            finally
            {
                form.quitRoutine();
            }
        }

        [Fact]
        public void EveryExampleSheetLineAnswers()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
            try
            {
                TestSetup.NewUserFolder();
                string[] sheets = { jtext.tutorial, jtext.shopping, jtext.shoppingandroom, jtext.complexsums, jtext.workday, jtext.datesandtimes };
                foreach (string sheet in sheets)
                {
                    Calculator calculator = new Calculator();
                    calculator.createAnswers(sheet);
                    string[] lines = sheet.Split('\n');
                    for (int i = 1; i < lines.Length; i++)
                    {
                        // Notes, blank lines and "clear" have no answer.
                        if (lines[i] == "" || lines[i].StartsWith("'") || lines[i] == "clear") { continue; }
                        string answer = calculator.answerWhole[i];
                        // Each remaining line must have a non-empty answer with no error marker.
                        Assert.True(answer != "" && !answer.Contains("<error"), "'" + lines[i] + "' answers '" + answer + "'");
                    }
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
