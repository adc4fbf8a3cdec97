namespace OpalCalc
{
    using System.Drawing.Printing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Handles the printing in Opal
    /// </summary>
    public class Printer : System.ComponentModel.Component
    {
        #region Fields

        #region Public Fields

        #endregion Public Fields

        #region Private Fields

        /// <summary>Ole Windows Message</summary>
        private const int WM_USER = 0x0400;

        /// <summary>Win32 Windows Message</summary>
        private const int EM_FORMATRANGE = WM_USER + 57;

        // C# versions of the Win32 structures used in EM_FORMATRANGE
        /// <summary>Character format structure for CharacterFormatting</summary>
        private struct STRUCT_CHARFORMAT
        {
            /// <summary>size of the structure</summary>
            public int cbSize;

            /// <summary>valid character fields</summary>
            public uint dwMask;

            /// <summary>display flags</summary>
            public uint dwEffects;

            /// <summary>character height (twips)</summary>
            public int yHeight;

            /// <summary>character baseline offset (twips)</summary>
            public int yOffset;

            /// <summary>ignored</summary>
            public int crTextColor;

            /// <summary>character set identifier</summary>
            public byte bCharSet;

            /// <summary>pitch and family</summary>
            public byte bPitchAndFamily;

            /// <summary>character name, 32 chars</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] szFaceName;
        }

        /// <summary>Character range structure for CharacterRange</summary>
        private struct STRUCT_CHARRANGE
        {
            /// <summary>first char position</summary>
            public int cpMin;

            /// <summary>last char position</summary>
            public int cpMax;
        }

        /// <summary>
        /// Field order and types must match the native FORMATRANGE layout, because StructureToPtr
        /// copies the fields in declaration order into the block read by the control.
        /// </summary>
        private struct STRUCT_FORMATRANGE
        {
            /// <summary>device when measuring&displaying
            /// </summary>
            public System.IntPtr hdc; // returned from Graphics object

            /// <summary>device for size determination</summary>
            public System.IntPtr hdcTarget; // copied from hdc above

            /// <summary>area of device to render into</summary>
            public STRUCT_RECT rc; // calculated based on e.Graphics

            /// <summary>entire area of device</summary>
            public STRUCT_RECT rcPage; // calculate based on e.Graphics

            /// <summary>
            /// (in/out) actual character range to render : range of characters to format.
            /// </summary>
            public STRUCT_CHARRANGE chrg;
        }

        /// <summary>rectangle structure for FormatRange, in twips</summary>
        private struct STRUCT_RECT
        {
            /// <summary>left edge</summary>
            public int left;

            /// <summary>top edge</summary>
            public int top;

            /// <summary>right edge</summary>
            public int right;

            /// <summary>bottom edge</summary>
            public int bottom;
        }

        /// <summary>Win32 call to send the EM_FORMATRANGE to the RichTextBox</summary>
        /// <param name="hWnd">Handle to the RichTextBox</param>
        /// <param name="msg">EM_FORMATRANGE</param>
        /// <param name="wParam">0 to measure only, non-zero to render</param>
        /// <param name="lParam">pointer to a STRUCT_FORMATRANGE structure</param>
        /// <returns>Win32 result code</returns>
        [DllImport("user32.dll")]
        private static extern int
            SendMessage(System.IntPtr hWnd,
                            int msg,
                            int wParam,
                            System.IntPtr lParam);

        /// <summary>handle to the RichTextBox</summary>
        private System.Windows.Forms.RichTextBox rtb;

        /// <summary>The print preview dialog</summary>
        private System.Windows.Forms.PrintPreviewDialog printPreviewDialog1;

        /// <summary>Page setup dialog</summary>
        private System.Windows.Forms.PageSetupDialog pageSetupDialog1;

        /// <summary>Print document</summary>
        private PrintDocument printDocument1;

        /// <summary>Print document dialog</summary>
        private PrintDialog printDialog1;

        /// <summary>current character on page</summary>
        private int m_nFirstCharOnPage;

        #endregion Private Fields

        #endregion Fields

        #region Constructors and Destructors

        /// <summary>Constructor for the Printer class</summary>
        /// <param name="printMarginLeft">left margin</param>
        /// <param name="printMarginRight">right margin</param>
        /// <param name="printMarginTop">top margin</param>
        /// <param name="printMarginBottom">bottom margin</param>
        /// <param name="printLandscape">true for landscape</param>
        public Printer(double printMarginLeft,
                        double printMarginRight,
                        double printMarginTop,
                        double printMarginBottom,
                        bool printLandscape)
        {
            // Must run first, since it creates pageSetupDialog1, which the margin lines below
            // dereference.
            this.InitializeComponent();

            // This box is never shown. Only its window handle is used, to lay out and render the
            // loaded text through EM_FORMATRANGE.
            this.rtb = new System.Windows.Forms.RichTextBox();

            // PageSettings margins are whole hundredths of an inch, so the cast drops any
            // fractional part, for example 75.9 becomes 75.
            this.pageSetupDialog1.PageSettings.Margins.Left = (int)printMarginLeft;
            this.pageSetupDialog1.PageSettings.Margins.Right = (int)printMarginRight;
            this.pageSetupDialog1.PageSettings.Margins.Top = (int)printMarginTop;
            this.pageSetupDialog1.PageSettings.Margins.Bottom = (int)printMarginBottom;
            this.pageSetupDialog1.PageSettings.Landscape = printLandscape;
        }

        #endregion Constructors and Destructors

        #region EFUNCS

        // EFUNC - encapsulated function

        /// <summary>
        /// Render the contents of the RichTextBox for printing Return the last character
        /// printed + 1 (printing start from this point for next page)
        /// </summary>
        /// <param name="measureOnly">True to calculate or false to actually print the page</param>
        /// <param name="e">The print page event</param>
        /// <param name="charFrom">The first character in the page</param>
        /// <param name="charTo">The number of the last character</param>
        /// <returns>The first character of the next page</returns>
        private int FormatRange(bool measureOnly,
                                PrintPageEventArgs e,
                                int charFrom,
                                int charTo)
        {
            // Specify which characters to print STRUCT_CHARRANGE
            STRUCT_CHARRANGE chrg;
            // The caller passes the text length as charTo, so each call asks for everything from
            // charFrom to the end of the text. The control renders only what fits on the page.
            chrg.cpMin = charFrom;
            chrg.cpMax = charTo;

            // Specify the area inside page margins STRUCT_RECT
            STRUCT_RECT rc;
            // MarginBounds is in hundredths of an inch, while EM_FORMATRANGE rectangles are in
            // twips. Both rectangles are converted the same way.
            rc.top = this.HundredthInchToTwips(e.MarginBounds.Top);
            rc.bottom = this.HundredthInchToTwips(e.MarginBounds.Bottom);
            rc.left = this.HundredthInchToTwips(e.MarginBounds.Left);
            rc.right = this.HundredthInchToTwips(e.MarginBounds.Right);

            // Specify the area recoverd from the device STRUCT_RECT
            STRUCT_RECT rcPage;
            // rcPage is the whole sheet and rc is the printable area inside the margins.
            rcPage.top = this.HundredthInchToTwips(e.PageBounds.Top);
            rcPage.bottom = this.HundredthInchToTwips(e.PageBounds.Bottom);
            rcPage.left = this.HundredthInchToTwips(e.PageBounds.Left);
            rcPage.right = this.HundredthInchToTwips(e.PageBounds.Right);

            // Get device context of output device
            System.IntPtr hdc = e.Graphics.GetHdc();

            // Fill in the FORMATRANGE structure
            STRUCT_FORMATRANGE fmtRange;
            fmtRange.chrg = chrg; // Range of text to print
            fmtRange.hdc = hdc; // Device that will render the text
            // The same device context is used both to render and to measure, so line breaks follow
            // the printer's own metrics.
            fmtRange.hdcTarget = hdc; // Device for determining text metrics
            fmtRange.rc = rc; // Printable area
            fmtRange.rcPage = rcPage; // Entire area of page

            // Non-Zero wParam renders the text, 0 calculates the lastPrinted_Character
            int wParam = measureOnly ? 0 : 1;

            // Allocate memory for the FORMATRANGE struct and Initialize values
            System.IntPtr lParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(fmtRange));
            // fDeleteOld is false because the block was just allocated and holds nothing to
            // release.
            Marshal.StructureToPtr(fmtRange, lParam, false);

            // Send the rendered data for printing
            int res = SendMessage(this.rtb.Handle, EM_FORMATRANGE, wParam, lParam);

            // Free the block of memory allocated
            Marshal.FreeCoTaskMem(lParam);

            // Release the device context
            e.Graphics.ReleaseHdc(hdc);

            // return last character printed + 1 (printing start from this point for next
            // page)
            return res;
        }

        /// <summary>convertion of measures</summary>
        /// <param name="n">measure</param>
        /// <returns>measure</returns>
        private int HundredthInchToTwips(int n)
        {
            // One inch is 1440 twips, so one hundredth of an inch is 14.4 twips. For example, 100
            // gives 1440 and 85 gives 1224, with the cast truncating toward zero.
            return (int)(n * 14.4);
        }

        /// <summary>Free cached data from rich edit control after printing</summary>
        private void FormatRangeDone()
        {
            // A null lParam tells the control to release the formatting data it cached during the
            // print job.
            System.IntPtr lParam = new System.IntPtr(0);
            // This must be sent once the last page is done, not between pages.
            SendMessage(this.rtb.Handle, EM_FORMATRANGE, 0, lParam);
        }

        #endregion EFUNCS

        #region Component Designer generated code

        /// <summary>The initialize component</summary>
        private void InitializeComponent()
        {
            this.pageSetupDialog1 = new System.Windows.Forms.PageSetupDialog();
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();

            // 
            // pageSetupDialog1
            // 
            this.pageSetupDialog1.Document = this.printDocument1;
            this.pageSetupDialog1.EnableMetric = true;

            // 
            // printDocument1
            // 
            this.printDocument1.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument1_BeginPrint);
            this.printDocument1.EndPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument1_EndPrint);
            this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);

            // 
            // printDialog1
            // 
            this.printDialog1.Document = this.printDocument1;
            this.printDialog1.UseEXDialog = true;
        }

        #endregion Component Designer generated code

        #region Print Document Event Call backs

        /// <summary>begin the print</summary>
        /// <param name="sender">object</param>
        /// <param name="e">print event arguments</param>
        private void printDocument1_BeginPrint(System.Object sender, PrintEventArgs e)
        {
            // Print and preview share printDocument1, so every run has to restart at character 0.
            // Otherwise a second run would begin where the previous one ended.
            this.m_nFirstCharOnPage = 0;
        }

        /// <summary>end the print</summary>
        /// <param name="sender">object</param>
        /// <param name="e">print event arguments</param>
        private void printDocument1_EndPrint(System.Object sender, PrintEventArgs e)
        {
            // EndPrint fires once per print or preview run, so the cache is released exactly once
            // per job.
            this.FormatRangeDone();
        }

        /// <summary>must print all pages</summary>
        /// <param name="sender">object</param>
        /// <param name="e">print event arguments</param>
        private void printDocument1_PrintPage(System.Object sender, PrintPageEventArgs e)
        {
            // FormatRange returns the index of the first character that did not fit, which becomes
            // the start of the next page.
            this.m_nFirstCharOnPage =
                this.FormatRange(false, e, this.m_nFirstCharOnPage, this.rtb.TextLength);

            // Pages continue while unprinted text remains. Empty text gives a length of 0, so
            // exactly one page is produced.
            if (this.m_nFirstCharOnPage < this.rtb.TextLength)
            {
                e.HasMorePages = true;
            }
            else
            {
                e.HasMorePages = false;
            }
        }

        #endregion Print Document Event Call backs

        #region Printers class

        /// <summary>Printers class</summary>
        public static class myPrinters
        {
            /// <summary>The set default printer</summary>
            /// <param name="Name">The name of the default printer</param>
            /// <returns>true if ok</returns>
            [DllImport(
                "winspool.drv", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
            public static extern bool SetDefaultPrinter(string Name);
        }

        #endregion Printers class

        #region Print

        /// <summary>Send to print</summary>
        /// <param name="rtf">The file in Rich text format</param>
        /// <param name="opalPrinterType">ref opalPrinter type</param>
        public void print(string rtf, ref string opalPrinterType)
        {
            // Setting Rtf loads the text that the PrintPage handler reads from this same box.
            this.rtb.Rtf = rtf;

            // An empty name means no printer is remembered yet, and the dialog keeps its own
            // default.
            if (opalPrinterType != "")
            {
                this.printDialog1.PrinterSettings.PrinterName = opalPrinterType;
            }

            DialogResult result = this.printDialog1.ShowDialog();
            // The name is written back whether or not the dialog was accepted, so the caller
            // always holds the printer last shown selected.
            opalPrinterType = this.printDialog1.PrinterSettings.PrinterName;

            if (result == DialogResult.OK)
            {
                // A preview leaves its own controller on the shared document.
                this.printDocument1.PrintController = new StandardPrintController();
                this.printDocument1.Print();
            }
        }

        #endregion Print

        #region Page Setup

        /// <summary>
        /// Create the page setup with either the current settings or with the new setting
        /// made by the user.
        /// </summary>
        /// <param name="printMarginLeft">left margin</param>
        /// <param name="printMarginRight">right margin</param>
        /// <param name="printMarginTop">top margin</param>
        /// <param name="printMarginBottom">bottom margin</param>
        /// <param name="printLandscape">true for landscape</param>
        public void createPrintPageSetup(ref double printMarginLeft,
                                            ref double printMarginRight,
                                            ref double printMarginTop,
                                            ref double printMarginBottom,
                                            ref bool printLandscape)
        {
            // The dialog result is not checked. The values below are read back whether the user
            // accepted or cancelled.
            this.pageSetupDialog1.ShowDialog();

            // Margins come back as whole hundredths of an inch and are widened to double. The
            // constructor casts them back to int.
            printMarginLeft = this.pageSetupDialog1.PageSettings.Margins.Left;
            printMarginRight = this.pageSetupDialog1.PageSettings.Margins.Right;
            printMarginTop = this.pageSetupDialog1.PageSettings.Margins.Top;
            printMarginBottom = this.pageSetupDialog1.PageSettings.Margins.Bottom;

            printLandscape = this.pageSetupDialog1.PageSettings.Landscape;
        }

        #endregion Page Setup

        #region Print Preview

        /// <summary>The create print preview</summary>
        /// <param name="rtf">file in Rich text format</param>
        public void createPrintPreview(string rtf)
        {
            // This loads the same hidden box that the PrintPage handler renders from.
            this.rtb.Rtf = rtf;

            // The dialog is created on the first preview and reused on later ones.
            if (this.printPreviewDialog1 == null)
            {
                this.printPreviewDialog1 = new System.Windows.Forms.PrintPreviewDialog();
                this.printPreviewDialog1.AutoScrollMargin = new System.Drawing.Size(0, 0);
                this.printPreviewDialog1.AutoScrollMinSize = new System.Drawing.Size(0, 0);
                this.printPreviewDialog1.ClientSize = new System.Drawing.Size(400, 300);
                // The preview drives the same printDocument1, so its BeginPrint, PrintPage and
                // EndPrint handlers run for the preview too.
                this.printPreviewDialog1.Document = this.printDocument1;
                this.printPreviewDialog1.Enabled = true;
                // The relative path resolves against the current working directory. The Bitmap
                // constructor throws if the file is not found there.
                this.printPreviewDialog1.Icon =
                    System.Drawing.Icon.FromHandle(
                        new System.Drawing.Bitmap("img/PrintPreviewHS.png").GetHicon());
                this.printPreviewDialog1.Name = "printPreviewDialog1";
                this.printPreviewDialog1.UseAntiAlias = true;
                this.printPreviewDialog1.Visible = false;
            }

            this.printPreviewDialog1.ShowDialog();
        }

        #endregion
    }
}
