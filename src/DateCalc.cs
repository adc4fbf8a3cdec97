using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace OpalCalc
{
    /// <summary>
    /// Dates, times and spans: the part of a line after '@'. A value is a date (an instant, kept in
    /// UTC), a span ("02:51:00"), a number in a time unit ("1.23 day") or a plain number. Dates and
    /// times are typed in the current culture's order and separators; a time alone ("10:00", "4pm")
    /// is a span from midnight. evaluate reads an expression and gives the answer text and the value
    /// (a vdata), which a variable, ans or a total can keep and a later line read back by name.
    /// </summary>
    public class DateCalc
    {
        /// <summary>The vdata types of the values that this class reads and gives.</summary>
        public const string DATE = "datetime";
        public const string SPAN = "timespan";
        public const string TIMEUNIT = "timeunit";
        public const string NUMBER = "number";

        public const string yearError = "<error> - Year must be from 1601 to 9999";

        /// <summary>Words whose answer moves with the clock (the engine's datetimeWords).</summary>
        public static readonly string[] liveWords = { "now", "today", "tomorrow", "yesterday" };

        /// <summary>The answer as shown.</summary>
        public string answer = "";
        /// <summary>The value, to keep as ans, in a variable or a total; null after an error.</summary>
        public vdata value;
        /// <summary>The expression read the clock, so its answer moves.</summary>
        public bool live;

        class Val
        {
            public string kind;
            public DateTime date;     // DATE: UTC, or the wall clock when zones are off
            public double seconds;    // SPAN, TIMEUNIT: the length
            public double number;     // NUMBER; TIMEUNIT: the number of its unit
            public string unit = "";  // TIMEUNIT: the unit's word
            public bool asked;        // converted by "as" or "in": shown as it is
        }

        class Token
        {
            public char op;           // one of + - * / ( ) , or 'v' (value) or 'w' (word)
            public Val val;
            public string word;
        }

        class DateException : Exception
        {
            public DateException(string message) : base(message) { }
        }

        Calculator calc;
        CultureInfo culture;
        Func<string, vdata> lookup;
        Func<double, string> showNumber;
        List<Token> tokens = new List<Token>();
        int pos;
        Regex dateRe, namedDateRe;

        DateCalc(Calculator calc, Func<string, vdata> lookup, Func<double, string> showNumber = null)
        {
            this.calc = calc;
            this.lookup = lookup ?? lookupVariable;
            this.showNumber = showNumber ?? number;
            culture = CultureInfo.CurrentCulture;
        }

        /// <summary>
        /// Evaluates an expression of dates, times and spans ("10:00 to 12:51 as minutes",
        /// "start = 16 Mar 2012 10:00:00"); "name = ..." also sets the temporary variable. Names
        /// are read through lookup (ans, total and variables), or from the calculator's variables
        /// when it is null; numbers are shown by showNumber (the engine's notation), or with eight
        /// significant digits when it is null.
        /// </summary>
        public static DateCalc evaluate(string expression, Calculator calculator, Func<string, vdata> lookup = null, Func<double, string> showNumber = null)
        {
            DateCalc d = new DateCalc(calculator, lookup, showNumber);
            try
            {
                string name = null;
                Match m = Regex.Match(expression, @"^\s*([^\W\d]\w*)\s*=(?!=)");
                if (m.Success)
                {
                    name = m.Groups[1].Value;
                    expression = expression.Substring(m.Length);
                }
                d.tokenize(expression);
                if (d.tokens.Count == 0)
                {
                    return d;
                }
                Val v = d.parseLine();
                d.answer = d.show(v);
                d.value = toVdata(v);
                if (name != null)
                {
                    calculator.customTempVars[name] = d.value;
                }
            }
            catch (DateException e)
            {
                d.answer = e.Message;
                d.value = null;
            }
            catch (ArgumentOutOfRangeException)
            {
                d.answer = yearError;
                d.value = null;
            }
            catch (OverflowException)
            {
                d.answer = "<error>";
                d.value = null;
            }
            return d;
        }

        /// <summary>
        /// True when a line without '@' is still one for evaluate: it reads the clock, names a
        /// date or a span kept by evaluate, asks "as time", or, when spans are not shown as typed
        /// (defaultOutputTimeUnit other than "auto"), holds time units (a name holding a number of
        /// a time unit counts as one, as a typed "8 hours" does) and no other unit.
        /// </summary>
        public static bool isTimeLine(string expression, Calculator calculator, Func<string, vdata> lookup = null)
        {
            DateCalc d = new DateCalc(calculator, lookup);
            bool timeUnits = false, otherUnits = false;
            string last = "";
            foreach (Match m in Regex.Matches(expression, @"[^\W\d]\w*|[^\w\s]"))
            {
                string w = m.Value;
                UnitInfo u;
                vdata known = d.lookup(w);
                if (calculator.datetimeWords.Contains(w.ToLowerInvariant()) || (holdsTime(known) && known.type != TIMEUNIT)
                    || (w == "time" && (last == "as" || last == "in")))
                {
                    return true;
                }
                timeUnits |= known != null && known.type == TIMEUNIT;
                if (calculator.units.TryGetValue(w.ToLowerInvariant(), out u) && !(w == "in" && timeUnits))
                {
                    timeUnits |= u.Measure == measure.TIME;
                    otherUnits |= u.Measure != measure.TIME;
                }
                last = w;
            }
            return timeUnits && !otherUnits && (calculator.defaultOutputTimeUnit ?? "auto") != "auto";
        }

        /// <summary>True for a value of this class other than a plain number.</summary>
        public static bool holdsTime(vdata v)
        {
            return v != null && (v.type == DATE || v.type == SPAN || v.type == TIMEUNIT);
        }

        /// <summary>The text for a date, as the culture's short date that evaluate reads back.</summary>
        public static string dateText(DateTime t)
        {
            return t.ToString("d", CultureInfo.CurrentCulture);
        }

        /// <summary>The text for a time of day, 24-hour with the culture's separator.</summary>
        public static string timeText(DateTime t)
        {
            return t.ToString("HH:mm:ss", CultureInfo.CurrentCulture);
        }

        public static string dateTimeText(DateTime t)
        {
            return dateText(t) + " " + timeText(t);
        }

        vdata lookupVariable(string name)
        {
            foreach (Dictionary<string, vdata> vars in new[] { calc.customTempVars, calc.customStoredVars })
            {
                foreach (KeyValuePair<string, vdata> p in vars)
                {
                    if (string.Equals(p.Key, name, calc.caseSensitiveCustomVars ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
                    {
                        return p.Value;
                    }
                }
            }
            return null;
        }

        // ---------------------------------------------------------------- values

        static vdata toVdata(Val v)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            switch (v.kind)
            {
            case DATE:
                return new vdata(DATE, v.date.Ticks.ToString(inv));
            case SPAN:
                return new vdata(SPAN, v.seconds.ToString("R", inv));
            case TIMEUNIT:
                return new vdata(TIMEUNIT, v.number.ToString("R", inv) + " " + v.unit.ToLowerInvariant());
            }
            return new vdata(NUMBER, v.number.ToString("R", inv));
        }

        /// <summary>A stored value as a Val, or null when it is none this class reads.</summary>
        Val fromVdata(vdata d)
        {
            if (d == null || d.value == null)
            {
                return null;
            }
            CultureInfo inv = CultureInfo.InvariantCulture;
            string[] parts = d.value.Trim().Split(new char[] { ' ' }, 2);
            double n;
            if (d.type == DATE)
            {
                return dateVal(new DateTime(long.Parse(d.value, inv), DateTimeKind.Utc));
            }
            if (!double.TryParse(parts[0], NumberStyles.Float, inv, out n))
            {
                return null;
            }
            if (d.type == SPAN)
            {
                return spanVal(n);
            }
            if (parts.Length == 2 && unitSeconds(parts[1].Trim()) > 0)
            {
                return unitVal(n, parts[1].Trim());
            }
            if (parts.Length == 1)
            {
                return numberVal(n);
            }
            return null;
        }

        static Val numberVal(double n)
        {
            return new Val { kind = NUMBER, number = n };
        }

        static Val spanVal(double seconds)
        {
            return new Val { kind = SPAN, seconds = seconds };
        }

        Val unitVal(double n, string unit)
        {
            return new Val { kind = TIMEUNIT, number = n, unit = unit, seconds = n * unitSeconds(unit) };
        }

        static Val dateVal(DateTime d)
        {
            if (d.Year < 1601 || d.Year > 9999)
            {
                throw new DateException(yearError);
            }
            return new Val { kind = DATE, date = d };
        }

        /// <summary>Seconds in a time unit of the unit table, or 0 for a word that is none.</summary>
        double unitSeconds(string word)
        {
            UnitInfo u;
            if (word != null && calc.units.TryGetValue(word.ToLowerInvariant(), out u) && u.Measure == measure.TIME)
            {
                return u.Value;
            }
            return 0;
        }

        // ---------------------------------------------------------------- time zones

        /// <summary>
        /// Dates shown without a time are reckoned in calendar days, with no zone: the date typed
        /// is the date shown.
        /// </summary>
        bool zoned
        {
            get { return !Regex.IsMatch(calc.dateTimeOutputFormat ?? "F", "^[dDmMyY]$"); }
        }

        /// <summary>A typed wall-clock time as the instant kept, read as UTC when UTCin is on.</summary>
        Val fromWall(DateTime wall, bool utc)
        {
            dateVal(wall);
            if (!zoned || utc)
            {
                return dateVal(DateTime.SpecifyKind(wall, DateTimeKind.Utc));
            }
            return dateVal(DateTime.SpecifyKind(wall, DateTimeKind.Local).ToUniversalTime());
        }

        DateTime toWall(DateTime date)
        {
            if (!zoned || calc.UTCout)
            {
                return date;
            }
            return date.ToLocalTime();
        }

        Val liveDate(string word)
        {
            live = true;
            DateTime now = calc.UTCout ? DateTime.UtcNow : DateTime.Now;
            switch (word)
            {
            case "today":
                return fromWall(now.Date, calc.UTCout);
            case "tomorrow":
                return fromWall(now.Date.AddDays(1), calc.UTCout);
            case "yesterday":
                return fromWall(now.Date.AddDays(-1), calc.UTCout);
            }
            return zoned ? dateVal(DateTime.UtcNow) : dateVal(DateTime.SpecifyKind(now, DateTimeKind.Utc));
        }

        // ---------------------------------------------------------------- reading

        static string charClass(IEnumerable<char> chars)
        {
            StringBuilder sb = new StringBuilder("[");
            foreach (char c in chars)
            {
                sb.Append(Regex.Escape(c.ToString()).Replace("]", "\\]").Replace("-", "\\-"));
            }
            return sb.Append("]").ToString();
        }

        void tokenize(string text)
        {
            DateTimeFormatInfo df = culture.DateTimeFormat;
            List<char> timeSeps = new List<char> { ':' };
            if (df.TimeSeparator.Length == 1)
            {
                timeSeps.Add(df.TimeSeparator[0]);
            }
            List<char> dateSeps = new List<char> { '/', '.' };
            if (df.DateSeparator.Length == 1)
            {
                dateSeps.Add(df.DateSeparator[0]);
            }
            dateSeps.RemoveAll(c => timeSeps.Contains(c));
            string T = charClass(timeSeps);
            string S = charClass(dateSeps);
            string P = charClass(new[] { calc.pointSymbol });
            string G = Regex.Escape(calc.groupSymbol);
            string ampm = @"(?:\s*(am|pm)\b)?";
            string time = @"(\d{1,2})" + T + @"(\d{1,2})(?:" + T + @"(\d{1,2}))?(?!\d)" + ampm;

            dateRe = new Regex(@"\G(\d{1,4})(" + S + @")(\d{1,2})\2(\d{1,4})(?!\d)", RegexOptions.IgnoreCase);
            namedDateRe = new Regex(@"\G(\d{1,2})(?:st|nd|rd|th)?\s+([^\W\d_]+)\.?\s+(\d{4}|\d{2})(?!\d)", RegexOptions.IgnoreCase);
            Regex timeAfterRe = new Regex(@"\G\s+(?:" + time + @"|(\d{1,2})\s*(am|pm)\b)", RegexOptions.IgnoreCase);
            Regex spanRe = new Regex(@"\G(\d+)" + P + @"(\d{1,2})" + T + @"(\d{1,2})(?:" + T + @"(\d{1,2}))?(?!\d)");
            Regex timeRe = new Regex(@"\G" + time, RegexOptions.IgnoreCase);
            Regex hourRe = new Regex(@"\G(\d{1,2})\s*(am|pm)\b", RegexOptions.IgnoreCase);
            string point = calc.pointSymbol.ToString();
            string altPoint = point != "." && G != "\\." ? "|\\." : "";
            Regex numberRe = new Regex(@"\G(?:\d{1,3}(?:" + G + @"\d{3})+(?!\d)|\d+)(?:(?:" + P + altPoint + @")\d+)?");
            Regex wordRe = new Regex(@"\G[^\W\d]\w*");

            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                Match m;
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (char.IsDigit(c))
                {
                    Val v = null;
                    DateTime? day = readDate(text, ref i);
                    if (day != null)
                    {
                        v = withTime(day.Value, timeAfterRe, text, ref i);
                    }
                    else if ((m = spanRe.Match(text, i)).Success)
                    {
                        v = spanVal(int.Parse(m.Groups[1].Value) * 86400.0 + clock(m.Groups[2].Value, m.Groups[3].Value, m.Groups[4].Value, ""));
                        i += m.Length;
                    }
                    else if ((m = timeRe.Match(text, i)).Success || (m = hourRe.Match(text, i)).Success)
                    {
                        // timeRe has four groups (h, m, s, am/pm), hourRe two (h, am/pm)
                        double t = m.Groups.Count > 3
                            ? clock(m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value, m.Groups[4].Value)
                            : clock(m.Groups[1].Value, "0", "", m.Groups[2].Value);
                        i += m.Length;
                        // a time followed by a date ("4pm 1 Feb 2018") is that date at that time
                        int j = i;
                        while (j < text.Length && char.IsWhiteSpace(text[j]))
                        {
                            j++;
                        }
                        day = j > i ? readDate(text, ref j) : null;
                        if (day != null)
                        {
                            i = j;
                            v = fromWall(day.Value.AddSeconds(t), calc.UTCin);
                        }
                        else
                        {
                            v = spanVal(t);
                        }
                    }
                    else
                    {
                        m = numberRe.Match(text, i);
                        string n = m.Value.Replace(calc.groupSymbol, "").Replace(point, ".");
                        v = numberVal(double.Parse(n, CultureInfo.InvariantCulture));
                        i += m.Length;
                    }
                    tokens.Add(new Token { op = 'v', val = v });
                }
                else if ((m = wordRe.Match(text, i)).Success)
                {
                    i += m.Length;
                    string w = m.Value;
                    Token last = tokens.Count > 0 ? tokens[tokens.Count - 1] : null;
                    bool target = last != null && last.op == 'w' && (last.word == "as" || last.word == "in");
                    if (target || w == "to" || w == "as" || w == "in" || unitSeconds(w) > 0 || isFunction(w))
                    {
                        tokens.Add(new Token { op = 'w', word = w });
                    }
                    else if (calc.datetimeWords.Contains(w.ToLowerInvariant()))
                    {
                        tokens.Add(new Token { op = 'v', val = liveDate(w.ToLowerInvariant()) });
                    }
                    else
                    {
                        // an unknown word is skipped, a name with a value that is no time an error
                        vdata known = lookup(w);
                        if (known != null)
                        {
                            Val v = fromVdata(known);
                            if (v == null)
                            {
                                throw error();
                            }
                            tokens.Add(new Token { op = 'v', val = v });
                        }
                    }
                }
                else
                {
                    i++;
                    if (c == calc.functionSeperatorSymbol || c == ';')
                    {
                        c = ',';
                    }
                    else if (c == '×')
                    {
                        c = '*';
                    }
                    else if (c == '÷')
                    {
                        c = '/';
                    }
                    if ("+-*/(),".IndexOf(c) >= 0)
                    {
                        tokens.Add(new Token { op = c });
                    }
                }
            }
        }

        /// <summary>A date typed at i, in numbers or with the month's name ("25th December 2014"); i moves past it.</summary>
        DateTime? readDate(string text, ref int i)
        {
            Match m = dateRe.Match(text, i);
            if (m.Success)
            {
                i += m.Length;
                return numericDate(m.Groups[1].Value, m.Groups[3].Value, m.Groups[4].Value);
            }
            m = namedDateRe.Match(text, i);
            if (m.Success && monthNumber(m.Groups[2].Value) > 0)
            {
                i += m.Length;
                return makeDate(year(m.Groups[3].Value), monthNumber(m.Groups[2].Value), int.Parse(m.Groups[1].Value));
            }
            return null;
        }

        static bool isFunction(string w)
        {
            return w == "average" || w == "max" || w == "min";
        }

        /// <summary>A date typed in numbers, in the order of the culture's short date pattern.</summary>
        DateTime numericDate(string a, string b, string c)
        {
            string pattern = culture.DateTimeFormat.ShortDatePattern;
            int di = pattern.IndexOf('d'), mi = pattern.IndexOf('M'), yi = pattern.IndexOf('y');
            string[] parts = { a, b, c };
            int[] order = { di, mi, yi };
            Array.Sort(order);
            string day = parts[Array.IndexOf(order, di)];
            string month = parts[Array.IndexOf(order, mi)];
            string yr = parts[Array.IndexOf(order, yi)];
            return makeDate(year(yr), int.Parse(month), int.Parse(day));
        }

        int year(string y)
        {
            int n = int.Parse(y);
            return y.Length <= 2 ? culture.Calendar.ToFourDigitYear(n) : n;
        }

        DateTime makeDate(int y, int month, int day)
        {
            if (y < 1601 || y > 9999)
            {
                throw new DateException(yearError);
            }
            try
            {
                return new DateTime(y, month, day);
            }
            catch (ArgumentOutOfRangeException)
            {
                throw new DateException("<error>");
            }
        }

        int monthNumber(string word)
        {
            DateTimeFormatInfo df = culture.DateTimeFormat;
            for (int i = 0; i < 12; i++)
            {
                foreach (string name in new[] { df.MonthNames[i], df.AbbreviatedMonthNames[i], df.MonthGenitiveNames[i], df.AbbreviatedMonthGenitiveNames[i] })
                {
                    if (name != "" && string.Equals(name.TrimEnd('.'), word, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return i + 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>Seconds from midnight of a clock time, with am or pm when given.</summary>
        static double clock(string h, string m, string s, string ampm)
        {
            int hours = int.Parse(h);
            if (ampm != "")
            {
                hours = hours % 12 + (ampm.ToLowerInvariant() == "pm" ? 12 : 0);
            }
            return hours * 3600.0 + int.Parse(m) * 60 + (s == "" ? 0 : int.Parse(s));
        }

        /// <summary>A date with the time typed after it, if one is.</summary>
        Val withTime(DateTime day, Regex timeAfterRe, string text, ref int i)
        {
            Match m = timeAfterRe.Match(text, i);
            if (m.Success)
            {
                i += m.Length;
                day = day.AddSeconds(m.Groups[1].Success
                    ? clock(m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value, m.Groups[4].Value)
                    : clock(m.Groups[5].Value, "0", "", m.Groups[6].Value));
            }
            return fromWall(day, calc.UTCin);
        }

        // ---------------------------------------------------------------- parsing

        Token peek()
        {
            return pos < tokens.Count ? tokens[pos] : null;
        }

        bool nextIs(char op)
        {
            return peek() != null && peek().op == op;
        }

        bool nextIsWord(string w)
        {
            return peek() != null && peek().op == 'w' && peek().word == w;
        }

        static DateException error()
        {
            return new DateException("<error>");
        }

        Val parseLine()
        {
            Val v = parseSum();
            while (nextIsWord("as") || nextIsWord("in"))
            {
                pos++;
                Token t = peek();
                if (t == null || t.op != 'w')
                {
                    throw error();
                }
                pos++;
                v = convert(v, t.word);
            }
            if (pos != tokens.Count)
            {
                throw error();
            }
            return v;
        }

        Val parseSum()
        {
            Val a = parseTo();
            while (nextIs('+') || nextIs('-'))
            {
                int sign = peek().op == '+' ? 1 : -1;
                pos++;
                a = add(a, parseTo(), sign);
            }
            return a;
        }

        /// <summary>"a to b" is the span from a to b; it binds before + and -.</summary>
        Val parseTo()
        {
            Val a = parseProduct();
            while (nextIsWord("to"))
            {
                pos++;
                a = add(parseProduct(), a, -1);
            }
            return a;
        }

        Val parseProduct()
        {
            Val a = parseUnary();
            while (nextIs('*') || nextIs('/'))
            {
                char op = peek().op;
                pos++;
                a = multiply(a, parseUnary(), op);
            }
            return a;
        }

        Val parseUnary()
        {
            if (nextIs('-'))
            {
                pos++;
                return multiply(parseUnary(), numberVal(-1), '*');
            }
            if (nextIs('+'))
            {
                pos++;
                return parseUnary();
            }
            return parsePrimary();
        }

        Val parsePrimary()
        {
            Token t = peek();
            if (t == null)
            {
                throw error();
            }
            pos++;
            if (t.op == '(')
            {
                Val v = parseSum();
                if (!nextIs(')'))
                {
                    throw error();
                }
                pos++;
                return v;
            }
            if (t.op == 'v')
            {
                Token u = peek();
                if (t.val.kind == NUMBER && u != null && u.op == 'w' && unitSeconds(u.word) > 0)
                {
                    pos++;
                    return unitVal(t.val.number, u.word);
                }
                return t.val;
            }
            if (t.op == 'w' && isFunction(t.word) && nextIs('('))
            {
                pos++;
                List<Val> args = new List<Val> { parseSum() };
                while (nextIs(','))
                {
                    pos++;
                    args.Add(parseSum());
                }
                if (!nextIs(')'))
                {
                    throw error();
                }
                pos++;
                return function(t.word, args);
            }
            throw error();
        }

        // ---------------------------------------------------------------- arithmetic

        /// <summary>The amount of a value for sums: seconds for spans and time units, else the number.</summary>
        static double amount(Val v)
        {
            return v.kind == NUMBER ? v.number : v.kind == DATE ? v.date.Ticks / (double)TimeSpan.TicksPerSecond : v.seconds;
        }

        /// <summary>A number of seconds as a value of the kind of like (a time unit keeps its unit).</summary>
        Val like(Val like, double seconds)
        {
            if (like.kind == TIMEUNIT)
            {
                return unitVal(seconds / unitSeconds(like.unit), like.unit);
            }
            if (like.kind == DATE)
            {
                return dateVal(new DateTime((long)Math.Round(seconds * TimeSpan.TicksPerSecond), DateTimeKind.Utc));
            }
            return like.kind == SPAN ? spanVal(seconds) : numberVal(seconds);
        }

        /// <summary>
        /// a + b, or a - b when sign is -1. Between two times the result is of the left one's kind;
        /// a plain number beside a span is seconds, beside a time unit that unit; a date less a date
        /// is a span.
        /// </summary>
        Val add(Val a, Val b, int sign)
        {
            if (a.kind == DATE && b.kind == DATE)
            {
                if (sign > 0)
                {
                    throw error();
                }
                return spanVal((a.date - b.date).TotalSeconds);
            }
            if (b.kind == DATE)
            {
                if (sign < 0)
                {
                    throw error();
                }
                Val t = a; a = b; b = t;
            }
            if (a.kind == NUMBER && b.kind != NUMBER)
            {
                a = like(b, b.kind == TIMEUNIT ? a.number * unitSeconds(b.unit) : a.number);
            }
            double bAmount = b.kind == NUMBER && a.kind == TIMEUNIT ? b.number * unitSeconds(a.unit) : amount(b);
            return like(a, amount(a) + sign * bAmount);
        }

        Val multiply(Val a, Val b, char op)
        {
            if (a.kind == DATE || b.kind == DATE)
            {
                throw error();
            }
            if (op == '*')
            {
                if (a.kind != NUMBER && b.kind != NUMBER)
                {
                    throw error();
                }
                return a.kind == NUMBER ? like(b, a.number * amount(b)) : like(a, amount(a) * b.number);
            }
            if (b.kind == NUMBER)
            {
                return like(a, amount(a) / b.number);
            }
            if (a.kind == NUMBER)
            {
                throw error();
            }
            return numberVal(amount(a) / amount(b));
        }

        Val function(string name, List<Val> args)
        {
            Val first = args[0];
            foreach (Val v in args)
            {
                if ((v.kind == DATE) != (first.kind == DATE))
                {
                    throw error();
                }
            }
            double result = amount(first);
            for (int i = 1; i < args.Count; i++)
            {
                double n = amount(args[i]);
                result = name == "max" ? Math.Max(result, n) : name == "min" ? Math.Min(result, n) : result + n;
            }
            if (name == "average")
            {
                result /= args.Count;
            }
            return like(first, result);
        }

        /// <summary>"as time" gives a span; "as hours" and the like the number of that unit.</summary>
        Val convert(Val v, string target)
        {
            if (v.kind == DATE)
            {
                throw error();
            }
            Val r;
            if (target == "time")
            {
                r = spanVal(amount(v));
            }
            else if (unitSeconds(target) > 0)
            {
                r = unitVal(amount(v) / unitSeconds(target), target);
            }
            else
            {
                throw error();
            }
            r.asked = true;
            return r;
        }

        // ---------------------------------------------------------------- showing

        string show(Val v)
        {
            switch (v.kind)
            {
            case DATE:
                DateTime wall = toWall(v.date);
                string format = calc.dateTimeOutputFormat ?? "F";
                if (format == "F")
                {
                    format = "ddd d MMM yyyy HH:mm:ss";
                }
                return wall.ToString(format, culture);
            case NUMBER:
                return showNumber(v.number);
            }
            string setting = calc.defaultOutputTimeUnit ?? "auto";
            if (v.asked && v.kind == SPAN)
            {
                return spanText(v.seconds, setting != "hh:mm");
            }
            if (!v.asked && (setting == "hh:mm:ss" || setting == "hh:mm"))
            {
                return spanText(v.seconds, setting == "hh:mm:ss");
            }
            if (!v.asked && unitSeconds(setting) > 0)
            {
                return showNumber(v.seconds / unitSeconds(setting)) + " " + setting;
            }
            if (v.kind == SPAN)
            {
                return spanText(v.seconds, true);
            }
            return showNumber(v.number) + " " + v.unit;
        }

        /// <summary>A span as [-][d.]hh:mm:ss, the point symbol after the day part.</summary>
        string spanText(double seconds, bool withSeconds)
        {
            long s = (long)Math.Truncate(Math.Round(seconds, 3));
            string sep = culture.DateTimeFormat.TimeSeparator;
            StringBuilder sb = new StringBuilder(s < 0 ? "-" : "");
            s = Math.Abs(s);
            if (s >= 86400)
            {
                sb.Append(s / 86400).Append(calc.pointSymbol);
            }
            sb.Append((s / 3600 % 24).ToString("00")).Append(sep).Append((s / 60 % 60).ToString("00"));
            if (withSeconds)
            {
                sb.Append(sep).Append((s % 60).ToString("00"));
            }
            return sb.ToString();
        }

        /// <summary>A number with eight significant digits and the culture's grouping.</summary>
        string number(double n)
        {
            NumberFormatInfo nf = (NumberFormatInfo)culture.NumberFormat.Clone();
            nf.NumberDecimalSeparator = calc.pointSymbol.ToString();
            double r = double.Parse(n.ToString("G8", CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture);
            return r.ToString("#,0.##########", nf);
        }
    }
}
