using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace OpalCalc
{
    /// <summary>The input editor in which the user types the sheet.</summary>
    public class OpalTextBox : RichTextBox
    {
        public string text = "";
        public int caret;
        public string loadedFile = "";
        public bool saved = true;
        public string opalCalcTitle = "OpalCalc " + typeof(OpalTextBox).Assembly.GetName().Version.ToString(2);
        public int lineNumber;
        public int oldLineNumber;
        public bool functionEdited;
        public bool mousedown;
        public bool showTimers;
        public long timerInParse;
        public long timerInUpdate;
        public long timerOutCalc;
        public bool toRecompile;
        public bool zooming;
        public bool _cursorlock;
        public string search = "";
        public double defaultFontSize = 28;
        public string font = "Microsoft Sans Serif";
        public bool fontbold;
        public bool fontitalic;
        public char align = 'l';
        public int tabSize = 4;

        OutputRichTextBox rtbo;
        Calculator calculator;

        // Set while this class changes the box itself, so the change handlers ignore it.
        int internalChange;

        // The number of steps back and forward is counted here, so an Undo or Redo with none left
        // neither restores the text nor marks the sheet unsaved.
        const int undoSize = 200;
        UndoRedo undo = new UndoRedo(undoSize);
        int undoSteps;
        int redoSteps;

        // The bracket pair coloured as matching the caret's, -1 when none.
        int bracketA = -1;
        int bracketB = -1;

        static bool onMono = Type.GetType("Mono.Runtime") != null;
        static Regex functionDefinition = new Regex(@"^\s*([A-Za-z_]\w*)\s*\(([^)]*)\)\s*=(?!=)");
        static Regex assignment = new Regex(@"^\s*([A-Za-z_]\w*)\s*=(?!=)");

        public OpalTextBox()
        {
            HideSelection = false;
            undo.push("", 0);
        }

        public void SetRTBO(OutputRichTextBox rtbo, Calculator calculator)
        {
            this.rtbo = rtbo;
            this.calculator = calculator;
        }

        // ==========================
        // Text, caret and the box
        // ==========================

        /// <summary>The sheet as RTF in the chosen font; defaultFontSize is in half-points, as \fs takes it.</summary>
        public string ztextToRTF()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"{\rtf1\ansi\deff0{\fonttbl{\f0\fnil " + font + @";}}\pard\f0\fs" + Math.Round(defaultFontSize));
            if (fontbold)
            {
                sb.Append(@"\b");
            }
            if (fontitalic)
            {
                sb.Append(@"\i");
            }
            sb.Append(" ");
            foreach (char c in text)
            {
                sb.Append(rtfChar(c));
            }
            sb.Append("}");
            return sb.ToString();
        }

        static string rtfChar(char c)
        {
            if (c == '\\' || c == '{' || c == '}')
            {
                return "\\" + c;
            }
            if (c == '\n')
            {
                return "\\par\n";
            }
            if (c == '\t')
            {
                return "\\tab ";
            }
            return wstring.GetRtfUnicodeOfChar(c);
        }

        public void writeRtfToInput(string rtf)
        {
            internalChange++;
            Rtf = rtf;
            internalChange--;
            text = boxText();
            caret = SelectionStart;
        }

        string boxText()
        {
            return wstring.toNewlineCarriageReturns(Text);
        }

        /// <summary>
        /// Puts text into the box with the caret at the index given, recolours the lines that
        /// changed (all of them when lineNumber is 999999, as openDoc sets it, which also starts a
        /// new undo history) and recalculates.
        /// </summary>
        public void surgery(int caret, bool recalculate)
        {
            text = wstring.toNewlineCarriageReturns(text ?? "");
            bool all = lineNumber == 999999;
            putText(caret, all);
            if (all)
            {
                undo = new UndoRedo(undoSize);
                undoSteps = 0;
                redoSteps = 0;
                undo.push(text, this.caret);
            }
            else
            {
                pushUndo();
            }
            markUnsaved();
            if (recalculate)
            {
                MasterUpdate();
            }
        }

        /// <summary>Makes the box show text, changing only the part that differs unless all is set.</summary>
        void putText(int caret, bool all)
        {
            string old = boxText();
            ZRichTextBox.suspendDrawing(this);
            internalChange++;
            int first = 0;
            int last = 0;
            if (all)
            {
                Text = text;
                last = text.Length;
            }
            else
            {
                changedRange(old, text, out first, out last);
                Select(first, old.Length - (text.Length - last) - first);
                SelectedText = text.Substring(first, last - first);
            }
            this.caret = Math.Max(0, Math.Min(caret, text.Length));
            Select(this.caret, 0);
            internalChange--;
            if (all)
            {
                _update();
            }
            else
            {
                recolour(first, last);
            }
            ZRichTextBox.resumeDrawing(this);
            trackLine();
        }

        /// <summary>The part of b that differs from a: b[first..last) replaced what a held there.</summary>
        static void changedRange(string a, string b, out int first, out int last)
        {
            int n = Math.Min(a.Length, b.Length);
            first = 0;
            while (first < n && a[first] == b[first])
            {
                first++;
            }
            int tail = 0;
            while (tail < n - first && a[a.Length - 1 - tail] == b[b.Length - 1 - tail])
            {
                tail++;
            }
            last = b.Length - tail;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (internalChange > 0)
            {
                return;
            }
            wtimer t = new wtimer();
            string old = text;
            text = boxText();
            caret = SelectionStart;
            if (Program.frm != null && Program.frm.eventLock)
            {
                return;
            }
            int first, last;
            changedRange(old, text, out first, out last);
            timerInParse = t._elapsed();
            recolour(first, last);
            trackLine();
            Match m = functionDefinition.Match(lineAt(lineNumber));
            if (m.Success)
            {
                functionEdited = true;
            }
            pushUndo();
            markUnsaved();
            MasterUpdate();
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            if (internalChange > 0)
            {
                return;
            }
            caret = SelectionStart;
            trackLine();
            int a, b;
            matchingBracket(out a, out b);
            if (a != bracketA || b != bracketB)
            {
                int oldA = bracketA;
                int oldB = bracketB;
                bracketA = a;
                bracketB = b;
                ZRichTextBox.suspendDrawing(this);
                if (oldA >= 0)
                {
                    recolour(oldA, oldB);
                }
                if (a >= 0)
                {
                    recolour(a, b);
                }
                ZRichTextBox.resumeDrawing(this);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The box's own paste would bring in formatting, and its own undo knows nothing of
            // the sheet's history.
            if (e.KeyData == (Keys.Control | Keys.V) || e.KeyData == (Keys.Shift | Keys.Insert))
            {
                safePaste();
                e.SuppressKeyPress = true;
                e.Handled = true;
            }
            else if (e.KeyData == (Keys.Control | Keys.Z))
            {
                Undo();
                e.SuppressKeyPress = true;
                e.Handled = true;
            }
            else if (e.KeyData == (Keys.Control | Keys.Y))
            {
                Redo();
                e.SuppressKeyPress = true;
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            string s = e.Handled || calculator == null ? null : typedText(e.KeyChar);
            if (s != null)
            {
                e.Handled = true;
                if (s.Length > 0)
                {
                    replaceSelection(s, s.Length);
                }
            }
        }

        /// <summary>
        /// What a typed character is written as under the Syntax options ("" for none), or null
        /// when it is written as typed. A line holding '@' keeps its * and /, as its dates read '/'.
        /// </summary>
        string typedText(char c)
        {
            int n = getLineNumber();
            string before = text.Substring(lineStart(n), Math.Min(caret, text.Length) - lineStart(n));
            bool dates = lineAt(n).Contains("@");
            if (calculator.useCurlyBrackets && (c == '[' || c == ']'))
            {
                return c == '[' ? "{" : "}";
            }
            // The space after an operator is already there.
            if (c == ' ' && (calculator.addSpacesBetweenOps || calculator.addSpacesBetweenMDOps) && Regex.IsMatch(before, @"[-+×÷*/] $"))
            {
                return "";
            }
            char typed = c;
            if (!dates && !calculator.usePCsymbols && (c == '*' || c == '/'))
            {
                c = c == '*' ? '×' : '÷';
            }
            // A + or - at the start of a line, after '(', after another operator or in an
            // exponent such as 1e-5 is a sign, and gets no spaces.
            string last = before.TrimEnd();
            bool sign = last.Length == 0 || "(+-*/×÷^=".IndexOf(last[last.Length - 1]) >= 0 || Regex.IsMatch(last, @"\d[eE]$");
            bool md = "×÷".IndexOf(c) >= 0 || (!dates && (c == '*' || c == '/'));
            if ((md && calculator.addSpacesBetweenMDOps) || ((c == '+' || c == '-') && !sign && calculator.addSpacesBetweenOps))
            {
                return (before.EndsWith(" ") ? "" : " ") + c + " ";
            }
            return c == typed ? null : c.ToString();
        }

        /// <summary>A new font takes the colours off the text, so they are put back.</summary>
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                // Mono can fail laying out wrapped lines in a new font while they are coloured,
                // so they are unwrapped until the colours are back on.
                bool wrap = WordWrap;
                internalChange++;
                if (onMono)
                {
                    WordWrap = false;
                }
                base.Font = value;
                _update();
                WordWrap = wrap;
                internalChange--;
            }
        }

        protected override void OnVScroll(EventArgs e)
        {
            base.OnVScroll(e);
            scrollOutput();
        }

        void trackLine()
        {
            int n = getLineNumber();
            if (n != lineNumber)
            {
                oldLineNumber = lineNumber;
                lineNumber = n;
            }
        }

        void pushUndo()
        {
            undo.push(text, caret);
            undoSteps = Math.Min(undoSteps + 1, undoSize - 1);
            redoSteps = 0;
        }

        void markUnsaved()
        {
            saved = false;
            if (Program.frm != null && !Program.frm.eventLock)
            {
                if (Program.frm.btnSave != null)
                {
                    Program.frm.btnSave.Enabled = true;
                }
                Program.frm.setBarTitle(true);
            }
        }

        string[] lines()
        {
            return text.Split('\n');
        }

        string lineAt(int n)
        {
            string[] l = lines();
            return n >= 0 && n < l.Length ? l[n] : "";
        }

        /// <summary>Index in text where line n starts.</summary>
        int lineStart(int n)
        {
            int pos = 0;
            for (int i = 0; i < n; i++)
            {
                int nl = text.IndexOf('\n', pos);
                if (nl < 0)
                {
                    return text.Length;
                }
                pos = nl + 1;
            }
            return pos;
        }

        // ==========================
        // Colours
        // ==========================

        /// <summary>Recolours the whole sheet.</summary>
        public void _update()
        {
            // The box's font follows defaultFontSize (the tutorial sets it) and the bold and italic prefs; the font's setter recolours.
            if (Math.Abs(Font.Size - defaultFontSize / 2) > 0.01 || Font.Style != fontStyle())
            {
                Font = new Font(font, (float)(defaultFontSize / 2), fontStyle());
                return;
            }
            wtimer t = new wtimer();
            recolour(0, text.Length);
            timerInUpdate = t._elapsed();
        }

        /// <summary>Recolours every line that touches text[from..to].</summary>
        void recolour(int from, int to)
        {
            if (calculator == null || text.Length == 0)
            {
                return;
            }
            int start = from <= 0 ? 0 : text.LastIndexOf('\n', Math.Min(from, text.Length) - 1) + 1;
            int end = to >= text.Length ? text.Length : text.IndexOf('\n', Math.Max(to, 0));
            if (end < 0)
            {
                end = text.Length;
            }
            // Colouring many lines one run at a time is slow, so they are written as RTF at once.
            bool asRtf = wstring.countCharInString(text.Substring(start, end - start), '\n') >= 5;
            if (asRtf)
            {
                start = 0;
                end = text.Length;
            }
            int a, b;
            matchingBracket(out a, out b);
            bracketA = a;
            bracketB = b;
            shadeStart = start;
            shade = new Color[end - start];
            int pos = start;
            while (pos <= end)
            {
                int nl = text.IndexOf('\n', pos);
                if (nl < 0 || nl > end)
                {
                    nl = end;
                }
                colourLine(pos, text.Substring(pos, nl - pos));
                pos = nl + 1;
            }

            int selStart = SelectionStart;
            int selLength = SelectionLength;
            // Mono breaks a wrapped line at every colour change unless its layout is held back
            // until all are made; but when a word is wider than the box, that can fail or never
            // end, and the lines are then coloured unwrapped and wrapped afresh.
            bool rewrap = onMono && WordWrap && longestWord(start, end) * charPixelWidth() >= ClientSize.Width - 8;
            bool holdLayout = onMono && WordWrap && !rewrap;
            internalChange++;
            if (rewrap)
            {
                WordWrap = false;
            }
            ZRichTextBox.suspendDrawing(this);
            monoLayout(holdLayout, true);
            try
            {
                if (asRtf)
                {
                    int scroll = monoScroll(this);
                    Rtf = colouredRtf();
                    monoScroll(this, scroll);
                }
                else
                {
                    // Runs stop at line ends: Mono's box can fail on a colour given to one.
                    int run = 0;
                    for (int i = 1; i <= shade.Length; i++)
                    {
                        if (i == shade.Length || shade[i] != shade[run] || text[start + i] == '\n')
                        {
                            if (text[start + run] != '\n')
                            {
                                Select(start + run, i - run);
                                SelectionColor = shade[run];
                            }
                            run = i;
                        }
                    }
                }
                Select(selStart, selLength);
            }
            finally
            {
                monoLayout(holdLayout, false);
                ZRichTextBox.resumeDrawing(this);
                if (rewrap)
                {
                    WordWrap = true;
                    Select(selStart, selLength);
                }
                internalChange--;
                shade = null;
            }
        }

        int longestWord(int start, int end)
        {
            int longest = 0;
            int run = 0;
            for (int i = start; i < end; i++)
            {
                run = char.IsWhiteSpace(text[i]) ? 0 : run + 1;
                longest = Math.Max(longest, run);
            }
            return longest;
        }

        static FieldInfo monoDocument = typeof(TextBoxBase).GetField("document", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>Holds back (or lets go) Mono's layout of the box's lines, when on.</summary>
        void monoLayout(bool on, bool hold)
        {
            object doc = on && monoDocument != null ? monoDocument.GetValue(this) : null;
            MethodInfo m = doc != null ? doc.GetType().GetMethod(hold ? "SuspendRecalc" : "ResumeRecalc", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance) : null;
            if (m != null)
            {
                m.Invoke(doc, hold ? null : new object[] { true });
            }
        }

        // The colours of text[shadeStart..], a character each, while recolour works them out.
        Color[] shade;
        int shadeStart;

        void paint(int start, int length, Col c)
        {
            Color k = colour(c);
            for (int i = Math.Max(start, shadeStart); i < start + length && i - shadeStart < shade.Length; i++)
            {
                shade[i - shadeStart] = k;
            }
        }

        /// <summary>The whole sheet as RTF in the box's font, coloured as shade says.</summary>
        string colouredRtf()
        {
            List<Color> table = new List<Color>();
            StringBuilder body = new StringBuilder();
            Color last = Color.Empty;
            for (int i = 0; i < text.Length; i++)
            {
                if ((shade[i] != last || i == 0) && text[i] != '\n')
                {
                    last = shade[i];
                    int n = table.IndexOf(last);
                    if (n < 0)
                    {
                        table.Add(last);
                        n = table.Count - 1;
                    }
                    body.Append("\\cf" + (n + 1) + " ");
                }
                body.Append(rtfChar(text[i]));
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0\\fnil " + Font.Name + ";}}{\\colortbl ;");
            foreach (Color k in table)
            {
                sb.Append("\\red" + k.R + "\\green" + k.G + "\\blue" + k.B + ";");
            }
            sb.Append("}\\pard\\f0\\fs" + Math.Round(Font.SizeInPoints * 2));
            sb.Append(Font.Bold ? "\\b" : "");
            sb.Append(Font.Italic ? "\\i" : "");
            sb.Append(" ");
            sb.Append(body.ToString());
            sb.Append("}");
            return sb.ToString();
        }

        // Mono scrolls a box by pixels through its own scroll bar, which is there even with
        // ScrollBars None; it is read and set here, as Windows has no such field.
        static FieldInfo monoScrollBar = typeof(TextBoxBase).GetField("vscroll", BindingFlags.NonPublic | BindingFlags.Instance);

        static int monoScroll(TextBoxBase box)
        {
            ScrollBar bar = monoScrollBar != null ? monoScrollBar.GetValue(box) as ScrollBar : null;
            return bar != null ? bar.Value : -1;
        }

        static void monoScroll(TextBoxBase box, int value)
        {
            ScrollBar bar = monoScrollBar != null ? monoScrollBar.GetValue(box) as ScrollBar : null;
            if (bar != null && value >= 0)
            {
                bar.Value = Math.Max(bar.Minimum, Math.Min(value, bar.Maximum));
            }
        }

        /// <summary>Some profiles give channels above 1, which ToDrawingColor would overflow.</summary>
        Color colour(Col c)
        {
            Col k = new Col(clamp(c.Red), clamp(c.Green), clamp(c.Blue));
            return calculator.colours.ToDrawingColor(k);
        }

        static double clamp(double x)
        {
            return x < 0 ? 0 : (x > 1 ? 1 : x);
        }

        void colourLine(int start, string line)
        {
            ColourProfile cols = calculator.colours;
            paint(start, line.Length, cols.englishWord);
            if (line.Trim() == "")
            {
                return;
            }

            // Text after a ' quote is a comment.
            string sum = line;
            int quote = line.IndexOf('\'');
            if (quote >= 0)
            {
                sum = line.Substring(0, quote);
                paint(start + quote, line.Length - quote, cols.quoted);
            }

            string fname = null;
            HashSet<string> fparams = new HashSet<string>();
            string assigned = null;
            Match m = functionDefinition.Match(sum);
            if (m.Success)
            {
                fname = m.Groups[1].Value;
                foreach (string p in m.Groups[2].Value.Split(calculator.functionSeperatorSymbol, ','))
                {
                    fparams.Add(p.Trim());
                }
            }
            else
            {
                m = assignment.Match(sum);
                if (m.Success)
                {
                    assigned = m.Groups[1].Value;
                }
            }

            List<int> at = new List<int>();
            List<int> len = new List<int>();
            List<Col> kind = new List<Col>();
            bool allWords = true;
            int pos = 0;
            foreach (string token in new GetToken(sum, 0, "calc", true, calculator.pointSymbol, false))
            {
                if (string.IsNullOrEmpty(token) || token.Trim() == "")
                {
                    continue;
                }
                int i = sum.IndexOf(token, pos, StringComparison.OrdinalIgnoreCase);
                if (i < 0)
                {
                    continue;
                }
                pos = i + token.Length;
                bool word;
                Col c = tokenColour(token, fname, fparams, assigned, out word);
                allWords = allWords && word;
                at.Add(i);
                len.Add(token.Length);
                kind.Add(c);
            }

            if (allWords && at.Count > 0)
            {
                paint(start, sum.Length, cols.englishLine);
            }
            else
            {
                for (int k = 0; k < at.Count; k++)
                {
                    paint(start + at[k], len[k], kind[k]);
                }
            }

            if (bracketA >= start && bracketA < start + line.Length)
            {
                paint(bracketA, 1, cols.highlightedBracket);
                paint(bracketB, 1, cols.highlightedBracket);
            }
        }

        /// <summary>The colour of one token; word tells whether it is a plain English word.</summary>
        Col tokenColour(string token, string fname, HashSet<string> fparams, string assigned, out bool word)
        {
            ColourProfile cols = calculator.colours;
            word = false;
            char c0 = token[0];
            if (token.IndexOf('`') > 0)
            {
                // A number in another base, such as 2`101.
                return cols.nbase;
            }
            if (char.IsDigit(c0) || (c0 == calculator.pointSymbol && token.Length > 1 && char.IsDigit(token[1])))
            {
                return cols.number;
            }
            if (fname != null && token == fname)
            {
                return cols.functionCreate;
            }
            if (fparams.Contains(token))
            {
                return cols.functionVariable;
            }
            if (assigned != null && token == assigned)
            {
                return cols.variable;
            }
            string t = token.ToLowerInvariant();
            // The worker may be filling these tables while the box is coloured; a token caught
            // in between is only drawn in the plain colour.
            try
            {
                if (calculator.customFuncs.ContainsKey(token) || calculator.customFuncs.ContainsKey(t) || calculator.builtinFuncs.ContainsKey(t) || calculator.builtinFuncs.ContainsKey(token))
                {
                    return cols.function;
                }
                if (calculator.customTempVars.ContainsKey(token) || calculator.customTempVars.ContainsKey(t) || calculator.customStoredVars.ContainsKey(token) || calculator.customStoredVars.ContainsKey(t))
                {
                    return cols.variable;
                }
                // "in" and the like are words of conversion before they are units.
                if (calculator.operatorWords.Contains(t))
                {
                    return cols.operatorWord;
                }
                if (calculator.units.ContainsKey(token))
                {
                    return cols.units;
                }
                if (calculator.builtinSpecial.Contains(t))
                {
                    return cols.specialWord;
                }
                if (calculator.builtinConstants.ContainsKey(token) || calculator.builtinConstants.ContainsKey(t))
                {
                    return cols.globalWord;
                }
                if (calculator.operators.ContainsKey(token) || calculator.operators.ContainsKey(t))
                {
                    return cols.operators;
                }
            }
            catch (Exception)
            {
                return cols.englishWord;
            }
            if (char.IsLetter(c0))
            {
                word = true;
                return cols.englishWord;
            }
            return cols.operators;
        }

        /// <summary>The bracket next to the caret and its partner on the same line, or -1s.</summary>
        void matchingBracket(out int a, out int b)
        {
            a = -1;
            b = -1;
            int c = caret;
            int at = -1;
            if (c < text.Length && (text[c] == '(' || text[c] == ')'))
            {
                at = c;
            }
            else if (c > 0 && c <= text.Length && (text[c - 1] == '(' || text[c - 1] == ')'))
            {
                at = c - 1;
            }
            if (at < 0)
            {
                return;
            }
            int step = text[at] == '(' ? 1 : -1;
            int level = 0;
            for (int i = at; i >= 0 && i < text.Length && text[i] != '\n'; i += step)
            {
                if (text[i] == '(')
                {
                    level++;
                }
                else if (text[i] == ')')
                {
                    level--;
                }
                if (level == 0)
                {
                    a = Math.Min(at, i);
                    b = Math.Max(at, i);
                    return;
                }
            }
        }

        // ==========================
        // The calculation loop
        // ==========================

        /// <summary>Recalculates the sheet: starts the worker, or asks for another pass when it is busy.</summary>
        public void MasterUpdate()
        {
            if (_cursorlock)
            {
                _cursorlock = false;
                internalChange++;
                Select(Math.Min(caret, TextLength), 0);
                internalChange--;
            }
            updateOutput();
        }

        public void updateOutput()
        {
            Form1 f = Program.frm;
            if (f == null || f.bworker == null || f.calculator == null)
            {
                return;
            }
            if (f.bworker.IsBusy)
            {
                toRecompile = true;
            }
            else
            {
                f.bworker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// One answer a line; when a sum wraps over several lines of the box, blank lines follow
        /// its answer so the next answer stays level with the next sum.
        /// </summary>
        public string formatAnswersToRichTextBox()
        {
            wtimer t = new wtimer();
            string[] answers = calculator != null ? calculator.answerWhole : new string[0];
            string[] l = lines();
            bool wrapped = WordWrap && IsHandleCreated && boxText() == text;
            StringBuilder sb = new StringBuilder();
            int pos = 0;
            for (int i = 0; i < l.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append('\n');
                }
                if (answers != null && i < answers.Length && answers[i] != null)
                {
                    sb.Append(answers[i]);
                }
                if (wrapped)
                {
                    int extra = GetLineFromCharIndex(pos + l[i].Length) - GetLineFromCharIndex(pos);
                    for (int k = 0; k < extra; k++)
                    {
                        sb.Append('\n');
                    }
                }
                pos += l[i].Length + 1;
            }
            timerOutCalc = t._elapsed();
            return sb.ToString();
        }

        /// <summary>Aligns the answers and scrolls the output level with the input.</summary>
        public void scrollOutput()
        {
            if (rtbo == null)
            {
                return;
            }
            rtbo.SelectAll();
            rtbo.SelectionAlignment = align == 'r' ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            int top = 0;
            if (IsHandleCreated && TextLength > 0)
            {
                top = GetLineFromCharIndex(GetCharIndexFromPosition(new Point(1, 1)));
            }
            int index = rtbo.GetFirstCharIndexFromLine(top);
            if (index < 0)
            {
                index = rtbo.TextLength;
            }
            // Scrolling to the end first makes the caret's line come to rest at the top.
            rtbo.Select(rtbo.TextLength, 0);
            rtbo.ScrollToCaret();
            rtbo.Select(index, 0);
            rtbo.ScrollToCaret();
            // Mono scrolls by pixels, so the input's top line can be partly hidden; the output
            // is moved as far.
            monoScroll(rtbo, monoScroll(this));
        }

        // ==========================
        // Font and zoom
        // ==========================

        FontStyle fontStyle()
        {
            FontStyle s = FontStyle.Regular;
            if (fontbold)
            {
                s |= FontStyle.Bold;
            }
            if (fontitalic)
            {
                s |= FontStyle.Italic;
            }
            return s;
        }

        /// <summary>Width in pixels of one character of the box's font.</summary>
        public float charPixelWidth()
        {
            Size s = TextRenderer.MeasureText("0000000000", Font, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoPadding);
            return Math.Max(1, s.Width / 10.0f);
        }

        public void buttonZoom(double factor)
        {
            zooming = true;
            defaultFontSize = Math.Max(8, Math.Min(400, defaultFontSize / factor));
            Font = new Font(font, (float)(defaultFontSize / 2), fontStyle());
            if (rtbo != null)
            {
                rtbo.Font = new Font(font, (float)(defaultFontSize / 2), fontStyle());
            }
            zooming = false;
            MasterUpdate();
        }

        // ==========================
        // Edit commands
        // ==========================

        public new void Undo()
        {
            if (undoSteps == 0)
            {
                return;
            }
            undoSteps--;
            redoSteps++;
            restore(undo.Undo());
        }

        public new void Redo()
        {
            if (redoSteps == 0)
            {
                return;
            }
            redoSteps--;
            undoSteps++;
            restore(undo.Redo());
        }

        void restore(KeyValuePair<string, int> state)
        {
            text = state.Key ?? "";
            putText(state.Value, false);
            markUnsaved();
            MasterUpdate();
        }

        /// <summary>Pastes the clipboard as plain text over the selection.</summary>
        public void safePaste()
        {
            string s;
            try
            {
                if (!Clipboard.ContainsText())
                {
                    return;
                }
                s = wstring.toNewlineCarriageReturns(Clipboard.GetText());
            }
            catch (SerializationException)
            {
                // Mono cannot always read text that another program put on the clipboard.
                return;
            }
            replaceSelection(s, s.Length);
        }

        /// <summary>Replaces the selection with s and puts the caret at offset within it.</summary>
        void replaceSelection(string s, int offset)
        {
            int start = Math.Min(SelectionStart, text.Length);
            int length = Math.Min(SelectionLength, text.Length - start);
            text = text.Remove(start, length).Insert(start, s);
            surgery(start + offset, true);
        }

        /// <summary>Duplicates the caret's line below it; the caret moves to the copy.</summary>
        public void CopyLine()
        {
            int n = getLineNumber();
            int start = lineStart(n);
            string line = lineAt(n);
            int column = caret - start;
            text = text.Insert(start + line.Length, "\n" + line);
            surgery(start + line.Length + 1 + column, true);
        }

        /// <summary>Removes the caret's line; the caret goes to the start of the line that takes its place.</summary>
        public void RemoveLine()
        {
            string[] l = lines();
            int n = getLineNumber();
            int start = lineStart(n);
            if (l.Length == 1)
            {
                text = "";
                surgery(0, true);
            }
            else if (n == l.Length - 1)
            {
                // The last line takes the line break before it.
                text = text.Remove(start - 1);
                surgery(lineStart(n - 1), true);
            }
            else
            {
                text = text.Remove(start, l[n].Length + 1);
                surgery(start, true);
            }
        }

        public void ClearLine()
        {
            int n = getLineNumber();
            int start = lineStart(n);
            text = text.Remove(start, lineAt(n).Length);
            surgery(start, true);
        }

        /// <summary>The caret's line in text, counted from 0.</summary>
        public int getLineNumber()
        {
            int c = Math.Min(caret, text.Length);
            int n = 0;
            for (int i = 0; i < c; i++)
            {
                if (text[i] == '\n')
                {
                    n++;
                }
            }
            return n;
        }

        /// <summary>The caret's line, or the nearest non-blank line above it.</summary>
        public string getLastNonBlankLine()
        {
            string[] l = lines();
            for (int i = Math.Min(getLineNumber(), l.Length - 1); i >= 0; i--)
            {
                if (l[i].Trim() != "")
                {
                    return l[i];
                }
            }
            return "";
        }

        /// <summary>Empties the sheet as a new untitled document.</summary>
        public void _clear()
        {
            text = "";
            surgery(0, true);
            loadedFile = "";
            saved = true;
            if (Program.frm != null)
            {
                if (Program.frm.btnSave != null)
                {
                    Program.frm.btnSave.Enabled = false;
                }
                Program.frm.Text = opalCalcTitle;
            }
        }

        public void Bracketify()
        {
            int length = Math.Min(SelectionLength, text.Length - Math.Min(SelectionStart, text.Length));
            string sel = text.Substring(Math.Min(SelectionStart, text.Length), length);
            replaceSelection("(" + sel + ")", sel.Length + (length == 0 ? 1 : 2));
        }

        public void InsertDate(bool utc)
        {
            DateTime now = utc ? DateTime.UtcNow : DateTime.Now;
            insertAfterAt(DateCalc.dateText(now));
        }

        public void InsertTime(bool utc)
        {
            DateTime now = utc ? DateTime.UtcNow : DateTime.Now;
            insertAfterAt(DateCalc.timeText(now));
        }

        public void InsertDateTime(bool utc)
        {
            DateTime now = utc ? DateTime.UtcNow : DateTime.Now;
            insertAfterAt(DateCalc.dateTimeText(now));
        }

        /// <summary>Inserts s at the caret, with the '@' that starts a date unless the line has one.</summary>
        void insertAfterAt(string s)
        {
            int start = Math.Min(SelectionStart, text.Length);
            if (!lineAt(getLineNumber()).Contains("@"))
            {
                s = "@" + s;
            }
            else if (start > 0 && !char.IsWhiteSpace(text[start - 1]) && text[start - 1] != '@')
            {
                s = " " + s;
            }
            replaceSelection(s, s.Length);
        }

        // ==========================
        // Search
        // ==========================

        public void findNext()
        {
            if (string.IsNullOrEmpty(search))
            {
                return;
            }
            int from = Math.Min(SelectionStart + SelectionLength, text.Length);
            int i = text.IndexOf(search, from, StringComparison.OrdinalIgnoreCase);
            if (i < 0)
            {
                i = text.IndexOf(search, 0, StringComparison.OrdinalIgnoreCase);
            }
            selectFound(i);
        }

        public void findPrevious()
        {
            if (string.IsNullOrEmpty(search))
            {
                return;
            }
            int i = lastMatchBefore(SelectionStart);
            if (i < 0)
            {
                i = lastMatchBefore(text.Length + 1);
            }
            selectFound(i);
        }

        /// <summary>The last match of search starting before index, or -1.</summary>
        int lastMatchBefore(int index)
        {
            for (int i = Math.Min(index - 1, text.Length - search.Length); i >= 0; i--)
            {
                if (string.Compare(text, i, search, 0, search.Length, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        void selectFound(int i)
        {
            if (i < 0)
            {
                return;
            }
            Select(i, search.Length);
            caret = i;
            ScrollToCaret();
        }

        // ==========================
        // Window
        // ==========================

        public void minimize()
        {
            Program.frm.WindowState = FormWindowState.Minimized;
        }

        public void keepOnTop()
        {
            Program.frm.TopMost = Program.frm.windowOnTop;
        }

        // ==========================
        // The user's functions and variables
        // ==========================

        /// <summary>Writes the user's functions after the header of the default file, so they load on the next start.</summary>
        public void saveCustomStoredFuncs()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string line in Form1.userFunctionsDefaultText.Split('\n'))
            {
                if (!line.StartsWith("//"))
                {
                    break;
                }
                sb.Append(line.TrimEnd('\r') + "\r\n");
            }
            sb.Append("\r\n");
            foreach (string k in calculator.customFuncs.Keys)
            {
                string code = calculator.customFuncs[k].code;
                if (!string.IsNullOrEmpty(code))
                {
                    sb.Append(wstring.toNotepadCarriageReturns(code) + "\r\n\r\n");
                }
            }
            try
            {
                File.WriteAllText(calculator.userPath + "userFunctions.txt", sb.ToString());
            }
            catch
            {
                MessageBox.Show(Program.frm, "Error writing 'userFunctions.txt' file");
            }
        }

        /// <summary>Drops the temporary variables that no line of the sheet assigns any more.</summary>
        public void ZeroOrphanVariables()
        {
            StringComparer cmp = calculator.caseSensitiveCustomVars ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase;
            HashSet<string> assigned = new HashSet<string>(cmp);
            foreach (string line in lines())
            {
                Match m = assignment.Match(line);
                if (m.Success)
                {
                    assigned.Add(m.Groups[1].Value);
                }
            }
            foreach (string k in new List<string>(calculator.customTempVars.Keys))
            {
                if (!assigned.Contains(k))
                {
                    calculator.customTempVars.Remove(k);
                }
            }
            calculator.rememberToAddToGUImenu = true;
            MasterUpdate();
        }
    }
}
