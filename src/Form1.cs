/*
 * Holds the main window's state and startup sequence: window, Q&A and options geometry, print and
 * export settings, toolbar layout, and the controls. Form1_Load creates the Calculator, connects
 * it to the input and output boxes, applies factory values and then defaultPrefs.txt if present,
 * fills the Commands menus, and opens a file or the last session. Answers are worked out on
 * bworker: DoWork evaluates the input text, and RunWorkerCompleted redraws the output, updates the
 * status label and menus, and starts another pass when the input asks for one. eventLock and
 * sizeLock stay set until loading is done.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using OpalCalc;

namespace OpalCalc
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Created in Form1_Load; it is null before that.
        /// </summary>
        public Calculator calculator;
        /// <summary>
        /// Set as the last step of Form1_Load.
        /// </summary>
        public bool startupComplete = false;

        /// <summary>
        /// Stored window geometry. resetFactoryDefaults sets 455×200 at (443,342), and loadTutorial
        /// copies the form's actual values back in.
        /// </summary>
        public int width;
        public int height;
        public int locx;
        public int locy;

        /// <summary>
        /// All Q&amp;A window geometry, applied each time showAllQA runs.
        /// </summary>
        public int qawidth;
        public int qaheight;
        public int qalocx;
        public int qalocy;

        public int optionLocx;
        public int optionLocy;

        public FormWindowState qaWindowState;
        public FormWindowState fwindowState;

        public int XwindowOffset;
        public int YwindowOffset;
        public bool clone;
        public string openFileOnEntry;

        /// <summary>
        /// Used as the extra padding in Spaces mode of accumulateQA, and in createAllQAAnswers as
        /// the count of spaces around '=' and a factor in the answer tab stop.
        /// </summary>
        public int printExtraSpace;
        /// <summary>
        /// The QA builders test for "Tab", "Spaces", "Equals", "CSV" and "TSV"; the factory value
        /// is "Tab".
        /// </summary>
        public string printExportGapType;
        public double printMarginLeft;
        public double printMarginRight;
        public double printMarginTop;
        public double printMarginBottom;
        public bool printLandscape;
        public string opalPrinterType;

        /// <summary>
        /// True when speedtest.dat exists in the current directory at load.
        /// </summary>
        public bool speedtest;
        /// <summary>
        /// Positions of the three tool strips, as x, y and a side such as "top" or "bottom", with
        /// factory values set in resetFactoryDefaults.
        /// </summary>
        private int ts1x;
        private int ts1y;
        private int ts2x;
        private int ts2y;
        private int ts3x;
        private int ts3y;
        private string toolpos1;
        private string toolpos2;
        private string toolpos3;
        private int splitDist;
        public bool showEditMenu;
        public bool showHelpMenu;
        public bool showMainMenu;
        public bool showSearchBar;
        public bool wordWrap;
        public bool windowOnTop;

        public FormNotation notationForm;

        /// <summary>
        /// Set by the first addMenuItemsToDropCommandsDropdown call, so the fixed lists are built
        /// only once.
        /// </summary>
        public bool CreateItemsOnceOnly;

        /// <summary>
        /// True while the Undo or Redo button is held down; timer1_Tick repeats the action while
        /// set.
        /// </summary>
        public bool blnUndo;
        public bool blnRedo;

        private AboutForm aboutForm;

        /// <summary>
        /// Win32 message numbers for SendMessage. WM_SETREDRAW turns a window's redrawing on or
        /// off, and EM_GETEVENTMASK and EM_SETEVENTMASK read and write which notifications a rich
        /// edit control sends.
        /// </summary>
        const int WM_SETREDRAW = 11;
        const int WM_USER = 1024;
        const int EM_GETEVENTMASK = WM_USER + 59;
        const int EM_SETEVENTMASK = WM_USER + 69;
        private bool quit = false;

        /// <summary>
        /// User32 imports for finding the foreground window, its owning process, and sending window
        /// messages.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int GetWindowThreadProcessId(IntPtr handle, out int processId);

        [DllImport("user32", CharSet = CharSet.Auto)]
        static extern int SendMessage(IntPtr hWnd, int wMsg, bool wParam, int lParam);
        public Printer printJob;
        public AllQA allQaList;
        private bool formResizing = false;
        private search searchForm;
        public Options opt;
        /// <summary>
        /// Starts true; Form1_Load clears it before loading the tutorial and again near the end of
        /// startup.
        /// </summary>
        public bool eventLock = true;
        public bool windowIsShowing = true;

        int oldmousex;
        int oldmousey;

        public GlobalHotkeys hotkeys = new GlobalHotkeys();
        /// <summary>
        /// Checked by the splitter and resize handlers, and cleared in Form1_Load once preferences
        /// are applied.
        /// </summary>
        private bool sizeLock = true;

        private IntPtr eventMask = new IntPtr(0);
        private ToolTip toolTipHelper;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timer1;
        private ToolStripPanel BottomToolStripPanel;
        private ToolStripPanel RightToolStripPanel;
        private ToolStripPanel LeftToolStripPanel;
        private ToolStripContentPanel ContentPanel;
        private ToolStripPanel TopToolStripPanel;
        private ToolStripContainer toolStripContainer1;
        private SaveFileDialog saveFile;
        private SplitContainer splitContainer1;
        public ToolStrip toolStrip3;
        public ToolStripLabel liveHelp;
        public ToolStrip toolStrip1;
        private ToolStripButton btnOpen;
        private ToolStripButton btnCut;
        private ToolStripButton btnCopy;
        private ToolStripButton btnPaste;
        private ToolStripButton btnUndo;
        private ToolStripButton btnRedo;
        private ToolStripButton btnZoomOut;
        private ToolStripButton btnZoomIn;
        private ToolStripButton btnRepeatLine;
        private ToolStripButton btnRemoveLine;
        private ToolStripComboBox dropBuiltinFunctions;
        private ToolStripComboBox dropBuiltinSpecialVars;
        private ToolStripComboBox dropOwnFunctions;
        private ToolStripComboBox dropOwnStoredVariables;
        public ToolStripComboBox dropBuiltinOperators;
        private ToolStripDropDownButton menu;
        private ToolStripMenuItem menuEdit;
        private ToolStripMenuItem NbtnQA;
        public ToolStripDropDownButton dropCommands;
        public ToolStripButton btnOnTop;
        public System.Windows.Forms.Timer dailyTimer;
        private ToolStripMenuItem menuPrefs;
        private ToolStripMenuItem saveAsDefaultPrefsToolStripMenuItem1;
        private ToolStripMenuItem loadDefaultPrefsToolStripMenuItem1;
        private ToolStripMenuItem loadPrefsAsToolStripMenuItem1;
        private ToolStripMenuItem savePrefsAsToolStripMenuItem1;
        private ToolStripMenuItem restoreFactorySettingsToolStripMenuItem1;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem clearUserFuncs;
        private ToolStripMenuItem clearUserVars;
        private ToolStripDropDownButton btnHelp;
        private ToolStripMenuItem seeOnlineHelpToolStripMenuItem;
        private ToolStripMenuItem loadQuickstartTutorialToolStripMenuItem;
        public OpalTextBox rtbi;
        private ToolStripMenuItem menuUnits;
        private ToolStripComboBox mlength;
        private ToolStripComboBox marea;
        private ToolStripComboBox mvolume;
        private ToolStripComboBox mmass;
        private ToolStripComboBox mlinedensity;
        private ToolStripComboBox mdensity;
        private ToolStripComboBox menergy;
        private ToolStripComboBox mforce;
        private ToolStripComboBox mpower;
        private ToolStripComboBox mpressure;
        private ToolStripComboBox mvolspread;
        private ToolStripComboBox mmassspread;
        private ToolStripComboBox mtorque;
        private ToolStripComboBox mdata;
        private ToolStripComboBox mcurrency;
        private ToolStripComboBox mtime;
        private ToolStripComboBox mspeed;
        private ToolStripMenuItem website;
        private ToolStripMenuItem mabout;
        private ToolStripButton btnMinify;
        private ToolStripMenuItem openUserFuncs;
        private ToolStripMenuItem openUserVars;
        public BackgroundWorker bworker;
        private BackgroundWorker backgroundStartup;
        public ToolStripComboBox dropOwnTemporaryVariables;
        private ToolStripMenuItem menuQuit;
        public ToolStrip toolStrip2;
        private ToolStripButton btnNew;
        private OpenFileDialog openFile;
        private ToolStripComboBox dropBuiltinConstants;
        private ToolStripMenuItem autoSaveToolStripMenuItem1;
        private ToolStripMenuItem openUserUnits;
        public ToolStripComboBox dropOwnUnits;
        private ToolStripMenuItem clearUserUnits;
        private ToolStripMenuItem menuPrint;
        private ToolStripMenuItem printToolStripMenuItem;
        private ToolStripMenuItem pageSetupToolStripMenuItem;
        private ToolStripMenuItem printPreviewToolStripMenuItem;
        private ToolStripMenuItem menuWindow;
        private ToolStripMenuItem zeroVarsToolStripMenuItem;
        private ToolStripMenuItem menuSearch;
        private ToolStripMenuItem findToolStripMenuItem;
        private ToolStripMenuItem findNextToolStripMenuItem;
        private ToolStripMenuItem findPreviousToolStripMenuItem;
        private ToolStripMenuItem hideshowSearchBarShiftF3ToolStripMenuItem;
        public ToolStripTextBox searchbox;
        private ToolStripMenuItem bracketsInSelectionToolStripMenuItem;
        public FontDialog fontDialog;
        private ToolStripMenuItem restoreFactorySettingsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem selectAlltoolStripMenuItem;
        public System.Windows.Forms.Timer outputTimer;
        private ToolStripMenuItem exampleToolStripMenuItem;
        private ToolStripMenuItem oneAndOneToolStripMenuItem;
        private ToolStripMenuItem shoppingTotalToolStripMenuItem;
        private ToolStripMenuItem complexSumsToolStripMenuItem;
        private ToolStripMenuItem workdayToolStripMenuItem;
        private ToolStripMenuItem datesAndTimesToolStripMenuItem;
        private ToolStripMenuItem shoppingAndRoomDecorToolStripMenuItem;
        private ToolStripMenuItem printShowAllQA;
        private ToolStripMenuItem openPrefsFolderToolStripMenuItem1;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripButton btnOption;
        private ToolStripMenuItem insertDateToolStripMenuItem;
        private ToolStripMenuItem insertTimeToolStripMenuItem;
        private ToolStripMenuItem insertCustomFormatDatetimeToolStripMenuItem;
        private ToolStripMenuItem openLastSession;
        private ToolStripMenuItem copyAnswerToClipboardToolStripMenuItem;
        private ToolStripMenuItem copySumToClipboardToolStripMenuItem;
        private ToolStripMenuItem cutSumToClipboardToolStripMenuItem;
        private ToolStripMenuItem copySumAndAnswerToClipboardToolStripMenuItem;
        private ToolStripMenuItem menuOpen;
        private ToolStripMenuItem menuSaveas;
        public ToolStripButton btnSave;
        private NotifyIcon opTrayIcon;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem showWindowToolStripMenuItem;
        private ToolStripMenuItem closeProgramToolStripMenuItem;
        private ToolStripMenuItem saveUserFuncs;
        private ToolStripMenuItem upgradeOP;
        public OutputRichTextBox rtbo;
        private ToolStripComboBox mactivity;

        public Form1()
        {
            Program.debugStartup("Start of Form1 Constructor", Calculator.debugToDisk);
            InitializeComponent();
            Program.debugStartup("After InitializeComponent", Calculator.debugToDisk);
            Program.debugStartup("End of Form1 Constructor", Calculator.debugToDisk);
        }

        /// <summary>
        /// Counts how many times log base b can be taken while n is at least 1. For n = 16 and b =
        /// 2: 16→4→2→1→0 takes four steps, so the result is 4. Any n below 1 gives 0.
        /// </summary>
        public int iteratedLogIterative(double n, double b)
        {
            int i = 0;
            while (n >= 1)
            {
                n = Math.Log(n, b);
                ++i;
            }

            return i;
        }

        /// <summary>
        /// The order matters. rtbi gets its initial RTF, the Calculator is created and linked to
        /// rtbi and rtbo, and the extra GUI setup runs, with errors reported but not fatal.
        /// Preferences are applied next, then the menus are filled, tables are emptied if disabled,
        /// the locks are released, and a file or the last session is opened. Finally hotkeys and
        /// the tray icon are set up, and the window may be hidden.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {

            Program.debugStartup("Start of Form1_Load", Calculator.debugToDisk);

            string rtf = rtbi.ztextToRTF();
            rtbi.writeRtfToInput(rtf);

            Program.debugStartup("rtbi.ztextToRTF()", Calculator.debugToDisk);

            calculator = new Calculator();

            Program.debugStartup("calc complete", Calculator.debugToDisk);

            rtbi.SetRTBO(rtbo, calculator);
            Program.debugStartup("addMenuItemsToDropCommandsDropdown complete", Calculator.debugToDisk);

            try
            {
                extraGUIManipulation();
            }
            catch
            {
                MessageBox.Show("Error initializing GUI (perhaps try reinstalling OpalCalc again)");
            }

            Program.debugStartup("extraGUIManipulation complete", Calculator.debugToDisk);

            // resetFactoryDefaults runs first in both branches, so every field has a factory value
            // before any prefs file is read.
            if (File.Exists(calculator.userPath + @"defaultPrefs.txt"))
            {
                resetFactoryDefaults();
                Program.debugStartup("resetFactoryDefaults complete (defaultPrefs exists)", Calculator.debugToDisk);

                string loadRes = loadPreferences(calculator.userPath + @"defaultPrefs.txt");
                Program.debugStartup("loadPreferences complete (defaultPrefs exists)", Calculator.debugToDisk);

                // loadPreferences reports success with the string "true"; any other string is
                // treated as failure, and startup continues with whatever was loaded.
                if (loadRes != "true")
                {
                    MessageBox.Show(Program.frm, "Error loading default prefs");
                }

                adjustFormFromPrefs();
                Program.debugStartup("adjustFormFromPrefs complete (defaultPrefs exists)", Calculator.debugToDisk);

                rtbi.updateOutput();

                Program.debugStartup("updateOutput complete (defaultPrefs exists)", Calculator.debugToDisk);

            }
            else
            {
                resetFactoryDefaults();
                Program.debugStartup("resetFactoryDefaults complete", Calculator.debugToDisk);

                adjustFormFromPrefs();
                Program.debugStartup("adjustFormFromPrefs complete", Calculator.debugToDisk);

                // On first run the factory settings are written out as defaultPrefs.txt, so the
                // next start takes the branch above and skips the welcome prompt.
                saveDefaultPrefs();
                Program.debugStartup("saveDefaultPrefs complete", Calculator.debugToDisk);

                rtbi.updateOutput();
                Program.debugStartup("updateOutput complete", Calculator.debugToDisk);

                if (MessageBox.Show(Program.frm, "Welcome to OpalCalc. You can either see the short 5 minute\r" + "live tutorial now or later (if later, look under the '?' help menu)" + "\r\r Would you like to follow the tutorial now?", "First run...", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // Cleared before the tutorial loads, ahead of the general unlock further down.
                    eventLock = false;
                    loadTutorial();
                    Program.debugStartup("loadTutorial complete", Calculator.debugToDisk);
                }
            }

            // Called after preferences and any tutorial, so the per-call lists include what they
            // defined.
            addMenuItemsToDropCommandsDropdown();
            Program.debugStartup("addMenuItemsToDropCommandsDropdown complete", Calculator.debugToDisk);

            // With constants and units off, the unit, operator-word, datetime-word and built-in
            // constant tables are replaced by empty ones. The count checks skip tables that are
            // already empty.
            if (calculator.useConstantsUnits == false)
            {
                if (calculator.units.Count > 0)
                {
                    calculator.units = new Dictionary<string, UnitInfo>();
                }
                if (calculator.operatorWords.Count > 0)
                {
                    calculator.operatorWords = new HashSet<string>();
                }
                if (calculator.datetimeWords.Count > 0)
                {
                    calculator.datetimeWords = new HashSet<string>();
                }
                if (calculator.builtinConstants.Count > 0)
                {
                    calculator.builtinConstants = new Dictionary<string, vdata>();
                }
            }

            if (calculator.useSpecialVars == false)
            {
                if (calculator.builtinSpecial.Count > 0)
                {
                    calculator.builtinSpecial = new HashSet<string>();
                }
            }

            // The path is relative, so the current directory decides whether speed testing is on.
            if (File.Exists("speedtest.dat"))
            {
                speedtest = true;
                Program.frm.liveHelp.Text = AppGlobals.Timer.ToString();
            }
            else
            {
                speedtest = false;
            }

            sizeLock = false;

            Program.debugStartup("speedtest complete", Calculator.debugToDisk);

            eventLock = false;

            // A file given at startup takes precedence over reloading the last session, and is
            // marked saved with Save disabled.
            if (openFileOnEntry != null) 
            {
                openDoc(openFileOnEntry, true);
                rtbi.saved = true;
                btnSave.Enabled = false;
            }
            else if(calculator.autoloadStartup)
            {
                loadLastSession();
            }

            Program.debugStartup("MouseMove complete", Calculator.debugToDisk);

            registerHotkeys();
            Program.debugStartup("registerHotkeys complete", Calculator.debugToDisk);

            opTrayIcon.Visible = true;

            Program.debugStartup("STARTUP complete", Calculator.debugToDisk);

            // The window starts hidden, without a taskbar button, when winStartup is on, the
            // current directory differs from the application's startup path, and this is not a
            // clone.
            if (calculator.winStartup == true && Environment.CurrentDirectory != Application.StartupPath && clone == false)
            {
                Visible = false;
                windowIsShowing = false;
                Hide();
                ShowInTaskbar = false;
            }

            startupComplete = true;
        }

        /// <summary>
        /// Runs on the worker thread. While rtbi.zooming is set no evaluation happens, but
        /// RunWorkerCompleted still runs and redraws the output.
        /// </summary>
        private void bworker_DoWork(System.Object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            if (rtbi.zooming == false)
            {
                calculator.createAnswers(rtbi.text);
            }
        }

        /// <summary>
        /// Runs after each evaluation pass. The status label can be set three times in order:
        /// pending calculator help, then the timer readout when showTimers is on, then the cycle
        /// warning, so the last one that applies is what shows.
        /// </summary>
        private void bworker_RunWorkerCompleted(System.Object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            long inParseTime = rtbi.timerInParse;
            long inUpdateTime = rtbi.timerInUpdate;
            long outCalcTime = rtbi.timerOutCalc;


            if (calculator.help != "")
            {
                Program.frm.liveHelp.Text = calculator.help;
                // Cleared after it is shown, so each help message appears once.
                calculator.help = "";
            }

            dailyTimer.Enabled = calculator.dailyTimer;

            if (rtbi.showTimers == true)
            {
                Program.frm.liveHelp.Text = "InParse: " + inParseTime + "   InUpdate: " + inUpdateTime + "   OutCalc: " + outCalcTime;
            }

            workcompleted();

            if (rtbi.oldLineNumber != rtbi.lineNumber && rtbi.functionEdited == true)
            {
                rtbi.functionEdited = false;
            }

            // Refreshes only the per-call menu lists, because the fixed lists are built once.
            if (calculator.rememberToAddToGUImenu == true)
            {
                calculator.rememberToAddToGUImenu = false;
                addMenuItemsToDropCommandsDropdown();
            }

            if (calculator.cycleMaxWarning == true)
            {
                calculator.cycleMaxWarning = false;
                liveHelp.Text = "Warning: Sheet cycle max reached";
            }

            // The flag is cleared before the restart, so one request causes one extra pass.
            if (rtbi.toRecompile == true)
            {
                rtbi.toRecompile = false;
                bworker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Rebuilds the output box from the current answers with drawing suspended: it sets the
        /// output timer, writes the formatted answers, forces the font size in the RTF, and
        /// scrolls.
        /// </summary>
        public void workcompleted()
        {
            ZRichTextBox.suspendDrawing(rtbo);

            if (calculator.updateOutputTimer == true)
            {
                Program.frm.outputTimer.Enabled = true;
            }
            else
            {
                Program.frm.outputTimer.Enabled = false;
            }

            rtbo.Font = new System.Drawing.Font(rtbi.font, 1);//need 1 to set width and height to 0 for .Width calculation later on if one line only
            rtbo.Text = rtbi.formatAnswersToRichTextBox();
            string rtf = rtbo.Rtf;
            // Every \fs size word in the RTF (not a font family word such as \fswiss) is forced to
            // the input's size, so all output runs match the input font. RTF counts \fs in
            // half-points, so a defaultFontSize of 28 is
            // written as \fs28 and shows at 14pt. The value is rounded first because \fs takes
            // only an integer.
            rtf = Regex.Replace(rtf, @"\\fs[0-9]+", @"\fs" + Math.Round(rtbi.defaultFontSize));
            rtbo.Rtf = rtf;

            // Runs after the last Rtf assignment, which replaces the box's whole content.
            rtbi.scrollOutput();

            ZRichTextBox.resumeDrawing(rtbo);

        }

        /// <summary>
        /// Sets the calculator's defaults and the form's stored fields only. Form1_Load applies
        /// them to the window by calling adjustFormFromPrefs afterwards.
        /// </summary>
        public void resetFactoryDefaults()
        {
            calculator.resetCalcDefaults();

            printExtraSpace = 4;
            printExportGapType = "Tab";
            printMarginLeft = 100;
            printMarginRight = 100;
            printMarginTop = 100;
            printMarginBottom = 100;
            printLandscape = false;

            rtbi.defaultFontSize = 28;
            rtbi.align = 'l';
            rtbi.font = "Microsoft Sans Serif";
            rtbi.fontbold = false;
            rtbi.fontitalic = false;

            ts1x = 0;
            ts1y = 0;
            toolpos1 = "top";
            ts2x = 0;
            ts2y = 0;
            toolpos2 = "bottom";
            // The third tool strip starts at x = 230, beside the first strip on the top side.
            ts3x = 230;
            ts3y = 0;
            toolpos3 = "top";

            locx = 443;
            locy = 342;
            width = 455;
            height = 200;
            fwindowState = FormWindowState.Normal;

            // Stored splitter distance, separate from the live value that loadTutorial sets on
            // splitContainer1.
            splitDist = 250;

            showEditMenu = true;
            showHelpMenu = true;
            showMainMenu = true;
            showSearchBar = false;
            wordWrap = true;
            windowOnTop = false;

            qalocx = 50;
            qalocy = 50;
            optionLocx = 40;
            optionLocy = 40;
            qawidth = 792;
            qaheight = 450;
            qaWindowState = FormWindowState.Normal;
        }
    }
}
