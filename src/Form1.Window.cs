/*
 * Event handlers and small helpers for the main calculator window: menu and toolbar clicks,
 * tooltips, the tray icon, search, sample loading and tracking the window's position. Most
 * handlers pass the work on to the input box rtbi or to the calculator object. The sample loaders
 * each replace the input text and then call surgery and _update in that order. Shared flags
 * control background refresh: rtbi.mousedown, set by the output box mouse events, and
 * formResizing, set during a resize, both stop outputTimer_Tick from starting the background
 * worker. Location and size are copied into locx, locy, width and height only in Normal window
 * state and only while sizeLock is off.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;


namespace OpalCalc
{
    public partial class Form1 : Form
    {
        //NOTE: now we are a Form, this all points to the Main Form: e.g  Program.frm.opt;

        // =============================================
        // "New Window" used for Multiple Task Window
        // =============================================

        // for printing
        private void pageSetupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // CreatePrinter receives printJob by ref, so it can assign the object before the page
            // setup dialog uses it. The margins and landscape flag are also passed by ref, so
            // whatever the dialog sets is written back into the form's own fields.
            CreatePrinter(ref printJob);
            printJob.createPrintPageSetup(ref printMarginLeft, ref printMarginRight, ref printMarginTop, ref printMarginBottom, ref printLandscape);
        }

        // new window menu
        private void menuWindow_Click(object sender, EventArgs e)
        {
            // When the single-instance option is on, no process is started and the user is told
            // which option to untick.
            if (calculator.oneInstance)
            {
                MessageBox.Show("Untick 'Allow only one OpalCalc instance' in Options window");
                return;
            }
            createNewInstance();
        }


        public void createNewInstance()
        {
            try {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                // The new process gets the current window X and Y as its first two command-line
                // arguments and "true" as the third, separated by spaces; for example, a window at
                // (120, 80) launches with "120 80 true".
                process.StartInfo = new System.Diagnostics.ProcessStartInfo(Application.ExecutablePath, Location.X.ToString()+" "+Location.Y.ToString()+" true");
                process.Start();
            }
            catch {
                // Any failure while building or starting the process is caught here and reported
                // in a message box owned by the main form, so the exception never reaches the
                // caller.
                MessageBox.Show(Program.frm, "Error opening new OpalCalc window");
            }
        }





        // ===================================
        // Toolbar
        // ===================================

        private void zeroVarsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtbi.ZeroOrphanVariables();
        }

        public void toggleEditBar()
        {
            // Each toggle flips the toolbar's visibility and then reads it back into the matching
            // show flag, so the flag always follows the control. Reversing the two lines would
            // store the old state.
            Program.frm.toolStrip2.Visible = !Program.frm.toolStrip2.Visible;
            showEditMenu = Program.frm.toolStrip2.Visible;
        }
        public void toggleHelpBar()
        {
            Program.frm.toolStrip3.Visible = !Program.frm.toolStrip3.Visible;
                     showHelpMenu = Program.frm.toolStrip3.Visible;
        }
        public void toggleMainBar()
        {
            Program.frm.toolStrip1.Visible = !Program.frm.toolStrip1.Visible;
            showMainMenu = Program.frm.toolStrip1.Visible;
        }
        public void toggleSearchBar()
        {
            // Unlike the other toggles, the search bar has no show flag to keep in step.
            Program.frm.searchbox.Visible = !Program.frm.searchbox.Visible;
        }
        public void showSearchField()
        {
            // "Find..." acts as placeholder text and is cleared so typing starts on an empty
            // field; any other text is selected so the next keystroke replaces it.
            if (searchbox.Text == "Find...")
            {
                searchbox.Text = "";
            } else {
                searchbox.SelectAll(); // incase they want to delete it (seems a sensible idea)
            }
            Program.frm.searchbox.Visible = true;
            searchbox.Focus();
        }


        // for custom base
        private void customBase_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Marking the Enter character as handled stops the box from applying its default
            // handling of Enter.
            if (e.KeyChar == '\r') { e.Handled = true; }
        }

        // for insert date/time/datetime into input box

        private void insertDateToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // calculator.UTCin is passed through unchanged, so one setting drives all three insert
            // commands here and their duplicates further down.
            rtbi.InsertDate(calculator.UTCin);
        }
        private void insertTimeToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            rtbi.InsertTime(calculator.UTCin);
        }
        private void insertFormattedDatetimeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtbi.InsertDateTime(calculator.UTCin);
        }

        private void addUnsupportedCurrenciesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openUserOfflineCurrencies();
        }

        // RTBI SEARCH
        private void searchbox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r') { e.Handled = true; }
        }
        private void searchbox_KeyDown(object sender, KeyEventArgs e)
        {
            // The search text is pushed to rtbi on every key down, before the key itself is
            // handled, so findNext and findPrevious search for the text as it stood before this
            // keystroke.
            rtbi.search = searchbox.Text;
                 // Enter and F3 both search forward and Shift+F3 searches backward; only Enter is
                 // marked handled. KeyData includes modifiers, so a combination such as Ctrl+F3
                 // matches none of the branches.
                 if (e.KeyData == Keys.Enter) { e.Handled = true; rtbi.findNext(); }
            else if (e.KeyData == Keys.F3)    { rtbi.findNext(); }
            else if (e.KeyData == (Keys.F3 | Keys.Shift)) { rtbi.findPrevious(); }
        }
        private void findToolStripMenuItem_Click(object sender, EventArgs e)
        {
            showSearchField();
        }
        private void findPreviousToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtbi.findPrevious();
        }
        private void findNextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtbi.findNext();
        }
        private void hideshowSearchBarShiftF3ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            toggleSearchBar();
        }



        private void searchbox_KeyUp(object sender, KeyEventArgs e)
        {
        }
        private void bracketsInSelectionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtbi.Bracketify();
        }


        // ==============
        // fresh install
        // ==============
        private void restoreFactorySettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The order matters. Defaults are first set in memory, then written to the prefs file,
            // then applied to the form. The Options window, if it is open, is refreshed from the
            // new values, and the input is recalculated last.
            resetFactoryDefaults();                 // set defaults in mem
            saveDefaultPrefs();                     // save them to prefs disk file        
            adjustFormFromPrefs();
            if (opt != null && !opt.IsDisposed) { opt.setFormFields(); }
            rtbi.MasterUpdate();
        }

        // =============================================
        // select all
        // =============================================
        private void selectAlltoolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtbi.SelectAll();
        }

        void outputTimer_Tick(object sender, System.EventArgs e)
        {
            // The background worker starts only when no mouse button is held over the output, the
            // output box lacks focus, no resize is in progress, and the worker is not already
            // running. RunWorkerAsync throws if it is called while busy, so the IsBusy check is
            // required.
            if (!rtbi.mousedown && !rtbo.Focused && !formResizing && !bworker.IsBusy)
            {
                bworker.RunWorkerAsync();
            }
        }

        private void oneAndOneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each sample loader replaces the whole input text, calls surgery with a number and
            // true, then calls _update to recalculate.
            rtbi.text = "1 + 1";
            rtbi.surgery(0, true);
            rtbi._update();
        }

        private void shoppingTotalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtbi.text = jtext.shopping;
            rtbi.surgery(0, true);
            rtbi._update();
        }

        private void shoppingAndRoomDecorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtbi.text = jtext.shoppingandroom;
            rtbi.surgery(0, true);
            rtbi._update();
        }

        private void complexSumsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtbi.text = jtext.complexsums;
            // This sample passes 5 to surgery, where the other samples pass 0.
            rtbi.surgery(5, true);
            rtbi._update();
        }

        private void workdayToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtbi.text = jtext.workday;
            rtbi.surgery(0, true);
            rtbi._update();
        }

        private void datesAndTimesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtbi.text = jtext.datesandtimes;
            rtbi.surgery(0, true);
            rtbi._update();
        }

     


        // =============================================
        // Mouse down/up events to detect when user selecting text in output
        // (e.g. to prevent updates whilst mouse clicking)
        // =============================================
        private void rtbo_MouseDown(object sender, MouseEventArgs e)
        {
            // Set while a mouse button is down over the output so the timer skips background
            // updates during text selection; the MouseUp handler below clears it.
            rtbi.mousedown = true;
        }
        private void rtbo_MouseUp(object sender, MouseEventArgs e)
        {
            rtbi.mousedown = false;
        }


        // ==========================
        // Form controls events
        // ==========================

        private void Form1_ResizeBegin(object sender, EventArgs e)
        {
            formResizing = true;
        }
        private void Form1_LocationChanged(object sender, EventArgs e)
        {
            // While sizeLock is set, moves are not recorded.
            if (sizeLock) { return; }
            // Only Normal state is recorded, so a minimized or maximized window does not overwrite
            // the stored restore position and size.
            if (WindowState == FormWindowState.Normal) {
                locx = Location.X;
                locy = Location.Y;
                width = this.Width;
                height = this.Height;
            }
        }
        private void Form1_ResizeEnd(object sender, EventArgs e)
        {
            // formResizing is cleared before the sizeLock check, so timer updates resume even when
            // the size is not recorded. Under sizeLock, however, the MasterUpdate call is skipped.
            formResizing = false;
            if (sizeLock) { return; }
            if (WindowState == FormWindowState.Normal)
            {
                width = this.Width;
                height = this.Height;
            }
            rtbi.MasterUpdate();
        }


        // ==========================
        // Menu events
        // ==========================
        
        private void menuToggleEditbar_Click(object sender, EventArgs e)
        {
            toggleEditBar();        
        }
        private void printShowAllQA_Click(object sender, EventArgs e)
        {
            showAllQA();
        }
        private void openPrefsFolderToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            string str = "";
            // An empty userPath falls back to the executable's folder, taken as everything before
            // the last backslash; for example, "C:\Apps\OpalCalc.exe" gives "C:\Apps".
            if (calculator.userPath == "")
            {
                str = Application.ExecutablePath;
                int lastBackslash = str.LastIndexOf('\\');
                str = str.Substring(0, lastBackslash);
            }
            else { str = calculator.userPath; }
	        // The folder path is given as the process file name, so starting the process opens the
	        // folder itself rather than running a program.
	        System.Diagnostics.Process process = new System.Diagnostics.Process();    
            process.StartInfo.FileName = str;
            process.Start();  
        }


        // ==========================
        // Quick Reference Window
        // ==========================
        
        public void openQuicksearch()
        {
            // The quick reference form is created once and reused; a new one is built only if none
            // exists yet or the previous one has been closed and disposed.
            if (searchForm == null || searchForm.IsDisposed) { searchForm = new search(calculator); }
            else { searchForm.BringToFront(); }     
            searchForm.Show();
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            openQuicksearch();
        }

        // ==========================
        // Options Window
        // ========================== 
        
        private void btnOption_MouseDown(object sender, MouseEventArgs e)
        {
            showOptions();
        }
        public void showOptions()
        {
            // Uses the same reuse pattern as the quick reference window. The stored optionLocx and
            // optionLocy position is reapplied each time the window is shown, and optlock is
            // cleared only after Show.
            if (opt == null || opt.IsDisposed) { opt = new Options(rtbi,calculator); }
            else { opt.BringToFront(); }
            opt.Location = new Point(optionLocx, optionLocy);
            opt.Show();
            opt.optlock = false;
        } 

        // insert date/time/datetime into input box
        private void insertDateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtbi.InsertDate(calculator.UTCin);
        }
        private void insertTimeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtbi.InsertTime(calculator.UTCin);
        }
        private void insertCustomFormatDatetimeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtbi.InsertDateTime(calculator.UTCin);
        }

        // ==========================
        // Toolbar (row 1) 
        // ==========================
        private void btnOpen_MouseDown(object sender, MouseEventArgs e)
        {
            openDoc();
        }

        // ==========================
        // Tooltip event
        // ==========================
        private void rtbi_MouseMove_1(object sender, MouseEventArgs e)
        {
            // The lookup runs only when the pointer has actually moved, because MouseMove can fire
            // repeatedly at the same position.
            if (e.X != oldmousex || e.Y != oldmousey)
            {
                int charIndex = rtbi.GetCharIndexFromPosition(new Point(e.X, e.Y)); 
                // The tokenizer scans the input text back to charIndex, then forward from st.left,
                // to obtain the token under the pointer.
                GetToken st = new GetToken(rtbi.Text, 0, "calc", true, '.', false);
                st.previous(charIndex);
                st.next(st.left);
                string token = st.token;
                // A null or empty token is ignored, and an empty help string leaves the previous
                // liveHelp text in place rather than clearing it.
                if(token != null && token != "")
                {
                    token = token.Trim().ToLower(CultureInfo.InvariantCulture);
                    string help = calculator.convertTokenToHelp(token);
                    if (help != "") { 
                        liveHelp.Text = help; 
                    }
                }
                
            } 
            // The position is stored even when unchanged. These fields are shared with
            // rtbo_MouseMove, so moving between the two boxes compares against the other box's
            // last coordinates.
            oldmousex = e.X; oldmousey = e.Y;
        }
        private void rtbi_MouseCaptureChanged(object sender, EventArgs e)
        {

        }

        private void openLastSession_Click(object sender, EventArgs e)
        {
            loadLastSession();
        }
        private void copyAnswerToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            copyAnswerToClipboard();
        }
        private void copySumToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            copySumToClipboard();
        }

        private void copySumAndAnswerToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            copySumAndAnswerToClipboard();
        }

        private void cutSumToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            cutSumToClipboard();
        }

        private void rtbi_TextChanged(object sender, EventArgs e)
        {
        }







        private void rtbo_MouseMove(object sender, MouseEventArgs e)
        {
            // With eventLock set or the output empty, nothing runs, not even the update of the
            // stored mouse position.
            if (eventLock || rtbo.Text.Length == 0) { return; }
            if (e.X != oldmousex || e.Y != oldmousey)
            {
                int charIndex = rtbo.GetCharIndexFromPosition(new Point(e.X, e.Y));
                // Finds the output line under the pointer by searching back from the character
                // before charIndex for a newline, and forward from charIndex for the next one. For
                // example, with text "ab\ncd" and charIndex 3, leftIndex is 2 and rightIndex
                // becomes 5, so the line is "cd".
                int leftIndex = rtbo.Text.LastIndexOf('\n', (charIndex-1)>=0 ? charIndex-1 : 0);
                int rightIndex = rtbo.Text.IndexOf('\n', charIndex);
                if (rightIndex == -1) { rightIndex = rtbo.Text.Length; }                
                // Guards against a negative Substring length if the two newline searches cross.
                if (rightIndex-(leftIndex+1) <0) { return; }
                string out2 = rtbo.Text.Substring(leftIndex + 1, rightIndex - (leftIndex + 1));
                // The tooltip shows the whole line only when the pointer is over a real character,
                // not a newline, and the line is not empty; otherwise it is hidden.
                if ((charIndex != -1) && (charIndex < rtbo.Text.Length) && (rtbo.Text[charIndex] != '\n') && (out2!=null && out2!="") )
                {
                    toolTipHelper.SetToolTip(rtbo, out2);      // out2 is the string to show in the tooltip        
                }
                else { toolTipHelper.Hide(rtbo); }
            }
            oldmousex = e.X; oldmousey = e.Y;
        }

        private void rtbi_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Only the first bare x key triggers the prompt, since KeyData includes modifiers. The
            // answer sets xAsMult and usePCsymbols to opposite values and refreshes the Options
            // window if it is open. shownXmessage is then set so the question is not asked again.
            if (!calculator.shownXmessage && e.KeyData == Keys.X)
            {
                if (MessageBox.Show(Program.frm, "You have just entered the letter 'x'.\n\nClick 'Yes' - for multiplication (times)\nClick 'No' - for the letter 'x'.\n\n(You can change this choice later in the Options (F2) if you wish).\n\nBear in mind the asterisk symbol * can also be used as multiplication","Confirm", MessageBoxButtons.YesNo)==DialogResult.No)
                {
                    calculator.xAsMult = false;
                    calculator.usePCsymbols = true;
                } else {
                    calculator.xAsMult = true;
                    calculator.usePCsymbols = false;
                }
                if (Program.frm.opt != null && !Program.frm.opt.IsDisposed)
                 {
                     Program.frm.opt.setFormFields();
                 }
                calculator.shownXmessage = true;
            }
        }
        
        

        private void rtbi_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

       


        private void btnSave_Click(object sender, EventArgs e)
        {
            // Save and Save As share saveDoc and differ only in the flag passed: false here, true
            // from the Save As menu.
            saveDoc(false);
        }      
        private void menuOpen_Click(object sender, EventArgs e)
        {
            openDoc();
        }
        private void menuSaveas_Click(object sender, EventArgs e)
        {
            saveDoc(true);
        }

        // ==============================
        // tray icon stuff
        // ==============================

        private void opTrayIcon_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // A left click restores the window from the tray: the taskbar button is put back,
                // the window is activated and shown, and its state is set to Normal.
                // windowIsShowing records that it is now visible.
                ShowInTaskbar = true;
                Activate();
                this.Show();
                windowIsShowing = true;
                this.WindowState = FormWindowState.Normal;
            }
        }
        private void showWindowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            showWindow();
        }
        private void closeProgramToolStripMenuItem_Click(object sender, EventArgs e)
        {
            quitRoutine();
        }


        private void saveUserFuncs_Click(object sender, EventArgs e)
        {
            rtbi.saveCustomStoredFuncs();
        }

        private void upgradeOP_Click(object sender, EventArgs e)
        {
            // The message and the page opened depend on calculator.demo.
            if (calculator.demo)
            {
                System.Windows.Forms.MessageBox.Show(Program.frm, "You will now be directed to a webpage where you can either update to get the latest (5-line limited) free version, or alternatively donate to get the full unrestricted version (see near the bottom of the webpage for how to pay)");
                OpenLink("http://www.calc-vendor.example/software/opalcalc");
            }
            else
            {
                MessageBox.Show(Program.frm,"You will now be directed to the full version web page where you can check to see if a later version exists.");
                OpenLink("http://www.calc-vendor.example/software/opalcalc/opalc_full_install.html");
            }            
        }

        private void outputRichTextBox1_MouseDown(object sender, MouseEventArgs e)
        {
            // Mirrors rtbo_MouseDown for this output box, so selecting text here also holds off
            // the timer's background updates.
            rtbi.mousedown = true;
        }

        private void outputRichTextBox1_MouseUp(object sender, MouseEventArgs e)
        {
            rtbi.mousedown = false;
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on explicit disposal, when disposing is true;
            // the base Form then releases its own resources.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


    }    
}
