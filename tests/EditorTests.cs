/*
 * Drives OpalTextBox directly, and once through the main window, to check typing, syntax
 * rewriting, zoom, undo history, find and line removal. Box builds a box on its own, with a
 * created handle, an output box and a calculator. Type or Keys feed it text, either as selection
 * replacements or as WM_CHAR messages. The window test installs a WinForms synchronization context
 * so the worker's results come back on the test thread, where Settle pumps messages until the
 * worker and any requested recompile are done.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace OpalCalc.Tests
{
    public class EditorTests
    {
        /// <summary>A box on its own, joined to a calculator, with no window around it.</summary>
        static OpalTextBox Box(string text, int caret, Calculator calculator = null)
        {
            Program.frm = null;
            OpalTextBox box = new OpalTextBox();
            // Reading Handle creates the native window now, so the WM_CHAR messages sent in Keys
            // have a handle to go to.
            var h = box.Handle;
            box.SetRTBO(new OutputRichTextBox(), calculator ?? new Calculator());
            box.text = text;
            box.surgery(caret, true);
            return box;
        }

        static void Type(OpalTextBox box, string s)
        {
            foreach (char c in s)
            {
                // Replacing the empty selection at the caret inserts one character and moves the
                // caret past it, so each character arrives as its own edit.
                box.SelectedText = c.ToString();
            }
        }

        /// <summary>Lets the worker finish, and any pass it was asked for after.</summary>
        static void Settle(Form1 form)
        {
            Stopwatch sw = Stopwatch.StartNew();
            do
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            while ((form.bworker.IsBusy || form.rtbi.toRecompile) && sw.ElapsedMilliseconds < 10000);
            Application.DoEvents();
        }

        [Fact]
        public void TypedSumsGetTheirAnswersLevelWithThem()
        {
            // BackgroundWorker posts its completion through the current synchronization context,
            // so with this context the results run on the test thread whenever messages are
            // pumped.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // The window's own worker and calculator, without its start (which needs the icons
            // beside the runner).
            TestSetup.NewUserFolder();
            Form1 form = new Form1();
            Program.frm = form;
            try
            {
                form.calculator = new Calculator();
                form.rtbi.SetRTBO(form.rtbo, form.calculator);
                form.ClientSize = new System.Drawing.Size(500, 400);
                var h = form.Handle;
                OpalTextBox rtbi = form.rtbi;
                h = rtbi.Handle;
                h = form.rtbo.Handle;
                form.eventLock = false;
                rtbi.WordWrap = true;
                string sheet = "1+1\n2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2+2\n€3*3";
                // A line at a time: Mono's own box misplaces a character typed where a line wraps.
                foreach (string line in Regex.Split(sheet, "(?<=\n)"))
                {
                    rtbi.SelectedText = line;
                }
                Settle(form);
                Assert.Equal(sheet, rtbi.text);

                Assert.Equal(new[] { "2", "80", "€9.00" }, form.calculator.answerWhole);
                // Character 4 starts the long sum, just after "1+1\n". More than one display line
                // between it and the last newline means the sum wraps.
                int wrappedLines = rtbi.GetLineFromCharIndex(rtbi.text.LastIndexOf('\n')) - rtbi.GetLineFromCharIndex(4);
                Assert.True(wrappedLines > 1, "the long sum should wrap");
                string[] output = form.rtbo.Text.Split('\n');
                Assert.Equal("2", output[0]);
                Assert.Equal("80", output[1]);
                Assert.Equal("€9.00", output[rtbi.GetLineFromCharIndex(rtbi.text.LastIndexOf('\n') + 1)]);
                Assert.False(rtbi.saved);
            }
            finally
            {
                form.Dispose();
                Program.frm = null;
            }
        }

        /// <summary>The sheet after each line is typed as keys (WM_CHAR) into a new box, one line per key run.</summary>
        static string Keys(Calculator calculator, params string[] lines)
        {
            OpalTextBox box = Box("", 0, calculator);
            // WndProc is protected on Control, so reflection finds and calls it to deliver each
            // key as a real WM_CHAR (0x0102), with the character as wParam.
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (string line in lines)
            {
                if (box.text.Length > 0)
                {
                    Type(box, "\n");
                }
                foreach (char c in line)
                {
                    wndProc.Invoke(box, new object[] { Message.Create(box.Handle, 0x0102, (IntPtr)c, IntPtr.Zero) });
                }
            }
            return box.text;
        }

        [Fact]
        public void TypedKeysFollowTheSyntaxSettings()
        {
            Calculator c = new Calculator();
            // By default * and / become × and ÷, but the date after @ keeps its slashes and square
            // brackets stay as they are.
            Assert.Equal("4×5÷2\n@25/12/2014\n[1+2]\n1+2-3", Keys(c, "4*5/2", "@25/12/2014", "[1+2]", "1+2-3"));
            c.usePCsymbols = true;
            c.useCurlyBrackets = true;
            c.addSpacesBetweenOps = true;
            // With spacing on, the unary minus, the exponent in 1e-5 and the bracketed -2 get no
            // spaces, while the binary + and - do.
            Assert.Equal("4*5/2\n{1 + 2}\n-5 + 1e-5 - (-2)\n@25/12/2014 + 1", Keys(c, "4*5/2", "[1+2]", "-5+1e-5-(-2)", "@25/12/2014+1"));
            c.usePCsymbols = false;
            c.addSpacesBetweenMDOps = true;
            // With PC symbols off again and multiply/divide spacing on, the minus before 2 stays
            // attached, and the already spaced "6 * 7" gets single spaces.
            Assert.Equal("4 × 5 ÷ -2\n6 × 7\n@25/12/2014", Keys(c, "4*5/-2", "6 * 7", "@25/12/2014"));
        }

        [Fact]
        public void ZoomOutMakesTheTextSmallerThanZoomIn()
        {
            // The factors the Edit menu's Zoom out and Zoom in pass.
            OpalTextBox box = Box("1+1", 0);
            box.buttonZoom(1.4);
            float zoomedOut = box.Font.Size;
            box.buttonZoom(1.0 / 1.4);
            box.buttonZoom(1.0 / 1.4);
            // 14 lies between the two sizes: the zoomed-out size falls below it, and the size
            // after two opposite steps rises above it.
            Assert.True(zoomedOut < 14 && box.Font.Size > 14, zoomedOut + " " + box.Font.Size);
        }

        [Fact]
        public void UndoAndRedoGoBackAndForthThroughTheEdits()
        {
            OpalTextBox box = Box("", 0);
            Type(box, "123");
            box.Undo();
            box.Undo();
            Assert.Equal("1", box.text);
            box.Redo();
            Assert.Equal("12", box.text);
            Assert.Equal("12", box.Text);
            Assert.Equal(2, box.SelectionStart);
            Type(box, "x");
            // Typing after an undo drops the redo state "123", so this redo leaves "12x" alone.
            box.Redo();
            Assert.Equal("12x", box.text);
            for (int i = 0; i < 5; i++)
            {
                box.Undo();
            }
            // Five undos from "12x" pass "12", "1" and "", then stay at the empty sheet.
            Assert.Equal("", box.text);
        }

        [Fact]
        public void UndoStopsAtTheOldestEditKeptAfterTheHistoryWrapsRound()
        {
            // The history keeps a fixed number of states; undoing, then editing, must not bring
            // back the states the edit discarded.
            OpalTextBox box = Box("", 0);
            for (int i = 0; i < 250; i++)
            {
                box.text = i.ToString();
                box.surgery(0, true);
            }
            for (int i = 0; i < 10; i++)
            {
                box.Undo();
            }
            // Ten undos leave "239" current, so this edit discards the states for 240 to 249.
            box.text = "new";
            box.surgery(0, true);
            string oldest = null;
            for (int i = 0; i < 300; i++)
            {
                box.Undo();
                Assert.True(box.text == "new" || int.Parse(box.text) < 240, box.text);
                oldest = box.text;
            }
            // Undos past the oldest kept state keep returning it, so the last value read is that
            // oldest state, "50".
            Assert.Equal("50", oldest);

            // The history itself: the entry an undo dropped ("6") is not undone into.
            UndoRedo history = new UndoRedo(5);
            for (int i = 0; i < 7; i++)
            {
                history.push(i.ToString(), i);
            }
            history.Undo();
            history.Undo();
            history.push("x", 0);
            string[] undone = new string[4];
            for (int i = 0; i < 4; i++)
            {
                undone[i] = history.Undo().Key;
            }
            // Five slots after pushing 0 to 6 hold 2 to 6. Two undos reach 4, and "x" replaces 5
            // and 6, so undoing walks 4, 3, 2 and then repeats 2 at the oldest entry.
            Assert.Equal(new[] { "4", "3", "2", "2" }, undone);
        }

        [Fact]
        public void FindWrapsRoundBothWays()
        {
            OpalTextBox box = Box("ab\nAB x\nab", 4);
            box.search = "ab";
            // From the caret at 4, the next match is the last line's "ab" at 8; a further search
            // wraps round to the start.
            box.findNext();
            Assert.Equal(8, box.SelectionStart);
            box.findNext();
            Assert.Equal(0, box.SelectionStart);
            Assert.Equal(2, box.SelectionLength);
            box.findPrevious();
            Assert.Equal(8, box.SelectionStart);
            box.findPrevious();
            // Going back from 8 finds "AB" at 3, so matching ignores case.
            Assert.Equal(3, box.SelectionStart);
        }

        [Fact]
        public void RemoveLineAtTheFirstAndTheLastLine()
        {
            OpalTextBox box = Box("a\nbb\nc", 1);
            box.RemoveLine();
            Assert.Equal("bb\nc", box.text);
            Assert.Equal("bb\nc", box.Text);
            Assert.Equal(0, box.getLineNumber());
            box.Select(box.TextLength, 0);
            box.RemoveLine();
            Assert.Equal("bb", box.text);
            Assert.Equal(0, box.getLineNumber());
            box.RemoveLine();
            // Removing the only line left empties the sheet.
            Assert.Equal("", box.text);
        }
    }
}
