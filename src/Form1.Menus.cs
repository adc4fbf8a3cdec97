/*
 * Applies colour profiles to the main form and handles its menus: preferences files, clearing user
 * data, editing commands, unit pickers, help links, user text files, closing, session restore and
 * printing. The unit combo boxes map a chosen display name back to a unit key with getKeyFromValue
 * and insert that key at the input box caret. closeProgram is the single close path. Both the
 * FormClosing event and quitRoutine reach it, and the quit flag set by quitRoutine decides whether
 * the window may hide to the tray instead of closing. Printing builds its text while the colours
 * are switched to the "Snow" profile, then restores the user's profile.
 */
namespace OpalCalc
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Globalization;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public partial class Form1 : Form
    {
        /// <summary>
        /// Returns "left", "right", "top" or "bottom" for the ToolStripContainer panel that holds
        /// the strip, found by comparing the strip's parent with each of the container's four
        /// panels. It returns the text "null" when no panel matches.
        /// </summary>
        private string getToolStripRegion(ToolStrip t)
        {
            // The strip must sit directly in a ToolStripPanel whose parent is a
            // ToolStripContainer; the lookup depends on both levels of that nesting.
            ToolStripPanel parent = t.Parent as ToolStripPanel;
            ToolStripContainer grandparent = parent.Parent as ToolStripContainer;
            if (parent == grandparent.LeftToolStripPanel)
            {
                return "left";
            }
            if (parent == grandparent.RightToolStripPanel)
            {
                return "right";
            }
            if (parent == grandparent.TopToolStripPanel)
            {
                return "top";
            }
            if (parent == grandparent.BottomToolStripPanel)
            {
                return "bottom";
            }
            // This is a literal string, not a null reference, so callers can store and compare it
            // like the four region names.
            return "null";
        }

        /// <summary>
        /// Pushes the current ColourProfile onto the form, the four tool-strip panels, the split
        /// container, both rich text boxes, the search box and the drop-down items of every menu
        /// listed below. Call it after the calculator's colours change so the visible controls
        /// match.
        /// </summary>
        public void setFormColours()
        {
            ColourProfile cols = calculator.colours;
            this.BackColor = cols.windowsBackground;
            this.toolStripContainer1.TopToolStripPanel.BackColor = cols.windowsBackground;
            this.toolStripContainer1.LeftToolStripPanel.BackColor = cols.windowsBackground;
            this.toolStripContainer1.RightToolStripPanel.BackColor = cols.windowsBackground;
            this.toolStripContainer1.BottomToolStripPanel.BackColor = cols.windowsBackground;
            this.splitContainer1.BackColor = cols.buttonBackground;
            // The "Snow" profile is the only one given black live-help text; every other profile
            // name gets white.
            if (calculator.colourProfile == "Snow")
            {
                this.liveHelp.ForeColor = System.Drawing.Color.Black;
            }
            else
            {
                this.liveHelp.ForeColor = System.Drawing.Color.White;
            }
            this.rtbi.BackColor = cols.inputBackground;
            this.rtbo.BackColor = cols.outputBackground;
            this.rtbo.ForeColor = cols.outputFontColor;
            this.searchbox.BackColor = cols.outputBackground;
            this.searchbox.ForeColor = cols.outputFontColor;
            // Each menu's items are coloured one by one because the colours of a drop-down's items
            // are not taken from the form. A menu missing from this list keeps its old colours.
            foreach (ToolStripItem mitem in this.menu.DropDownItems)
            {
                mitem.BackColor = calculator.colours.menuBackground2;
                mitem.ForeColor = calculator.colours.menuText;
            }
            foreach (ToolStripItem mitem in this.menuEdit.DropDownItems)
            {
                mitem.BackColor = calculator.colours.menuBackground2;
                mitem.ForeColor = calculator.colours.menuText;
            }
            foreach (ToolStripItem mitem in this.menuSearch.DropDownItems)
            {
                mitem.BackColor = calculator.colours.menuBackground2;
                mitem.ForeColor = calculator.colours.menuText;
            }
            foreach (ToolStripItem mitem in this.menuPrefs.DropDownItems)
            {
                mitem.BackColor = calculator.colours.menuBackground2;
                mitem.ForeColor = calculator.colours.menuText;
            }

            foreach (ToolStripItem mitem in this.menuPrint.DropDownItems)
            {
                mitem.BackColor = calculator.colours.menuBackground2;
                mitem.ForeColor = calculator.colours.menuText;
            }
            foreach (ToolStripItem mitem in this.btnHelp.DropDownItems)
            {
                mitem.BackColor = calculator.colours.menuBackground2;
                mitem.ForeColor = calculator.colours.menuText;
            }
            foreach (ToolStripItem mitem in this.exampleToolStripMenuItem.DropDownItems)
            {
                mitem.BackColor = calculator.colours.menuBackground2;
                mitem.ForeColor = calculator.colours.menuText;
            }
            foreach (ToolStripItem mitem in this.dropCommands.DropDownItems)
            {
                mitem.BackColor = calculator.colours.menuBackground2;
                mitem.ForeColor = calculator.colours.menuText;
            }

            // The live-help label shows the profile name only when eventLock is clear, so code
            // that sets colours while holding the lock leaves the help text alone.
            if (!eventLock)
            {
                this.liveHelp.Text = calculator.colourProfile;
            }
            // The three tool strips are invalidated so they repaint with the new colours straight
            // away.
            this.toolStrip1.Invalidate();
            this.toolStrip2.Invalidate();
            this.toolStrip3.Invalidate();
        }

        /// <summary>
        /// WM_SETREDRAW with false stops the window from painting. Pair every call with
        /// StartRepaint, or the form stays frozen on screen.
        /// </summary>
        private void StopRepaint()
        {
            SendMessage(this.Handle, WM_SETREDRAW, false, 0);
        }
        /// <summary>
        /// Turning redraw back on does not repaint the changes made while it was off, so Invalidate
        /// forces a full repaint.
        /// </summary>
        private void StartRepaint()
        {
            SendMessage(this.Handle, WM_SETREDRAW, true, 0);
            this.Invalidate();
        }

        /// <summary>
        /// A timer tick refreshes currency rates with the argument false, while the manual update
        /// handler passes true. It then refreshes the help label and runs the input box's
        /// MasterUpdate.
        /// </summary>
        private void dailyTimer_Tick(object sender, EventArgs e)
        {
            calculator.updateCurrencies(false);
            this.liveHelp.Text = calculator.help;
            this.rtbi.MasterUpdate();
        }

        /// <summary>
        /// Serialises the current preferences with savePrefs and writes them to defaultPrefs.txt.
        /// The name is joined to userPath with no separator, so userPath must already end with one.
        /// A write failure is shown in a message box and not rethrown.
        /// </summary>
        public void saveDefaultPrefs()
        {
            string prefs = savePrefs();
            try
            {
                File.WriteAllText(calculator.userPath + "defaultPrefs.txt", prefs);
            }
            catch
            {
                MessageBox.Show(Program.frm, "Error writing default prefs");
            }
        }

        /// <summary>
        /// The search box is hidden before saving, as the other save paths in this file also do.
        /// </summary>
        private void saveAsDefaultPrefsToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.searchbox.Visible = false;
            this.saveDefaultPrefs();
        }

        /// <summary>
        /// adjustFormFromPrefs runs even when loading fails, so the form always shows whatever
        /// preference state is left after the attempt.
        /// </summary>
        private void loadDefaultPrefsToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            try
            {
                this.loadPreferences(calculator.userPath + "defaultPrefs.txt");
            }
            catch
            {
                MessageBox.Show(Program.frm, "Error loading default preferences");
            }
            this.adjustFormFromPrefs();
        }

        /// <summary>
        /// Order matters here. Defaults are reset first, then written to the defaults file so the
        /// next load sees factory values, then applied to the form.
        /// </summary>
        private void restoreFactorySettingsToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.resetFactoryDefaults();
            this.saveDefaultPrefs();
            this.adjustFormFromPrefs();
        }

        /// <summary>
        /// path starts empty and is passed by reference so the save routine can fill it. The value
        /// is not used afterwards.
        /// </summary>
        private void savePrefsAsToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.searchbox.Visible = false;
            string prefs = savePrefs();
            string path = "";
            this.genericTextFileSave(prefs, ref path, true, "Text", "txt");
        }

        /// <summary>
        /// Nothing happens unless the open dialog returns OK. Load errors are reported, and the
        /// form is still adjusted afterwards.
        /// </summary>
        private void loadPrefsAsToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            DialogResult dr = this.openFile.ShowDialog();
            if (dr == System.Windows.Forms.DialogResult.OK)
            {
                string path = this.openFile.FileName;
                try
                {
                    this.loadPreferences(path);
                }
                catch
                {
                    MessageBox.Show(Program.frm, "Error loading custom preferences");
                }
                this.adjustFormFromPrefs();
            }
        }
        
        /// <summary>
        /// After confirmation, empties the in-memory function list and saves it through the input
        /// box, which overwrites the stored functions. The drop-down keeps one placeholder item so
        /// that resetting it to index 0 elsewhere still has an item to select.
        /// </summary>
        private void clearUserFuncs_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(Program.frm, "Really delete functions?", "Confirm delete", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                calculator.customFuncs.Clear();
                this.rtbi.saveCustomStoredFuncs();
                this.dropOwnFunctions.Items.Clear();
                this.dropOwnFunctions.Items.Add("Own functions");
            }
        }

        /// <summary>
        /// The variables file is deleted first. File.Delete does not throw when the file is simply
        /// absent, and any other failure is reported. The in-memory variables and the drop-down are
        /// cleared either way.
        /// </summary>
        private void clearUserVars_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(Program.frm, "Really delete variables?", "Confirm delete", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                try
                {
                    File.Delete(calculator.userPath + "userVariables.txt");
                }
                catch
                {
                    MessageBox.Show(Program.frm, "Error delete user variables text file");
                }
                calculator.customStoredVars.Clear();
                this.dropOwnStoredVariables.Items.Clear();
                this.dropOwnStoredVariables.Items.Add("Own stored variables");
            }
        }

        /// <summary>
        /// After confirmation, deletes userUnits.txt and leaves the drop-down with only its
        /// placeholder item.
        /// </summary>
        private void clearUserUnits_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(Program.frm, "Really delete user units?", "Confirm delete", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                try
                {
                    File.Delete(calculator.userPath + "userUnits.txt");
                }
                catch
                {
                    MessageBox.Show(Program.frm, "Error delete user units text file");
                }
                this.dropOwnUnits.Items.Clear();
                this.dropOwnUnits.Items.Add("Own stored units");
            }
        }

        private void loadQuickstartTutorialToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.loadTutorial();
        }

        /// <summary>
        /// The menu check mark and the auto-save flag are each inverted, then the preferences are
        /// saved at once. The new setting therefore lasts even if the program later exits without
        /// saving its preferences.
        /// </summary>
        private void autoSaveToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.autoSaveToolStripMenuItem1.Checked = !this.autoSaveToolStripMenuItem1.Checked;
            this.calculator.autoSavePrefsOnExit = !this.calculator.autoSavePrefsOnExit;
            this.saveDefaultPrefs();
        }

        #region File-Edit
        /// <summary>
        /// The editing commands below all pass straight through to the input rich text box.
        /// </summary>
        private void clearDocumentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.rtbi._clear();
        }

        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.rtbi.Cut();
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.rtbi.Copy();
        }

        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.rtbi.safePaste();
        }

        private void undoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.rtbi.Undo();
        }

        private void redoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.rtbi.Redo();
        }

        /// <summary>
        /// This handler passes a factor of 1.4 and the zoom-in handler passes 1/1.4, about 0.714,
        /// so the two factors are reciprocals.
        /// </summary>
        private void zoomOutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.rtbi.buttonZoom(1.4);
        }

        private void zoomInToolStripMenuItem_Click(object sender, EventArgs e)
        {       
            this.rtbi.buttonZoom(1.0 / 1.4);
        }

        private void duplicateLineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.rtbi.CopyLine();
        }

        private void removeLineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.rtbi.RemoveLine();
        }

        #endregion

        #region Minimise

        /// <summary>
        /// Delegates to the input box's minimize routine.
        /// </summary>
        private void minifyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.rtbi.minimize();
        }

        #endregion

        #region Unit drop-down boxes
              
        /// <summary>
        /// Scans the dictionary in its enumeration order for an entry whose defaultName equals the
        /// shown text and whose defaultUnit flag is set, and returns that entry's key. For example,
        /// an entry keyed "cm" with defaultName "centimeter" and defaultUnit true turns
        /// "centimeter" into "cm". Entries with a matching name but defaultUnit false are skipped.
        /// When nothing matches it returns the text "null", which callers do not check for.
        /// </summary>
        private string getKeyFromValue(Dictionary<string, UnitInfo> d, string value)
        {
            foreach (string key in d.Keys)
            {
                if (d[key].defaultName == value)
                {
                    if (d[key].defaultUnit == true)
                    {
                        return key;
                    }
                }
            }
            return "null";
        }
       
        /// <summary>
        /// Every unit combo handler in this region follows this one. It skips blank and separator
        /// entries, turns the shown name into a unit key, inserts the key at the caret, moves the
        /// caret after it, closes the commands drop-down and resets the combo.
        /// </summary>
        private void mlength_SelectedIndexChanged(object sender, EventArgs e)
        {
            string name = this.mlength.SelectedItem.ToString();
            if ((name == "") || (name.Contains("----"))) //first option or seperator item selected
            {
                return;
            }
            name = getKeyFromValue(calculator.units, name);
            // With the caret at 5 and the key "cm", the key is inserted at index 5 and surgery
            // receives 7, which puts the caret just after the inserted text.
            this.rtbi.text = this.rtbi.text.Insert(this.rtbi.caret, name);
            this.rtbi.surgery(this.rtbi.caret + name.Length, true);
            this.dropCommands.HideDropDown();
            // Resetting to index 0 raises this handler again, and the guard above makes that
            // second call return without inserting anything.
            this.mlength.SelectedIndex = 0;
        }
        
        /// <summary>
        /// Same steps as the length handler, for the area combo box.
        /// </summary>
        private void marea_SelectedIndexChanged(object sender, EventArgs e)
        {
            string name = this.marea.SelectedItem.ToString();
            if ((name == "") || (name.Contains("----"))) //first option or seperator item selected
            {
                return;
            }
            name = getKeyFromValue(calculator.units, name);
            this.rtbi.text = this.rtbi.text.Insert(this.rtbi.caret, name);
            this.rtbi.surgery(this.rtbi.caret + name.Length, true);
            this.dropCommands.HideDropDown();
            this.marea.SelectedIndex = 0;
        }
        
        /// <summary>
        /// Same steps as the length handler, for the volume combo box.
        /// </summary>
        private void mvolume_SelectedIndexChanged(object sender, EventArgs e)
        {
            string name = this.mvolume.SelectedItem.ToString();
            if ((name == "") || (name.Contains("----"))) //first option or seperator item selected
            {
                return;
            }
            name = getKeyFromValue(calculator.units, name);
            this.rtbi.text = this.rtbi.text.Insert(this.rtbi.caret, name);
            this.rtbi.surgery(this.rtbi.caret + name.Length, true);
            this.dropCommands.HideDropDown();
            this.mvolume.SelectedIndex = 0;
        }
        
        /// <summary>
        /// Same steps as the length handler, for the mass combo box.
        /// </summary>
        private void mmass_SelectedIndexChanged(object sender, EventArgs e)
        {
            string name = this.mmass.SelectedItem.ToString();
            if ((name == "") || (name.Contains("----"))) //first option or seperator item selected
            {
                return;
            }
            name = getKeyFromValue(calculator.units, name);
            this.rtbi.text = this.rtbi.text.Insert(this.rtbi.caret, name);
            this.rtbi.surgery(this.rtbi.caret + name.Length, true);
            this.dropCommands.HideDropDown();
            this.mmass.SelectedIndex = 0;
        }
        
        /// <summary>
        /// Same steps as the length handler, for the line density combo box.
        /// </summary>
        private void mlinedensity_SelectedIndexChanged(object sender, EventArgs e)
        {
            string name = this.mlinedensity.SelectedItem.ToString();
            if ((name == "") || (name.Contains("----"))) //first option or seperator item selected
            {
                return;
            }
            name = getKeyFromValue(calculator.units, name);
            this.rtbi.text = this.rtbi.text.Insert(this.rtbi.caret, name);
            this.rtbi.surgery(this.rtbi.caret + name.Length, true);
            this.dropCommands.HideDropDown();
            this.mlinedensity.SelectedIndex = 0;
        }
        
        /// <summary>
        /// Same steps as the length handler, for the density combo box.
        /// </summary>
        private void mdensity_SelectedIndexChanged(object sender, EventArgs e)
        {
            string name = this.mdensity.SelectedItem.ToString();
            if ((name == "") || (name.Contains("----"))) //first option or seperator item selected
            {
                return;
            }
            name = getKeyFromValue(calculator.units, name);
            this.rtbi.text = this.rtbi.text.Insert(this.rtbi.caret, name);
            this.rtbi.surgery(this.rtbi.caret + name.Length, true);
            this.dropCommands.HideDropDown();
            this.mdensity.SelectedIndex = 0;
        }
        
        /// <summary>
        /// Same steps as the length handler, for the energy combo box.
        /// </summary>
        private void menergy_SelectedIndexChanged(object sender, EventArgs e)
        {
            string name = this.menergy.SelectedItem.ToString();
            if ((name == "") || (name.Contains("----"))) //first option or seperator item selected
            {
                return;
            }
            name = getKeyFromValue(calculator.units, name);
            this.rtbi.text = this.rtbi.text.Insert(this.rtbi.caret, name);
            this.rtbi.surgery(this.rtbi.caret + name.Length, true);
            this.dropCommands.HideDropDown();
            this.menergy.SelectedIndex = 0;
        }
        
        /// <summary>
        /// Same steps as the length handler, for the force combo box.
        /// </summary>
        private void mforce_SelectedIndexChanged(object sender, EventArgs e)
        {
            string name = this.mforce.SelectedItem.ToString();
            if ((name == "") || (name.Contains("----"))) //first option or seperator item selected
            {
                return;
            }
            name = getKeyFromValue(calculator.units, name);
            this.rtbi.text = this.rtbi.text.Insert(this.rtbi.caret, name);
            this.rtbi.surgery(this.rtbi.caret + name.Length, true);
            this.dropCommands.HideDropDown();
            this.mforce.SelectedIndex = 0;
        }
        
        /// <summary>
        /// Same steps as the length handler, for the power combo box.
        /// </summary>
        private void mpower_SelectedIndexChanged(object sender, EventArgs e)
        {
            string name = this.mpower.SelectedItem.ToString();
            if ((name == "") || (name.Contains("----"))) //first option or seperator item selected
            {
                return;
            }
            name = getKeyFromValue(calculator.units, name);
            this.rtbi.text = this.rtbi.text.Insert(this.rtbi.caret, name);
            this.rtbi.surgery(this.rtbi.caret + name.Length, true);
            this.dropCommands.HideDropDown();
            this.mpower.SelectedIndex = 0;
        }
        
        /// <summary>
        /// Same steps as the length handler, for the pressure combo box.
        /// </summary>
        private void mpressure_SelectedIndexChanged(object sender, EventArgs e)
        {
            string name = this.mpressure.SelectedItem.ToString();
            if ((name == "") || (name.Contains("----"))) //first option or seperator item selected
            {
                return;
            }
            name = getKeyFromValue(calculator.units, name);
            this.rtbi.text = this.rtbi.text.Insert(this.rtbi.caret, name);
            this.rtbi.surgery(this.rtbi.caret + name.Length, true);
            this.dropCommands.HideDropDown();
            this.mpressure.SelectedIndex = 0;
        }
        
        /// <summary>
        /// Same steps as the length handler, for the volume spread combo box.
        /// </summary>
        private void mvolspread_SelectedIndexChanged(object sender, EventArgs e)
        {
            string name = this.mvolspread.SelectedItem.ToString();
            if ((name == "") || (name.Contains("----"))) //first option or seperator item selected
            {
                return;
            }
            name = getKeyFromValue(calculator.units, name);
            this.rtbi.text = this.rtbi.text.Insert(this.rtbi.caret, name);
            this.rtbi.surgery(this.rtbi.caret + name.Length, true);
            this.dropCommands.HideDropDown();
            this.mvolspread.SelectedIndex = 0;
        }
        
        /// <summary>
        /// Same steps as the length handler, for the mass spread combo box.
        /// </summary>
        private void mmassspread_SelectedIndexChanged(object sender, EventArgs e)
        {
            string name = this.mmassspread.SelectedItem.ToString();
            if ((name == "") || (name.Contains("----"))) //first option or seperator item selected
            {
                return;
            }
            name = getKeyFromValue(calculator.units, name);
            this.rtbi.text = this.rtbi.text.Insert(this.rtbi.caret, name);
            this.rtbi.surgery(this.rtbi.caret + name.Length, true);
            this.dropCommands.HideDropDown();
            this.mmassspread.SelectedIndex = 0;
        }
        
        /// <summary>
        /// Same steps as the length handler, for the speed combo box.
        /// </summary>
        private void mspeed_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            string name = this.mspeed.SelectedItem.ToString();
            if ((name == "") || (name.Contains("----"))) //first option or seperator item selected
            {
                return;
            }
            name = getKeyFromValue(calculator.units, name);
            this.rtbi.text = this.rtbi.text.Insert(this.rtbi.caret, name);
            this.rtbi.surgery(this.rtbi.caret + name.Length, true);
            this.dropCommands.HideDropDown();
            this.mspeed.SelectedIndex = 0;
        }
        
        /// <summary>
        /// Same steps as the length handler, for the torque combo box.
        /// </summary>
        private void mtorque_SelectedIndexChanged(object sender, EventArgs e)
        {
            string name = this.mtorque.SelectedItem.ToString();
            if ((name == "") || (name.Contains("----"))) //first option or seperator item selected
            {
                return;
            }
            name = getKeyFromValue(calculator.units, name);
            this.rtbi.text = this.rtbi.text.Insert(this.rtbi.caret, name);
            this.rtbi.surgery(this.rtbi.caret + name.Length, true);
            this.dropCommands.HideDropDown();
            this.mtorque.SelectedIndex = 0;
        }
        
        /// <summary>
        /// Same steps as the length handler, for the data combo box.
        /// </summary>
        private void mdata_SelectedIndexChanged(object sender, EventArgs e)
        {
            string name = this.mdata.SelectedItem.ToString();
            if ((name == "") || (name.Contains("----"))) //first option or seperator item selected
            {
                return;
            }
            name = getKeyFromValue(calculator.units, name);
            this.rtbi.text = this.rtbi.text.Insert(this.rtbi.caret, name);
            this.rtbi.surgery(this.rtbi.caret + name.Length, true);
            this.dropCommands.HideDropDown();
            this.mdata.SelectedIndex = 0;
        }
        
        /// <summary>
        /// Same steps as the length handler, for the currency combo box. Currency entries are
        /// looked up in the same units dictionary.
        /// </summary>
        private void mcurrency_SelectedIndexChanged(object sender, EventArgs e)
        {
            string name = this.mcurrency.SelectedItem.ToString();
            if ((name == "") || (name.Contains("----"))) //first option or seperator item selected
            {
                return;
            }
            name = getKeyFromValue(calculator.units, name);
            this.rtbi.text = this.rtbi.text.Insert(this.rtbi.caret, name);
            this.rtbi.surgery(this.rtbi.caret + name.Length, true);
            this.dropCommands.HideDropDown();
            this.mcurrency.SelectedIndex = 0;
        }
        
        /// <summary>
        /// Same steps as the length handler, for the time combo box.
        /// </summary>
        private void mtime_SelectedIndexChanged(object sender, EventArgs e)
        {
            string name = this.mtime.SelectedItem.ToString();
            if ((name == "") || (name.Contains("----"))) //first option or seperator item selected
            {
                return;
            }
            name = getKeyFromValue(calculator.units, name);
            this.rtbi.text = this.rtbi.text.Insert(this.rtbi.caret, name);
            this.rtbi.surgery(this.rtbi.caret + name.Length, true);
            this.dropCommands.HideDropDown();
            this.mtime.SelectedIndex = 0;
        }
        
        /// <summary>
        /// Same steps as the length handler, for the activity combo box.
        /// </summary>
        private void mactivity_SelectedIndexChanged(object sender, EventArgs e)
        {
            string name = this.mactivity.SelectedItem.ToString();
            if ((name == "") || (name.Contains("----"))) //first option or seperator item selected
            {
                return;
            }
            name = getKeyFromValue(calculator.units, name);
            this.rtbi.text = this.rtbi.text.Insert(this.rtbi.caret, name);
            this.rtbi.surgery(this.rtbi.caret + name.Length, true);
            this.dropCommands.HideDropDown();
            this.mactivity.SelectedIndex = 0;
        }
        
        #endregion

        #region Help menu

        /// <summary>
        /// Opens the online help page through OpenLink, so it gets the same fallback handling.
        /// </summary>
        private void seeOnlineHelpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OpenLink("http://www.calc-vendor.example/software/opalcalc/help.html");
        }

        private void website_Click(object sender, EventArgs e)
        {
            this.OpenLink("http://www.calc-vendor.example/software/opalcalc");
        }
        
        /// <summary>
        /// Hands the URL to the shell through Process.Start so the registered handler opens it. If
        /// that throws a Win32Exception, the method returns without a message. Any other exception
        /// makes it launch a fallback browser executable with the URL as its argument. If that also
        /// fails, the URL is shown so the user can visit it by hand.
        /// </summary>
        public void OpenLink(string sUrl)
        {
            try
            {
                Process.Start(sUrl);
            }
            catch (Exception err)
            {
                // The comparison uses the exact type name, so it matches Win32Exception itself and
                // no type derived from it.
                if (err.GetType().ToString() != "System.ComponentModel.Win32Exception")
                {
                    try
                    {
                        System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo("IExplore.exe", sUrl);
                        System.Diagnostics.Process.Start(startInfo);
                        startInfo = null;
                    }
                    catch
                    {
                        MessageBox.Show(Program.frm, "Unable to open web link\n\n. Visit manually by visiting: " + sUrl);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps a single About window. A new one is built only when none exists or the old one has
        /// been disposed, which happens when a modeless form is closed. Otherwise the existing
        /// window is brought forward, and both paths end in Show.
        /// </summary>
        private void mabout_Click(object sender, EventArgs e)
        {
            if (this.aboutForm == null || this.aboutForm.IsDisposed)
            {
                this.aboutForm = new AboutForm(this.Text, calculator.homepage, calculator.updatePage, calculator.userPath, this);
            }
            else
            {
                this.aboutForm.BringToFront();
            }
            this.aboutForm.Show();
        }
        #endregion

        #region User files
        /// <summary>
        /// Opens the user functions file with its associated program. If the file is missing, the
        /// user is told, the default text is written, and the new file is opened.
        /// </summary>
        private void openUserFuncs_Click(object sender, EventArgs e)
        {
            if (File.Exists(calculator.userPath + "userFunctions.txt"))
            {
                try
                {
                    Process.Start(calculator.userPath + "userFunctions.txt");
                }
                catch
                {
                    MessageBox.Show(Program.frm, "Error opening 'userFunctions.txt' file");
                }
            }
            else
            {
                // recreate if deleted
                MessageBox.Show(Program.frm, "File: " + calculator.userPath + "userFunctions.txt doesn't appear to exist. Recreating default file...");
                File.WriteAllText(calculator.userPath + "userFunctions.txt", userFunctionsDefaultText);
                try
                {
                    Process.Start(calculator.userPath + "userFunctions.txt");
                }
                catch
                {
                    MessageBox.Show(Program.frm, "Error opening 'userFunctions.txt' file");
                }
            }
        }

        /// <summary>
        /// Creates the variables file from jtext.varhelp when it is absent, then opens it with its
        /// associated program.
        /// </summary>
        private void openUserVars_Click(object sender, EventArgs e)
        {
            if (File.Exists(calculator.userPath + "userVariables.txt") == false)
            {
                File.WriteAllText(calculator.userPath + "userVariables.txt", jtext.varhelp);
            }
            try
            {
                Process.Start(calculator.userPath + "userVariables.txt");
            }
            catch
            {
                MessageBox.Show(Program.frm, "Error opening 'userVariables.txt' file");
            }
        }

        /// <summary>
        /// Writes a guidance header when the offline currencies file does not exist, then opens the
        /// file. Every header line starts with '|', which the example 'GHS2.2' entry line would
        /// not. A write failure is reported, and the open is still attempted.
        /// </summary>
        public void openUserOfflineCurrencies()
        {
            if (File.Exists(calculator.userPath + "userCurrencies.txt") == false)
            {
                try
                {
                    string text = "| IMPORTANT: Only use this file if OpalCalc doesn't support any of the apx 60 currencies listed. This feature is meant as a last resort as you will need to periodically update these values yourself to keep up to date (since unlike the 60 supported currencies, no currency data is gathered from the web).\r\n" +
                    "|\r\n| To insert a new currency, type in the 3 letter code, followed by its value equal to one Euro. For example, for the Ghana Cedi, you might enter: 'GHS2.2' without the quotes (since there are about 2.2 Cedi in one Euro at the time of writing).\r\n" +
                    "|\r\n| Once you have finished, save this file, and then reboot OpalCalc for the currencies to take effect.\r\n" +
                    "| Please enter each currency on a separate line below this point:\r\n";
                    File.WriteAllText(calculator.userPath + "userCurrencies.txt", text);
                }
                catch
                {
                    MessageBox.Show(Program.frm, "Error writing userCurrencies.txt file");
                }
            }
            try
            {
                Process.Start(calculator.userPath + "userCurrencies.txt");
            }
            catch
            {
                MessageBox.Show(Program.frm, "Error opening 'userCurrencies.txt' file");
            }
        }

        /// <summary>
        /// Creates the user units template when missing, then opens it. The template explains the
        /// line format name_value_TYPE_display-name, with the value relative to the type's base
        /// unit; for example, 'cm_0.01_LENGTH_centimeter' gives 0.01 metres. Explanation lines
        /// begin with '|', and only the closing hogshead line is a live entry.
        /// </summary>
        private void openUserUnits_Click(object sender, EventArgs e)
        {
            if (File.Exists(calculator.userPath + "userUnits.txt") == false)
            {
                try
                {
                    string text = "| Edit the end of this file to create your own units. However, after saving your changes in this text file, you must close OpalCalc and reopen it for the new units to be accessible.\r\n" +
                        "| The format for creating your own unit is:\r\n| <variable name>_<value>_<unit type>_<unit name>\r\n" +
                        "|\r\n| An example would be the following to create a centimetre, kilometer or hogshead unit:\r\n" +
                        "| cm_0.01_LENGTH_centimeter\r\n" +
                        "| km_1000_LENGTH_kilometer\r\n" +

                        "| hogh_238.480942_VOLUME_hogshead\r\n" +
                        "|\r\n| (the values (0.01, 1000 and 238.480942) are relative to their corresponding SI base/derived unit. In the 3 cases, the meter, meter, and liter respectively). Don't use a thousands separater.\r\n" +
                        "| Valid unit types (and their corresponding default unit) include: LENGTH (meter), AREA (square meter), VOLUME (liter), MASS (kilogram), LINEDENSITY (kilograms / metre), DENSITY (kilograms / liter), ENERGY (joule), FORCE (newton), POWER (watt), PRESSURE (pascal), SPEED (meters / second), VOLUMESPREAD (liters / square meter), TORQUE (newton meter), MASSSPREAD (millimeters of rainfall), DATA (bit), TIME (second), ACTIVITY (becquerel)" +

                        "\r\n|\r\n" +
                        "| The 'variable name' must be lowercase and contain no symbols other than the forward slash \\\r\n" +
                        "| The 'unit name' is the text that appears in the 'Own stored units' dropdown menu\r\n" +
                        "| Included below is just one example for you to already use; the hogshead\r\n" +
                        "|\r\n" +
                        "hogh_238.480942_VOLUME_hogshead \r\n";

                    File.WriteAllText(calculator.userPath + "userUnits.txt", text);
                }
                catch
                {
                    MessageBox.Show(Program.frm, "Error writing userUnits.txt file");
                }
            }
            try
            {
                Process.Start(calculator.userPath + "userUnits.txt");
            }
            catch
            {
                MessageBox.Show(Program.frm, "Error opening 'userUnits.txt' file");
            }
        }
        #endregion

        /// <summary>
        /// Hovering the units menu sets every combo box in it back to index 0. Each combo's handler
        /// ignores that first entry, so nothing is inserted.
        /// </summary>
        private void menuUnits_MouseHover(object sender, EventArgs e)
        {
            //reset
            foreach (ToolStripComboBox mitem in this.menuUnits.DropDownItems)
            {
                mitem.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Pressing the commands drop-down resets each of its eight combo boxes to the first item.
        /// This is why the clear handlers always leave a placeholder item at index 0.
        /// </summary>
        private void dropCommands_MouseDown(object sender, MouseEventArgs e)
        {
            this.dropBuiltinOperators.SelectedIndex = 0;
            this.dropBuiltinFunctions.SelectedIndex = 0;
            this.dropBuiltinSpecialVars.SelectedIndex = 0;
            this.dropBuiltinConstants.SelectedIndex = 0;
            this.dropOwnFunctions.SelectedIndex = 0;
            this.dropOwnStoredVariables.SelectedIndex = 0;
            this.dropOwnTemporaryVariables.SelectedIndex = 0;
            this.dropOwnUnits.SelectedIndex = 0;
        }

        private void menuQuit_Click(object sender, EventArgs e)
        {
            this.quitRoutine();
        }

        /// <summary>
        /// quit is set before Close so closeProgram skips both tray-hiding branches and really
        /// closes the form.
        /// </summary>
        public void quitRoutine()
        {
            this.quit = true;
            this.Close();
        }

        /// <summary>
        /// Clears the input document as soon as the New button is pressed.
        /// </summary>
        private void btnNew_MouseDown(object sender, MouseEventArgs e)
        {
            this.rtbi._clear();
        }

        /// <summary>
        /// Marks Enter as handled so that key press is not processed further in the default
        /// currency code box.
        /// </summary>
        private void defaultCurrencyCode_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// An empty currenciesUpdated string means no currency data has been loaded. Any other
        /// value is shown as it is.
        /// </summary>
        private void currencyUpdateTime_Click(object sender, EventArgs e)
        {
            if (this.calculator.currenciesUpdated == "")
            {
                MessageBox.Show(Program.frm, "Currencies not used/loaded");
                return;
            }
            MessageBox.Show(Program.frm, this.calculator.currenciesUpdated);
        }

        /// <summary>
        /// Passes true to updateCurrencies, whereas the daily timer passes false, then runs the
        /// input box's MasterUpdate.
        /// </summary>
        private void updateCurrencies_Click(object sender, EventArgs e)
        {
            this.calculator.updateCurrencies(true);
            this.rtbi.MasterUpdate();
        }
        
        /// <summary>
        /// Counts the running processes with this program's process name, skipping any that exit
        /// while being read. Hiding to the tray needs exactly one instance. It then may hide
        /// instead of closing, may ask to save, writes the session file, may append to the log and
        /// may save preferences. In clear-to-tray mode it clears the document and hides after all
        /// of that. The argument e is null when called directly and the FormClosingEventArgs when
        /// called from FormClosing.
        /// </summary>
        private void closeProgram(FormClosingEventArgs e = null)
        {
            Process[] processlist = Process.GetProcesses();
            int opalcalcInstances = 0;
            foreach (Process theprocess in processlist)
            {
                try
                {
                    if (theprocess.ProcessName == "OpalCalc")
                    {
                        opalcalcInstances++;
                    }
                }
                catch (InvalidOperationException)
                {
                    // The process ended after the list was taken.
                }
            }

            // Plain tray mode hides the window and returns before any saving, so the document
            // stays as it is in the hidden window.
            if (this.quit == false && this.calculator.closeToTray && this.calculator.clearToTray == false && opalcalcInstances == 1)
            {
                // Only a close started by the user, or a direct call, is turned into a hide. Other
                // close reasons go on to the saving steps and close normally.
                if (e == null || e.CloseReason == System.Windows.Forms.CloseReason.UserClosing)
                {
                    this.ShowHide();
                    if (e != null)
                    {
                        e.Cancel = true;
                    }
                    return;
                }
            }
            if (this.rtbi.saved == false && this.calculator.saveMode != "Never")
            {
                // A document containing the quick-start tutorial title never triggers the save
                // prompt.
                if (this.rtbi.text.Contains("OpalCalc QuickStart"))
                {
                    //dont ask to close
                }
                else if (this.rtbi.text.Length > 0 || this.rtbi.loadedFile != "")
                {
                    // A loaded file always prompts. Otherwise the prompt depends on the text
                    // length and the save mode. With "Over 200 chars + files", 150 characters skip
                    // the prompt and 250 characters show it. "Always" prompts for any non-empty
                    // text.
                    if (this.rtbi.loadedFile != "" || (this.calculator.saveMode == "Over 1000 chars + files" && this.rtbi.text.Length > 1000) || (this.calculator.saveMode == "Over 200 chars + files" && this.rtbi.text.Length > 200) || (this.calculator.saveMode == "Over 40 chars + files" && this.rtbi.text.Length > 40) || this.calculator.saveMode == "Always")
                    {
                        DialogResult dr = MessageBox.Show(this, "Do you want to save changes before closing OpalCalc?", "Save changes?", MessageBoxButtons.YesNoCancel);
                        if (dr == System.Windows.Forms.DialogResult.Yes)
                        {
                            // Yes saves and then closing continues, No closes without saving, and
                            // Cancel stops the close and skips every later step.
                            this.saveDoc(false);
                        }
                        if (dr == System.Windows.Forms.DialogResult.Cancel)
                        {
                            if (e != null)
                            {
                                e.Cancel = true;
                            }
                            return;
                        }
                    }
                }
            }
            try
            {
                // The session file holds either the loaded document's path or the raw text, and
                // loadLastSession tells the two apart with File.Exists.
                if (this.rtbi.loadedFile != "")
                {
                    File.WriteAllText(calculator.userPath + "lastSession.txt", this.rtbi.loadedFile);
                }
                else
                {
                    File.WriteAllText(calculator.userPath + "lastSession.txt", this.rtbi.text);
                }
            }
            catch
            {
                MessageBox.Show(Program.frm, "Error writing session file");
            }

            if (calculator.logToDisk)
            {
                try
                {
                    // Each log entry is a dashed line with an invariant-culture timestamp,
                    // followed by the full input text.
                    File.AppendAllText(calculator.userPath + "calc-log.txt", "--------------------- " + System.DateTime.Now.ToString(CultureInfo.InvariantCulture) + "\n\n" + this.rtbi.text + "\n\n");
                }
                catch
                {
                    MessageBox.Show(Program.frm, "Error writing log file");
                }
            }
            this.searchbox.Visible = false;

            // Preferences are not auto-saved while the tutorial is showing.
            if (this.calculator.autoSavePrefsOnExit && this.rtbi.text.Contains("OpalCalc QuickStart") == false)
            {
                this.saveDefaultPrefs();
            }

            // Clear-to-tray mode runs after the session file has been written, so clearing the
            // document here does not lose the saved session.
            if (this.quit == false && this.calculator.closeToTray && this.calculator.clearToTray && opalcalcInstances == 1)
            {
                if (e == null || e.CloseReason == System.Windows.Forms.CloseReason.UserClosing)
                {
                    this.rtbi._clear();
                    this.ShowHide();
                    if (e != null)
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.closeProgram(e);
        }

        /// <summary>
        /// Reads the session file through open. If the result names an existing file, that document
        /// is opened and marked saved. Otherwise the session file itself is opened as text, and
        /// loadedFile is cleared so the session file is not treated as the loaded document. That
        /// text is marked unsaved, Save is enabled and the plain title is shown.
        /// </summary>
        public void loadLastSession()
        {
            string suggestedFile = open(calculator.userPath + "lastSession.txt");
            if (File.Exists(suggestedFile))
            {
                this.openDoc(suggestedFile, true);
                this.rtbi.saved = true;
                this.btnSave.Enabled = false;
            }
            else
            {
                this.openDoc(calculator.userPath + "lastSession.txt", false);
                this.rtbi.loadedFile = "";
                this.rtbi.saved = false;
                this.btnSave.Enabled = true;
                this.Text = this.rtbi.opalCalcTitle;
            }
        }

        #region Print

        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.print();
        }

        private void printPreviewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.printPreview();
        }

        /// <summary>
        /// Builds the printer only once, when the field is still null. Margins and orientation are
        /// read at that moment only.
        /// </summary>
        public void CreatePrinter(ref Printer prt)
        {
            if (prt == null)
            {
                prt = new Printer(this.printMarginLeft, this.printMarginRight, this.printMarginTop, this.printMarginBottom, this.printLandscape);
            }
        }

        /// <summary>
        /// Suspends drawing, switches to the "Snow" colours, rebuilds the input box and collects
        /// the question-and-answer text for printing. It then restores the user's profile and
        /// rebuilds again, and only after that resumes drawing, so the temporary colours are never
        /// painted on screen.
        /// </summary>
        public void print()
        {
            this.CreatePrinter(ref this.printJob);

            string text = "";
            ZRichTextBox.suspendDrawing(rtbi);

            this.calculator.colours.set("Snow", this.calculator.textSaturation, this.calculator.GUISaturation);
            this.rtbi._update();
            text = this.createAllQAAnswers(this.rtbi,
                this.calculator.answerWhole, this.rtbi.tabSize,
                this.printExtraSpace, this.printExportGapType);
            this.calculator.colours.set(this.calculator.colourProfile, this.calculator.textSaturation, this.calculator.GUISaturation);
            this.rtbi._update();

            ZRichTextBox.resumeDrawing(rtbi);

            // The printer type is passed by reference, so the print job can change it.
            this.printJob.print(text, ref this.opalPrinterType);
        }

        /// <summary>
        /// Same colour swap and text building as print, ending in a print preview instead of a
        /// printout.
        /// </summary>
        public void printPreview()
        {
            this.CreatePrinter(ref this.printJob);

            string text = "";
            ZRichTextBox.suspendDrawing(rtbi);

            this.calculator.colours.set("Snow", this.calculator.textSaturation, this.calculator.GUISaturation);
            this.rtbi._update();
            text = this.createAllQAAnswers(this.rtbi,
                this.calculator.answerWhole, this.rtbi.tabSize,
                this.printExtraSpace, this.printExportGapType);
            this.calculator.colours.set(this.calculator.colourProfile, this.calculator.textSaturation, this.calculator.GUISaturation);
            this.rtbi._update();

            ZRichTextBox.resumeDrawing(rtbi);

            this.printJob.createPrintPreview(text);
        }
        #endregion

    }
}
