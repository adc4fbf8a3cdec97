/*
 * Evaluates a sheet of text one line at a time and keeps one answer per line in answerWhole.
 * createAnswers runs evaluateSheet again and again until two passes agree or maxCycles passes are
 * done, so a line can use a name that a later line sets. evaluateLine strips comments and labels,
 * then handles clear, reverse Polish input, function definitions and assignments, and sends the
 * rest either to the date path or to evaluateExpressionLine. It leaves its result in the shared
 * fields lineValue, lineCounted and lineTerms, which evaluateSheet copies into per-line arrays for
 * total, subtotal and the averages. The constructor loads the stored variables last, so they are
 * evaluated with the builtins, units, currencies and functions already in place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace OpalCalc
{
    /// <summary>The custom number notation that the notation window edits.</summary>
    public class CustomNotation
    {
        /// <summary>
        /// These are the values of a fresh notation; resetCalcDefaults replaces the whole object
        /// with a new one, so they are also the values after a reset.
        /// </summary>
        public string notation = "Auto";
        public bool paddingDec;
        public bool paddingMaj;
        public int padleft;
        public int padright;
        public char padsymbol = '0';
        public bool removeExcessZeros = true;
        public string tcomma = ",";
        public string roundMode = "Round";
        public int roundPlace = 8;
        public int sciDecThreshold = 9;
        public int sciMajThreshold = 15;
    }

    /// <summary>The engine behind the sheet: each line of the text gets its answer in answerWhole.</summary>
    public partial class Calculator
    {
        /// <summary>
        /// Static, so one setting is shared by every Calculator in the process rather than held per
        /// instance.
        /// </summary>
        public static bool debugToDisk = false;

        /// <summary>
        /// The most passes createAnswers makes over the sheet; Math.Max there turns zero or a
        /// negative value into a single pass.
        /// </summary>
        public int maxCycles;
        public bool autoSavePrefsOnExit;
        public bool hkcShowHide;
        public string hkShowHide;
        public bool closeToTray;
        public bool clearToTray;
        public bool usePCsymbols;
        public bool useProgrammerSyntax;
        public bool useModulusSyntax;
        public string angleMode;
        public string saveMode;
        public bool updateLessOftenForLiveTimes;
        public bool UTCin;
        public bool UTCout;
        public bool useCurlyBrackets;
        public bool addSpacesBetweenOps;
        public bool addSpacesBetweenMDOps;
        public bool xAsMult;
        public bool hashAsPlus;
        public bool useConstantsUnits;
        public bool caseSensitiveCustomVars;
        public bool useSpecialVars;
        public bool forcePeriodAsDecimalPoint;
        public bool autoloadStartup;
        public bool logToDisk;
        public bool oneInstance;
        public bool winStartup;
        public int numberBase;
        /// <summary>
        /// The currency code that "$" copies in applyDollarType, which lower-cases it and falls
        /// back to usd when it is not a known currency key.
        /// </summary>
        public string dollarType;
        public string defaultOutputCurrency;
        public bool dontContactWeb;
        public string mathNotationSet;
        public bool shownXmessage;
        public string colourProfile;
        public double textSaturation;
        public double GUISaturation;
        public string defaultOutputTimeUnit;
        public string dateTimeOutputFormat;
        public CustomNotation mathCustomNotation = new CustomNotation();

        public ColourProfile colours = new ColourProfile();
        /// <summary>
        /// File paths are built by plain concatenation (userPath + "userVariables.txt"), so this
        /// must end in a directory separator, as the result of userFolder does.
        /// </summary>
        public string userPath;
        public string homepage = "http://www.calc-vendor.example/software/opalcalc";
        public string updatePage = "http://www.calc-vendor.example/software/opalcalc/opalc_full_install.html";
        public bool demo;

        /// <summary>
        /// Each key gets its own UnitInfo object from addUnit, so changing the Value of one key, as
        /// copyCurrency does for "$", leaves its synonyms alone.
        /// </summary>
        public Dictionary<string, UnitInfo> units = new Dictionary<string, UnitInfo>();
        public Dictionary<string, odata> operators = new Dictionary<string, odata>();
        public Dictionary<string, fdata> builtinFuncs = new Dictionary<string, fdata>();
        public Dictionary<string, vdata> builtinConstants = new Dictionary<string, vdata>();
        public HashSet<string> builtinSpecial = new HashSet<string>();
        public HashSet<string> operatorWords = new HashSet<string>();
        public HashSet<string> datetimeWords = new HashSet<string>();
        public Dictionary<string, fdata> customFuncs = new Dictionary<string, fdata>();
        /// <summary>
        /// Filled from userVariables.txt. findVar searches the temporary variables first, so a
        /// sheet line that assigns the same name hides the stored one for that run.
        /// </summary>
        public Dictionary<string, vdata> customStoredVars = new Dictionary<string, vdata>();
        public Dictionary<string, vdata> customTempVars = new Dictionary<string, vdata>();

        /// <summary>
        /// evaluateSheet replaces this array as a whole and never edits it in place, which lets
        /// createAnswers hold the previous pass's array for comparison.
        /// </summary>
        public string[] answerWhole = new string[] { "" };
        public string help = "";
        public bool rememberToAddToGUImenu;
        public bool cycleMaxWarning;
        public bool dailyTimer;
        /// <summary>
        /// Cleared at the start of createAnswers and set by evaluateDateLine when a date line
        /// reports a live value.
        /// </summary>
        public bool updateOutputTimer;
        public string currenciesUpdated = "";
        /// <summary>
        /// These start at '.' and ','; the constructor replaces them from the current culture
        /// through setSymbolsBasedOnCulture.
        /// </summary>
        public char pointSymbol = '.';
        public char functionSeperatorSymbol = ',';

        /// <summary>
        /// Uses the Calc folder under the per-user application data folder, which userFolder
        /// creates when it is missing.
        /// </summary>
        public Calculator() : this(userFolder())
        {
        }

        /// <summary>A calculator whose user files (units, currencies, functions, variables) live in userPath.</summary>
        public Calculator(string userPath)
        {
            this.userPath = userPath;
            // Defaults come first so that forcePeriodAsDecimalPoint is set before the symbols are
            // chosen and dollarType is set before applyDollarType reads it.
            resetCalcDefaults();
            setSymbolsBasedOnCulture(forcePeriodAsDecimalPoint);
            initBuiltins();
            // initUnits registers the built-in currencies at their default rates. loadUserUnits
            // may then overwrite any key, and loadCurrencies updates currency values from the
            // cache and userCurrencies.txt, skipping keys that are now another measure.
            initUnits();
            loadUserUnits();
            loadCurrencies();
            applyDollarType();
            loadUserFunctions();
            // Runs last because each stored value is evaluated as an expression, using the tables
            // loaded above.
            create_custom_stored_user_vars_from_userVariable();
        }

        /// <summary>The user folder, ending in a separator; made when missing.</summary>
        public static string userFolder()
        {
            // The separator is appended so that callers can add a file name directly.
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Calc") + Path.DirectorySeparatorChar;
            // CreateDirectory does nothing when the folder already exists, so this is run on every
            // call.
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Resets the option fields and rebuilds the colours. The unit, function and variable
        /// tables, userPath and the symbols are left as they are.
        /// </summary>
        public void resetCalcDefaults()
        {
            maxCycles = 10;
            autoSavePrefsOnExit = true;
            hkcShowHide = false;
            hkShowHide = "Q, Control, Alt";
            closeToTray = false;
            clearToTray = false;
            usePCsymbols = false;
            useProgrammerSyntax = false;
            useModulusSyntax = false;
            angleMode = "Radians";
            saveMode = "Over 200 chars + files";
            updateLessOftenForLiveTimes = false;
            UTCin = false;
            UTCout = false;
            useCurlyBrackets = false;
            addSpacesBetweenOps = false;
            addSpacesBetweenMDOps = false;
            xAsMult = true;
            hashAsPlus = false;
            useConstantsUnits = true;
            caseSensitiveCustomVars = false;
            useSpecialVars = true;
            forcePeriodAsDecimalPoint = false;
            autoloadStartup = false;
            logToDisk = false;
            oneInstance = false;
            winStartup = false;
            numberBase = 10;
            dollarType = "usd";
            defaultOutputCurrency = "auto";
            dontContactWeb = false;
            mathNotationSet = "Auto";
            shownXmessage = false;
            colourProfile = "Snow";
            textSaturation = 0;
            GUISaturation = 0;
            defaultOutputTimeUnit = "auto";
            dateTimeOutputFormat = "F";
            mathCustomNotation = new CustomNotation();
            // Runs after colourProfile and the two saturations are set, because it reads them.
            colours.set(colourProfile, textSaturation, GUISaturation);
        }

        // ------------------------------------------------------------------ the sheet

        /// <summary>The values of the lines so far in this pass (null for lines with none).</summary>
        vdata[] lineValues = new vdata[0];
        /// <summary>Whether a line's answer counts in total, subtotal, count and averageall.</summary>
        bool[] lineCounts = new bool[0];
        /// <summary>
        /// The first line that total counts. A clear line moves it past itself.
        /// </summary>
        int totalStart;
        /// <summary>
        /// The first line that subtotal counts. It moves past a clear line, or to the next counted
        /// line after a line that mentions a total word.
        /// </summary>
        int subtotalStart;
        /// <summary>
        /// Set by a line that mentions total, subtotal, count, averageall or anscount. The next
        /// counted line then restarts the subtotal range.
        /// </summary>
        bool subtotalShown;
        /// <summary>
        /// The value of the latest line that has an answer. It is reset to null at the start of
        /// each pass.
        /// </summary>
        vdata lastAnswer;
        int lastAnswerTerms;

        /// <summary>
        /// Evaluates the whole text, one answer a line into answerWhole. A line may use a name that
        /// a later line sets, so the sheet is passed over again while the answers change, up to
        /// maxCycles passes (cycleMaxWarning is set when that is reached).
        /// </summary>
        public void createAnswers(string text)
        {
            // Null text becomes one empty line, because splitting "" gives an array with a single
            // empty entry.
            string[] lines = wstring.toNewlineCarriageReturns(text ?? "").Split('\n');
            // "$" follows dollarType, which the prefs and the Options window set.
            applyDollarType();
            // Only a change in the number of variables and functions sets rememberToAddToGUImenu
            // below.
            int namesBefore = customTempVars.Count + customFuncs.Count;
            StringComparer comparer = caseSensitiveCustomVars ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase;
            // Temporary variables start empty on every call. The comparer follows
            // caseSensitiveCustomVars, and setVariable also lower-cases keys when that option is
            // off.
            customTempVars = new Dictionary<string, vdata>(comparer);
            updateOutputTimer = false;
            string[] previous = null;
            // For example, maxCycles 10 allows up to 10 passes, and maxCycles 0 still gives 1.
            int cycles = Math.Max(1, maxCycles);
            for (int cycle = 0; cycle < cycles; cycle++)
            {
                evaluateSheet(lines);
                // The first pass has nothing to compare with, so at least two passes run whenever
                // more than one is allowed. The loop stops at the first pass whose answers equal
                // those of the pass before.
                if (previous != null && sameAnswers(previous, answerWhole))
                {
                    break;
                }
                // The warning is set only when the last allowed pass still differs from the one
                // before it. With a single allowed pass it is never set.
                if (cycle == cycles - 1 && cycles > 1)
                {
                    cycleMaxWarning = true;
                }
                // Keeping the reference is enough, because the next evaluateSheet assigns a new
                // array instead of changing this one.
                previous = answerWhole;
            }
            if (customTempVars.Count + customFuncs.Count != namesBefore)
            {
                rememberToAddToGUImenu = true;
            }
        }

        /// <summary>
        /// Compares the arrays element by element with ordinal string equality. Arrays of different
        /// lengths are never equal.
        /// </summary>
        static bool sameAnswers(string[] a, string[] b)
        {
            if (a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Resets all per-pass state, so every pass starts from the top as if the sheet had just
        /// been loaded. Only the temporary variables carry over between passes.
        /// </summary>
        void evaluateSheet(string[] lines)
        {
            string[] answers = new string[lines.Length];
            lineValues = new vdata[lines.Length];
            lineCounts = new bool[lines.Length];
            totalStart = 0;
            subtotalStart = 0;
            subtotalShown = false;
            lastAnswer = null;
            lastAnswerTerms = 0;
            for (int i = 0; i < lines.Length; i++)
            {
                // countedValues reads this to include only the lines above the one being
                // evaluated.
                currentLine = i;
                string answer;
                try
                {
                    answer = evaluateLine(lines[i]);
                }
                catch (Exception)
                {
                    // An exception affects only its own line. That line shows "<error>" and its
                    // value is cleared, so ans and the totals skip it.
                    answer = "<error>";
                    lineValue = null;
                }
                answers[i] = answer ?? "";
                // A line changes ans and may count only when it shows a non-empty answer and has a
                // value.
                if (answers[i] != "" && lineValue != null)
                {
                    lineValues[i] = lineValue;
                    lastAnswer = lineValue;
                    lastAnswerTerms = lineTerms;
                    if (lineCounted)
                    {
                        if (subtotalShown)
                        {
                            subtotalStart = i;
                            subtotalShown = false;
                        }
                        lineCounts[i] = true;
                    }
                }
            }
            answerWhole = answers;
        }

        int currentLine;
        /// <summary>The value of the line being evaluated, for ans and the totals.</summary>
        vdata lineValue;
        /// <summary>
        /// These are output fields of evaluateLine. It resets them at its start, and evaluateSheet
        /// reads them right after each call.
        /// </summary>
        bool lineCounted;
        int lineTerms;

        /// <summary>The answer of the last line above line that has one.</summary>
        public string returnLastNonBlankAnswer(int line)
        {
            // The search starts at line itself and goes up. A line past the end is clamped to the
            // last one, and a negative line or a sheet with no answers gives "".
            for (int i = Math.Min(line, answerWhole.Length - 1); i >= 0; i--)
            {
                if (answerWhole[i] != "")
                {
                    return answerWhole[i];
                }
            }
            return "";
        }

        // ------------------------------------------------------------------ one line

        /// <summary>The answer text of one line of the sheet ("" for none); sets lineValue.</summary>
        string evaluateLine(string line)
        {
            lineValue = null;
            lineCounted = false;
            lineTerms = 0;
            // Tabs become spaces so that the regexes below, which use \s and plain spaces, treat
            // them alike.
            line = line.Replace('\t', ' ');
            string trimmed = line.Trim();
            // A line that starts with an apostrophe is all comment, even one such as 'dan's.
            if (trimmed == "" || trimmed.StartsWith("'"))
            {
                return "";
            }
            // Comments are removed before labels, so a colon inside a comment cannot be taken as
            // the end of a label.
            line = removeComment(line);
            line = removeLabel(line);
            string expr = line.Trim();
            // A trailing "=" is dropped unless it ends ==, !=, <= or >=. For example, "5+3="
            // becomes "5+3", but "a<=" stays as it is.
            if (expr.EndsWith("=") && !expr.EndsWith("==") && !expr.EndsWith("!=") && !expr.EndsWith("<=") && !expr.EndsWith(">="))
            {
                expr = expr.Substring(0, expr.Length - 1).Trim();
            }
            if (expr == "")
            {
                return "";
            }
            // Only letters make up this word (digits and underscore stop the match), so "clear2"
            // still reads as clear.
            string firstWord = Regex.Match(expr, @"^[^\W\d]+").Value.ToLowerInvariant();
            if (firstWord == "clear" && useSpecialVars)
            {
                // Both ranges restart on the next line, and the line itself gives no answer.
                totalStart = currentLine + 1;
                subtotalStart = currentLine + 1;
                subtotalShown = false;
                return "";
            }
            if (expr.StartsWith("\\"))
            {
                return rpnInput(expr.Substring(1));
            }
            // The total words must stand alone. "total" and "subtotal" match, but "totals" does
            // not, because a word character must not follow.
            bool mentionsTotal = Regex.IsMatch(expr, @"(?i)(^|[^\w])((sub)?total|averageall|count|anscount)([^\w]|$)");
            if (mentionsTotal)
            {
                subtotalShown = true;
                // " for datetime" or " for datetimes" is removed from total lines before they are
                // evaluated.
                expr = Regex.Replace(expr, @"(?i)\s+for\s+datetimes?\b", "");
            }

            // a function definition: name(a,b) = sum
            Match f = Regex.Match(expr, @"^([^\W\d][\w\\₀-₉²³]*)\s*\(([^()]*)\)\s*=(?!=)(.*)$");
            // A definition needs a non-empty body, and its name must not be a builtin function.
            // Otherwise the line falls through to the assignment and expression checks.
            if (f.Success && f.Groups[3].Value.Trim() != "" && !builtinFuncs.ContainsKey(f.Groups[1].Value.ToLowerInvariant()))
            {
                return defineFunction(f.Groups[1].Value, f.Groups[2].Value, f.Groups[3].Value.Trim());
            }

            string name = null;
            string rhs = expr;
            Match a = Regex.Match(expr, @"^([^\W\d][\w\\₀-₉²³]*)\s*=(?!=)(.*)$");
            if (a.Success && a.Groups[2].Value.Trim() != "")
            {
                name = a.Groups[1].Value;
                rhs = a.Groups[2].Value.Trim();
                string key = caseSensitiveCustomVars ? name : name.ToLowerInvariant();
                // Function keys are compared in lower case unless the option is on, so "F = 2"
                // clashes with a stored function f.
                if (customFuncs.ContainsKey(key))
                {
                    return "<error> `" + name + "` exists as a stored function";
                }
            }
            // Only plain expressions count in the totals. Assignments and lines that mention a
            // total word do not.
            lineCounted = name == null && !mentionsTotal;

            string answer;
            if (isDateLine(rhs, expr))
            {
                // The date module gets the whole "name = ..." form so it can assign the value
                // itself. The name is set again below from lineValue.
                answer = evaluateDateLine(name == null ? rhs : name + " = " + rhs);
            }
            else
            {
                answer = evaluateExpressionLine(rhs);
            }
            // Both paths store the variable here, and only when the line produced a value.
            if (name != null && lineValue != null)
            {
                setVariable(name, lineValue);
            }
            return answer;
        }

        /// <summary>
        /// Text after an apostrophe is a comment, unless the apostrophe joins two letters (dan's).
        /// Double-quoted text is dropped too.
        /// </summary>
        static string removeComment(string line)
        {
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '\'')
                {
                    // An apostrophe between two letters, as in "dan's", is part of a word. Any
                    // other apostrophe starts the comment, and the rest of the line is cut.
                    bool inWord = i > 0 && i + 1 < line.Length && char.IsLetter(line[i - 1]) && char.IsLetter(line[i + 1]);
                    if (!inWord)
                    {
                        return line.Substring(0, i);
                    }
                }
            }
            // Each quoted run is replaced by a space. An unclosed quote runs to the end of the
            // line.
            return Regex.Replace(line, "\"[^\"]*\"?", " ");
        }

        /// <summary>Text up to the last colon (or semicolon, where ',' separates arguments) is a label.</summary>
        string removeLabel(string line)
        {
            // Only text before '@' is searched, so a time such as "lunch @ 12:30" keeps its colon.
            // "Rent: 500" becomes " 500".
            int at = line.IndexOf('@');
            string head = at >= 0 ? line.Substring(0, at) : line;
            int cut = head.LastIndexOf(':');
            // A semicolon also ends a label, except where the semicolon is the argument separator.
            if (functionSeperatorSymbol != ';')
            {
                cut = Math.Max(cut, head.LastIndexOf(';'));
            }
            return cut >= 0 ? line.Substring(cut + 1) : line;
        }

        /// <summary>"\ 4,5,+": the rest of the line is reverse Polish notation, separated by commas.</summary>
        string rpnInput(string text)
        {
            // Entries are split on the argument separator, and empty entries are dropped.
            string[] parts = text.Split(new[] { functionSeperatorSymbol == ';' ? ';' : ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> tokens = new List<string>();
            foreach (string p in parts)
            {
                string t = p.Trim();
                double d;
                // Numbers are read in the current culture and rewritten in invariant round-trip
                // form. For example, "4,5" in a comma-decimal culture becomes "4.5" for the
                // evaluator.
                if (double.TryParse(t, NumberStyles.Float, CultureInfo.CurrentCulture, out d))
                {
                    t = d.ToString("R", CultureInfo.InvariantCulture);
                }
                if (t != "")
                {
                    tokens.Add(t);
                }
            }
            RPN r = newRPN();
            // The result is shown as a plain number with no units.
            double result = parseRPNResult(r.evaluateRPN(tokens.ToArray(), tokens.Count));
            return showValue(new Val(result), new List<UnitPart>(), false);
        }

        // ------------------------------------------------------------------ dates

        /// <summary>
        /// Whether the line is for the date module: it holds '@', or it reads a name (a variable,
        /// ans or total) whose value is a date or a span, or it asks "as time". A name holding a
        /// number of a time unit is that quantity, as typed (see DateCalc.isTimeLine).
        /// </summary>
        bool isDateLine(string rhs, string line)
        {
            // '@' anywhere in the line, or a rhs that DateCalc.isTimeLine accepts, is enough.
            if (line.Contains("@") || DateCalc.isTimeLine(rhs, this, lookupName))
            {
                return true;
            }
            // "as time" or "in time" has to be at the very end of the rhs.
            if (Regex.IsMatch(rhs, @"(?i)\b(as|in)\s+time\s*$"))
            {
                return true;
            }
            foreach (Match m in Regex.Matches(rhs, @"[^\W\d][\w\\₀-₉²³]*"))
            {
                vdata v = lookupName(m.Value);
                // A value of type TIMEUNIT (a number of a time unit) stays on the expression path.
                // Other values that hold a time send the line to the date path.
                if (DateCalc.holdsTime(v) && v.type != DateCalc.TIMEUNIT)
                {
                    return true;
                }
                if (datetimeWords.Contains(m.Value.ToLowerInvariant()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The answer of a line for dates and times (see isDateLine), its '@' dropped; the text has
        /// its label and comment removed, and "name = ..." is kept for DateCalc to assign. Sets lineValue.
        /// </summary>
        string evaluateDateLine(string text)
        {
            int at = text.IndexOf('@');
            // Only the first '@' is removed.
            string expr = at >= 0 ? text.Substring(0, at) + text.Substring(at + 1) : text;
            // The formatNumber callback makes the numbers in date answers follow the same notation
            // as other answers.
            DateCalc d = DateCalc.evaluate(expr, this, lookupName, n => formatNumber(n, false));
            if (d.live)
            {
                updateOutputTimer = true;
            }
            lineValue = d.value;
            return d.answer;
        }

        // ------------------------------------------------------------------ names

        /// <summary>The value of a name as the date module and the expressions read it: ans, total, subtotal or a variable.</summary>
        vdata lookupName(string name)
        {
            // The special names are matched case-insensitively and only while useSpecialVars is
            // on. Otherwise they are looked up as ordinary variables.
            string lower = name.ToLowerInvariant();
            if (useSpecialVars && (lower == "ans" || lower == "total" || lower == "subtotal"))
            {
                return specialValue(lower);
            }
            return findVar(name);
        }

        /// <summary>
        /// Returns null when the name is neither a temporary nor a stored variable.
        /// </summary>
        vdata findVar(string name)
        {
            vdata v;
            // The exact name is tried first, then the key form that setVariable uses (lower case
            // unless the option is on).
            if (customTempVars.TryGetValue(name, out v) || customTempVars.TryGetValue(caseSensitiveCustomVars ? name : name.ToLowerInvariant(), out v))
            {
                return v;
            }
            // Stored variables are searched one by one, because their dictionary's comparer does
            // not follow caseSensitiveCustomVars.
            foreach (KeyValuePair<string, vdata> p in customStoredVars)
            {
                if (string.Equals(p.Key, name, caseSensitiveCustomVars ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
                {
                    return p.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Later assignments to the same name, including those from later passes, replace the
        /// earlier value.
        /// </summary>
        void setVariable(string name, vdata value)
        {
            customTempVars[caseSensitiveCustomVars ? name : name.ToLowerInvariant()] = value;
        }

        /// <summary>The counted answers from line start up to the current line.</summary>
        List<vdata> countedValues(int start)
        {
            // The range starts at zero or later and stops before currentLine, so a total never
            // counts its own line.
            List<vdata> values = new List<vdata>();
            for (int i = Math.Max(0, start); i < currentLine && i < lineValues.Length; i++)
            {
                if (lineCounts[i] && lineValues[i] != null)
                {
                    values.Add(lineValues[i]);
                }
            }
            return values;
        }

        /// <summary>The sum of the counted answers from line start: percentages add their share, spans their length.</summary>
        vdata totalOf(int start)
        {
            List<vdata> values = countedValues(start);
            if (values.Count == 0)
            {
                // With nothing counted, the total is the number 0.
                return new vdata("number", "0");
            }
            // If any value holds a time, all of them are added as seconds into a span. For
            // example, 2 hour and 30 minute give 7200 + 1800 = 9000.
            if (values.Exists(v => DateCalc.holdsTime(v)))
            {
                double seconds = 0;
                foreach (vdata v in values)
                {
                    seconds += secondsOf(v);
                }
                return new vdata(DateCalc.SPAN, seconds.ToString("R", CultureInfo.InvariantCulture));
            }
            return sumOf(values, false);
        }

        /// <summary>
        /// Expects value text of the form "number" or "number unit". Text that does not start with
        /// a number counts as 0 seconds.
        /// </summary>
        double secondsOf(vdata v)
        {
            string[] parts = (v.value ?? "").Trim().Split(new[] { ' ' }, 2);
            double n;
            if (!double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out n))
            {
                return 0;
            }
            if (v.type == DateCalc.SPAN)
            {
                return n;
            }
            // A number with a time unit is multiplied by the unit's seconds value. For example, 3
            // minute gives 180.
            if (parts.Length == 2 && units.ContainsKey(parts[1]) && units[parts[1]].Measure == measure.TIME)
            {
                return n * units[parts[1]].Value;
            }
            // Dates add nothing. A bare number or a unit that is not a time counts as that many
            // seconds.
            return v.type == DateCalc.DATE ? 0 : n;
        }

        /// <summary>The sum (or the average) of answers, worked out as a sum of their values so units and percentages follow the usual rules.</summary>
        vdata sumOf(List<vdata> values, bool average)
        {
            // Builds the items "v1 + v2 + ..." and evaluates them, so that units convert and
            // percentages apply as they would if the sum were typed.
            List<Item> items = new List<Item>();
            int n = 0;
            foreach (vdata v in values)
            {
                // Averages leave percentages out of both the sum and the count.
                if (average && v.type == "percent")
                {
                    continue;
                }
                if (items.Count > 0)
                {
                    items.Add(new Item(ItemKind.Op, "+"));
                }
                items.AddRange(literalItems(v));
                n++;
            }
            if (n == 0)
            {
                return new vdata("number", "0");
            }
            // For example, an average of 3 and 5 is evaluated as (3 + 5) / 2 = 4.
            if (average)
            {
                items.Insert(0, new Item(ItemKind.LParen, "("));
                items.Add(new Item(ItemKind.RParen, ")"));
                items.Add(new Item(ItemKind.Op, "/"));
                items.Add(new Item(ItemKind.Number, n.ToString(CultureInfo.InvariantCulture)));
            }
            Result r = evaluateItems(items, null);
            // Gives null when the items cannot be evaluated.
            return r == null ? null : r.toVdata();
        }

        // ------------------------------------------------------------------ stored variables

        /// <summary>Reads userVariables.txt: lines "name = value"; lines starting with '|' are comments.</summary>
        public void create_custom_stored_user_vars_from_userVariable()
        {
            // Clearing first makes a reload replace the stored set instead of merging with it.
            customStoredVars.Clear();
            string path = userPath + "userVariables.txt";
            if (!File.Exists(path))
            {
                return;
            }
            string[] lines;
            try
            {
                lines = File.ReadAllLines(path);
            }
            catch (Exception)
            {
                return;
            }
            // The sheet's temporary variables are swapped out while the file is read, so that each
            // line can use names from the lines above it. They are restored afterwards.
            Dictionary<string, vdata> saved = customTempVars;
            customTempVars = new Dictionary<string, vdata>(StringComparer.OrdinalIgnoreCase);
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line == "" || line.StartsWith("|"))
                {
                    continue;
                }
                Match a = Regex.Match(line, @"^([^\W\d][\w\\₀-₉²³]*)\s*=(?!=)(.*)$");
                if (!a.Success)
                {
                    continue;
                }
                string answer;
                try
                {
                    // A line that fails or gives no answer is skipped. The lines after it are
                    // still read.
                    answer = evaluateExpressionLine(a.Groups[2].Value.Trim());
                }
                catch (Exception)
                {
                    continue;
                }
                if (answer != "" && lineValue != null)
                {
                    // Keys are kept as typed. findVar matches them case-insensitively unless the
                    // option is on.
                    customStoredVars[a.Groups[1].Value] = lineValue;
                    customTempVars[a.Groups[1].Value] = lineValue;
                }
            }
            customTempVars = saved;
        }

        // ------------------------------------------------------------------ culture

        /// <summary>
        /// Takes the decimal point and the argument separator from the current culture (',' and ';'
        /// where the decimal point is a comma), or '.' and ',' when forcePeriod is set.
        /// </summary>
        public void setSymbolsBasedOnCulture(bool forcePeriod)
        {
            NumberFormatInfo nf = CultureInfo.CurrentCulture.NumberFormat;
            // For example, a culture whose decimal separator is ',' gets ',' as the point and ';'
            // between arguments. Any other culture, or forcePeriod, gets '.' and ','.
            if (forcePeriod || nf.NumberDecimalSeparator != ",")
            {
                pointSymbol = '.';
                functionSeperatorSymbol = ',';
                // With forcePeriod the group separator is always ','. Otherwise it is the
                // culture's own.
                groupSymbol = forcePeriod ? "," : nf.NumberGroupSeparator;
            }
            else
            {
                pointSymbol = ',';
                functionSeperatorSymbol = ';';
                groupSymbol = nf.NumberGroupSeparator;
            }
        }

        /// <summary>The thousands separator of answers.</summary>
        public string groupSymbol = ",";
    }
}
