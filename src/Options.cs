/*
 * Builds a tabbed settings window by calling small helpers, each of which makes one control,
 * places it on the current page at the running y position, and wires a change handler that writes
 * the new value to the calculator, the text box or Program.frm. Each helper also stores a loader
 * closure that copies the current setting back into its control. setFormFields runs these loaders
 * while optlock is true, so the loads themselves never reach the setters. After a change, most
 * setters call recalc, applyColours or applyFont so the sheet shows the result. The pages must be
 * built in the constructor before the first setFormFields call, because the loaders list is filled
 * while building.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace OpalCalc
{
    /// <summary>
    /// The Options window: every setting that the prefs file holds, in tabs. Each control is named
    /// after its prefs key, and each change takes effect at once. setFormFields() loads every control
    /// with optlock set, so their handlers ignore those changes.
    /// </summary>
    public class Options : Form
    {
        /// <summary>
        /// Starts true, so no handler acts until something outside this class sets it false;
        /// setFormFields restores whatever value it found.
        /// </summary>
        public bool optlock = true;
        /// <summary>
        /// Public and built here so other code can reach this check box, which addWindow passes to
        /// the second addCheck overload.
        /// </summary>
        public CheckBox hkcShowHide = new CheckBox();
        OpalTextBox rtbi;
        Calculator calculator;

        /// <summary>
        /// page and y are build-time cursors: page is the tab that new controls go on, and y is the
        /// top of the next row, reset by newPage.
        /// </summary>
        TabControl tabs = new TabControl();
        TabPage page;
        int y;
        /// <summary>
        /// One closure per bound control, added in build order; setFormFields replays all of them.
        /// </summary>
        List<Action> loaders = new List<Action>();
        /// <summary>
        /// Shows the font in use; setFormFields and applyFont set its text, since no loader covers
        /// it.
        /// </summary>
        Label fontName = new Label();
        TextBox hotkeyBox = new TextBox();

        /// <summary>
        /// These arrays hold both the stored values and the shown names, so for them addChoice gets
        /// the same array twice.
        /// </summary>
        public static readonly string[] notationSets = { "Auto", "Accurate", "Scientific", "Long digits", "Engineering", "Financial", "Integer", "Custom" };
        public static readonly string[] colourProfiles = { "Snow", "Black and white", "Comment day", "Comment night", "High contrast", "Midnight", "Volcano", "Peachy", "Gunmetal" };
        /// <summary>
        /// The stored save mode is the whole display string, for example "Over 200 chars + files",
        /// not an index.
        /// </summary>
        public static readonly string[] saveModes = { "Never", "Always", "Over 40 chars + files", "Over 200 chars + files", "Over 1000 chars + files" };
        public static readonly string[] gapTypes = { "Tab", "Spaces", "Equals", "CSV", "TSV" };

        public Options(OpalTextBox rtbi, Calculator calculator)
        {
            this.rtbi = rtbi;
            this.calculator = calculator;
            Text = "Options";
            StartPosition = FormStartPosition.Manual;
            ClientSize = new Size(600, 400);
            MaximizeBox = false;
            tabs.Dock = DockStyle.Fill;
            Controls.Add(tabs);

            addSheetSyntax();
            addNumbers();
            addUnits();
            addDates();
            addFiles();
            addWindow();
            addFontAndColours();
            addPrinting();

            Move += Options_Move;
            // The fields are reloaded each time the window gets focus, so settings changed
            // elsewhere, such as from the main menu, show here.
            Activated += (sender, e) => setFormFields();
            // A first load before the window is shown, so each control starts with the current
            // setting.
            setFormFields();
        }

        /// <summary>Loads every control from the settings, without their handlers acting.</summary>
        public void setFormFields()
        {
            bool wasLocked = optlock;
            optlock = true;
            foreach (Action load in loaders)
            {
                load();
            }
            // The size is stored doubled, so a defaultFontSize of 21 shows as "10.5pt".
            fontName.Text = rtbi.font + ", " + (rtbi.defaultFontSize / 2) + "pt";
            hotkeyBox.Text = calculator.hkShowHide;
            optlock = wasLocked;
        }

        private void Options_Move(object sender, EventArgs e)
        {
            // Only a normal, unlocked window saves its place, so a minimized or maximized position
            // is never saved as the window location.
            if (optlock || Program.frm == null || WindowState != FormWindowState.Normal) { return; }
            Program.frm.optionLocx = Location.X;
            Program.frm.optionLocy = Location.Y;
        }

        // ---------------- the pages ----------------

        private void addSheetSyntax()
        {
            newPage("Syntax");
            addCheck("Use PC symbols", "Keep * and / as typed (not × and ÷)", () => calculator.usePCsymbols, v => { calculator.usePCsymbols = v; recalc(); });
            addCheck("Use x key as multiplication", "The x key means multiply (×)", () => calculator.xAsMult, v => { calculator.xAsMult = v; recalc(); });
            addCheck("Use # key as plus", "The # key means plus (+)", () => calculator.hashAsPlus, v => { calculator.hashAsPlus = v; recalc(); });
            addCheck("Use programmer syntax", "Programmer syntax", () => calculator.useProgrammerSyntax, v => { calculator.useProgrammerSyntax = v; recalc(); });
            addCheck("Use modulus syntax", "% is the remainder (modulus), not percent", () => calculator.useModulusSyntax, v => { calculator.useModulusSyntax = v; recalc(); });
            addCheck("Convert square to curly brackets", "Convert [ ] to { }", () => calculator.useCurlyBrackets, v => { calculator.useCurlyBrackets = v; recalc(); });
            addCheck("Add spaces between operators", "Add spaces around + and -", () => calculator.addSpacesBetweenOps, v => { calculator.addSpacesBetweenOps = v; recalc(); });
            addCheck("Add spaces between MD operators", "Add spaces around × and ÷", () => calculator.addSpacesBetweenMDOps, v => { calculator.addSpacesBetweenMDOps = v; recalc(); });
            addCheck("Case sensitive custom variables", "Variable names are case sensitive", () => calculator.caseSensitiveCustomVars, v => { calculator.caseSensitiveCustomVars = v; recalc(); });
            addCheck("Use special vars", "Use the special words (ans, total, count, ...)", () => calculator.useSpecialVars, v => { calculator.useSpecialVars = v; recalc(); });
            // The range 1 to 1000 with no decimals means a stored 0 shows as 1 (see the clamp in
            // addNumber), and the setter casts back to int.
            addNumber("Max recursion level", "Most recalculation passes", 1, 1000, 0, 1, () => calculator.maxCycles, v => { calculator.maxCycles = (int)v; recalc(); });
        }

        private void addNumbers()
        {
            newPage("Numbers");
            addChoice("Notation set", "Number notation", notationSets, notationSets, false, () => calculator.mathNotationSet, v =>
            {
                calculator.mathNotationSet = v;
                // Choosing Custom opens the notation editor at once, before the sheet is
                // recalculated.
                if (v == "Custom") { openNotation(); }
                recalc();
            });
            addButton("Edit the custom notation...", openNotation);
            // Bases 2 to 36 only; addNumber clamps a stored value outside this range for display.
            addNumber("Number base", "Show answers in base", 2, 36, 0, 1, () => calculator.numberBase, v => { calculator.numberBase = (int)v; recalc(); });
            string[] angles = { "Radians", "Degrees", "Gradians", "Turns" };
            addChoice("Angle mode", "Angles in", angles, angles, false, () => calculator.angleMode, v => { calculator.angleMode = v; recalc(); });
            addCheck("Force period as decimal point", "Always use . as the decimal point", () => calculator.forcePeriodAsDecimalPoint, v =>
            {
                calculator.forcePeriodAsDecimalPoint = v;
                // The decimal point symbols are set again from the new choice before
                // recalculating, so the sheet reads numbers with the new symbol.
                calculator.setSymbolsBasedOnCulture(v);
                recalc();
            });
        }

        private void addUnits()
        {
            newPage("Units, money");
            addCheck("Use units and constants", "Use units and constants", () => calculator.useConstantsUnits, v => { calculator.useConstantsUnits = v; recalc(); });
            string[] dollars = { "usd", "cad", "aud", "nzd", "hkd", "sgd", "twd", "mxn" };
            addChoice("Dollar type", "The $ sign means", dollars, dollars, true, () => calculator.dollarType, v => { calculator.dollarType = v; recalc(); });
            // "auto" comes first, then each three-letter currency key from calculator.units, each
            // added once.
            List<string> codes = new List<string> { "auto" };
            foreach (KeyValuePair<string, UnitInfo> unit in calculator.units)
            {
                if (unit.Value.Measure == measure.CURRENCY && unit.Key.Length == 3 && !codes.Contains(unit.Key)) { codes.Add(unit.Key); }
            }
            string[] currencies = codes.ToArray();
            addChoice("Default output currency", "Show currency answers in", currencies, currencies, true, () => calculator.defaultOutputCurrency, v => { calculator.defaultOutputCurrency = v; recalc(); });
            addCheck("Don't contact web for currency info", "Don't fetch currency rates from the web", () => calculator.dontContactWeb, v => { calculator.dontContactWeb = v; recalc(); });
        }

        private void addDates()
        {
            newPage("Dates");
            // Standard .NET date format letters; formatNames gives the text shown for each, at the
            // same index.
            string[] formats = { "F", "g", "G", "d", "D" };
            string[] formatNames = { "Full (Thu 25 Dec 2014 00:00:00)", "Short date and time", "Short date and long time", "Short date", "Long date" };
            addChoice("Date/time output format", "Show dates as", formats, formatNames, false, () => calculator.dateTimeOutputFormat, v => { calculator.dateTimeOutputFormat = v; recalc(); });
            string[] units = { "auto", "hh:mm:ss", "hh:mm", "seconds", "minutes", "hours", "days", "weeks" };
            addChoice("Default output time unit", "Show time spans as", units, units, false, () => calculator.defaultOutputTimeUnit, v => { calculator.defaultOutputTimeUnit = v; recalc(); });
            addCheck("Interpret input as UTC time", "Read typed times as UTC", () => calculator.UTCin, v => { calculator.UTCin = v; recalc(); });
            addCheck("Produce output in UTC time", "Show answers in UTC", () => calculator.UTCout, v => { calculator.UTCout = v; recalc(); });
            addCheck("Update less often for live times", "Update live times once a minute (not every second)", () => calculator.updateLessOftenForLiveTimes, v =>
            {
                calculator.updateLessOftenForLiveTimes = v;
                // Sets the live-output timer to 60000 ms (once a minute) or 1000 ms (once a
                // second).
                if (Program.frm != null && Program.frm.outputTimer != null) { Program.frm.outputTimer.Interval = v ? 60000 : 1000; }
            });
        }

        private void addFiles()
        {
            newPage("Start-up");
            // These start-up settings only store the value and do not recalculate.
            addChoice("Save mode", "Ask to save the sheet on closing", saveModes, saveModes, false, () => calculator.saveMode, v => calculator.saveMode = v);
            addCheck("Load last session on startup", "Load the last session on start-up", () => calculator.autoloadStartup, v => calculator.autoloadStartup = v);
            addCheck("Auto save prefs on exit", "Save these options on exit", () => calculator.autoSavePrefsOnExit, v =>
            {
                calculator.autoSavePrefsOnExit = v;
                // The main menu's item of the same name shows the same setting.
                if (Program.frm != null && Program.frm.toolStrip1 != null)
                {
                    checkMenuItem(Program.frm.toolStrip1.Items, "Auto save prefs on exit", v);
                }
            });
            addCheck("Log sheet to disk", "Log the sheet to calc-log.txt", () => calculator.logToDisk, v => calculator.logToDisk = v);
            addCheck("Allow only one OpalCalc instance", "Allow only one instance of the program", () => calculator.oneInstance, v =>
            {
                calculator.oneInstance = v;
                // The start reads oneinstance.dat in the user folder, as adjustFormFromPrefs keeps it.
                try
                {
                    string file = calculator.userPath + "oneinstance.dat";
                    // Only whether the file exists matters here, so it is written empty; turning
                    // the option off deletes it only if it is there.
                    if (v) { File.WriteAllText(file, ""); } else if (File.Exists(file)) { File.Delete(file); }
                }
                catch { }
            });
            addCheck("Load Opalcalc to tray on Windows startup", "Start in the tray when Windows starts", () => calculator.winStartup, v => calculator.winStartup = v);
        }

        private void addWindow()
        {
            newPage("Window");
            // The matching tool strip is shown or hidden at once, besides storing the setting.
            addCheck("Show main menu", "Show the main bar", () => Program.frm.showMainMenu, v => { Program.frm.showMainMenu = v; Program.frm.toolStrip1.Visible = v; });
            addCheck("Show edit menu", "Show the edit bar", () => Program.frm.showEditMenu, v => { Program.frm.showEditMenu = v; Program.frm.toolStrip2.Visible = v; });
            addCheck("Show help menu", "Show the help bar", () => Program.frm.showHelpMenu, v => { Program.frm.showHelpMenu = v; Program.frm.toolStrip3.Visible = v; });
            addCheck("Word wrap", "Wrap long lines", () => Program.frm.wordWrap, v => { Program.frm.wordWrap = v; rtbi.WordWrap = v; recalc(); });
            // The stored flag is set first, then keepOnTop is called to apply it.
            addCheck("Window on top", "Keep the window on top", () => Program.frm.windowOnTop, v => { Program.frm.windowOnTop = v; rtbi.keepOnTop(); });
            addCheck("Close window sends to tray", "Closing the window sends it to the tray", () => calculator.closeToTray, v => calculator.closeToTray = v);
            addCheck("Clear sheet when sent to tray", "Clear the sheet when sent to the tray", () => calculator.clearToTray, v => calculator.clearToTray = v);
            hkcShowHide.Name = "Hide/show Opalcalc hotkey";
            // The name was set on the shared box above, so the overload taking a box is used here.
            addCheck(hkcShowHide, "Global hotkey hides and shows the window", () => calculator.hkcShowHide, v =>
            {
                calculator.hkcShowHide = v;
                // Turning the hotkey on or off registers it again through the main form.
                setHotkey();
            });
            addLabel("Global hotkey (press the keys)");
            hotkeyBox.Name = "Global hotkey";
            hotkeyBox.ReadOnly = true;
            // y - 3 lines the box up with the label added at y; the label does not move y, so the
            // box shares its row.
            hotkeyBox.Location = new Point(260, y - 3);
            hotkeyBox.Width = 200;
            hotkeyBox.KeyDown += hotkeyBox_KeyDown;
            page.Controls.Add(hotkeyBox);
            // addLabel does not move y, so the row is closed by hand here.
            y += 30;
        }

        private void addFontAndColours()
        {
            newPage("Font, colours");
            addButton("Choose the font...", chooseFont);
            // addButton has just added 32 to y, so y - 27 puts this label 5 pixels below the
            // button's top, beside the button.
            fontName.Location = new Point(260, y - 27);
            fontName.AutoSize = true;
            page.Controls.Add(fontName);
            // One decimal place in steps of 0.5, halved for display and doubled when stored:
            // choosing 10.5 stores 21.
            addNumber("Font size", "Font size (points)", 4, 100, 1, 0.5m, () => (decimal)(rtbi.defaultFontSize / 2), v => { rtbi.defaultFontSize = (double)v * 2; applyFont(); });
            addCheck("Font bold", "Bold", () => rtbi.fontbold, v => { rtbi.fontbold = v; applyFont(); });
            addCheck("Font italic", "Italic", () => rtbi.fontitalic, v => { rtbi.fontitalic = v; applyFont(); });
            string[] aligns = { "l", "r" };
            string[] alignNames = { "Left", "Right" };
            // Align is stored as one character: choosing Right passes "r", and v[0] stores 'r'.
            addChoice("Align", "Align the answers", aligns, alignNames, false, () => rtbi.align.ToString(), v => { rtbi.align = v[0]; recalc(); });
            addChoice("Colour profile", "Colour profile", colourProfiles, colourProfiles, false, () => calculator.colourProfile, v => { calculator.colourProfile = v; applyColours(); });
            // The saturation ranges from -1 to 1 in steps of 0.1; the loader rounds to one place,
            // so a stored 0.25 shows as 0.2, since decimal Math.Round rounds halves to even.
            addNumber("Text colour saturation", "Text colour saturation", -1, 1, 1, 0.1m, () => (decimal)calculator.textSaturation, v => { calculator.textSaturation = (double)v; applyColours(); });
            addNumber("GUI colour saturation", "Window colour saturation", -1, 1, 1, 0.1m, () => (decimal)calculator.GUISaturation, v => { calculator.GUISaturation = (double)v; applyColours(); });
        }

        private void addPrinting()
        {
            newPage("Printing");
            addChoice("Print export gap type", "Between sum and answer", gapTypes, gapTypes, false, () => Program.frm.printExportGapType, v => Program.frm.printExportGapType = v);
            addNumber("Print extra space", "Extra space before answers", 0, 100, 0, 1, () => Program.frm.printExtraSpace, v => Program.frm.printExtraSpace = (int)v);
            addNumber("Print margin left", "Left margin (1/100 inch)", 0, 1000, 0, 10, () => (decimal)Program.frm.printMarginLeft, v => Program.frm.printMarginLeft = (double)v);
            addNumber("Print margin right", "Right margin (1/100 inch)", 0, 1000, 0, 10, () => (decimal)Program.frm.printMarginRight, v => Program.frm.printMarginRight = (double)v);
            addNumber("Print margin top", "Top margin (1/100 inch)", 0, 1000, 0, 10, () => (decimal)Program.frm.printMarginTop, v => Program.frm.printMarginTop = (double)v);
            addNumber("Print margin bottom", "Bottom margin (1/100 inch)", 0, 1000, 0, 10, () => (decimal)Program.frm.printMarginBottom, v => Program.frm.printMarginBottom = (double)v);
            addCheck("Print landscape", "Landscape", () => Program.frm.printLandscape, v => Program.frm.printLandscape = v);
            List<string> printers = new List<string>();
            // If the printer list cannot be read, the list stays empty and a printer name can
            // still be typed, since this choice is editable.
            try
            {
                foreach (string printer in System.Drawing.Printing.PrinterSettings.InstalledPrinters) { printers.Add(printer); }
            }
            catch { }
            // ?? "" keeps the combo text from being set to null when no printer has been chosen.
            addChoice("Opalcalc printer type", "Printer (empty: the default)", printers.ToArray(), printers.ToArray(), true, () => Program.frm.opalPrinterType ?? "", v => Program.frm.opalPrinterType = v);
        }

        // ---------------- what a change does ----------------

        private void recalc()
        {
            // Every change that alters what the sheet shows ends here.
            rtbi.MasterUpdate();
        }

        private void applyColours()
        {
            // The palette is rebuilt from profile and both saturations first, so the form and text
            // box refresh below use the new colours.
            calculator.colours.set(calculator.colourProfile, calculator.textSaturation, calculator.GUISaturation);
            if (Program.frm != null) { Program.frm.setFormColours(); }
            rtbi._update();
            recalc();
        }

        private void applyFont()
        {
            // A zoom by 1 puts the font into both panes and recalculates.
            rtbi.buttonZoom(1);
            // Refreshed here because applyFont can run from the size, bold and italic controls,
            // which do not reload the fields.
            fontName.Text = rtbi.font + ", " + (rtbi.defaultFontSize / 2) + "pt";
        }

        private void chooseFont()
        {
            // The main form's FontDialog is used when it exists; otherwise a new one is made for
            // this call.
            FontDialog dialog = (Program.frm != null && Program.frm.fontDialog != null) ? Program.frm.fontDialog : new FontDialog();
            dialog.Font = rtbi.Font;
            // A cancelled dialog changes nothing.
            if (dialog.ShowDialog(this) != DialogResult.OK) { return; }
            rtbi.font = dialog.Font.FontFamily.Name;
            // Stored doubled, like defaultFontSize elsewhere: a 12 pt font stores 24.
            rtbi.defaultFontSize = dialog.Font.SizeInPoints * 2;
            rtbi.fontbold = dialog.Font.Bold;
            rtbi.fontitalic = dialog.Font.Italic;
            applyFont();
            // Reloads the size, bold and italic controls so they match the dialog's choice.
            setFormFields();
        }

        private static void checkMenuItem(ToolStripItemCollection items, string text, bool value)
        {
            // Searches the whole menu tree: every menu item whose text matches is set, not just
            // the first, and each drop-down's items are searched in turn.
            foreach (ToolStripItem item in items)
            {
                ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                if (menuItem != null && menuItem.Text == text) { menuItem.Checked = value; }
                ToolStripDropDownItem dropDown = item as ToolStripDropDownItem;
                // ToolStripMenuItem is itself a ToolStripDropDownItem, so submenus of a matched
                // item are searched too.
                if (dropDown != null) { checkMenuItem(dropDown.DropDownItems, text, value); }
            }
        }

        private void setHotkey()
        {
            if (Program.frm == null) { return; }
            try
            {
                // If ShowHideChange throws, the catch below turns the option off.
                Program.frm.ShowHideChange();
            }
            catch
            {
                // The key could not be registered: the option goes off, as registerHotkeys does.
                calculator.hkcShowHide = false;
                // Reloads the fields so the check box shows the option as off again.
                setFormFields();
            }
        }

        private void hotkeyBox_KeyDown(object sender, KeyEventArgs e)
        {
            // The key never reaches the read-only box as typed text.
            e.SuppressKeyPress = true;
            Keys key = e.KeyCode;
            // A modifier alone is ignored, so holding Ctrl while choosing a key waits for the real
            // key; KeyData then holds that key with its modifier flags.
            if (key == Keys.ControlKey || key == Keys.ShiftKey || key == Keys.Menu || key == Keys.LWin || key == Keys.RWin) { return; }
            if (optlock) { return; }
            calculator.hkShowHide = e.KeyData.ToString();
            hotkeyBox.Text = calculator.hkShowHide;
            // The new key is registered only while the hotkey option is on; otherwise it is just
            // stored.
            if (calculator.hkcShowHide) { setHotkey(); }
        }

        public void openNotation()
        {
            if (Program.frm == null) { return; }
            // A closed form is disposed and cannot be shown again, so a new one is made; an open
            // one is brought forward and reused.
            if (Program.frm.notationForm == null || Program.frm.notationForm.IsDisposed)
            {
                Program.frm.notationForm = new FormNotation(rtbi, calculator);
            }
            else
            {
                Program.frm.notationForm.BringToFront();
            }
            Program.frm.notationForm.Show();
        }

        // ---------------- building the controls ----------------

        private void newPage(string title)
        {
            page = new TabPage(title);
            // AutoScroll lets a page with more rows than fit still reach its lower controls.
            page.AutoScroll = true;
            tabs.TabPages.Add(page);
            // Each page starts its rows 12 pixels from the top.
            y = 12;
        }

        private void addLabel(string text)
        {
            Label label = new Label();
            label.Text = text;
            label.AutoSize = true;
            // Labels sit at x 12 and leave y alone; the caller adds the control for the same row
            // at x 260 and then moves y.
            label.Location = new Point(12, y);
            page.Controls.Add(label);
        }

        private void addButton(string text, Action click)
        {
            Button button = new Button();
            button.Text = text;
            button.AutoSize = true;
            button.Location = new Point(12, y);
            // The Action is wrapped, so a button runs its action whatever the optlock state is.
            button.Click += (sender, e) => click();
            page.Controls.Add(button);
            y += 32;
        }

        private CheckBox addCheck(string name, string text, Func<bool> get, Action<bool> set)
        {
            CheckBox box = new CheckBox();
            box.Name = name;
            // The prefs key is kept as the control's Name, and the visible text comes from the
            // text argument.
            return addCheck(box, text, get, set);
        }

        private CheckBox addCheck(CheckBox box, string text, Func<bool> get, Action<bool> set)
        {
            box.Text = text;
            box.AutoSize = true;
            box.Location = new Point(12, y);
            box.CheckedChanged += (sender, e) =>
            {
                // A load from setFormFields runs while optlock is true, so it changes the box
                // without calling the setter.
                if (!optlock) { set(box.Checked); }
            };
            // The closure holds this box and getter, so each later setFormFields reads the current
            // setting again.
            loaders.Add(() => box.Checked = get());
            page.Controls.Add(box);
            // Check boxes take 26 pixels a row; labelled rows with an input take 30.
            y += 26;
            return box;
        }

        /// <summary>
        /// A list of values, shown by their names; an editable one also takes a typed value. A
        /// setting holding a value the list lacks is added to it, so it still shows.
        /// </summary>
        private ComboBox addChoice(string name, string text, string[] values, string[] names, bool editable, Func<string> get, Action<string> set)
        {
            addLabel(text);
            ComboBox combo = new ComboBox();
            combo.Name = name;
            combo.DropDownStyle = editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
            // The list shows names, while known holds the matching values at the same indexes.
            combo.Items.AddRange(names);
            combo.Location = new Point(260, y - 3);
            combo.Width = 240;
            List<string> known = new List<string>(values);
            if (editable)
            {
                // An editable combo calls the setter on each text change, trimmed of spaces, so
                // each typed character stores a partial value while unlocked.
                combo.TextChanged += (sender, e) =>
                {
                    if (!optlock) { set(combo.Text.Trim()); }
                };
                // An editable combo takes any text, so its loader does not add the value to the
                // list.
                loaders.Add(() => combo.Text = get());
            }
            else
            {
                combo.SelectedIndexChanged += (sender, e) =>
                {
                    // The selected index maps to known: in the Align list, picking index 1
                    // ("Right") sets "r". An index of -1 means nothing is selected and is ignored.
                    if (!optlock && combo.SelectedIndex >= 0) { set(known[combo.SelectedIndex]); }
                };
                loaders.Add(() =>
                {
                    string value = get();
                    // A value missing from the list is added to known and to the items at once, so
                    // both lists grow together and their indexes stay matched; a stored "c" for
                    // Align would become index 2.
                    if (!known.Contains(value))
                    {
                        known.Add(value);
                        combo.Items.Add(value);
                    }
                    combo.SelectedIndex = known.IndexOf(value);
                });
            }
            page.Controls.Add(combo);
            y += 30;
            return combo;
        }

        private NumericUpDown addNumber(string name, string text, decimal min, decimal max, int decimals, decimal step, Func<decimal> get, Action<decimal> set)
        {
            addLabel(text);
            NumericUpDown number = new NumericUpDown();
            number.Name = name;
            number.Minimum = min;
            number.Maximum = max;
            number.DecimalPlaces = decimals;
            number.Increment = step;
            number.Location = new Point(260, y - 3);
            number.Width = 100;
            number.ValueChanged += (sender, e) =>
            {
                if (!optlock) { set(number.Value); }
            };
            // The loader rounds to the control's decimal places and clamps to its range, since
            // setting Value outside Minimum and Maximum throws; for example a stored maxCycles of
            // 5000 shows as 1000.
            loaders.Add(() => number.Value = Math.Max(min, Math.Min(max, Math.Round(get(), decimals))));
            page.Controls.Add(number);
            y += 30;
            return number;
        }
    }
}
