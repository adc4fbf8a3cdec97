using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace OpalCalc
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Creates the window's controls: the three tool strips in toolStripContainer1, the two
        /// panes in splitContainer1, the menus, timers, worker, dialogs and tray icon, and wires
        /// the handlers to the events their names give.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.toolStripContainer1 = new ToolStripContainer();
            this.splitContainer1 = new SplitContainer();
            this.rtbi = new OpalTextBox();
            this.rtbo = new OutputRichTextBox();
            this.toolStrip1 = new ToolStrip();
            this.toolStrip2 = new ToolStrip();
            this.toolStrip3 = new ToolStrip();
            this.timer1 = new Timer(this.components);
            this.dailyTimer = new Timer(this.components);
            this.outputTimer = new Timer(this.components);
            this.bworker = new BackgroundWorker();
            this.backgroundStartup = new BackgroundWorker();
            this.saveFile = new SaveFileDialog();
            this.openFile = new OpenFileDialog();
            this.fontDialog = new FontDialog();
            this.toolTipHelper = new ToolTip(this.components);
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.opTrayIcon = new NotifyIcon(this.components);
            this.toolStripContainer1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();

            this.menu = new ToolStripDropDownButton("Menu");
            this.menu.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.menu.ToolTipText = "Menu";

            this.menuEdit = new ToolStripMenuItem("Edit");
            // Edit menu
            ToolStripMenuItem cutToolStripMenuItem = new ToolStripMenuItem("Cut");
            cutToolStripMenuItem.Click += this.cutToolStripMenuItem_Click;
            ToolStripMenuItem copyToolStripMenuItem = new ToolStripMenuItem("Copy");
            copyToolStripMenuItem.Click += this.copyToolStripMenuItem_Click;
            ToolStripMenuItem pasteToolStripMenuItem = new ToolStripMenuItem("Paste");
            pasteToolStripMenuItem.Click += this.pasteToolStripMenuItem_Click;
            ToolStripMenuItem undoToolStripMenuItem = new ToolStripMenuItem("Undo");
            undoToolStripMenuItem.Click += this.undoToolStripMenuItem_Click;
            ToolStripMenuItem redoToolStripMenuItem = new ToolStripMenuItem("Redo");
            redoToolStripMenuItem.Click += this.redoToolStripMenuItem_Click;
            this.selectAlltoolStripMenuItem = new ToolStripMenuItem("Select all");
            this.selectAlltoolStripMenuItem.ShortcutKeys = Keys.Control | Keys.A;
            this.selectAlltoolStripMenuItem.Click += this.selectAlltoolStripMenuItem_Click;
            this.copySumToClipboardToolStripMenuItem = new ToolStripMenuItem("Copy sum");
            this.copySumToClipboardToolStripMenuItem.Click += this.copySumToClipboardToolStripMenuItem_Click;
            this.copyAnswerToClipboardToolStripMenuItem = new ToolStripMenuItem("Copy answer");
            this.copyAnswerToClipboardToolStripMenuItem.Click += this.copyAnswerToClipboardToolStripMenuItem_Click;
            this.copySumAndAnswerToClipboardToolStripMenuItem = new ToolStripMenuItem("Copy sum and answer");
            this.copySumAndAnswerToClipboardToolStripMenuItem.Click += this.copySumAndAnswerToClipboardToolStripMenuItem_Click;
            this.cutSumToClipboardToolStripMenuItem = new ToolStripMenuItem("Cut sum");
            this.cutSumToClipboardToolStripMenuItem.Click += this.cutSumToClipboardToolStripMenuItem_Click;
            ToolStripMenuItem zoomOutToolStripMenuItem = new ToolStripMenuItem("Zoom out");
            zoomOutToolStripMenuItem.Click += this.zoomOutToolStripMenuItem_Click;
            ToolStripMenuItem zoomInToolStripMenuItem = new ToolStripMenuItem("Zoom in");
            zoomInToolStripMenuItem.Click += this.zoomInToolStripMenuItem_Click;
            ToolStripMenuItem duplicateLineToolStripMenuItem = new ToolStripMenuItem("Duplicate line");
            duplicateLineToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.D;
            duplicateLineToolStripMenuItem.Click += this.duplicateLineToolStripMenuItem_Click;
            ToolStripMenuItem removeLineToolStripMenuItem = new ToolStripMenuItem("Remove line");
            removeLineToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.L;
            removeLineToolStripMenuItem.Click += this.removeLineToolStripMenuItem_Click;
            ToolStripMenuItem clearDocumentToolStripMenuItem = new ToolStripMenuItem("Clear document");
            clearDocumentToolStripMenuItem.Click += this.clearDocumentToolStripMenuItem_Click;
            this.bracketsInSelectionToolStripMenuItem = new ToolStripMenuItem("Brackets around selection");
            this.bracketsInSelectionToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.B;
            this.bracketsInSelectionToolStripMenuItem.Click += this.bracketsInSelectionToolStripMenuItem_Click;
            this.zeroVarsToolStripMenuItem = new ToolStripMenuItem("Remove unused variables");
            this.zeroVarsToolStripMenuItem.Click += this.zeroVarsToolStripMenuItem_Click;
            this.insertDateToolStripMenuItem = new ToolStripMenuItem("Insert date");
            this.insertDateToolStripMenuItem.Click += this.insertDateToolStripMenuItem_Click;
            this.insertTimeToolStripMenuItem = new ToolStripMenuItem("Insert time");
            this.insertTimeToolStripMenuItem.Click += this.insertTimeToolStripMenuItem_Click;
            this.insertCustomFormatDatetimeToolStripMenuItem = new ToolStripMenuItem("Insert date and time");
            this.insertCustomFormatDatetimeToolStripMenuItem.Click += this.insertCustomFormatDatetimeToolStripMenuItem_Click;
            ToolStripMenuItem minifyToolStripMenuItem = new ToolStripMenuItem("Minimise");
            minifyToolStripMenuItem.Click += this.minifyToolStripMenuItem_Click;
            ToolStripMenuItem menuToggleEditbar = new ToolStripMenuItem("Show/hide edit bar");
            menuToggleEditbar.Click += this.menuToggleEditbar_Click;
            this.menuEdit.DropDownItems.AddRange(new ToolStripItem[] { cutToolStripMenuItem, copyToolStripMenuItem, pasteToolStripMenuItem, undoToolStripMenuItem, redoToolStripMenuItem, this.selectAlltoolStripMenuItem, new ToolStripSeparator(), this.copySumToClipboardToolStripMenuItem, this.copyAnswerToClipboardToolStripMenuItem, this.copySumAndAnswerToClipboardToolStripMenuItem, this.cutSumToClipboardToolStripMenuItem, new ToolStripSeparator(), zoomOutToolStripMenuItem, zoomInToolStripMenuItem, duplicateLineToolStripMenuItem, removeLineToolStripMenuItem, clearDocumentToolStripMenuItem, this.bracketsInSelectionToolStripMenuItem, this.zeroVarsToolStripMenuItem, new ToolStripSeparator(), this.insertDateToolStripMenuItem, this.insertTimeToolStripMenuItem, this.insertCustomFormatDatetimeToolStripMenuItem, new ToolStripSeparator(), minifyToolStripMenuItem, menuToggleEditbar });

            this.menuSearch = new ToolStripMenuItem("Search");
            // Search menu
            this.findToolStripMenuItem = new ToolStripMenuItem("Find...");
            this.findToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.F;
            this.findToolStripMenuItem.Click += this.findToolStripMenuItem_Click;
            this.findNextToolStripMenuItem = new ToolStripMenuItem("Find next");
            this.findNextToolStripMenuItem.ShortcutKeys = Keys.F3;
            this.findNextToolStripMenuItem.Click += this.findNextToolStripMenuItem_Click;
            this.findPreviousToolStripMenuItem = new ToolStripMenuItem("Find previous");
            this.findPreviousToolStripMenuItem.Click += this.findPreviousToolStripMenuItem_Click;
            this.hideshowSearchBarShiftF3ToolStripMenuItem = new ToolStripMenuItem("Hide/show search bar");
            this.hideshowSearchBarShiftF3ToolStripMenuItem.ShortcutKeys = Keys.Shift | Keys.F3;
            this.hideshowSearchBarShiftF3ToolStripMenuItem.Click += this.hideshowSearchBarShiftF3ToolStripMenuItem_Click;
            this.menuSearch.DropDownItems.AddRange(new ToolStripItem[] { this.findToolStripMenuItem, this.findNextToolStripMenuItem, this.findPreviousToolStripMenuItem, this.hideshowSearchBarShiftF3ToolStripMenuItem });

            this.menuPrefs = new ToolStripMenuItem("Preferences");
            // Preferences menu
            ToolStripMenuItem optionsToolStripMenuItem = new ToolStripMenuItem("Options...");
            optionsToolStripMenuItem.ShortcutKeys = Keys.F2;
            optionsToolStripMenuItem.Click += (sender, e) => this.showOptions();
            this.saveAsDefaultPrefsToolStripMenuItem1 = new ToolStripMenuItem("Save as default prefs");
            this.saveAsDefaultPrefsToolStripMenuItem1.Click += this.saveAsDefaultPrefsToolStripMenuItem1_Click;
            this.loadDefaultPrefsToolStripMenuItem1 = new ToolStripMenuItem("Load default prefs");
            this.loadDefaultPrefsToolStripMenuItem1.Click += this.loadDefaultPrefsToolStripMenuItem1_Click;
            this.savePrefsAsToolStripMenuItem1 = new ToolStripMenuItem("Save prefs as...");
            this.savePrefsAsToolStripMenuItem1.Click += this.savePrefsAsToolStripMenuItem1_Click;
            this.loadPrefsAsToolStripMenuItem1 = new ToolStripMenuItem("Load prefs...");
            this.loadPrefsAsToolStripMenuItem1.Click += this.loadPrefsAsToolStripMenuItem1_Click;
            this.restoreFactorySettingsToolStripMenuItem1 = new ToolStripMenuItem("Restore factory settings");
            this.restoreFactorySettingsToolStripMenuItem1.Click += this.restoreFactorySettingsToolStripMenuItem1_Click;
            this.autoSaveToolStripMenuItem1 = new ToolStripMenuItem("Auto save prefs on exit");
            this.autoSaveToolStripMenuItem1.Click += this.autoSaveToolStripMenuItem1_Click;
            this.openPrefsFolderToolStripMenuItem1 = new ToolStripMenuItem("Open prefs folder");
            this.openPrefsFolderToolStripMenuItem1.Click += this.openPrefsFolderToolStripMenuItem1_Click;
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.openUserFuncs = new ToolStripMenuItem("Open user functions");
            this.openUserFuncs.Click += this.openUserFuncs_Click;
            this.saveUserFuncs = new ToolStripMenuItem("Save user functions");
            this.saveUserFuncs.Click += this.saveUserFuncs_Click;
            this.clearUserFuncs = new ToolStripMenuItem("Clear user functions");
            this.clearUserFuncs.Click += this.clearUserFuncs_Click;
            this.openUserVars = new ToolStripMenuItem("Open user variables");
            this.openUserVars.Click += this.openUserVars_Click;
            this.clearUserVars = new ToolStripMenuItem("Clear user variables");
            this.clearUserVars.Click += this.clearUserVars_Click;
            this.openUserUnits = new ToolStripMenuItem("Open user units");
            this.openUserUnits.Click += this.openUserUnits_Click;
            this.clearUserUnits = new ToolStripMenuItem("Clear user units");
            this.clearUserUnits.Click += this.clearUserUnits_Click;
            ToolStripMenuItem updateCurrenciesToolStripMenuItem = new ToolStripMenuItem("Update currencies");
            updateCurrenciesToolStripMenuItem.Click += this.updateCurrencies_Click;
            ToolStripMenuItem currencyUpdateTimeToolStripMenuItem = new ToolStripMenuItem("Currency update time");
            currencyUpdateTimeToolStripMenuItem.Click += this.currencyUpdateTime_Click;
            ToolStripMenuItem addUnsupportedCurrenciesToolStripMenuItem = new ToolStripMenuItem("Add unsupported currencies");
            addUnsupportedCurrenciesToolStripMenuItem.Click += this.addUnsupportedCurrenciesToolStripMenuItem_Click;
            this.menuPrefs.DropDownItems.AddRange(new ToolStripItem[] { optionsToolStripMenuItem, new ToolStripSeparator(), this.saveAsDefaultPrefsToolStripMenuItem1, this.loadDefaultPrefsToolStripMenuItem1, this.savePrefsAsToolStripMenuItem1, this.loadPrefsAsToolStripMenuItem1, this.restoreFactorySettingsToolStripMenuItem1, this.autoSaveToolStripMenuItem1, this.openPrefsFolderToolStripMenuItem1, this.toolStripSeparator1, this.openUserFuncs, this.saveUserFuncs, this.clearUserFuncs, this.openUserVars, this.clearUserVars, this.openUserUnits, this.clearUserUnits, new ToolStripSeparator(), updateCurrenciesToolStripMenuItem, currencyUpdateTimeToolStripMenuItem, addUnsupportedCurrenciesToolStripMenuItem });

            this.menuPrint = new ToolStripMenuItem("Print");
            // Print menu
            this.printToolStripMenuItem = new ToolStripMenuItem("Print...");
            this.printToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.P;
            this.printToolStripMenuItem.Click += this.printToolStripMenuItem_Click;
            this.pageSetupToolStripMenuItem = new ToolStripMenuItem("Page setup...");
            this.pageSetupToolStripMenuItem.Click += this.pageSetupToolStripMenuItem_Click;
            this.printPreviewToolStripMenuItem = new ToolStripMenuItem("Print preview...");
            this.printPreviewToolStripMenuItem.Click += this.printPreviewToolStripMenuItem_Click;
            this.printShowAllQA = new ToolStripMenuItem("Show all Q&&A");
            this.printShowAllQA.Click += this.printShowAllQA_Click;
            this.menuPrint.DropDownItems.AddRange(new ToolStripItem[] { this.printToolStripMenuItem, this.pageSetupToolStripMenuItem, this.printPreviewToolStripMenuItem, this.printShowAllQA });

            // Main menu
            this.menuOpen = new ToolStripMenuItem("Open...");
            this.menuOpen.ShortcutKeys = Keys.Control | Keys.O;
            this.menuOpen.Click += this.menuOpen_Click;
            this.menuSaveas = new ToolStripMenuItem("Save as...");
            this.menuSaveas.Click += this.menuSaveas_Click;
            this.openLastSession = new ToolStripMenuItem("Open last session");
            this.openLastSession.Click += this.openLastSession_Click;
            this.menuWindow = new ToolStripMenuItem("New window");
            this.menuWindow.ShortcutKeys = Keys.Control | Keys.N;
            this.menuWindow.Click += this.menuWindow_Click;
            this.NbtnQA = new ToolStripMenuItem("All questions and answers");
            this.NbtnQA.Click += this.NbtnQA_Click;
            this.menuQuit = new ToolStripMenuItem("Quit");
            this.menuQuit.Click += this.menuQuit_Click;
            this.menu.DropDownItems.AddRange(new ToolStripItem[] { this.menuOpen, this.menuSaveas, this.openLastSession, this.menuWindow, this.menuEdit, this.menuSearch, this.menuPrefs, this.menuPrint, this.NbtnQA, new ToolStripSeparator(), this.menuQuit });

            this.menuUnits = new ToolStripMenuItem("Units");
            this.menuUnits.MouseHover += this.menuUnits_MouseHover;
            this.mlength = new ToolStripComboBox();
            this.mlength.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mlength.SelectedIndexChanged += this.mlength_SelectedIndexChanged;
            this.mspeed = new ToolStripComboBox();
            this.mspeed.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mspeed.SelectedIndexChanged += this.mspeed_SelectedIndexChanged_1;
            this.marea = new ToolStripComboBox();
            this.marea.DropDownStyle = ComboBoxStyle.DropDownList;
            this.marea.SelectedIndexChanged += this.marea_SelectedIndexChanged;
            this.mvolume = new ToolStripComboBox();
            this.mvolume.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mvolume.SelectedIndexChanged += this.mvolume_SelectedIndexChanged;
            this.mmass = new ToolStripComboBox();
            this.mmass.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mmass.SelectedIndexChanged += this.mmass_SelectedIndexChanged;
            this.mlinedensity = new ToolStripComboBox();
            this.mlinedensity.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mlinedensity.SelectedIndexChanged += this.mlinedensity_SelectedIndexChanged;
            this.mdensity = new ToolStripComboBox();
            this.mdensity.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mdensity.SelectedIndexChanged += this.mdensity_SelectedIndexChanged;
            this.menergy = new ToolStripComboBox();
            this.menergy.DropDownStyle = ComboBoxStyle.DropDownList;
            this.menergy.SelectedIndexChanged += this.menergy_SelectedIndexChanged;
            this.mforce = new ToolStripComboBox();
            this.mforce.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mforce.SelectedIndexChanged += this.mforce_SelectedIndexChanged;
            this.mpower = new ToolStripComboBox();
            this.mpower.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mpower.SelectedIndexChanged += this.mpower_SelectedIndexChanged;
            this.mpressure = new ToolStripComboBox();
            this.mpressure.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mpressure.SelectedIndexChanged += this.mpressure_SelectedIndexChanged;
            this.mvolspread = new ToolStripComboBox();
            this.mvolspread.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mvolspread.SelectedIndexChanged += this.mvolspread_SelectedIndexChanged;
            this.mmassspread = new ToolStripComboBox();
            this.mmassspread.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mmassspread.SelectedIndexChanged += this.mmassspread_SelectedIndexChanged;
            this.mtorque = new ToolStripComboBox();
            this.mtorque.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mtorque.SelectedIndexChanged += this.mtorque_SelectedIndexChanged;
            this.mdata = new ToolStripComboBox();
            this.mdata.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mdata.SelectedIndexChanged += this.mdata_SelectedIndexChanged;
            this.mcurrency = new ToolStripComboBox();
            this.mcurrency.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mcurrency.SelectedIndexChanged += this.mcurrency_SelectedIndexChanged;
            this.mtime = new ToolStripComboBox();
            this.mtime.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mtime.SelectedIndexChanged += this.mtime_SelectedIndexChanged;
            this.mactivity = new ToolStripComboBox();
            this.mactivity.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mactivity.SelectedIndexChanged += this.mactivity_SelectedIndexChanged;
            this.menuUnits.DropDownItems.AddRange(new ToolStripItem[] { this.mlength, this.mspeed, this.marea, this.mvolume, this.mmass, this.mlinedensity, this.mdensity, this.menergy, this.mforce, this.mpower, this.mpressure, this.mvolspread, this.mmassspread, this.mtorque, this.mdata, this.mcurrency, this.mtime, this.mactivity });

            // Commands drop-down: the lists that addMenuItemsToDropCommandsDropdown fills
            this.dropCommands = new ToolStripDropDownButton("Functions");
            this.dropCommands.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.dropCommands.ToolTipText = "Operators, functions, variables and units";
            this.dropCommands.MouseDown += this.dropCommands_MouseDown;
            this.dropBuiltinOperators = new ToolStripComboBox();
            this.dropBuiltinOperators.DropDownStyle = ComboBoxStyle.DropDownList;
            this.dropBuiltinOperators.Size = new Size(220, 23);
            this.dropBuiltinOperators.SelectedIndexChanged += this.dropBuiltinOperators_SelectedIndexChanged;
            this.dropBuiltinFunctions = new ToolStripComboBox();
            this.dropBuiltinFunctions.DropDownStyle = ComboBoxStyle.DropDownList;
            this.dropBuiltinFunctions.Size = new Size(220, 23);
            this.dropBuiltinFunctions.SelectedIndexChanged += this.dropBuiltinFunctions_SelectedIndexChanged;
            this.dropBuiltinSpecialVars = new ToolStripComboBox();
            this.dropBuiltinSpecialVars.DropDownStyle = ComboBoxStyle.DropDownList;
            this.dropBuiltinSpecialVars.Size = new Size(220, 23);
            this.dropBuiltinSpecialVars.SelectedIndexChanged += this.dropBuiltinSpecialVars_SelectedIndexChanged;
            this.dropBuiltinConstants = new ToolStripComboBox();
            this.dropBuiltinConstants.DropDownStyle = ComboBoxStyle.DropDownList;
            this.dropBuiltinConstants.Size = new Size(220, 23);
            this.dropBuiltinConstants.SelectedIndexChanged += this.dropBuiltinConstants_SelectedIndexChanged;
            this.dropOwnFunctions = new ToolStripComboBox();
            this.dropOwnFunctions.DropDownStyle = ComboBoxStyle.DropDownList;
            this.dropOwnFunctions.Size = new Size(220, 23);
            this.dropOwnFunctions.SelectedIndexChanged += this.dropOwnFunctions_SelectedIndexChanged;
            this.dropOwnStoredVariables = new ToolStripComboBox();
            this.dropOwnStoredVariables.DropDownStyle = ComboBoxStyle.DropDownList;
            this.dropOwnStoredVariables.Size = new Size(220, 23);
            this.dropOwnStoredVariables.SelectedIndexChanged += this.dropOwnStoredVariables_SelectedIndexChanged;
            this.dropOwnTemporaryVariables = new ToolStripComboBox();
            this.dropOwnTemporaryVariables.DropDownStyle = ComboBoxStyle.DropDownList;
            this.dropOwnTemporaryVariables.Size = new Size(220, 23);
            this.dropOwnTemporaryVariables.SelectedIndexChanged += this.dropOwnTemporaryVariables_SelectedIndexChanged;
            this.dropOwnUnits = new ToolStripComboBox();
            this.dropOwnUnits.DropDownStyle = ComboBoxStyle.DropDownList;
            this.dropOwnUnits.Size = new Size(220, 23);
            this.dropOwnUnits.SelectedIndexChanged += this.dropOwnUnits_SelectedIndexChanged;
            ToolStripMenuItem insertDateToolStripMenuItem1 = new ToolStripMenuItem("Insert date");
            insertDateToolStripMenuItem1.Click += this.insertDateToolStripMenuItem1_Click;
            ToolStripMenuItem insertTimeToolStripMenuItem1 = new ToolStripMenuItem("Insert time");
            insertTimeToolStripMenuItem1.Click += this.insertTimeToolStripMenuItem1_Click;
            ToolStripMenuItem insertFormattedDatetimeToolStripMenuItem = new ToolStripMenuItem("Insert date and time");
            insertFormattedDatetimeToolStripMenuItem.Click += this.insertFormattedDatetimeToolStripMenuItem_Click;
            this.dropCommands.DropDownItems.AddRange(new ToolStripItem[] { this.dropBuiltinOperators, this.dropBuiltinFunctions, this.dropBuiltinSpecialVars, this.dropBuiltinConstants, this.dropOwnFunctions, this.dropOwnStoredVariables, this.dropOwnTemporaryVariables, this.dropOwnUnits, this.menuUnits, new ToolStripSeparator(), insertDateToolStripMenuItem1, insertTimeToolStripMenuItem1, insertFormattedDatetimeToolStripMenuItem });

            this.exampleToolStripMenuItem = new ToolStripMenuItem("Examples");
            // Examples
            this.oneAndOneToolStripMenuItem = new ToolStripMenuItem("1 + 1");
            this.oneAndOneToolStripMenuItem.Click += this.oneAndOneToolStripMenuItem_Click;
            this.shoppingTotalToolStripMenuItem = new ToolStripMenuItem("Shopping total");
            this.shoppingTotalToolStripMenuItem.Click += this.shoppingTotalToolStripMenuItem_Click;
            this.shoppingAndRoomDecorToolStripMenuItem = new ToolStripMenuItem("Shopping and room decor");
            this.shoppingAndRoomDecorToolStripMenuItem.Click += this.shoppingAndRoomDecorToolStripMenuItem_Click;
            this.complexSumsToolStripMenuItem = new ToolStripMenuItem("Complex sums");
            this.complexSumsToolStripMenuItem.Click += this.complexSumsToolStripMenuItem_Click;
            this.workdayToolStripMenuItem = new ToolStripMenuItem("Workday");
            this.workdayToolStripMenuItem.Click += this.workdayToolStripMenuItem_Click;
            this.datesAndTimesToolStripMenuItem = new ToolStripMenuItem("Dates and times");
            this.datesAndTimesToolStripMenuItem.Click += this.datesAndTimesToolStripMenuItem_Click;
            this.exampleToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.oneAndOneToolStripMenuItem, this.shoppingTotalToolStripMenuItem, this.shoppingAndRoomDecorToolStripMenuItem, this.complexSumsToolStripMenuItem, this.workdayToolStripMenuItem, this.datesAndTimesToolStripMenuItem });

            this.btnHelp = new ToolStripDropDownButton("Help");
            this.btnHelp.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnHelp.ToolTipText = "Help";
            // Help menu
            this.loadQuickstartTutorialToolStripMenuItem = new ToolStripMenuItem("Quickstart tutorial");
            this.loadQuickstartTutorialToolStripMenuItem.ShortcutKeys = Keys.F1;
            this.loadQuickstartTutorialToolStripMenuItem.Click += this.loadQuickstartTutorialToolStripMenuItem_Click;
            this.toolStripMenuItem1 = new ToolStripMenuItem("Quick reference");
            this.toolStripMenuItem1.Click += this.toolStripMenuItem1_Click;
            this.seeOnlineHelpToolStripMenuItem = new ToolStripMenuItem("Online help");
            this.seeOnlineHelpToolStripMenuItem.Click += this.seeOnlineHelpToolStripMenuItem_Click;
            this.website = new ToolStripMenuItem("Website");
            this.website.Click += this.website_Click;
            this.upgradeOP = new ToolStripMenuItem("Check for updates");
            this.upgradeOP.Click += this.upgradeOP_Click;
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.restoreFactorySettingsToolStripMenuItem = new ToolStripMenuItem("Restore factory settings");
            this.restoreFactorySettingsToolStripMenuItem.Click += this.restoreFactorySettingsToolStripMenuItem_Click;
            this.mabout = new ToolStripMenuItem("About");
            this.mabout.Click += this.mabout_Click;
            this.btnHelp.DropDownItems.AddRange(new ToolStripItem[] { this.loadQuickstartTutorialToolStripMenuItem, this.exampleToolStripMenuItem, this.toolStripMenuItem1, this.seeOnlineHelpToolStripMenuItem, this.website, this.upgradeOP, this.toolStripSeparator2, this.restoreFactorySettingsToolStripMenuItem, this.mabout });

            // Main tool strip
            this.btnNew = new ToolStripButton("New");
            this.btnNew.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnNew.ToolTipText = "New";
            this.btnNew.MouseDown += this.btnNew_MouseDown;
            this.btnOpen = new ToolStripButton("Open");
            this.btnOpen.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnOpen.ToolTipText = "Open";
            this.btnOpen.MouseDown += this.btnOpen_MouseDown;
            this.btnSave = new ToolStripButton("Save");
            this.btnSave.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnSave.ToolTipText = "Save";
            this.btnSave.Click += this.btnSave_Click;
            this.btnSave.Enabled = false;
            this.btnOption = new ToolStripButton("Options (F2)");
            this.btnOption.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnOption.ToolTipText = "Options (F2)";
            this.btnOption.MouseDown += this.btnOption_MouseDown;
            this.btnOnTop = new ToolStripButton("Keep on top");
            this.btnOnTop.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnOnTop.ToolTipText = "Keep on top";
            this.btnOnTop.Click += this.btnOnTop_Click;
            this.btnMinify = new ToolStripButton("Minimise");
            this.btnMinify.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnMinify.ToolTipText = "Minimise";
            this.btnMinify.MouseDown += this.btnMinify_MouseDown;
            this.searchbox = new ToolStripTextBox();
            this.searchbox.Text = "Find...";
            this.searchbox.Visible = false;
            // Mono sizes the box to its text, and the box is emptied when it is shown.
            this.searchbox.TextBox.MinimumSize = new Size(100, 0);
            this.searchbox.KeyDown += this.searchbox_KeyDown;
            this.searchbox.KeyPress += this.searchbox_KeyPress;
            this.toolStrip1.Items.AddRange(new ToolStripItem[] { this.menu, this.btnNew, this.btnOpen, this.btnSave, this.dropCommands, this.btnOption, this.btnOnTop, this.btnMinify, this.searchbox });

            // Edit tool strip
            this.btnCut = new ToolStripButton("Cut");
            this.btnCut.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnCut.ToolTipText = "Cut";
            this.btnCut.MouseDown += this.btnCut_MouseDown;
            this.btnCopy = new ToolStripButton("Copy");
            this.btnCopy.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnCopy.ToolTipText = "Copy";
            this.btnCopy.MouseDown += this.btnCopy_MouseDown;
            this.btnPaste = new ToolStripButton("Paste");
            this.btnPaste.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnPaste.ToolTipText = "Paste";
            this.btnPaste.MouseDown += this.btnPaste_MouseDown;
            this.btnUndo = new ToolStripButton("Undo");
            this.btnUndo.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnUndo.ToolTipText = "Undo";
            this.btnUndo.MouseDown += this.btnUndo_MouseDown;
            this.btnUndo.MouseUp += this.btnUndo_MouseUp;
            this.btnRedo = new ToolStripButton("Redo");
            this.btnRedo.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnRedo.ToolTipText = "Redo";
            this.btnRedo.MouseDown += this.btnRedo_MouseDown;
            this.btnRedo.MouseUp += this.btnRedo_MouseUp;
            this.btnZoomOut = new ToolStripButton("Zoom out");
            this.btnZoomOut.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnZoomOut.ToolTipText = "Zoom out";
            this.btnZoomOut.MouseDown += this.btnZoomOut_MouseDown;
            this.btnZoomIn = new ToolStripButton("Zoom in");
            this.btnZoomIn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnZoomIn.ToolTipText = "Zoom in";
            this.btnZoomIn.MouseDown += this.btnZoomIn_MouseDown;
            this.btnRepeatLine = new ToolStripButton("Duplicate line");
            this.btnRepeatLine.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnRepeatLine.ToolTipText = "Duplicate line";
            this.btnRepeatLine.MouseDown += this.btnRepeatLine_MouseDown;
            this.btnRemoveLine = new ToolStripButton("Remove line");
            this.btnRemoveLine.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnRemoveLine.ToolTipText = "Remove line";
            this.btnRemoveLine.MouseDown += this.btnRemoveLine_MouseDown;
            this.toolStrip2.Items.AddRange(new ToolStripItem[] { this.btnCut, this.btnCopy, this.btnPaste, this.btnUndo, this.btnRedo, this.btnZoomOut, this.btnZoomIn, this.btnRepeatLine, this.btnRemoveLine });

            // Help tool strip: the help menu and the label that shows help
            this.liveHelp = new ToolStripLabel("");
            // Mono does not grow a strip in a panel when an item's text or visibility changes.
            this.liveHelp.TextChanged += (s, e) => this.toolStrip3.Size = this.toolStrip3.GetPreferredSize(Size.Empty);
            this.searchbox.VisibleChanged += (s, e) => this.toolStrip1.Size = this.toolStrip1.GetPreferredSize(Size.Empty);
            this.toolStrip3.Items.AddRange(new ToolStripItem[] { this.btnHelp, this.liveHelp });
            this.toolStrip1.Dock = DockStyle.None;
            this.toolStrip2.Dock = DockStyle.None;
            this.toolStrip3.Dock = DockStyle.None;
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip3);
            this.toolStripContainer1.BottomToolStripPanel.Controls.Add(this.toolStrip2);
            // The panels round the bars are painted in the colour profile too.
            this.toolStripContainer1.TopToolStripPanel.Renderer = new ToolStripOverride();
            this.toolStripContainer1.BottomToolStripPanel.Renderer = new ToolStripOverride();
            this.toolStripContainer1.LeftToolStripPanel.Renderer = new ToolStripOverride();
            this.toolStripContainer1.RightToolStripPanel.Renderer = new ToolStripOverride();

            // The two panes: the sheet on the left, its answers on the right
            this.rtbi.Dock = DockStyle.Fill;
            this.rtbi.BorderStyle = BorderStyle.None;
            this.rtbi.AcceptsTab = true;
            this.rtbi.HideSelection = false;
            this.rtbi.ScrollBars = RichTextBoxScrollBars.Vertical;
            this.rtbi.MouseMove += this.rtbi_MouseMove_1;
            this.rtbi.PreviewKeyDown += this.rtbi_PreviewKeyDown;
            this.rtbo.Dock = DockStyle.Fill;
            this.rtbo.BorderStyle = BorderStyle.None;
            this.rtbo.ReadOnly = true;
            this.rtbo.WordWrap = false;
            this.rtbo.ScrollBars = RichTextBoxScrollBars.None;
            this.rtbo.MouseDown += this.rtbo_MouseDown;
            this.rtbo.MouseUp += this.rtbo_MouseUp;
            this.rtbo.MouseMove += this.rtbo_MouseMove;
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Panel1.Controls.Add(this.rtbi);
            this.splitContainer1.Panel2.Controls.Add(this.rtbo);
            this.splitContainer1.SplitterMoved += this.splitContainer1_SplitterMoved;
            this.toolStripContainer1.Dock = DockStyle.Fill;
            this.toolStripContainer1.ContentPanel.Controls.Add(this.splitContainer1);

            // Timers, the calculation worker and the dialogs
            this.timer1.Interval = 100;
            this.timer1.Tick += this.timer1_Tick;
            this.dailyTimer.Interval = 24 * 60 * 60 * 1000;
            this.dailyTimer.Tick += this.dailyTimer_Tick;
            this.outputTimer.Interval = 1000;
            this.outputTimer.Tick += this.outputTimer_Tick;
            this.bworker.DoWork += this.bworker_DoWork;
            this.bworker.RunWorkerCompleted += this.bworker_RunWorkerCompleted;

            // Tray icon and its menu
            this.showWindowToolStripMenuItem = new ToolStripMenuItem("Show window");
            this.showWindowToolStripMenuItem.Click += this.showWindowToolStripMenuItem_Click;
            this.closeProgramToolStripMenuItem = new ToolStripMenuItem("Close program");
            this.closeProgramToolStripMenuItem.Click += this.closeProgramToolStripMenuItem_Click;
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] { this.showWindowToolStripMenuItem, this.closeProgramToolStripMenuItem });
            this.opTrayIcon.ContextMenuStrip = this.contextMenuStrip1;
            this.opTrayIcon.Text = "Calculator";
            this.opTrayIcon.MouseClick += this.opTrayIcon_MouseClick;
            // Mono's NotifyIcon leaves its tray window behind when it is disposed while shown, and the
            // process then takes some forty seconds to end.
            this.FormClosed += (s, e) => this.opTrayIcon.Visible = false;

            // The window
            this.ClientSize = new Size(455, 200);
            // Mono settles a tool strip panel's rows at its first layout; with the window's width by then, and the
            // search box already hidden, the main strip and the help strip share the top row.
            this.toolStripContainer1.Size = this.ClientSize;
            this.Controls.Add(this.toolStripContainer1);
            this.Load += this.Form1_Load;
            this.FormClosing += this.Form1_FormClosing;
            this.ResizeBegin += this.Form1_ResizeBegin;
            this.ResizeEnd += this.Form1_ResizeEnd;
            this.LocationChanged += this.Form1_LocationChanged;
            this.SizeChanged += this.Form1_SizeChanged;
            this.splitContainer1.ResumeLayout(false);
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
