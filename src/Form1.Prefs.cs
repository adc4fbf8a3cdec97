using System;
using System.Linq;

namespace OpalCalc {
    public partial class Form1 : System.Windows.Forms.Form {
        /// <summary>
        /// Reads "key=value" lines and applies each recognised key to calculator, rtbi or form
        /// fields. It returns "true" on success and an error text when the file can't be read. Only
        /// the read is guarded, so a value that Convert rejects throws out of here. Keys before it
        /// are already applied, and the colour and variable setup at the end is skipped.
        /// </summary>
        private string loadPreferences(string file) {
            System.IO.StreamReader sr;
            string output;
            try {
                sr = new System.IO.StreamReader(file);
                output = sr.ReadToEnd();
                sr.Close();
            } catch {
                return "Error loading default prefs file";
            }

            // The split below uses '\n' alone, so every line must end in '\n' once this conversion
            // has run.
            output = wstring.toNewlineCarriageReturns(output);
            string[] lines = output.Split('\n');
            foreach (var line in lines) {
                // Lines without '=' are skipped, blank ones included. Keys are compared exactly,
                // case and spaces included, so "Width = 800" matches nothing. Unknown keys are
                // ignored, and a repeated key keeps its last value.
                if (line.Contains('=')) {
                    var variable = line.Substring(0, line.IndexOf('='));
                    // The value is everything after the first '=', so a value may itself contain
                    // '='. For "Align=r" the key is "Align" and the value is "r".
                    var setting = line.Substring(line.IndexOf('=') + 1, line.Length - (line.IndexOf('=') + 1));
                    if (variable == "Max recursion level") { calculator.maxCycles = Convert.ToInt32(setting); }
                    if (variable == "Auto save prefs on exit") { calculator.autoSavePrefsOnExit = Convert.ToBoolean(setting); }
                    if (variable == "Hide/show Opalcalc hotkey") { calculator.hkcShowHide = Convert.ToBoolean(setting); }
                    if (variable == "Close window sends to tray") { calculator.closeToTray = Convert.ToBoolean(setting); }
                    if (variable == "Clear sheet when sent to tray") { calculator.clearToTray = Convert.ToBoolean(setting); }
                    if (variable == "Global hotkey") { calculator.hkShowHide = setting; }
                    if (variable == "Use PC symbols") { calculator.usePCsymbols = Convert.ToBoolean(setting); }
                    if (variable == "Use programmer syntax") { calculator.useProgrammerSyntax = Convert.ToBoolean(setting); }
                    if (variable == "Use modulus syntax") { calculator.useModulusSyntax = Convert.ToBoolean(setting); }
                    if (variable == "Angle mode") { calculator.angleMode = setting; }
                    if (variable == "Save mode") { calculator.saveMode = setting; }
                    if (variable == "Update less often for live times") { calculator.updateLessOftenForLiveTimes = Convert.ToBoolean(setting); }
                    if (variable == "Interpret input as UTC time") { calculator.UTCin = Convert.ToBoolean(setting); }
                    if (variable == "Produce output in UTC time") { calculator.UTCout = Convert.ToBoolean(setting); }
                    if (variable == "Convert square to curly brackets") { calculator.useCurlyBrackets = Convert.ToBoolean(setting); }
                    if (variable == "Add spaces between operators") { calculator.addSpacesBetweenOps = Convert.ToBoolean(setting); }
                    if (variable == "Add spaces between MD operators") { calculator.addSpacesBetweenMDOps = Convert.ToBoolean(setting); }
                    if (variable == "Use x key as multiplication") { calculator.xAsMult = Convert.ToBoolean(setting); }
                    if (variable == "Use # key as plus") { calculator.hashAsPlus = Convert.ToBoolean(setting); }
                    if (variable == "Use units and constants") { calculator.useConstantsUnits = Convert.ToBoolean(setting); }
                    if (variable == "Case sensitive custom variables") { calculator.caseSensitiveCustomVars = Convert.ToBoolean(setting); }
                    if (variable == "Use special vars") { calculator.useSpecialVars = Convert.ToBoolean(setting); }
                    // Turning this on resets the symbols at once; turning it off calls nothing
                    // here.
                    if (variable == "Force period as decimal point") { calculator.forcePeriodAsDecimalPoint = Convert.ToBoolean(setting); if (calculator.forcePeriodAsDecimalPoint) { calculator.setSymbolsBasedOnCulture(true); } }
                    if (variable == "Load last session on startup") { calculator.autoloadStartup = Convert.ToBoolean(setting); }
                    if (variable == "Log sheet to disk") { calculator.logToDisk = Convert.ToBoolean(setting); }
                    if (variable == "Allow only one OpalCalc instance") { calculator.oneInstance = Convert.ToBoolean(setting); }
                    if (variable == "Load Opalcalc to tray on Windows startup") { calculator.winStartup = Convert.ToBoolean(setting); }
                    if (variable == "Number base") { calculator.numberBase = Convert.ToInt32(setting); }
                    if (variable == "Dollar type") { calculator.dollarType = setting; }
                    if (variable == "Default output currency") { calculator.defaultOutputCurrency = setting; }
                    if (variable == "Don't contact web for currency info") { calculator.dontContactWeb = Convert.ToBoolean(setting); }
                    if (variable == "Notation set") { calculator.mathNotationSet = setting; }
                    // Font size is read and written with the invariant culture (see savePrefs), so
                    // it survives a change of regional settings. The print margins and saturations
                    // use the current culture both ways. Under a period culture, a file written
                    // with comma decimals may fail to parse or parse to another number, e.g. "1,5"
                    // read as 15.
                    if (variable == "Font size") { rtbi.defaultFontSize = Convert.ToDouble(setting, System.Globalization.CultureInfo.InvariantCulture); }
                    // Convert.ToChar needs a value of exactly one character; anything else throws.
                    if (variable == "Align") { rtbi.align = Convert.ToChar(setting); }
                    if (variable == "Font family") { rtbi.font = setting; }
                    if (variable == "Font bold") { rtbi.fontbold = Convert.ToBoolean(setting); }
                    if (variable == "Font italic") { rtbi.fontitalic = Convert.ToBoolean(setting); }
                    if (variable == "Shown X message") { calculator.shownXmessage = Convert.ToBoolean(setting); }
                    if (variable == "Print extra space") { printExtraSpace = Convert.ToInt32(setting); }
                    if (variable == "Print export gap type") { printExportGapType = setting; }
                    if (variable == "Print margin left") { printMarginLeft = Convert.ToDouble(setting); }
                    if (variable == "Print margin right") { printMarginRight = Convert.ToDouble(setting); }
                    if (variable == "Print margin top") { printMarginTop = Convert.ToDouble(setting); }
                    if (variable == "Print margin bottom") { printMarginBottom = Convert.ToDouble(setting); }
                    if (variable == "Print landscape") { printLandscape = Convert.ToBoolean(setting); }
                    if (variable == "Opalcalc printer type") { opalPrinterType = setting; }
                    if (variable == "Toolstrip 1 X") { ts1x = Convert.ToInt32(setting); }
                    if (variable == "Toolstrip 1 Y") { ts1y = Convert.ToInt32(setting); }
                    if (variable == "Toolstrip 2 X") { ts2x = Convert.ToInt32(setting); }
                    if (variable == "Toolstrip 2 Y") { ts2y = Convert.ToInt32(setting); }
                    if (variable == "Toolstrip 3 X") { ts3x = Convert.ToInt32(setting); }
                    if (variable == "Toolstrip 3 Y") { ts3y = Convert.ToInt32(setting); }
                    if (variable == "Toolstrip 1 region") { toolpos1 = setting; }
                    if (variable == "Toolstrip 2 region") { toolpos2 = setting; }
                    if (variable == "Toolstrip 3 region") { toolpos3 = setting; }
                    if (variable == "Location X") {
                        locx = Convert.ToInt32(setting);
                        // Keeps the left edge between 0 and 30 pixels short of the primary
                        // screen's working width, so at least 30 pixels of the window stay on that
                        // screen. With a 1920-pixel working area, 2500 becomes 1890. Only the
                        // primary screen is checked, so a position saved on another monitor is
                        // pulled back onto it.
                        if (locx > System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - 30) { locx = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - 30; }
                        if (locx < 0) { locx = 0; }
                    }
                    if (variable == "Location Y") {
                        locy = Convert.ToInt32(setting);
                        if (locy > System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - 30) { locy = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - 30; }
                        if (locy < 0) { locy = 0; }
                    }
                    if (variable == "Width") { width = Convert.ToInt32(setting); }
                    if (variable == "Height") { height = Convert.ToInt32(setting); }
                    // Only "Maximized" changes fwindowState, and any other value leaves it as it
                    // was. The QA state below falls back to Normal instead.
                    if (variable == "Window state" && setting == "Maximized") { fwindowState = System.Windows.Forms.FormWindowState.Maximized; }
                    if (variable == "Splitter position") { splitDist = Convert.ToInt32(setting); }
                    if (variable == "QA Location X") {
                        qalocx = Convert.ToInt32(setting);
                        if (qalocx > System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - 30) { qalocx = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - 30; }
                        if (qalocx < 0) { qalocx = 0; }
                    }
                    if (variable == "QA Location Y") {
                        qalocy = Convert.ToInt32(setting);
                        if (qalocy > System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - 30) { qalocy = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - 30; }
                        if (qalocy < 0) { qalocy = 0; }
                    }
                    if (variable == "QA Width") { qawidth = Convert.ToInt32(setting); }
                    if (variable == "QA Height") { qaheight = Convert.ToInt32(setting); }
                    if (variable == "QA Window state") {
                        if (setting == "Maximized") {
                            qaWindowState = System.Windows.Forms.FormWindowState.Maximized;
                        } else {
                            qaWindowState = System.Windows.Forms.FormWindowState.Normal;
                        }
                    }
                    if (variable == "Options Location X") {
                        optionLocx = Convert.ToInt32(setting);
                        if (optionLocx > System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - 30) { optionLocx = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - 30; }
                        if (optionLocx < 0) { optionLocx = 0; }
                    }
                    if (variable == "Options Location Y") {
                        optionLocy = Convert.ToInt32(setting);
                        if (optionLocy > System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - 30) { optionLocy = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - 30; }
                        if (optionLocy < 0) { optionLocy = 0; }
                    }
                    if (variable == "Colour profile") { calculator.colourProfile = setting; }
                    if (variable == "Text colour saturation") { calculator.textSaturation = Convert.ToDouble(setting); }
                    if (variable == "GUI colour saturation") { calculator.GUISaturation = Convert.ToDouble(setting); }
                    if (variable == "Default output time unit") { calculator.defaultOutputTimeUnit = setting; }
                    // A stored "m" is turned into "D" on load, so "m" never stays in effect, and
                    // savePrefs then writes "D".
                    if (variable == "Date/time output format") { calculator.dateTimeOutputFormat = setting; if (calculator.dateTimeOutputFormat == "m") { calculator.dateTimeOutputFormat = "D"; } }
                    if (variable == "Show edit menu") { showEditMenu = Convert.ToBoolean(setting); }
                    if (variable == "Show help menu") { showHelpMenu = Convert.ToBoolean(setting); }
                    if (variable == "Show main menu") { showMainMenu = Convert.ToBoolean(setting); }
                    if (variable == "Word wrap") { wordWrap = Convert.ToBoolean(setting); }
                    if (variable == "Window on top") { windowOnTop = Convert.ToBoolean(setting); }
                    if (variable == "Number notation : notation") { calculator.mathCustomNotation.notation = setting; }
                    if (variable == "Number notation : padding decimal on") { calculator.mathCustomNotation.paddingDec = Convert.ToBoolean(setting); }
                    if (variable == "Number notation : padding major on") { calculator.mathCustomNotation.paddingMaj = Convert.ToBoolean(setting); }
                    if (variable == "Number notation : pad left") { calculator.mathCustomNotation.padleft = Convert.ToInt32(setting); }
                    if (variable == "Number notation : pad right") { calculator.mathCustomNotation.padright = Convert.ToInt32(setting); }
                    if (variable == "Number notation : pad symbol") { calculator.mathCustomNotation.padsymbol = Convert.ToChar(setting); }
                    if (variable == "Number notation : remove excess zeros") { calculator.mathCustomNotation.removeExcessZeros = Convert.ToBoolean(setting); }
                    if (variable == "Number notation : add comma separator") { calculator.mathCustomNotation.tcomma = setting; }
                    if (variable == "Number notation : rounding mode") { calculator.mathCustomNotation.roundMode = setting; }
                    if (variable == "Number notation : rounding place") { calculator.mathCustomNotation.roundPlace = Convert.ToInt32(setting); }
                    if (variable == "Number notation : scientific decimal threshold") { calculator.mathCustomNotation.sciDecThreshold = Convert.ToInt32(setting); }
                    if (variable == "Number notation : scientific major threshold") { calculator.mathCustomNotation.sciMajThreshold = Convert.ToInt32(setting); }
                }
            }
            // These run after the loop, so they see the final profile and saturations wherever
            // those keys sit in the file.
            calculator.colours.set(calculator.colourProfile, calculator.textSaturation, calculator.GUISaturation);
            calculator.create_custom_stored_user_vars_from_userVariable();
            return "true";
        }

        /// <summary>
        /// Builds the prefs text that loadPreferences reads back. Every key must match the loader's
        /// text exactly. Dictionary.Add throws on a repeated key, so each key may be added only
        /// once. Booleans are written as "True"/"False", which Convert.ToBoolean accepts.
        /// </summary>
        private string savePrefs() {
            System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string, string>();

            dict.Add("Max recursion level", calculator.maxCycles.ToString());
            dict.Add("Auto save prefs on exit", calculator.autoSavePrefsOnExit.ToString());
            dict.Add("Hide/show Opalcalc hotkey", calculator.hkcShowHide.ToString());
            dict.Add("Close window sends to tray", calculator.closeToTray.ToString());
            dict.Add("Clear sheet when sent to tray", calculator.clearToTray.ToString());
            dict.Add("Global hotkey", calculator.hkShowHide.ToString());
            dict.Add("Use PC symbols", calculator.usePCsymbols.ToString());
            dict.Add("Use programmer syntax", calculator.useProgrammerSyntax.ToString());
            dict.Add("Use modulus syntax", calculator.useModulusSyntax.ToString());
            dict.Add("Convert square to curly brackets", calculator.useCurlyBrackets.ToString());
            dict.Add("Add spaces between operators", calculator.addSpacesBetweenOps.ToString());
            dict.Add("Add spaces between MD operators", calculator.addSpacesBetweenMDOps.ToString());
            dict.Add("Use x key as multiplication", calculator.xAsMult.ToString());
            dict.Add("Use # key as plus", calculator.hashAsPlus.ToString());
            dict.Add("Use units and constants", calculator.useConstantsUnits.ToString());
            dict.Add("Case sensitive custom variables", calculator.caseSensitiveCustomVars.ToString());
            dict.Add("Use special vars", calculator.useSpecialVars.ToString());
            dict.Add("Force period as decimal point", calculator.forcePeriodAsDecimalPoint.ToString());
            dict.Add("Load last session on startup", calculator.autoloadStartup.ToString());
            dict.Add("Log sheet to disk", calculator.logToDisk.ToString());
            dict.Add("Allow only one OpalCalc instance", calculator.oneInstance.ToString());
            dict.Add("Load Opalcalc to tray on Windows startup", calculator.winStartup.ToString());
            dict.Add("Angle mode", calculator.angleMode.ToString());
            dict.Add("Save mode", calculator.saveMode.ToString());
            dict.Add("Number base", calculator.numberBase.ToString());
            dict.Add("Dollar type", calculator.dollarType.ToString());
            dict.Add("Default output currency", calculator.defaultOutputCurrency.ToString());
            dict.Add("Don't contact web for currency info", calculator.dontContactWeb.ToString());
            dict.Add("Default output time unit", calculator.defaultOutputTimeUnit.ToString());
            dict.Add("Date/time output format", calculator.dateTimeOutputFormat.ToString());
            dict.Add("Update less often for live times", calculator.updateLessOftenForLiveTimes.ToString());
            dict.Add("Interpret input as UTC time", calculator.UTCin.ToString());
            dict.Add("Produce output in UTC time", calculator.UTCout.ToString());
            dict.Add("Notation set", calculator.mathNotationSet.ToString());
            dict.Add("Shown X message", calculator.shownXmessage.ToString());
            dict.Add("Print extra space", printExtraSpace.ToString());
            dict.Add("Print export gap type", printExportGapType.ToString());
            dict.Add("Print margin left", printMarginLeft.ToString());
            dict.Add("Print margin right", printMarginRight.ToString());
            dict.Add("Print margin top", printMarginTop.ToString());
            dict.Add("Print margin bottom", printMarginBottom.ToString());
            dict.Add("Print landscape", printLandscape.ToString());
            dict.Add("Opalcalc printer type", opalPrinterType);
            // The invariant culture keeps the decimal point fixed, matching the loader's invariant
            // parse.
            dict.Add("Font size", rtbi.defaultFontSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
            dict.Add("Align", rtbi.align.ToString());
            dict.Add("Font family", rtbi.font.ToString(System.Globalization.CultureInfo.InvariantCulture));
            dict.Add("Font bold", rtbi.fontbold.ToString());
            dict.Add("Font italic", rtbi.fontitalic.ToString());
            dict.Add("Colour profile", calculator.colourProfile);
            dict.Add("Text colour saturation", calculator.textSaturation.ToString());
            dict.Add("GUI colour saturation", calculator.GUISaturation.ToString());
            dict.Add("Show edit menu", showEditMenu.ToString());
            dict.Add("Show help menu", showHelpMenu.ToString());
            dict.Add("Show main menu", showMainMenu.ToString());
            dict.Add("Word wrap", wordWrap.ToString());
            dict.Add("Window on top", windowOnTop.ToString());
            dict.Add("Toolstrip 1 region", getToolStripRegion(toolStrip1));
            dict.Add("Toolstrip 1 X", toolStrip1.Location.X.ToString());
            dict.Add("Toolstrip 1 Y", toolStrip1.Location.Y.ToString());
            dict.Add("Toolstrip 2 region", getToolStripRegion(toolStrip2));
            dict.Add("Toolstrip 2 X", toolStrip2.Location.X.ToString());
            dict.Add("Toolstrip 2 Y", toolStrip2.Location.Y.ToString());
            dict.Add("Toolstrip 3 region", getToolStripRegion(toolStrip3));
            dict.Add("Toolstrip 3 X", toolStrip3.Location.X.ToString());
            dict.Add("Toolstrip 3 Y", toolStrip3.Location.Y.ToString());
            // A minimized window is stored as "Normal"; the loader acts only on "Maximized"
            // anyway.
            dict.Add("Window state", WindowState.ToString() == "Minimized" ? "Normal" : WindowState.ToString());
            dict.Add("Splitter position", splitContainer1.SplitterDistance.ToString());
            // Position and size come from the tracked fields, not the live form, so they hold
            // whatever was last stored in them.
            dict.Add("Location X", locx.ToString());
            dict.Add("Location Y", locy.ToString());
            dict.Add("Width", width.ToString());
            dict.Add("Height", height.ToString());
            dict.Add("Options Location X", optionLocx.ToString());
            dict.Add("Options Location Y", optionLocy.ToString());
            dict.Add("QA Location X", qalocx.ToString());
            dict.Add("QA Location Y", qalocy.ToString());
            dict.Add("QA Width", qawidth.ToString());
            dict.Add("QA Height", qaheight.ToString());
            string qastate = qaWindowState.ToString();
            if (qastate == "Minimized") { qastate = "Normal"; }
            dict.Add("QA Window state", qastate);
            dict.Add("Number notation : notation", calculator.mathCustomNotation.notation.ToString());
            dict.Add("Number notation : padding decimal on", calculator.mathCustomNotation.paddingDec.ToString());
            dict.Add("Number notation : padding major on", calculator.mathCustomNotation.paddingMaj.ToString());
            dict.Add("Number notation : pad left", calculator.mathCustomNotation.padleft.ToString());
            dict.Add("Number notation : pad right", calculator.mathCustomNotation.padright.ToString());
            dict.Add("Number notation : pad symbol", calculator.mathCustomNotation.padsymbol.ToString());
            dict.Add("Number notation : remove excess zeros", calculator.mathCustomNotation.removeExcessZeros.ToString());
            dict.Add("Number notation : add comma separator", calculator.mathCustomNotation.tcomma.ToString());
            dict.Add("Number notation : rounding mode", calculator.mathCustomNotation.roundMode.ToString());
            dict.Add("Number notation : rounding place", calculator.mathCustomNotation.roundPlace.ToString());
            dict.Add("Number notation : scientific decimal threshold", calculator.mathCustomNotation.sciDecThreshold.ToString());
            dict.Add("Number notation : scientific major threshold", calculator.mathCustomNotation.sciMajThreshold.ToString());

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (var key in dict.Keys) {
                // Each entry becomes "key=value" plus '\n'. A value containing '\n' would be split
                // into separate lines when loaded.
                sb.Append(key + "=" + dict[key] + "\n");
            }
            sb = wstring.toNotepadCarriageReturns(sb);
            return sb.ToString();
        }

        /// <summary>
        /// Applies the loaded prefs to the form. The form stays hidden and its layout suspended
        /// while fonts, sizes and tool strips change. It is shown only near the end, and only under
        /// the startup condition below.
        /// </summary>
        public void adjustFormFromPrefs() {
            Visible = false;
            windowIsShowing = false;
            SuspendLayout();
            Text = rtbi.opalCalcTitle;
            // The stored font size is halved here, so a stored 24 gives a 12-point font.
            rtbi.Font = new System.Drawing.Font(rtbi.font, (float)(rtbi.defaultFontSize / 2));
            rtbi.SelectionAlignment = rtbi.align == 'r' ? System.Windows.Forms.HorizontalAlignment.Right : System.Windows.Forms.HorizontalAlignment.Left;
            autoSaveToolStripMenuItem1.Checked = calculator.autoSavePrefsOnExit;
            // With PC symbols on, any '×' and '÷' already in the text become '*' and '/'.
            if (calculator.usePCsymbols && rtbi.text != null) {
                rtbi.text = rtbi.text.Replace('×', '*');
                rtbi.text = rtbi.text.Replace('÷', '/');
            }
            if (calculator.updateLessOftenForLiveTimes) {
                // 60000 ms refreshes live times once a minute; 1000 ms refreshes them once a
                // second.
                outputTimer.Interval = 60000;
            } else {
                outputTimer.Interval = 1000;
            }
            if (Calculator.debugToDisk) {
                calculator.colours.set("Debug", 0, 0);
            }
            setFormColours();
            toolStrip2.Visible = showEditMenu;
            toolStrip3.Visible = showHelpMenu;
            toolStrip1.Visible = showMainMenu;
            rtbi.WordWrap = wordWrap;
            rtbi.keepOnTop();
            // Each strip joins its stored side at row 0, 1 or 2. A region other than the four
            // names leaves that strip where it is.
            if (toolpos1 == "left") { toolStripContainer1.LeftToolStripPanel.Join(toolStrip1, 0); }
            if (toolpos1 == "right") { toolStripContainer1.RightToolStripPanel.Join(toolStrip1, 0); }
            if (toolpos1 == "top") { toolStripContainer1.TopToolStripPanel.Join(toolStrip1, 0); }
            if (toolpos1 == "bottom") { toolStripContainer1.BottomToolStripPanel.Join(toolStrip1, 0); }
            if (toolpos2 == "left") { toolStripContainer1.LeftToolStripPanel.Join(toolStrip2, 1); }
            if (toolpos2 == "right") { toolStripContainer1.RightToolStripPanel.Join(toolStrip2, 1); }
            if (toolpos2 == "top") { toolStripContainer1.TopToolStripPanel.Join(toolStrip2, 1); }
            if (toolpos2 == "bottom") { toolStripContainer1.BottomToolStripPanel.Join(toolStrip2, 1); }
            if (toolpos3 == "left") { toolStripContainer1.LeftToolStripPanel.Join(toolStrip3, 2); }
            if (toolpos3 == "right") { toolStripContainer1.RightToolStripPanel.Join(toolStrip3, 2); }
            if (toolpos3 == "top") { toolStripContainer1.TopToolStripPanel.Join(toolStrip3, 2); }
            if (toolpos3 == "bottom") { toolStripContainer1.BottomToolStripPanel.Join(toolStrip3, 2); }
            Width = width;
            Height = height;
            // The offsets take over only when both are nonzero, placing the window 25 pixels
            // further right and down; offsets (100, 200) give (125, 225). Otherwise the saved
            // position is used.
            if (XwindowOffset != 0 && YwindowOffset != 0) {
                Location = new System.Drawing.Point(XwindowOffset + 25, YwindowOffset + 25);
            } else {
                Location = new System.Drawing.Point(locx, locy);
            }
            if (fwindowState == System.Windows.Forms.FormWindowState.Maximized) { WindowState = System.Windows.Forms.FormWindowState.Maximized; }
            ResumeLayout();

            // These run after the Join calls and after the form's layout resumes, so these
            // coordinates are the last placement applied to the strips.
            toolStripContainer1.ContentPanel.SuspendLayout();
            toolStripContainer1.TopToolStripPanel.SuspendLayout();
            toolStrip1.Location = new System.Drawing.Point(ts1x, ts1y);
            toolStrip2.Location = new System.Drawing.Point(ts2x, ts2y);
            toolStrip3.Location = new System.Drawing.Point(ts3x, ts3y);
            toolStripContainer1.ContentPanel.ResumeLayout();
            toolStripContainer1.TopToolStripPanel.ResumeLayout();
            // The form stays hidden when Windows startup is on and the current directory differs
            // from the program's folder; otherwise it is shown.
            if (!calculator.winStartup || System.Environment.CurrentDirectory == System.Windows.Forms.Application.StartupPath) {
                Visible = true;
                windowIsShowing = true;
            }
            // This comes after the form's size is applied and after it may have become visible.
            splitContainer1.SplitterDistance = splitDist;
            try {
                // Only the existence of oneinstance.dat is checked here, so it is written empty.
                // Any file error is ignored and leaves the marker as it was.
                if (calculator.oneInstance) {
                    if (!System.IO.File.Exists(calculator.userPath + "oneinstance.dat")) {
                        System.IO.File.WriteAllText(calculator.userPath + "oneinstance.dat", "");
                    }
                } else {
                    if (System.IO.File.Exists(calculator.userPath + "oneinstance.dat")) {
                        System.IO.File.Delete(calculator.userPath + "oneinstance.dat");
                    }
                }
            } catch { }
        }

        /// <summary>
        /// Returns true only when the foreground window belongs to this process. With no foreground
        /// window the handle is zero and the result is false.
        /// </summary>
        public static bool ApplicationIsActivated() {
            var activatedHandle = GetForegroundWindow();
            if (activatedHandle == System.IntPtr.Zero) {
                return false;
            }

            var procId = System.Diagnostics.Process.GetCurrentProcess().Id;
            int activeProcId;
            GetWindowThreadProcessId(activatedHandle, out activeProcId);

            return activeProcId == procId;
        }

        /// <summary>
        /// Hides only when the window is showing and has focus. A visible window behind others is
        /// brought forward instead of hidden.
        /// </summary>
        public void ShowHide() {
            if (windowIsShowing && ContainsFocus) {
                Hide();
                windowIsShowing = false;
            } else {
                showWindow();
            }
        }

        private void showWindow() {
            this.Activate();
            base.Show();
            windowIsShowing = true;
            // Setting Normal after showing also returns a maximized or minimized window to normal
            // size.
            WindowState = System.Windows.Forms.FormWindowState.Normal;
        }

        public void ShowHideChange() {
            // With the hotkey option off, the combination is unregistered and nothing new is
            // registered.
            if (!calculator.hkcShowHide) { hotkeys._unSetHotKey(calculator.hkShowHide); return; }
            hotkeys._setHotKey(calculator.hkShowHide, new System.Action(this.ShowHide), true);
        }

        public void registerHotkeys() {
            try {
                ShowHideChange();
            } catch {
                // If registering or unregistering throws, the option box is unchecked and the
                // error goes no further.
                opt.hkcShowHide.Checked = false;
                return;
            }
        }

        private void extraGUIManipulation() {
            // Zero row margins pack the strips with no gap between rows.
            toolStripContainer1.TopToolStripPanel.RowMargin = new System.Windows.Forms.Padding(0);
            toolStripContainer1.BottomToolStripPanel.RowMargin = new System.Windows.Forms.Padding(0);
            toolStripContainer1.LeftToolStripPanel.RowMargin = new System.Windows.Forms.Padding(0);
            toolStripContainer1.RightToolStripPanel.RowMargin = new System.Windows.Forms.Padding(0);
            toolStrip1.Renderer = new ToolStripOverride();
            toolStrip2.Renderer = new ToolStripOverride();
            toolStrip3.Renderer = new ToolStripOverride();
            rtbo.KeyUp += new System.Windows.Forms.KeyEventHandler(myKeyUp);
            ((System.Windows.Forms.ToolStripDropDownMenu)this.dropCommands.DropDown).ShowImageMargin = false;
            ((System.Windows.Forms.ToolStripDropDownMenu)this.btnHelp.DropDown).ShowImageMargin = false;
            ((System.Windows.Forms.ToolStripDropDownMenu)this.exampleToolStripMenuItem.DropDown).ShowImageMargin = false;
            searchbox.Visible = false;
            loadIcons();
        }

        /// <summary>
        /// Images are read from the img folder beside the executable. The Bitmap constructor throws
        /// if a file is missing, and nothing here catches it.
        /// </summary>
        private void loadIcons() {
            string startup = System.Windows.Forms.Application.StartupPath + "/img/";
            // The window icon is built from the PNG through a bitmap icon handle and reused for
            // the tray icon.
            Icon = System.Drawing.Icon.FromHandle(new System.Drawing.Bitmap(startup + "opalicon32.png").GetHicon());
            opTrayIcon.Icon = Icon;
            menu.Image = new System.Drawing.Bitmap(startup + "01_menu.png");
            btnNew.Image = new System.Drawing.Bitmap(startup + "10_clear.png");
            btnOpen.Image = new System.Drawing.Bitmap(startup + "02_open.png");
            btnSave.Image = new System.Drawing.Bitmap(startup + "03_save.png");
            btnOption.Image = new System.Drawing.Bitmap(startup + "option.png");
            btnHelp.Image = new System.Drawing.Bitmap(startup + "04_help.png");
            dropCommands.Image = new System.Drawing.Bitmap(startup + "05_func.png");
            btnCut.Image = new System.Drawing.Bitmap(startup + "11_cut.png");
            btnCopy.Image = new System.Drawing.Bitmap(startup + "12_copy.png");
            btnPaste.Image = new System.Drawing.Bitmap(startup + "13_paste.png");
            btnUndo.Image = new System.Drawing.Bitmap(startup + "14_undo.png");
            btnRedo.Image = new System.Drawing.Bitmap(startup + "15_redo.png");
            btnZoomOut.Image = new System.Drawing.Bitmap(startup + "16_zoomout.png");
            btnZoomIn.Image = new System.Drawing.Bitmap(startup + "17_zoomin.png");
            btnMinify.Image = new System.Drawing.Bitmap(startup + "minify.png");
            btnOnTop.Image = new System.Drawing.Bitmap(startup + "18_ontop.png");
            btnRepeatLine.Image = new System.Drawing.Bitmap(startup + "20_copyline.png");
            btnRemoveLine.Image = new System.Drawing.Bitmap(startup + "21_clearline.png");
            NbtnQA.Image = new System.Drawing.Bitmap(startup + "qa.png");
            menuOpen.Image = new System.Drawing.Bitmap(startup + "02_open.png");
            menuSaveas.Image = new System.Drawing.Bitmap(startup + "03_save.png");
            menuWindow.Image = new System.Drawing.Bitmap(startup + "newinstance.png");
            menuEdit.Image = new System.Drawing.Bitmap(startup + "11_cut.png");
            menuSearch.Image = new System.Drawing.Bitmap(startup + "find.png");
            menuPrefs.Image = new System.Drawing.Bitmap(startup + "cog2.png");
            menuPrint.Image = new System.Drawing.Bitmap(startup + "PrintHS.png");
            printToolStripMenuItem.Image = new System.Drawing.Bitmap(startup + "PrintHS.png");
            pageSetupToolStripMenuItem.Image = new System.Drawing.Bitmap(startup + "PrintSetupHS.png");
            printPreviewToolStripMenuItem.Image = new System.Drawing.Bitmap(startup + "PrintPreviewHS.png");
            printShowAllQA.Image = new System.Drawing.Bitmap(startup + "qa.png");
        }
    }
}
