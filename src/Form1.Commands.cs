/*
 * Implements the main window's commands: loading the tutorial, filling the Commands dropdowns from
 * the calculator's tables, inserting a picked entry at the input box's caret, editing (cut, copy,
 * paste, undo and redo repeated by a timer, zoom), saving and opening sheets, and building the All
 * Q&A text. The input box rtbi holds the sheet and the output box rtbo shows answers, and most
 * insert handlers finish by passing rtbi.surgery the caret position just past the inserted text.
 * Files go through genericTextFileSave and open, which convert line endings in both directions.
 * createAllQAAnswers merges each line's answer into a copy of the input's RTF, and accumulateQA
 * makes the same pairing as plain text. Both place answers according to printExportGapType.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Linq;
using System.Text;

namespace OpalCalc
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Sets fixed geometry, font size, alignment and calculator syntax options, adapts the
        /// tutorial text to the current separator and decimal symbols, and then loads it into rtbi.
        /// locx, locy, width and height are copied back from the form, so the stored geometry
        /// matches the window shown.
        /// </summary>
        public void loadTutorial()
        {
            //We want to overwrite any use of the symbol that shouldn't be there.

            //resize to 650x600 here in case they resize the window and click Help again.
            this.Width = 650;
            this.Height = 600;
            Location = new Point(194, 50);
            locx = Location.X;
            locy = Location.Y;
            width = this.Width;
            height = this.Height;
            // Leaves about 150 pixels for the right-hand pane: a 650-wide form puts the splitter
            // at 500.
            splitContainer1.SplitterDistance = this.Width - 150;

            rtbi.defaultFontSize = 25;
            rtbi.align = 'l';
            // The tutorial runs with programmer syntax, modulus syntax, the less-frequent
            // live-time updates, and UTC input and output all switched off.
            calculator.useProgrammerSyntax = false;
            calculator.useModulusSyntax = false;
            calculator.updateLessOftenForLiveTimes = false;
            calculator.UTCin = false;
            calculator.UTCout = false;

            // The Replace results are stored back into jtext.tutorial, so the rewritten text
            // persists for later calls. A second run finds nothing left to replace and changes
            // nothing.
            if (calculator.functionSeperatorSymbol == ';')
            {
                jtext.tutorial = jtext.tutorial.Replace("(10, 20, 60)", "(10; 20; 60)");
                jtext.tutorial = jtext.tutorial.Replace("atan(1,1)", "atan(1; 1)");
                jtext.tutorial = jtext.tutorial.Replace("modulus(45,30)", "modulus(45; 30)");
            }
            // With ',' as the decimal point, the decimal example in the tutorial is rewritten to
            // use it.
            if (calculator.pointSymbol == ',')
            {
                jtext.tutorial = jtext.tutorial.Replace("5a2.6", "5a2,6");
            }
            // When ';' separates function arguments, the sentence naming the semicolon as an
            // alternative symbol is cut down to mention the colon only.
            if (calculator.functionSeperatorSymbol == ';')
            {
                jtext.tutorial = jtext.tutorial.Replace("colon symbol : or semicolon symbol ;", "colon symbol :");
            }

            // The whole input is replaced by the tutorial, so any sheet already in rtbi is lost
            // here.
            rtbi.text = jtext.tutorial;
            rtbi.surgery(0, true); //update the calculator's var lists after any text has been added, so easily-acccessible autofill lists in funcs dropdown are up-to-date.
            rtbi._update();
        }

        /// <summary>
        /// Fills the Commands submenus. The block guarded by CreateItemsOnceOnly runs on the first
        /// call only and builds the fixed lists: unit categories, built-in operators, functions,
        /// special vars and constants, and user units. The lists of own functions, stored variables
        /// and temporary variables below are topped up on every call. Those lists only grow: names
        /// already present are skipped, and nothing is removed here.
        /// </summary>
        public void addMenuItemsToDropCommandsDropdown()
        {
            if (!CreateItemsOnceOnly)
            {
                // Set before the block is filled, so every later call, such as the ones after
                // RunWorkerCompleted, goes straight to the per-call lists.
                CreateItemsOnceOnly = true;
                //Add divider
                mlength.Items.Add("------Length");
                marea.Items.Add("------Area");
                mvolume.Items.Add("------Volume");
                mmass.Items.Add("------Mass");
                mlinedensity.Items.Add("------Line density");
                mdensity.Items.Add("------Density");
                menergy.Items.Add("------Energy");
                mforce.Items.Add("------Force");
                mpower.Items.Add("------Power");
                mpressure.Items.Add("------Pressure");
                mvolspread.Items.Add("------Volume (spread rate)");
                mmassspread.Items.Add("------Mass (spread rate)");
                mspeed.Items.Add("------Speed");
                mtorque.Items.Add("------Torque");
                mdata.Items.Add("------Data");
                mcurrency.Items.Add("------Currency");
                mtime.Items.Add("------Time");
                mactivity.Items.Add("------Activity");

                // A unit is listed only when flagged defaultUnit, under its defaultName, in the
                // one combo matching its Measure. Units with a measure not tested below appear in
                // no combo, and list order follows the enumeration order of calculator.units.
                foreach (string k in calculator.units.Keys)
                {
                    if (calculator.units[k].Measure == measure.LENGTH && calculator.units[k].defaultUnit)
                    {
                        mlength.Items.Add(calculator.units[k].defaultName);
                    }
                    if (calculator.units[k].Measure == measure.AREA && calculator.units[k].defaultUnit)
                    {
                        marea.Items.Add(calculator.units[k].defaultName);
                    }
                    // The "euro" key is left out of the currency list even when it is a default
                    // unit.
                    if (calculator.units[k].Measure == measure.CURRENCY && calculator.units[k].defaultUnit && k != "euro")
                    {
                        mcurrency.Items.Add(calculator.units[k].defaultName);
                    }
                    if (calculator.units[k].Measure == measure.DATA && calculator.units[k].defaultUnit)
                    {
                        mdata.Items.Add(calculator.units[k].defaultName);
                    }
                    if (calculator.units[k].Measure == measure.DENSITY && calculator.units[k].defaultUnit)
                    {
                        mdensity.Items.Add(calculator.units[k].defaultName);
                    }
                    if (calculator.units[k].Measure == measure.ENERGY && calculator.units[k].defaultUnit)
                    {
                        menergy.Items.Add(calculator.units[k].defaultName);
                    }
                    if (calculator.units[k].Measure == measure.FORCE && calculator.units[k].defaultUnit)
                    {
                        mforce.Items.Add(calculator.units[k].defaultName);
                    }
                    if (calculator.units[k].Measure == measure.LINEDENSITY && calculator.units[k].defaultUnit)
                    {
                        mlinedensity.Items.Add(calculator.units[k].defaultName);
                    }
                    if (calculator.units[k].Measure == measure.MASS && calculator.units[k].defaultUnit)
                    {
                        mmass.Items.Add(calculator.units[k].defaultName);
                    }
                    if (calculator.units[k].Measure == measure.MASSSPREAD && calculator.units[k].defaultUnit)
                    {
                        mmassspread.Items.Add(calculator.units[k].defaultName);
                    }
                    if (calculator.units[k].Measure == measure.POWER && calculator.units[k].defaultUnit)
                    {
                        mpower.Items.Add(calculator.units[k].defaultName);
                    }
                    if (calculator.units[k].Measure == measure.PRESSURE && calculator.units[k].defaultUnit)
                    {
                        mpressure.Items.Add(calculator.units[k].defaultName);
                    }
                    if (calculator.units[k].Measure == measure.SPEED && calculator.units[k].defaultUnit)
                    {
                        mspeed.Items.Add(calculator.units[k].defaultName);
                    }
                    if (calculator.units[k].Measure == measure.TIME && calculator.units[k].defaultUnit)
                    {
                        mtime.Items.Add(calculator.units[k].defaultName);
                    }
                    if (calculator.units[k].Measure == measure.TORQUE && calculator.units[k].defaultUnit)
                    {
                        mtorque.Items.Add(calculator.units[k].defaultName);
                    }
                    if (calculator.units[k].Measure == measure.VOLUME && calculator.units[k].defaultUnit)
                    {
                        mvolume.Items.Add(calculator.units[k].defaultName);
                    }
                    if (calculator.units[k].Measure == measure.VOLUMESPREAD && calculator.units[k].defaultUnit)
                    {
                        mvolspread.Items.Add(calculator.units[k].defaultName);
                    }
                    if (calculator.units[k].Measure == measure.ACTIVITY && calculator.units[k].defaultUnit)
                    {
                        mactivity.Items.Add(calculator.units[k].defaultName);
                    }
                }

                // Each list starts with a heading item. The selection handlers ignore the heading
                // by its text and reset SelectedIndex to 0, which selects the heading again.
                dropBuiltinOperators.Items.Add("Built-in operators");
                dropBuiltinFunctions.Items.Add("Built-in functions");
                dropBuiltinSpecialVars.Items.Add("Built-in special vars");
                dropBuiltinConstants.Items.Add("Built-in constants");
                dropOwnFunctions.Items.Add("Own functions");
                dropOwnStoredVariables.Items.Add("Own stored variables");
                dropOwnTemporaryVariables.Items.Add("Own temporary variables");
                dropOwnUnits.Items.Add("Own stored units");

                foreach (string k in calculator.operators.Keys)
                {
                    string separator;
                    // Two-character operators get one space and all others get two, so help text
                    // lines up for one- and two-character keys: "+" followed by two spaces and
                    // "!=" followed by one both start their help at column 3. The operator handler
                    // recovers the key by cutting at the first space.
                    if (k.Length == 2)
                    {
                        separator = " ";
                    }
                    else
                    {
                        separator = "  ";
                    }

                    string line = k + separator + calculator.operators[k].help;
                    //Make sure they don't appear twice, like with ! and !=
                    if (!dropBuiltinOperators.Items.Contains(line))
                    {
                        dropBuiltinOperators.Items.Add(line);
                    }
                }
                //'showInMenu' false means don't show it in the menu under any circumstances

                foreach (string k in calculator.builtinFuncs.Keys)
                {
                    // Replace changes every "zif" in the header to "if", not just the first one.
                    string s = calculator.builtinFuncs[k].header;
                    if (s.Contains("zif"))
                    {
                        s = s.Replace("zif", "if");
                    }
                    if (calculator.builtinFuncs[k].showInMenu)
                    {
                        // An empty bracket pair in a header is shown as "(...)".
                        s = s.Replace("()", "(...)");
                        dropBuiltinFunctions.Items.Add(s);
                    }
                }

                foreach (string k in calculator.builtinSpecial)
                {
                    //Make sure they don't appear twice
                    if (!dropBuiltinSpecialVars.Items.Contains(k))
                    {
                        dropBuiltinSpecialVars.Items.Add(k);
                    }
                }

                foreach (string k in calculator.builtinConstants.Keys)
                {
                    //Make sure they don't appear twice
                    if (!dropBuiltinConstants.Items.Contains(k))
                    {
                        dropBuiltinConstants.Items.Add(k);
                    }
                }

                foreach (string k in calculator.units.Keys)
                {
                    // Units flagged userUnit are offered in the own-units list under their
                    // dictionary key rather than their defaultName.
                    if (calculator.units[k].userUnit)
                    {
                        if (!dropBuiltinConstants.Items.Contains(k))
                        {
                            dropOwnUnits.Items.Add(k);
                        }
                    }
                }
            }

            //These get updated every time, because you can add, delete or redefine any of these things.

            var sep = new string[] { "function ", " " };

            // Each custom function that has code gets one entry. The code is split on "function "
            // and on single spaces with empty pieces dropped, and the first piece is kept. For
            // code "function area(w, h) ..." the pieces start "area(w," then "h)", so "area(w," is
            // listed.
            foreach (string k in calculator.customFuncs.Keys)
            {
                string code = calculator.customFuncs[k].code;

                if (code != null)
                {
                    string[] split = code.Split(sep, System.StringSplitOptions.RemoveEmptyEntries);
                    string line = split[0];
                    //Make sure they don't appear twice
                    if (!dropOwnFunctions.Items.Contains(line))
                    {
                        dropOwnFunctions.Items.Add(line);
                    }
                }
            }

            foreach (string k in calculator.customStoredVars.Keys)
            {
                if (k != null)
                {
                    //Make sure they don't appear twice
                    if (!dropOwnStoredVariables.Items.Contains(k))
                    {
                        dropOwnStoredVariables.Items.Add(k);
                    }
                }
            }

            // Temporary variables are listed by key, with no null check, unlike the stored
            // variables above.
            foreach (string k in calculator.customTempVars.Keys)
            {
                //Make sure they don't appear twice
                if (!dropOwnTemporaryVariables.Items.Contains(k))
                {
                    dropOwnTemporaryVariables.Items.Add(k);
                }
            }
        }

        //This really belongs to the menu, not here.
        private void dropBuiltinOperators_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Empty items and the heading are ignored. Any other item is inserted at the caret,
            // the dropdown closes, and the selection returns to the heading. Setting SelectedIndex
            // to 0 raises SelectedIndexChanged again, and the heading check turns that second call
            // into a no-op.
            string item = dropBuiltinOperators.SelectedItem.ToString();
            if (item == "" || item.Contains("Built-in operators"))
            {
                return;
            }

            // The key ends at the first space, matching how the list line was built: for a line
            // "!= ..." the first space is at 2, so "!=" is inserted.
            int space = item.IndexOf(' ');
            string operatorName = item.Substring(0, space);
            // The text after the caret shifts right. surgery then receives the caret plus the
            // inserted length, so the caret ends just after the new text.
            rtbi.text = rtbi.text.Insert(rtbi.caret, operatorName);
            rtbi.surgery(rtbi.caret + operatorName.Length, true);
            dropCommands.HideDropDown();
            dropBuiltinOperators.SelectedIndex = 0;
        }

        //This really belongs to the menu, not here.
        private void dropBuiltinFunctions_SelectedIndexChanged(object sender, EventArgs e)
        {
            string function = dropBuiltinFunctions.SelectedItem.ToString();
            if (function == "" || function.Contains("Built-in functions"))
            {
                return;
            }

            // Substring ends one character before the first '(', so that character is dropped
            // along with the bracket and everything after it.
            int leftbracket = function.IndexOf('(');
            string functionName = function.Substring(0, leftbracket - 1);
            rtbi.text = rtbi.text.Insert(rtbi.caret, functionName);
            rtbi.surgery(rtbi.caret + functionName.Length, true);
            dropCommands.HideDropDown();
            dropBuiltinFunctions.SelectedIndex = 0;
        }

        //This really belongs to the menu, not here.
        private void dropBuiltinSpecialVars_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Special variable names are inserted exactly as listed.
            string specialvarName = dropBuiltinSpecialVars.SelectedItem.ToString();
            if (specialvarName == "" || specialvarName.Contains("Built-in special vars"))
            {
                return;
            }
            rtbi.text = rtbi.text.Insert(rtbi.caret, specialvarName);
            rtbi.surgery(rtbi.caret + specialvarName.Length, true);
            dropCommands.HideDropDown();
            dropBuiltinSpecialVars.SelectedIndex = 0;
        }

        //This really belongs to the menu, not here.
        private void dropBuiltinConstants_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Constant names are inserted exactly as listed.
            string constantName = dropBuiltinConstants.SelectedItem.ToString();
            if (constantName == "" || constantName.Contains("Built-in constants"))
            {
                return;
            }
            rtbi.text = rtbi.text.Insert(rtbi.caret, constantName);
            rtbi.surgery(rtbi.caret + constantName.Length, true);
            dropCommands.HideDropDown();
            dropBuiltinConstants.SelectedIndex = 0;
        }

        //This really belongs to the menu, not here.
        private void dropOwnFunctions_SelectedIndexChanged(object sender, EventArgs e)
        {
            string function = dropOwnFunctions.SelectedItem.ToString();
            if (function == "" || function.Contains("Own functions"))
            {
                return;
            }

            // A function written "name (args)" is listed as its name alone, with no bracket.
            int leftbracket = function.IndexOf('(');
            // A leftbracket below 0 means the entry has no bracket, so it is inserted whole.
            // Otherwise the part before the bracket is used, so the listed "area(w," inserts
            // "area".
            string functionName = leftbracket < 0 ? function : function.Substring(0, leftbracket);
            rtbi.text = rtbi.text.Insert(rtbi.caret, functionName);
            rtbi.surgery(rtbi.caret + functionName.Length, true);
            dropCommands.HideDropDown();
            dropOwnFunctions.SelectedIndex = 0;
        }

        //This really belongs to the menu, not here.
        private void dropOwnStoredVariables_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stored variable names are inserted exactly as listed.
            string storedvariableName = dropOwnStoredVariables.SelectedItem.ToString();
            if (storedvariableName == "" || storedvariableName.Contains("Own stored variables"))
            {
                return;
            }
            rtbi.text = rtbi.text.Insert(rtbi.caret, storedvariableName);
            rtbi.surgery(rtbi.caret + storedvariableName.Length, true);
            dropCommands.HideDropDown();
            dropOwnStoredVariables.SelectedIndex = 0;
        }

        //This really belongs to the menu, not here.
        private void dropOwnTemporaryVariables_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Temporary variable names are inserted exactly as listed.
            string temporaryVariableName = dropOwnTemporaryVariables.SelectedItem.ToString();
            if (temporaryVariableName == "" || temporaryVariableName.Contains("Own temporary variables"))
            {
                return;
            }
            rtbi.text = rtbi.text.Insert(rtbi.caret, temporaryVariableName);
            rtbi.surgery(rtbi.caret + temporaryVariableName.Length, true);
            dropCommands.HideDropDown();
            dropOwnTemporaryVariables.SelectedIndex = 0;
        }

        //This really belongs to the menu, not here.
        private void dropOwnUnits_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Unit names are inserted as listed, which is the unit's key.
            string unitName = dropOwnUnits.SelectedItem.ToString();
            if (unitName == "" || unitName.Contains("Own stored units"))
            {
                return;
            }
            rtbi.text = rtbi.text.Insert(rtbi.caret, unitName);
            rtbi.surgery(rtbi.caret + unitName.Length, true);
            dropCommands.HideDropDown();
            dropOwnUnits.SelectedIndex = 0;
        }

        /// <summary>
        /// Runs on key-up, after the key-down has already been handled. The condition needs exactly
        /// Ctrl+C with focus in rtbi; Ctrl+Shift+C does not match.
        /// </summary>
        private void myKeyUp(object sender, KeyEventArgs e)
        {
            //ctrl+C
            if (rtbi.Focused && e.KeyData == (Keys.C | Keys.Control))
            {
                // Copies the output box's whole text, not the input selection. Clipboard.SetText
                // replaces whatever the key-down put on the clipboard.
                string text = rtbo.Text;
                text = wstring.toNotepadCarriageReturns(text);
                Clipboard.SetText(text);
            }
        }

        /// <summary>
        /// sizeLock stays true until Form1_Load has applied the preferences, so splitter moves and
        /// resizes during startup are ignored.
        /// </summary>
        private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if (sizeLock)
            {
                return;
            }
            // Focus goes back to rtbi before the redraw, because dragging the splitter takes focus
            // away from it.
            rtbi.Select();
            rtbi.MasterUpdate();
        }

        /// <summary>
        /// Shares the sizeLock guard with the splitter handler.
        /// </summary>
        private void Form1_SizeChanged(object sender, EventArgs e)
        {
            if (sizeLock)
            {
                return;
            }
            rtbi.MasterUpdate();
        }

        /// <summary>
        /// Pressing the button undoes once and starts timer1. Each 100 ms tick undoes again until
        /// MouseUp clears blnUndo, so holding for about 350 ms gives one undo plus three from
        /// ticks. blnUndo also stops a second MouseDown from starting another run before release.
        /// </summary>
        private void btnUndo_MouseDown(object sender, MouseEventArgs e)
        {
            timer1.Interval = 100; //quick for undo/redo
            if (!blnUndo)
            {
                rtbi.Undo();
                blnUndo = true;
                timer1.Start();
            }
        }

        /// <summary>
        /// Same press-and-hold scheme as Undo, using blnRedo.
        /// </summary>
        private void btnRedo_MouseDown(object sender, MouseEventArgs e)
        {
            timer1.Interval = 100; //quick for undo/redo
            if (!blnRedo)
            {
                rtbi.Redo();
                blnRedo = true;
                timer1.Start();
            }
        }

        private void btnUndo_MouseUp(object sender, MouseEventArgs e)
        {
            blnUndo = false;
        }

        private void btnRedo_MouseUp(object sender, MouseEventArgs e)
        {
            blnRedo = false;
        }

        /// <summary>
        /// Undo takes priority if both flags are set. The timer stops itself on the first tick
        /// after both buttons are released.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (blnUndo)
            {
                rtbi.Undo();
            }
            else if (blnRedo)
            {
                rtbi.Redo();
            }
            else
            {
                timer1.Stop();
            }
        }

        /// <summary>
        /// The zoom handlers pass reciprocal factors, 1.1 here and 1/1.1 (about 0.909) below, so
        /// one press of each leaves a combined factor of 1.
        /// </summary>
        private void btnZoomOut_MouseDown(object sender, MouseEventArgs e)
        {
            rtbi.buttonZoom(1.1);
        }

        private void btnZoomOut_MouseUp(object sender, MouseEventArgs e)
        {
        }

        private void btnZoomIn_MouseDown(object sender, MouseEventArgs e)
        {
            rtbi.buttonZoom(1 / 1.1);
        }

        private void btnZoomIn_MouseUp(object sender, MouseEventArgs e)
        {
        }

        private void btnZoomOut_MouseLeave(object sender, EventArgs e)
        {
        }

        private void btnZoomIn_MouseLeave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Minimizes the form held in Program.frm.
        /// </summary>
        private void btnMinify_MouseDown(object sender, MouseEventArgs e)
        {
            Program.frm.WindowState = FormWindowState.Minimized;
        }

        private void rtbi_MouseClick(object sender, MouseEventArgs e)
        {
        }

        private void rtbi_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void rtbi_MouseHover(object sender, System.EventArgs e)
        {
        }

        private void dropBuiltinFuncs_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Adds up the Location of c and of each ancestor below the topmost one, which is not
        /// added. A button at (10,5) in a panel at (20,30) on a form gives (30,35), whatever the
        /// form's own position.
        /// </summary>
        private Point LocationOnClient(Control c)
        {
            Point p = new Point(0, 0);
            while (c.Parent != null)
            {
                p.Offset(c.Location);
                c = c.Parent;
            }
            return p;
        }

        /// <summary>
        /// Returns true only when the text was written. With callRequester set or no path yet, a
        /// save dialog picks the file and the chosen path is returned through filepath; otherwise
        /// the text goes straight to filepath. Cancelling the dialog returns false with no message,
        /// and any write exception is caught and reported in a message box.
        /// </summary>
        public bool genericTextFileSave(string text, ref string filepath, bool callRequester = true, string filetype = "Text", string extension = "txt")
        {
            //callRequester is true on first save, which pops up a save file dialog box.
            text = wstring.toNotepadCarriageReturns(text);
            bool retval = false;
            // An empty filepath forces the dialog even when callRequester is false.
            if (filepath == "" || callRequester)
            {
                using (SaveFileDialog saveFile1 = new SaveFileDialog())
                {
                    // For filetype "OpalCalc Text" and extension "otxt" this gives "OpalCalc
                    // Text|*.otxt|All|*.*".
                    saveFile1.Filter = filetype + "|*." + extension + "|All|*.*";
                    if (saveFile1.ShowDialog(this) == DialogResult.OK)
                    {
                        try
                        {
                            System.IO.File.WriteAllText(saveFile1.FileName, text);
                            // filepath is updated only after the write succeeds, so a failed write
                            // leaves the caller's previous path.
                            filepath = saveFile1.FileName;
                            retval = true;
                        }
                        catch
                        {
                            System.Windows.Forms.MessageBox.Show(Program.frm, "Error writing " + filetype + " file");
                        }
                    }
                }
            }
            else
            {
                try
                {
                    System.IO.File.WriteAllText(filepath, text);
                    retval = true;
                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show(Program.frm, "Error writing " + filetype);
                    System.Windows.Forms.MessageBox.Show(Program.frm, "_" + filepath + "_\n_" + text + "_");
                }
            }
            return retval;
        }

        /// <summary>
        /// With changed set, '*' follows the file name. For a loaded file sums\a.otxt the title
        /// becomes "a.otxt*  -  " followed by rtbi.opalCalcTitle.
        /// </summary>
        public void setBarTitle(bool changed = false)
        {
            if (changed)
            {
                Program.frm.Text = Path.GetFileName(rtbi.loadedFile) + "*  -  " + rtbi.opalCalcTitle;
            }
            else
            {
                Program.frm.Text = Path.GetFileName(rtbi.loadedFile) + "  -  " + rtbi.opalCalcTitle;
            }
        }

        /// <summary>
        /// rtbi.loadedFile is passed by reference, so a path chosen in the dialog becomes the
        /// document's file. Only on success does the title lose its '*', saved become true and Save
        /// become disabled; a failure leaves the sheet marked unsaved.
        /// </summary>
        public void saveDoc(bool callRequester)
        {
            bool ret = genericTextFileSave(rtbi.text, ref rtbi.loadedFile, callRequester, "OpalCalc Text", "otxt");
            if (ret)
            {
                setBarTitle(false);
                rtbi.saved = true;
                btnSave.Enabled = false;
            }
        }

        /// <summary>
        /// Lets the user pick a sheet and replaces rtbi's whole text with it. The file becomes
        /// loadedFile and the sheet is marked saved.
        /// </summary>
        public void openDoc()
        {
            openFile.Filter = "OpalCalc Text|*.otxt|All|*.*";
            DialogResult result = Program.frm.openFile.ShowDialog();
            if (result == DialogResult.OK)
            {
                string path = Program.frm.openFile.FileName;
                try
                {
                    // The file is read before rtbi.text changes, so an IOException during the read
                    // leaves the current sheet as it was.
                    string text = System.IO.File.ReadAllText(path);
                    text = wstring.toNewlineCarriageReturns(text);
                    rtbi.text = text;
                    rtbi.lineNumber = 999999; //force surgery to update all lines.
                    rtbi.surgery(0, true);
                    rtbi.loadedFile = path;
                    setBarTitle(false);
                    rtbi.saved = true;
                    btnSave.Enabled = false;
                }
                catch (System.IO.IOException)
                {
                    System.Windows.Forms.MessageBox.Show(Program.frm, "Error with loading file");
                }
            }
        }

        /// <summary>
        /// Returns the file's text with line endings converted, or null after a message box if
        /// reading fails with an IO or access error. An empty file returns "", which callers load
        /// as an empty sheet.
        /// </summary>
        public string open(string filepath)
        {
            string result = null;
            try
            {
                result = System.IO.File.ReadAllText(filepath);
                result = wstring.toNewlineCarriageReturns(result);
            }
            catch (Exception e) when (e is System.IO.IOException || e is UnauthorizedAccessException)
            {
                System.Windows.Forms.MessageBox.Show(Program.frm, "Error with loading file");
            }
            return result;
        }

        /// <summary>
        /// Loads a file by path, for example the one given at startup. With changeTitlebar false,
        /// loadedFile and the title keep their old values, so a later save goes to the previous
        /// file. Unlike openDoc(), it does not set saved or disable Save; Form1_Load does both
        /// itself after calling it.
        /// </summary>
        public void openDoc(string filepath, bool changeTitlebar = true)
        {
            string text = open(filepath);
            if (text == null)
            {
                return;
            }
            rtbi.text = text;
            rtbi.lineNumber = 999999; //force surgery to update all lines.
            rtbi.surgery(0, true);
            if (changeTitlebar)
            {
                rtbi.loadedFile = filepath;
                setBarTitle(false);
            }
            // Puts the caret at the end of the loaded text.
            rtbi.SelectionStart = rtbi.text.Length;
        }

        /// <summary>
        /// Copies the last non-blank line, then clears the line through rtbi.ClearLine.
        /// </summary>
        public void cutSumToClipboard()
        {
            copySumToClipboard();
            rtbi.ClearLine();
            rtbi._cursorlock = true;
        }

        /// <summary>
        /// When the output box has focus it is only copied from and Save is left alone. In the
        /// input box, a selection is cut; with no selection the last non-blank line is copied and
        /// the line cleared. Either way Save is enabled.
        /// </summary>
        public void cut()
        {
            if (rtbo.Focused)
            {
                rtbo.Copy();
            }
            else
            {
                if (rtbi.SelectionLength > 0)
                {
                    rtbi.Cut();
                }
                else
                {
                    //Copy to clipboard and delete the line
                    copySumToClipboard();
                    rtbi.ClearLine();
                    rtbi._cursorlock = true;
                }
                Program.frm.btnSave.Enabled = true;
            }
        }

        /// <summary>
        /// The status label shows the copied text in quotes, for example "2+3" copied.
        /// </summary>
        public void copySumToClipboard()
        {
            //Copy to clipboard but don't delete the line
            string NBline = rtbi.getLastNonBlankLine();
            // Empty text is kept away from Clipboard.SetText, which rejects an empty string.
            if (NBline != "")
            {
                Clipboard.SetText(NBline);
                liveHelp.Text = "\"" + NBline + "\" copied";
            }
        }

        public void copyAnswerToClipboard()
        {
            // The answer is looked up from the caret's current line number.
            string NBAnswer = calculator.returnLastNonBlankAnswer(rtbi.getLineNumber());
            if (NBAnswer != "")
            {
                Clipboard.SetText(NBAnswer);
                liveHelp.Text = "\"" + NBAnswer + "\" copied";
            }
        }

        public void copySumAndAnswerToClipboard()
        {
            // Joins the sum and its answer with " = ", so sum 2+3 with answer 5 copies "2+3 = 5".
            string text = rtbi.getLastNonBlankLine() + " = " + calculator.returnLastNonBlankAnswer(rtbi.getLineNumber());

            if (text != "")
            {
                Clipboard.SetText(text);
                liveHelp.Text = "\"" + text + "\" copied";
            }
        }

        /// <summary>
        /// Chooses what to copy in the same order as cut: the focused output box, then an input
        /// selection, then the last non-blank line. Unlike cut it changes neither the text nor the
        /// Save button.
        /// </summary>
        public void copy()
        {
            if (rtbo.Focused)
            {
                rtbo.Copy();
                liveHelp.Text = "Clip copied";
            }
            else
            {
                if (rtbi.SelectionLength > 0)
                {
                    rtbi.Copy();
                    liveHelp.Text = "Clip copied";
                    rtbi._cursorlock = true;
                }
                else
                {
                    copySumToClipboard();
                    //sometimes the mouse moves a bit and a new Sum gets inserted.
                    rtbi._cursorlock = true;
                }
            }
        }

        /// <summary>
        /// Save is enabled after every paste, whether or not anything was inserted.
        /// </summary>
        public void paste()
        {
            rtbi.safePaste();
            Program.frm.btnSave.Enabled = true;
        }

        private void btnClear_MouseDown(object sender, MouseEventArgs e)
        {
            rtbi._clear();
        }

        private void btnCut_MouseDown(object sender, MouseEventArgs e)
        {
            cut();
        }

        private void btnCopy_MouseDown(object sender, MouseEventArgs e)
        {
            copy();
        }

        private void btnPaste_MouseDown(object sender, MouseEventArgs e)
        {
            paste();
        }

        /// <summary>
        /// Toggles the stored flag, refreshes the options form only if one exists and is not
        /// disposed, and then calls rtbi.keepOnTop.
        /// </summary>
        private void btnOnTop_Click(object sender, System.EventArgs e)
        {
            Program.frm.windowOnTop = !Program.frm.windowOnTop;
            if (Program.frm.opt != null && !Program.frm.opt.IsDisposed)
            {
                Program.frm.opt.setFormFields();
            }
            rtbi.keepOnTop();
        }

        private void btnRepeatLine_MouseDown(object sender, MouseEventArgs e)
        {
            rtbi.CopyLine();
        }

        private void btnRemoveLine_MouseDown(object sender, MouseEventArgs e)
        {
            rtbi.RemoveLine();
        }

        /// <summary>
        /// Inserts s at character index i in colour c. A zero-length selection is placed at i
        /// first, so setting SelectedText inserts rather than overwrites, and SelectionColor set
        /// beforehand colours the new text.
        /// </summary>
        private void rtbInsert(int i, string s, RichTextBox rtb, Color c)
        {
            rtb.SelectionStart = i;
            rtb.SelectionLength = 0;
            rtb.SelectionColor = c;
            rtb.SelectedText = s;
        }

        /// <summary>
        /// Deletes characters from start up to, but not including, end by selecting them and
        /// replacing them with "".
        /// </summary>
        private void rtbRemove(int start, int end, RichTextBox rtb)
        {
            rtb.SelectionStart = start;
            rtb.SelectionLength = end - start;
            rtb.SelectedText = "";
        }

        /// <summary>
        /// Returns RTF for the All Q&amp;A box. Each line's answer is spliced in just before that
        /// line's \par, laid out according to printExportGapType. answers[j] belongs to the j-th
        /// line of rtb.Text. Tab stop positions come from rtb's on-screen character positions, so
        /// they depend on rtb's current layout; showAllQA passes a box with WordWrap off.
        /// </summary>
        public string createAllQAAnswers(RichTextBox rtb, string[] answers, int tabSize, int space, string printExportGapType)
        {
            // Mono writes the RTF with "\n" line ends where the code below expects "\r\n", and ends
            // the box with one more empty paragraph than the sheet has lines: both are undone here.
            string rtfStr = rtb.Rtf.Replace("\r\n", "\n").Replace("\n", "\r\n");
            string str = rtb.Text;
            // For example, text "1+1\n2+2\n" splits into 3 pieces against 2 answers. The final
            // "\n" is dropped, and so is the last "\par\r\n", which is 6 characters.
            if (str.EndsWith("\n") && str.Split('\n').Length > answers.Length)
            {
                str = str.Substring(0, str.Length - 1);
                rtfStr = rtfStr.Remove(rtfStr.LastIndexOf("\\par\r\n"), 6);
            }
            if (str.Length == 0)
            {
                return "";
            }

            // In CSV and TSV modes every line becomes a quoted field. Existing quotes are doubled
            // first, so the quotes added below are the only single ones.
            if (printExportGapType == "CSV" || printExportGapType == "TSV")
            {
                //escape all existing quotes
                rtfStr = rtfStr.Replace("\"", "\"\"");

                //need one at the beginning of rtf text, after the first space following "\fs"
                int idx = rtfStr.IndexOf("\\fs");
                // The first space after "\fs" ends the font size word, so for "\fs28 1+1" the
                // opening quote goes directly before "1+1".
                int idx2 = rtfStr.IndexOf(" ", idx);
                rtfStr = rtfStr.Insert(idx2 + 1, "\"");

                //need to add one immediately after every "\par\r\n"
                int lnIdx = rtfStr.IndexOf("\\par\r\n");
                // Each search restarts just past the previous match, so every line gets one
                // opening quote after its \par.
                while (lnIdx > -1)
                {
                    rtfStr = rtfStr.Insert(lnIdx + 6, "\"");
                    lnIdx = rtfStr.IndexOf("\\par\r\n", lnIdx + 1);
                }

                //last one is actually "\par\r\n\"}" due to the way I did it, so must take the one for last line out
                if (rtfStr.EndsWith("\"}\r\n"))
                {
                    // The RTF ends with the quote, '}' and "\r\n", so Length-4 is the quote, which
                    // opened a line that does not exist.
                    rtfStr = rtfStr.Remove(rtfStr.Length - 4, 1);
                }
            }

            string[] lines = new ZlineReader(str, false, false).ToArray();
            int[] ls = new int[lines.Length];
            // A graphics object is created only to read the screen DPI, and is disposed right
            // away.
            Graphics g = this.CreateGraphics();
            // Twips per pixel: 1440 twips make an inch, so at 96 DPI this is 15.
            double twip = 1440.0 / g.DpiX;
            g.Dispose();
            int rmost = 1;
            int rind = 0;
            int j = 0;
            // ls[j] gets the pixel x of each line's end: the '\n', or one past the last character
            // for a final line with no '\n'. rind records the end of the rightmost line that has a
            // non-empty answer. rmost starts at 1, so if no answered line ends beyond x = 1, rind
            // stays 0.
            for (int o = 0; o < str.Length; o++)
            {
                if (str[o] == '\n')
                {
                    ls[j] = rtb.GetPositionFromCharIndex(o).X;
                    if (ls[j] > rmost && answers[j] != null && answers[j].Length > 0)
                    {
                        rmost = ls[j];
                        rind = o;
                    }
                    j++;
                }
                else if (o == str.Length - 1)
                {
                    ls[j] = rtb.GetPositionFromCharIndex(o + 1).X;
                    if (ls[j] > rmost && answers[j] != null && answers[j].Length > 0)
                    {
                        rmost = ls[j];
                        rind = o + 1;
                    }
                    j++;
                }
            }

            //Change these up until they look right, for different screen resolutions
            double buffer = 1.05;
            // The answer tab stop in twips. At 96 DPI, with the rightmost end at x = 201 and space
            // = 4, it is (200×15 + 4×15×8)×1.05 = 3654.
            rmost = (int)((((rtb.GetPositionFromCharIndex(rind).X - 1) * twip) + ((space * twip) * 8)) * buffer);
            j = 0;
            int[] tabs = new int[ls.Length];
            // Up to 100 tab positions are stored per line, one for each tab character.
            int[,] tabidxs = new int[ls.Length, 100];
            for (int x = 0; x < ls.Length; x++)
            {
                tabs[x] = 0;
            }
            int k;
            StringBuilder tabsStr = new StringBuilder();
            for (k = 0; k < str.Length; k++)
            {
                if (k > 0 && str[k - 1] == '\t')
                {
                    // For each character that follows a tab, its x position is recorded as that
                    // line's next tab stop. The position is converted at a fixed 15 twips per
                    // pixel and multiplied by the same 1.05 buffer.
                    tabidxs[j, tabs[j]] = (int)(((rtb.GetPositionFromCharIndex(k).X - 1) * 15) * buffer);
                    tabsStr.Append(tabidxs[j, tabs[j]].ToString() + " ");
                    tabs[j]++;
                }
                if (str[k] == '\n')
                {
                    j++;
                    tabsStr.Append('\n');
                }
            }
            StringBuilder sb = new StringBuilder();
            j = 0; //line number
            string curColCode = "";
            // Copies the RTF one character at a time. At each "\par\r" the backslash is replaced
            // by the answer block followed by a new backslash, so the "par\r\n" copied next still
            // forms a \par.
            for (int i = 0; i < rtfStr.Length; i++)
            {
                bool writeAnswer = false;
                // Remembers the last colour word, such as "\cf2", ending at the next space or
                // backslash, so the line's colour is restored after its answer.
                if (rtfStr[i] == '\\' && rtfStr[i + 1] == 'c' && rtfStr[i + 2] == 'f')
                {
                    //get the chars between \cf and the space/'\' that comes after that number
                    int spaceIdx = rtfStr.IndexOf(' ', i + 1);
                    int backIdx = rtfStr.IndexOf('\\', i + 1);
                    int endIdx = (spaceIdx < backIdx && spaceIdx != -1) ? spaceIdx : backIdx;
                    curColCode = rtfStr.Substring(i, endIdx - i);
                }
                // Line j matches the j-th \par. The trailing paragraph trimmed above is what keeps
                // this count in step with answers.
                if (rtfStr[i] == '\\' && rtfStr[i + 1] == 'p' && rtfStr[i + 2] == 'a' && rtfStr[i + 3] == 'r' && rtfStr[i + 4] == '\r')
                {
                    // The answer goes into RTF: characters past ASCII (such as £) are escaped.
                    StringBuilder outRtf = new StringBuilder();
                    // A null answer adds nothing.
                    foreach (char c in answers[j] ?? "")
                    {
                        outRtf.Append(wstring.GetRtfUnicodeOfChar(c));
                    }
                    string outStr = outRtf.ToString();
                    // writeAnswer is false here, so \cf0, the default colour, always starts the
                    // answer block.
                    if (!writeAnswer)
                    {
                        sb.Append(@"\cf0 ");
                    }
                    // Tab and Spaces modes write a tab and then the answer. \pard followed by one
                    // \tx per tab in the line plus a final \tx at rmost puts every answer at the
                    // same column.
                    if (printExportGapType == "Tab" || printExportGapType == "Spaces")
                    {
                        sb.Append(@"\tab ");
                        sb.Append(outStr);
                        sb.Append(curColCode);
                        sb.Append(@"\pard");
                        for (int k2 = 0; k2 < tabs[j]; k2++)
                        {
                            sb.Append(@"\tx" + tabidxs[j, k2]);
                        }
                        sb.Append(@"\tx" + rmost.ToString());
                    }

                    // Only answered lines get a gap, made of space spaces, '=' and space more
                    // spaces: with space = 4 this reads "    =    " followed by the answer.
                    if (printExportGapType == "Equals")
                    {
                        if (answers[j] != null && answers[j].Length > 0)
                        {
                            for (int k2 = 0; k2 < space; k2++)
                            {
                                sb.Append(" ");
                            }
                            sb.Append("=");
                            for (int k2 = 0; k2 < space; k2++)
                            {
                                sb.Append(" ");
                            }
                            sb.Append(outStr);
                            sb.Append(curColCode);
                        }

                    }

                    if (printExportGapType == "CSV")
                    {
                        sb.Append("\",\"");
                        sb.Append(outStr);
                        sb.Append(curColCode);
                        sb.Append("\"");
                    }

                    if (printExportGapType == "TSV")
                    {
                        sb.Append("\"\t\"");
                        sb.Append(outStr);
                        sb.Append(curColCode);
                        sb.Append("\"");
                    }

                    //need the backslash after par preserved
                    sb.Append("\\");
                    j++;
                }
                else
                {
                    // Characters outside a \par are copied unchanged, including the rest of each
                    // \cf word.
                    sb.Append(rtfStr[i]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Opens the All Q&amp;A window, or brings an open one to the front, and fills it. The
        /// input's RTF is captured while rtbi is briefly recoloured with the "Snow" profile, then
        /// the user's colour profile is restored.
        /// </summary>
        public void showAllQA()
        {
            if (allQaList == null || allQaList.IsDisposed)
            {
                allQaList = new AllQA();
            }
            else
            {
                allQaList.BringToFront();
            }
            // A temporary box with WordWrap off holds the copy, so line ends and tab positions
            // follow logical lines; it is disposed once the answers are merged.
            RichTextBox rtemp = new RichTextBox();
            rtemp.WordWrap = false;
            //Highlight the same as the text in rtbi, not rtbo.
            ZRichTextBox.suspendDrawing(rtbi);
            // Drawing of rtbi stays suspended while it is recoloured and restored.
            rtbi.SelectionStart = 0;
            //format to just colour it moderately uniformly
            calculator.colours.set("Snow", calculator.textSaturation, calculator.GUISaturation);
            rtbi._update();
            // Copied while the Snow colours are applied, before the profile is switched back.
            rtemp.Rtf = rtbi.Rtf;
            // The stored Q&A geometry is applied each time the window is shown.
            allQaList.WindowState = qaWindowState;
            allQaList.Width = qawidth; //this is necessary for restoring all of this, but causes problems
            allQaList.Height = qaheight;
            allQaList.Location = new Point(qalocx, qalocy);
            calculator.colours.set(calculator.colourProfile, calculator.textSaturation, calculator.GUISaturation);
            rtbi._update();
            ZRichTextBox.resumeDrawing(rtbi);
            allQaList.Show();

            // Answers come from calculator.answerWhole, laid out with printExtraSpace and
            // printExportGapType.
            allQaList.txtAllQAb.Rtf = createAllQAAnswers(rtemp, calculator.answerWhole, rtbi.tabSize, printExtraSpace, printExportGapType);
            rtemp.Dispose();

            allQaList.qalock = false; //the txtAllQAb_TextChanged must set it back to true
        }

        private void NbtnQA_Click(object sender, EventArgs e)
        {
            showAllQA();
        }

        /// <summary>
        /// Builds the Q&amp;A as plain text: each line of rtbi.text followed by its answer in the
        /// chosen gap style, with "\r\n" after every line. Empty lines stay blank with no answer or
        /// quotes, even in CSV and TSV. With any gap type not tested below, the answer follows the
        /// line with no gap.
        /// </summary>
        public string accumulateQA()
        {
            StringBuilder resultStr = new StringBuilder();
            string[] lines = new ZlineReader(rtbi.text, false, false).ToArray();
            int whitespaceColumnWidth = 0;
            int tabWidth = 0;
            if (printExportGapType == "Spaces") //Add extra 48 pixels for whitespace
            {
                // tabWidth is a tab's width in characters, 48 pixels rounded up: a 7-pixel
                // character gives ceil(6.86) = 7. It stays 0 outside Spaces mode, and only Spaces
                // branches use it, so the modulo never divides by zero.
                tabWidth = (int)Math.Ceiling(48.0f / rtbi.charPixelWidth());
                for (int i = 0; i < lines.Length; i++)
                {
                    int wcount = 0;
                    for (int j = 0; j < lines[i].Length; j++)
                    {
                        if (lines[i][j] != '\t')
                        {
                            wcount++;
                        }
                        else
                        {
                            // Moves to the next multiple of tabWidth: with tabWidth 7, a count of
                            // 10 becomes 14, and a count already at 14 moves a full stop to 21.
                            int rem = tabWidth - (wcount % tabWidth);
                            wcount += rem;
                        }
                    }
                    // Only lines with an answer widen the column, so a long unanswered line does
                    // not push answers right.
                    if (wcount > whitespaceColumnWidth && calculator.answerWhole[i] != "")
                    {
                        whitespaceColumnWidth = wcount;
                    }
                }
            }
            for (int i = 0; i < lines.Length; i++)
            {
                string answer = calculator.answerWhole[i];

                // The empty check runs before any CSV quoting, so blank lines have no fields.
                if (lines[i] == "")
                {
                    resultStr.Append("\r\n"); //leave a space
                    continue;
                }

                // Opens the line's quoted field and doubles quotes inside both the line and its
                // answer.
                if (printExportGapType == "CSV" || printExportGapType == "TSV")
                {
                    resultStr.Append("\"");
                    lines[i] = lines[i].Replace("\"", "\"\"");
                    answer = answer.Replace("\"", "\"\"");
                }
                string text = lines[i];
                if (printExportGapType == "Spaces")
                {
                    StringBuilder tab = new StringBuilder();
                    int rem = 0;
                    int wcount = 0;

                    for (int j = 0; j < text.Length; j++)
                    {
                        if (text[j] != '\t')
                        {
                            tab.Append(text[j]);
                            wcount++;
                        }
                        else
                        {
                            // Tabs are expanded to spaces with the same stop rule as the width
                            // pass above, so text.Length matches the width measured there.
                            rem = tabWidth - (wcount % tabWidth);
                            wcount += rem;
                            StringBuilder sb = new StringBuilder();
                            for (int k = 0; k < rem; k++)
                            {
                                sb.Append(" ");
                            }
                            tab.Append(sb.ToString());
                        }
                    }
                    text = tab.ToString();
                }
                resultStr.Append(text);
                // CSV and TSV always write the separator and an answer field, so every non-empty
                // row has two fields even when the answer is "".
                if (calculator.answerWhole[i] != "" || printExportGapType == "CSV" || printExportGapType == "TSV")
                {
                    if (printExportGapType == "Equals")
                    {
                        resultStr.Append(" = ");
                    }

                    if (printExportGapType == "Tab")
                    {
                        resultStr.Append("\t");
                    }

                    if (printExportGapType == "Spaces")
                    {
                        // Pads to a shared column: with column width 14, a 10-character line and
                        // printExtraSpace 4, this gives 8, and the +1 makes 9 spaces, so the
                        // answer starts at column 19 (14 + 4 + 1) on every line.
                        int leftp = whitespaceColumnWidth - text.Length + printExtraSpace;
                        if (leftp < 0)
                        {
                            leftp = 0;
                        }
                        // Even a line wider than the column gets one space before its answer.
                        leftp += 1;
                        for (int j = 0; j < leftp; j++)
                        {
                            resultStr.Append(" ");
                        }
                    }

                    if (printExportGapType == "CSV")
                    {
                        resultStr.Append("\",\"");
                    }

                    if (printExportGapType == "TSV")
                    {
                        resultStr.Append("\"\t\"");
                    }
                    resultStr.Append(answer);
                    if (printExportGapType == "CSV" || printExportGapType == "TSV")
                    {
                        resultStr.Append("\"");
                    }
                }
                resultStr.Append("\r\n");
            }
            return resultStr.ToString();
        }
    }
}
