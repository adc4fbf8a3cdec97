using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace OpalCalc
{
    /// <summary>
    /// Expressions: the words of a line are read into items (numbers, units, operators, brackets,
    /// functions, and the values of names), the rules for words, percentages and implied
    /// multiplication are applied, and the result goes through RPN: createRPN orders it,
    /// discoverUnitType finds the answer's units, and each unit is then worth its size in the
    /// answer's units, so the numbers can be worked out.
    /// </summary>
    public partial class Calculator
    {
        enum ItemKind { Number, Unit, Value, Op, LParen, RParen, Comma, Func }

        class Item
        {
            public ItemKind kind;
            public string text;
            public Item(ItemKind kind, string text)
            {
                this.kind = kind;
                this.text = text;
            }
            public bool startsOperand { get { return kind == ItemKind.Number || kind == ItemKind.Unit || kind == ItemKind.Value || kind == ItemKind.LParen || kind == ItemKind.Func; } }
            public bool endsOperand { get { return kind == ItemKind.Number || kind == ItemKind.Unit || kind == ItemKind.Value || kind == ItemKind.RParen; } }
            public bool isOp(string op) { return kind == ItemKind.Op && text == op; }
        }

        /// <summary>A number of the working: plain, a percentage (0.1 for 10%) or a truth value; name is set for a function's parameter.</summary>
        class Val
        {
            public double v;
            public bool pct;
            public bool isBool;
            public string name;
            public Val(double v, bool pct = false) { this.v = v; this.pct = pct; }
        }

        /// <summary>One unit of an answer and its power, e.g. cm^2.</summary>
        class UnitPart
        {
            public string unit;
            public int degree;
            public UnitPart(string unit, int degree)
            {
                this.unit = unit;
                this.degree = degree;
            }
        }

        class Result
        {
            public Val val;
            public List<UnitPart> units = new List<UnitPart>();
            public bool mixed;

            public vdata toVdata()
            {
                string n = val.v.ToString("R", CultureInfo.InvariantCulture);
                if (val.isBool)
                {
                    return new vdata("bool", val.v > 0 ? "True" : "False");
                }
                if (val.pct)
                {
                    return new vdata("percent", n);
                }
                List<string> parts = new List<string>();
                foreach (UnitPart p in units)
                {
                    parts.Add(p.unit + (p.degree != 1 ? "^" + p.degree.ToString(CultureInfo.InvariantCulture) : ""));
                }
                return new vdata("number", parts.Count == 0 ? n : n + " " + string.Join(" ", parts.ToArray()));
            }
        }

        /// <summary>Values of names and percentages met in an expression, read back by their words (qqv0, qqv1, ...).</summary>
        List<Val> values = new List<Val>();
        int depth;

        /// <summary>
        /// Functions that only the engine writes: zplain is a typed bracket (a percentage in it
        /// becomes a plain number: "(50%)" is 0.5), zgrp a bracket the rules add, zpct "(x)%" and
        /// zpctof "a%b".
        /// </summary>
        static readonly Dictionary<string, int> internalFuncs = new Dictionary<string, int> {
            { "zplain", 1 }, { "zgrp", 1 }, { "zpct", 1 }, { "zpctof", 2 } };

        Dictionary<string, fdata> rpnFuncs;
        Dictionary<string, fdata> noFuncs = new Dictionary<string, fdata>();

        RPN newRPN()
        {
            if (rpnFuncs == null || rpnFuncs.Count != builtinFuncs.Count + internalFuncs.Count)
            {
                rpnFuncs = new Dictionary<string, fdata>(builtinFuncs);
                foreach (KeyValuePair<string, int> f in internalFuncs)
                {
                    rpnFuncs[f.Key] = new fdata(null, null, null, null, null, false, f.Value);
                }
            }
            return new RPN(ref units, ref rpnFuncs, ref noFuncs);
        }

        static double parseRPNResult(string s)
        {
            double d;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d))
            {
                return d;
            }
            return double.NaN;
        }

        // ------------------------------------------------------------------ a line

        /// <summary>The answer of an expression line (no '@'); sets lineValue.</summary>
        string evaluateExpressionLine(string expr)
        {
            values.Clear();
            depth = 0;
            expr = toInvariant(expr);

            Match rem = Regex.Match(expr, @"^(.*)[/÷](.*?)\s*(?<![^\W\d_])rem\s*$", RegexOptions.IgnoreCase);
            if (rem.Success)
            {
                return remainderLine(rem.Groups[1].Value, rem.Groups[2].Value);
            }
            Match rgb = Regex.Match(expr, @"^\s*rgb2hex\s*\(\s*(\d+)\s*,\s*(\d+)\s*,\s*(\d+)\s*\)\s*$", RegexOptions.IgnoreCase);
            if (rgb.Success)
            {
                return "#" + int.Parse(rgb.Groups[1].Value).ToString("x2") + int.Parse(rgb.Groups[2].Value).ToString("x2") + int.Parse(rgb.Groups[3].Value).ToString("x2");
            }
            Match hex = Regex.Match(expr, @"^\s*hex2rgb\s*\(\s*#?\s*([0-9a-f]{2})\s*([0-9a-f]{2})\s*([0-9a-f]{2})\s*\)\s*$", RegexOptions.IgnoreCase);
            if (hex.Success)
            {
                return Convert.ToInt32(hex.Groups[1].Value, 16) + "," + Convert.ToInt32(hex.Groups[2].Value, 16) + "," + Convert.ToInt32(hex.Groups[3].Value, 16);
            }
            Match header = Regex.Match(expr, @"^\s*([^\W\d]\w*)\s*\(\s*$");
            if (header.Success && builtinFuncs.ContainsKey(mapFunctionName(header.Groups[1].Value.ToLowerInvariant())))
            {
                return builtinFuncs[mapFunctionName(header.Groups[1].Value.ToLowerInvariant())].header.Replace("zif", "if");
            }
            Match alone = Regex.Match(expr, @"^\s*([^\W\d][\w\\₀-₉²³]*)\s*$");
            if (alone.Success)
            {
                string word = alone.Groups[1].Value;
                string key = caseSensitiveCustomVars ? word : word.ToLowerInvariant();
                if (customFuncs.ContainsKey(key) && findVar(word) == null)
                {
                    return customFuncs[key].readableCode ?? customFuncs[key].header;
                }
                string lw = word.ToLowerInvariant();
                if (builtinFuncs.ContainsKey(lw) && findVar(word) == null)
                {
                    if (builtinFuncs[lw].numParams == 1 && lastAnswer != null && lastAnswer.type != "bool")
                    {
                        expr = lw + "(ans)";
                    }
                    else
                    {
                        return builtinFuncs[lw].header;
                    }
                }
            }

            // "as" and "in" at the end convert the answer
            string target = null;
            Match conv = Regex.Match(expr, @"^(.*\S)\s+(as|in)\s+([^\s].*?)\s*$", RegexOptions.IgnoreCase);
            if (conv.Success && isConversionTarget(conv.Groups[3].Value))
            {
                expr = conv.Groups[1].Value;
                target = conv.Groups[3].Value.Trim();
            }
            string savedAngle = angleMode;
            int savedBase = numberBase;
            try
            {
                List<UnitPart> targetUnits = null;
                if (target != null)
                {
                    string t = target.ToLowerInvariant();
                    if (t.Length == 2 && t[1] == '`')
                    {
                        numberBase = NumberBase.charToNum(t[0]);
                    }
                    else if (t == "hex")
                    {
                        numberBase = 16;
                    }
                    else if (t == "bin")
                    {
                        numberBase = 2;
                    }
                    else if (t == "oct")
                    {
                        numberBase = 8;
                    }
                    else if (t == "dec" || t == "decimal")
                    {
                        numberBase = 10;
                    }
                    else if (angleWord(t) != null)
                    {
                        angleMode = angleWord(t);
                    }
                    else
                    {
                        targetUnits = parseUnitList(t);
                    }
                }
                List<Item> items = buildItems(expr);
                if (items.Count == 0)
                {
                    return "";
                }
                Result r = evaluateItems(items, targetUnits);
                if (r == null)
                {
                    return "<error>";
                }
                lineValue = r.toVdata();
                return showValue(r.val, r.units, r.mixed);
            }
            finally
            {
                angleMode = savedAngle;
                numberBase = savedBase;
            }
        }

        static string angleWord(string t)
        {
            switch (t)
            {
            case "turn":
            case "turns":
                return "Turns";
            case "degree":
            case "degrees":
            case "deg":
                return "Degrees";
            case "radian":
            case "radians":
            case "rad":
                return "Radians";
            case "gradian":
            case "gradians":
            case "grad":
                return "Gradians";
            }
            return null;
        }

        bool isConversionTarget(string t)
        {
            t = t.Trim().ToLowerInvariant();
            if (t == "hex" || t == "bin" || t == "oct" || t == "dec" || t == "decimal" || Regex.IsMatch(t, @"^[0-9a-z]`$") || angleWord(t) != null)
            {
                return true;
            }
            return parseUnitList(t) != null;
        }

        /// <summary>Units such as "cm", "mm^2", "miles/hour", "miles÷hour", "m per second" (null when the text is not units).</summary>
        List<UnitPart> parseUnitList(string t)
        {
            t = t.Replace("÷", "/").Replace(" per ", "/").Replace("×", "*");
            List<UnitPart> parts = new List<UnitPart>();
            foreach (Match m in Regex.Matches(t, @"\s*([/*]?)\s*([^\s/*^]+)\s*(?:\^\s*(-?\d+))?\s*"))
            {
                string u = m.Groups[2].Value;
                if (!units.ContainsKey(u))
                {
                    return null;
                }
                int degree = m.Groups[3].Success ? int.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture) : 1;
                if (m.Groups[1].Value == "/")
                {
                    degree = -degree;
                }
                parts.Add(new UnitPart(u, degree));
            }
            return parts.Count > 0 ? parts : null;
        }

        /// <summary>"7 ÷ 3 rem": the whole quotient and the remainder.</summary>
        string remainderLine(string left, string right)
        {
            Result a = evaluateItems(buildItems(left), null);
            Result b = evaluateItems(buildItems(right), null);
            if (a == null || b == null || b.val.v == 0)
            {
                return "<error>";
            }
            double q = Math.Floor(a.val.v / b.val.v);
            double r = a.val.v - q * b.val.v;
            lineValue = new vdata("number", q.ToString("R", CultureInfo.InvariantCulture));
            return showValue(new Val(q), new List<UnitPart>(), false) + " rem " + showValue(new Val(r), new List<UnitPart>(), false);
        }

        /// <summary>
        /// The text with '.' as its decimal point and ',' between arguments: the culture's
        /// thousands separators are dropped and its decimal point and separator swapped.
        /// </summary>
        string toInvariant(string s)
        {
            if (pointSymbol == ',')
            {
                if (groupSymbol == ".")
                {
                    s = Regex.Replace(s, @"(?<![\d.`])(\d{1,3})((?:\.\d{3})+)(?![\d.])", m => m.Groups[1].Value + m.Groups[2].Value.Replace(".", ""));
                }
                s = Regex.Replace(s, @"(?<=\d),(?=\d)", ".");
                s = Regex.Replace(s, @"(?<=\b[0-9a-z]`[0-9a-z]*),(?=[0-9a-z])", ".");
                s = s.Replace(';', ',');
            }
            else
            {
                string text = s;
                s = Regex.Replace(s, @"(?<![\d,.`])(\d{1,3})((?:,\d{3})+)(?!\d)(?!\.\d*,)", m => insideCall(text, m.Index) ? m.Value : m.Groups[1].Value + m.Groups[2].Value.Replace(",", ""));
            }
            return s;
        }

        /// <summary>Whether index is inside the brackets of a function of more than one value, where "max(100,200)" is two values.</summary>
        bool insideCall(string s, int index)
        {
            int level = 0;
            for (int i = index - 1; i >= 0; i--)
            {
                if (s[i] == ')') { level++; }
                if (s[i] == '(')
                {
                    if (level == 0)
                    {
                        Match name = Regex.Match(s.Substring(0, i), @"([^\W\d]\w*)\s*$");
                        string f = name.Success ? mapFunctionName(name.Groups[1].Value.ToLowerInvariant()) : "";
                        return name.Success && !(builtinFuncs.ContainsKey(f) && builtinFuncs[f].numParams == 1);
                    }
                    level--;
                }
            }
            return false;
        }

        // ------------------------------------------------------------------ words into items

        static readonly Dictionary<string, double> multiplierWords = new Dictionary<string, double> {
            { "k", 1e3 }, { "thousand", 1e3 }, { "million", 1e6 }, { "billion", 1e9 }, { "trillion", 1e12 }, { "hundred", 100 } };

        static readonly string[] splittableWords = { "plus", "minus", "times", "of", "per" };

        const string superscripts = "⁰¹²³⁴⁵⁶⁷⁸⁹⁻";

        string mapFunctionName(string lw)
        {
            return lw == "if" ? "zif" : lw == "modulus" ? "mod" : lw;
        }

        List<Item> buildItems(string expr)
        {
            List<Item> items = new List<Item>();
            List<string> tokens = new List<string>();
            tokens.AddRange(new GetToken(expr, 0, "calc", false, '.', false));
            bool afterUnknown = false;
            for (int i = 0; i < tokens.Count; i++)
            {
                string t = tokens[i];
                char c = t[0];
                if (char.IsWhiteSpace(c))
                {
                    continue;
                }
                Item last = items.Count > 0 ? items[items.Count - 1] : null;
                if (char.IsDigit(c) || (c == '.' && t.Length > 1) || (t.Length > 1 && t[1] == '`'))
                {
                    afterUnknown = false;
                    if (t.Length > 1 && t[1] == '`')
                    {
                        items.Add(number(NumberBase.ConvertBaseXToBase10(t.ToLowerInvariant(), '.')));
                    }
                    else
                    {
                        items.Add(new Item(ItemKind.Number, t));
                    }
                    continue;
                }
                if (GetToken.isWordStart(c))
                {
                    string lw = t.ToLowerInvariant();
                    string key = caseSensitiveCustomVars ? t : lw;
                    if (multiplierWords.ContainsKey(lw) && last != null && last.kind == ItemKind.Number && findVar(t) == null)
                    {
                        items[items.Count - 1] = number(double.Parse(last.text, CultureInfo.InvariantCulture) * multiplierWords[lw]);
                        continue;
                    }
                    if (lw == "percent")
                    {
                        items.Add(new Item(ItemKind.Op, "%"));
                        continue;
                    }
                    string op = null;
                    switch (lw)
                    {
                    case "plus": op = "+"; break;
                    case "minus": op = "-"; break;
                    case "times": op = "*"; break;
                    case "per": op = "/"; break;
                    case "at": op = "/"; break;
                    case "of": op = last != null && (last.endsOperand || last.isOp("%") || last.isOp("!")) ? "*" : ""; break;
                    case "x": op = findVar(t) == null && xAsMult ? "*" : null; break;
                    }
                    if (op != null)
                    {
                        if (op != "")
                        {
                            items.Add(new Item(ItemKind.Op, op));
                        }
                        afterUnknown = false;
                        continue;
                    }
                    if (lw == "true" || lw == "false")
                    {
                        Val b = new Val(lw == "true" ? 1 : -1);
                        b.isBool = true;
                        items.Add(value(b));
                        continue;
                    }
                    string fname = mapFunctionName(lw);
                    vdata v = findVar(t);
                    bool known = v != null || (useSpecialVars && builtinSpecial.Contains(lw)) || customFuncs.ContainsKey(key) || builtinFuncs.ContainsKey(fname) || units.ContainsKey(lw) || builtinConstants.ContainsKey(lw);
                    string split = known ? null : Array.Find(splittableWords, w => lw.Length > w.Length && lw.StartsWith(w));
                    if (!known && xAsMult && lw.Length > 1 && lw[0] == 'x' && char.IsDigit(lw[1]))
                    {
                        split = "x";
                    }
                    if (split != null)
                    {
                        StringBuilder rest = new StringBuilder(t.Substring(split.Length));
                        for (int j = i + 1; j < tokens.Count; j++)
                        {
                            rest.Append(tokens[j]);
                        }
                        tokens.RemoveRange(i, tokens.Count - i);
                        tokens.Add(split);
                        tokens.AddRange(new GetToken(rest.ToString(), 0, "calc", false, '.', false));
                        i--;
                        continue;
                    }
                    if (afterUnknown)
                    {
                        continue;
                    }
                    if (v == null && useSpecialVars && builtinSpecial.Contains(lw))
                    {
                        v = specialValue(lw);
                        if (v == null)
                        {
                            afterUnknown = true;
                            continue;
                        }
                    }
                    if (v != null)
                    {
                        items.AddRange(literalItems(v));
                        continue;
                    }
                    int open = i + 1;
                    while (open < tokens.Count && tokens[open].Trim() == "")
                    {
                        open++;
                    }
                    if (customFuncs.ContainsKey(key) && open < tokens.Count && tokens[open] == "(")
                    {
                        int close = matchingBracket(tokens, open);
                        List<string> args = splitArguments(tokens, open + 1, close);
                        vdata r = callFunction(key, args);
                        i = close;
                        if (r == null)
                        {
                            return new List<Item>();
                        }
                        items.AddRange(literalItems(r));
                        continue;
                    }
                    if (builtinFuncs.ContainsKey(fname))
                    {
                        items.Add(new Item(ItemKind.Func, fname));
                        continue;
                    }
                    if (units.ContainsKey(lw))
                    {
                        items.Add(new Item(ItemKind.Unit, lw));
                        continue;
                    }
                    if (builtinConstants.ContainsKey(lw) && lw != "k")
                    {
                        items.Add(new Item(ItemKind.Number, builtinConstants[lw].value));
                        continue;
                    }
                    afterUnknown = true;
                    continue;
                }
                afterUnknown = false;
                if (superscripts.IndexOf(c) >= 0)
                {
                    // a power written in superscript: 3², 4¹⁵, 5⁻⁵
                    StringBuilder power = new StringBuilder();
                    for (; i < tokens.Count && tokens[i].Length == 1 && superscripts.IndexOf(tokens[i][0]) >= 0; i++)
                    {
                        power.Append("0123456789-"[superscripts.IndexOf(tokens[i][0])]);
                    }
                    i--;
                    items.Add(new Item(ItemKind.Op, "^"));
                    if (power[0] == '-')
                    {
                        items.Add(new Item(ItemKind.Op, "-"));
                        power.Remove(0, 1);
                    }
                    if (power.Length > 0)
                    {
                        items.Add(new Item(ItemKind.Number, power.ToString()));
                    }
                    continue;
                }
                switch (t)
                {
                case "(":
                case "[":
                case "{":
                    if (last == null || last.kind != ItemKind.Func)
                    {
                        items.Add(new Item(ItemKind.Func, "zplain"));
                    }
                    items.Add(new Item(ItemKind.LParen, "("));
                    break;
                case ")":
                case "]":
                case "}":
                    items.Add(new Item(ItemKind.RParen, ")"));
                    break;
                case ",":
                    items.Add(new Item(ItemKind.Comma, ","));
                    break;
                case "×":
                    items.Add(new Item(ItemKind.Op, "*"));
                    break;
                case "÷":
                    items.Add(new Item(ItemKind.Op, "/"));
                    break;
                case "−":
                    items.Add(new Item(ItemKind.Op, "-"));
                    break;
                case "#":
                    if (hashAsPlus)
                    {
                        items.Add(new Item(ItemKind.Op, "+"));
                    }
                    break;
                case "-":
                    if (last != null && last.kind == ItemKind.Unit && currencySymbol(last.text) != null && (items.Count == 1 || !items[items.Count - 2].endsOperand))
                    {
                        items.Add(new Item(ItemKind.Op, "*"));
                    }
                    items.Add(new Item(ItemKind.Op, t));
                    break;
                case "_":
                    items.Add(new Item(ItemKind.Op, "_"));
                    break;
                case "+":
                case "*":
                case "/":
                case "^":
                case "%":
                case "!":
                case "~":
                case "<":
                case ">":
                case "&":
                case "|":
                case "==":
                case "!=":
                case "<=":
                case ">=":
                case "&&":
                case "||":
                case "<<":
                case ">>":
                    items.Add(new Item(ItemKind.Op, t));
                    break;
                }
            }
            topLevelCommas(items, true);
            tidy(items);
            parenlessCalls(items);
            topLevelCommas(items, false);
            tidy(items);
            if (depth == 0 && !translating)
            {
                lineTerms = items.FindAll(it => it.kind == ItemKind.Number).Count;
            }
            percentsAndFactorials(items);
            groupDivisors(items);
            impliedMultiplication(items);
            functionArguments(items);
            percentShares(items);
            return items;
        }

        Item number(double d)
        {
            if (d < 0 || double.IsNaN(d) || double.IsInfinity(d))
            {
                return value(new Val(d));
            }
            return new Item(ItemKind.Number, d.ToString("R", CultureInfo.InvariantCulture));
        }

        Item value(Val v)
        {
            values.Add(v);
            return new Item(ItemKind.Value, "qqv" + (values.Count - 1));
        }

        /// <summary>The items for a stored value: its number times its units, in brackets.</summary>
        List<Item> literalItems(vdata v)
        {
            List<Item> items = new List<Item>();
            if (v == null || v.value == null)
            {
                return items;
            }
            if (v.type == "param")
            {
                items.Add(value(new Val(0) { name = v.value }));
                return items;
            }
            if (v.type == "bool")
            {
                Val b = new Val(v.value == "True" ? 1 : -1);
                b.isBool = true;
                items.Add(value(b));
                return items;
            }
            string[] parts = v.value.Trim().Split(' ');
            double n;
            if (!double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out n))
            {
                return items;
            }
            if (v.type == "percent")
            {
                items.Add(value(new Val(n, true)));
                return items;
            }
            if (parts.Length == 1)
            {
                items.Add(number(n));
                return items;
            }
            items.Add(new Item(ItemKind.Func, "zgrp"));
            items.Add(new Item(ItemKind.LParen, "("));
            items.Add(number(n));
            for (int i = 1; i < parts.Length; i++)
            {
                string[] ud = parts[i].Split('^');
                if (!units.ContainsKey(ud[0]))
                {
                    continue;
                }
                int degree = ud.Length > 1 ? int.Parse(ud[1], CultureInfo.InvariantCulture) : 1;
                items.Add(new Item(ItemKind.Op, degree < 0 ? "/" : "*"));
                items.Add(new Item(ItemKind.Unit, ud[0]));
                if (Math.Abs(degree) != 1)
                {
                    items.Add(new Item(ItemKind.Op, "^"));
                    items.Add(new Item(ItemKind.Number, Math.Abs(degree).ToString(CultureInfo.InvariantCulture)));
                }
            }
            items.Add(new Item(ItemKind.RParen, ")"));
            return items;
        }

        vdata specialValue(string word)
        {
            switch (word)
            {
            case "ans":
                return lastAnswer;
            case "total":
                return totalOf(totalStart);
            case "subtotal":
                return totalOf(subtotalStart);
            case "count":
                return new vdata("number", countedValues(totalStart).Count.ToString(CultureInfo.InvariantCulture));
            case "averageall":
                return sumOf(countedValues(totalStart), true);
            case "anscount":
                return new vdata("number", lastAnswerTerms.ToString(CultureInfo.InvariantCulture));
            }
            return null;
        }

        static int matchingBracket(List<string> tokens, int open)
        {
            int level = 0;
            for (int i = open; i < tokens.Count; i++)
            {
                if (tokens[i] == "(" || tokens[i] == "[" || tokens[i] == "{")
                {
                    level++;
                }
                else if (tokens[i] == ")" || tokens[i] == "]" || tokens[i] == "}")
                {
                    level--;
                    if (level == 0)
                    {
                        return i;
                    }
                }
            }
            return tokens.Count;
        }

        static List<string> splitArguments(List<string> tokens, int from, int to)
        {
            List<string> args = new List<string>();
            StringBuilder sb = new StringBuilder();
            int level = 0;
            for (int i = from; i < to && i < tokens.Count; i++)
            {
                string t = tokens[i];
                if (t == "(") { level++; }
                if (t == ")") { level--; }
                if (t == "," && level == 0)
                {
                    args.Add(sb.ToString());
                    sb.Clear();
                    continue;
                }
                sb.Append(t);
            }
            if (sb.ToString().Trim() != "" || args.Count > 0)
            {
                args.Add(sb.ToString());
            }
            return args;
        }

        // ------------------------------------------------------------------ the rules

        static bool isBinaryOp(Item it)
        {
            return it.kind == ItemKind.Op && it.text != "!" && it.text != "~" && it.text != "-";
        }

        /// <summary>Drops what the dropped words leave: empty brackets and operators with nothing on one side.</summary>
        static void tidy(List<Item> items)
        {
            bool changed = true;
            while (changed)
            {
                changed = false;
                for (int i = 0; i < items.Count; i++)
                {
                    Item it = items[i];
                    Item next = i + 1 < items.Count ? items[i + 1] : null;
                    Item prev = i > 0 ? items[i - 1] : null;
                    if (it.kind == ItemKind.LParen && next != null && next.kind == ItemKind.RParen)
                    {
                        items.RemoveRange(i, 2);
                        if (prev != null && prev.kind == ItemKind.Func && prev.text == "zplain")
                        {
                            items.RemoveAt(i - 1);
                        }
                        changed = true;
                        break;
                    }
                    if (it.kind != ItemKind.Op)
                    {
                        continue;
                    }
                    if (it.text == "-" && next != null && next.isOp("+"))
                    {
                        items.RemoveAt(i + 1);
                        changed = true;
                        break;
                    }
                    bool postfix = it.text == "!" || it.text == "%";
                    bool prefix = it.text == "-" || it.text == "!" || it.text == "~" || it.text == "+";
                    bool leftMissing = prev == null || prev.kind == ItemKind.LParen || prev.kind == ItemKind.Comma || prev.kind == ItemKind.Op && !(prev.text == "!" || prev.text == "%");
                    bool rightMissing = next == null || next.kind == ItemKind.RParen || next.kind == ItemKind.Comma || (next.kind == ItemKind.Op && isBinaryOp(next) && !(it.text == "%" || it.text == "!"));
                    if ((leftMissing && !prefix) || (rightMissing && !postfix) || (leftMissing && it.text == "+"))
                    {
                        if (it.text == "%" && !leftMissing)
                        {
                            continue;
                        }
                        items.RemoveAt(i);
                        changed = true;
                        break;
                    }
                }
            }
        }

        /// <summary>Index of the first item of the operand that ends at index end (a value, or brackets with their function).</summary>
        static int operandStart(List<Item> items, int end, bool run)
        {
            int i = end;
            while (i >= 0)
            {
                Item it = items[i];
                int start;
                if (it.kind == ItemKind.RParen)
                {
                    int level = 0;
                    start = i;
                    for (; start >= 0; start--)
                    {
                        if (items[start].kind == ItemKind.RParen) { level++; }
                        if (items[start].kind == ItemKind.LParen) { level--; if (level == 0) { break; } }
                    }
                    if (start > 0 && items[start - 1].kind == ItemKind.Func)
                    {
                        start--;
                    }
                }
                else if (it.kind == ItemKind.Number || it.kind == ItemKind.Unit || it.kind == ItemKind.Value)
                {
                    start = i;
                }
                else
                {
                    break;
                }
                if (start < 0)
                {
                    return 0;
                }
                if (!run)
                {
                    return start;
                }
                i = start - 1;
                if (i >= 0 && items[i].isOp("^") && i > 0)
                {
                    i--;
                }
            }
            return i + 1;
        }

        /// <summary>Index just past the operand that starts at index start.</summary>
        static int operandEnd(List<Item> items, int start, bool run)
        {
            int i = start;
            while (i < items.Count)
            {
                Item it = items[i];
                if (it.kind == ItemKind.Op && it.text == "-" && i == start)
                {
                    i++;
                    continue;
                }
                if (it.kind == ItemKind.Func || it.kind == ItemKind.LParen)
                {
                    int j = it.kind == ItemKind.Func ? i + 1 : i;
                    int level = 0;
                    for (; j < items.Count; j++)
                    {
                        if (items[j].kind == ItemKind.LParen) { level++; }
                        if (items[j].kind == ItemKind.RParen) { level--; if (level == 0) { break; } }
                    }
                    i = Math.Min(j + 1, items.Count);
                }
                else if (it.kind == ItemKind.Number || it.kind == ItemKind.Unit || it.kind == ItemKind.Value)
                {
                    i++;
                }
                else
                {
                    break;
                }
                if (!run)
                {
                    break;
                }
                if (i + 1 < items.Count && items[i].isOp("^") && items[i + 1].kind == ItemKind.Number)
                {
                    i += 2;
                }
            }
            return i;
        }

        /// <summary>"sqrt 16", "average 10,20,60": a function with no bracket takes the values after it.</summary>
        void parenlessCalls(List<Item> items)
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i].kind != ItemKind.Func || (i + 1 < items.Count && items[i + 1].kind == ItemKind.LParen))
                {
                    continue;
                }
                int end = i + 1;
                while (true)
                {
                    int e = operandEnd(items, end, false);
                    if (e == end)
                    {
                        break;
                    }
                    end = e;
                    if (end < items.Count && items[end].kind == ItemKind.Comma && builtinFuncs.ContainsKey(items[i].text) && builtinFuncs[items[i].text].numParams != 1)
                    {
                        end++;
                        continue;
                    }
                    break;
                }
                if (end == i + 1)
                {
                    items.RemoveAt(i);
                    continue;
                }
                items.Insert(end, new Item(ItemKind.RParen, ")"));
                items.Insert(i + 1, new Item(ItemKind.LParen, "("));
            }
        }

        /// <summary>Commas outside a function's brackets separate nothing and are dropped.</summary>
        static void topLevelCommas(List<Item> items, bool keepAfterFunction)
        {
            int level = 0;
            bool function = false;
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].kind == ItemKind.LParen) { level++; }
                if (items[i].kind == ItemKind.RParen) { level--; }
                if (items[i].kind == ItemKind.Func && level <= 0 && (i + 1 >= items.Count || items[i + 1].kind != ItemKind.LParen))
                {
                    function = true;
                }
                if (items[i].kind == ItemKind.Comma && level <= 0 && !(keepAfterFunction && function))
                {
                    items.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// "10%" is a percentage; "(x)%" makes one; "a%b" is a as a percentage of b (the remainder
        /// with programmer or modulus syntax); "4!" is a factorial and "!x" a logical not.
        /// </summary>
        void percentsAndFactorials(List<Item> items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                Item it = items[i];
                if (it.kind != ItemKind.Op || (it.text != "%" && it.text != "!" && it.text != "_") || i == 0 || !items[i - 1].endsOperand)
                {
                    continue;
                }
                Item next = i + 1 < items.Count ? items[i + 1] : null;
                if ((it.text == "%" || it.text == "_") && next != null && next.startsOperand)
                {
                    int ls = operandStart(items, i - 1, true);
                    int re = operandEnd(items, i + 1, true);
                    List<Item> right = items.GetRange(i + 1, re - i - 1);
                    List<Item> left = items.GetRange(ls, i - ls);
                    List<Item> call = new List<Item>();
                    call.Add(new Item(ItemKind.Func, it.text == "_" ? "log" : useProgrammerSyntax || useModulusSyntax ? "mod" : "zpctof"));
                    call.Add(new Item(ItemKind.LParen, "("));
                    call.AddRange(left);
                    call.Add(new Item(ItemKind.Comma, ","));
                    call.AddRange(right);
                    call.Add(new Item(ItemKind.RParen, ")"));
                    items.RemoveRange(ls, re - ls);
                    items.InsertRange(ls, call);
                    i = ls + call.Count - 1;
                    continue;
                }
                int s = operandStart(items, i - 1, false);
                if (it.text == "%" && s == i - 1 && items[s].kind == ItemKind.Number)
                {
                    double n = double.Parse(items[s].text, CultureInfo.InvariantCulture);
                    items.RemoveRange(s, 2);
                    items.Insert(s, value(new Val(n / 100, true)));
                    i = s;
                    continue;
                }
                items.RemoveAt(i);
                items.Insert(i, new Item(ItemKind.RParen, ")"));
                items.Insert(s, new Item(ItemKind.LParen, "("));
                items.Insert(s, new Item(ItemKind.Func, it.text == "%" ? "zpct" : "factorial"));
                i += 2;
            }
        }

        /// <summary>
        /// "5kg/2sec", "10 cm/10 cm", "$6k / $2k": after a value with units, a number with units
        /// that follows "/" is divided by as a whole.
        /// </summary>
        void groupDivisors(List<Item> items)
        {
            for (int i = 1; i + 2 < items.Count; i++)
            {
                if (!items[i].isOp("/") || !hasUnitsBefore(items, i))
                {
                    continue;
                }
                int end = i + 1;
                bool unit = false;
                if (items[end].kind == ItemKind.Unit && currencySymbol(items[end].text) != null)
                {
                    end++;
                    unit = true;
                }
                if (end >= items.Count || items[end].kind != ItemKind.Number)
                {
                    continue;
                }
                end++;
                while (end < items.Count)
                {
                    if (items[end].kind == ItemKind.Unit)
                    {
                        end++;
                        unit = true;
                    }
                    else if (end + 1 < items.Count && items[end].isOp("*") && items[end + 1].kind == ItemKind.Unit && !unit)
                    {
                        end += 2;
                        unit = true;
                    }
                    else if (unit && end + 1 < items.Count && items[end].isOp("^") && items[end + 1].kind == ItemKind.Number)
                    {
                        end += 2;
                    }
                    else if (unit && end + 1 < items.Count && items[end].isOp("/") && items[end + 1].kind == ItemKind.Unit)
                    {
                        end += 2;
                    }
                    else
                    {
                        break;
                    }
                }
                if (!unit)
                {
                    continue;
                }
                items.Insert(end, new Item(ItemKind.RParen, ")"));
                items.Insert(i + 1, new Item(ItemKind.LParen, "("));
                items.Insert(i + 1, new Item(ItemKind.Func, "zgrp"));
            }
        }

        /// <summary>Whether the value just before index i (back to an operator other than ^) has units.</summary>
        static bool hasUnitsBefore(List<Item> items, int i)
        {
            for (int j = i - 1; j >= 0; j--)
            {
                Item it = items[j];
                if (it.kind == ItemKind.Unit || it.kind == ItemKind.RParen)
                {
                    return true;
                }
                if (it.kind == ItemKind.Number || it.kind == ItemKind.Value || it.isOp("^"))
                {
                    continue;
                }
                return false;
            }
            return false;
        }

        /// <summary>Two values side by side are multiplied: 2n, 4(2), (4)cd, 5 cm.</summary>
        static void impliedMultiplication(List<Item> items)
        {
            for (int i = items.Count - 1; i > 0; i--)
            {
                Item a = items[i - 1];
                Item b = items[i];
                if (a.endsOperand && (b.startsOperand || (b.kind == ItemKind.Op && (b.text == "!" || b.text == "~"))) && !(a.kind == ItemKind.Func))
                {
                    items.Insert(i, new Item(ItemKind.Op, "*"));
                }
            }
        }

        /// <summary>Functions that take any number of values (average, sum, max, min), and log and atan with one or two.</summary>
        void functionArguments(List<Item> items)
        {
            for (int i = items.Count - 2; i >= 0; i--)
            {
                if (items[i].kind != ItemKind.Func || items[i + 1].kind != ItemKind.LParen)
                {
                    continue;
                }
                string f = items[i].text;
                int level = 0;
                int close = -1;
                List<int> commas = new List<int>();
                for (int j = i + 1; j < items.Count; j++)
                {
                    if (items[j].kind == ItemKind.LParen) { level++; }
                    if (items[j].kind == ItemKind.RParen) { level--; if (level == 0) { close = j; break; } }
                    if (items[j].kind == ItemKind.Comma && level == 1) { commas.Add(j); }
                }
                if (close < 0)
                {
                    continue;
                }
                int count = commas.Count + 1;
                if (f == "log" && count == 1) { items[i].text = "log10"; }
                if (f == "atan" && count == 2) { items[i].text = "atan2"; }
                f = items[i].text;
                if (f == "average" || f == "sum")
                {
                    // average(a,b,c) is ((a) + (b) + (c)) / 3
                    List<Item> call = new List<Item>();
                    call.Add(new Item(ItemKind.Func, "zgrp"));
                    call.Add(new Item(ItemKind.LParen, "("));
                    call.Add(new Item(ItemKind.Func, "zgrp"));
                    call.Add(new Item(ItemKind.LParen, "("));
                    int from = i + 2;
                    commas.Add(close);
                    for (int k = 0; k < commas.Count; k++)
                    {
                        if (k > 0)
                        {
                            call.Add(new Item(ItemKind.Op, "+"));
                        }
                        call.Add(new Item(ItemKind.Func, "zgrp"));
                        call.Add(new Item(ItemKind.LParen, "("));
                        call.AddRange(items.GetRange(from, commas[k] - from));
                        call.Add(new Item(ItemKind.RParen, ")"));
                        from = commas[k] + 1;
                    }
                    call.Add(new Item(ItemKind.RParen, ")"));
                    if (f == "average")
                    {
                        call.Add(new Item(ItemKind.Op, "/"));
                        call.Add(new Item(ItemKind.Number, count.ToString(CultureInfo.InvariantCulture)));
                    }
                    call.Add(new Item(ItemKind.RParen, ")"));
                    items.RemoveRange(i, close - i + 1);
                    items.InsertRange(i, call);
                }
                else if (builtinFuncs.ContainsKey(f) && builtinFuncs[f].numParams < count && f != "max" && f != "min")
                {
                    // extra values are left out
                    int keep = Math.Max(1, builtinFuncs[f].numParams);
                    items.RemoveRange(commas[keep - 1], close - commas[keep - 1]);
                }
                else if ((f == "max" || f == "min") && count > 2)
                {
                    for (int k = commas.Count - 1; k >= 1; k--)
                    {
                        items.Insert(commas[k], new Item(ItemKind.RParen, ")"));
                    }
                    for (int k = 1; k < count - 1; k++)
                    {
                        items.Insert(i + 2, new Item(ItemKind.LParen, "("));
                        items.Insert(i + 2, new Item(ItemKind.Func, f));
                    }
                }
            }
        }

        /// <summary>
        /// "a + b%" adds b% of everything before it at that bracket level, before anything after:
        /// "10 + 10% * 3" is 33.
        /// </summary>
        void percentShares(List<Item> items)
        {
            for (int i = 1; i + 1 < items.Count; i++)
            {
                if (!(items[i].isOp("+") || items[i].isOp("-")) || !items[i - 1].endsOperand)
                {
                    continue;
                }
                int end = operandEnd(items, i + 1, false);
                if (end == i + 1 || !isPercentOperand(items, i + 1, end))
                {
                    continue;
                }
                if (end < items.Count && items[end].kind == ItemKind.Op && (items[end].text == "*" || items[end].text == "/" || items[end].text == "^"))
                {
                    // the share is taken first, then the rest applies to the sum
                    int level = 0;
                    int start = i - 1;
                    for (; start >= 0; start--)
                    {
                        if (items[start].kind == ItemKind.RParen) { level++; }
                        if (items[start].kind == ItemKind.LParen) { if (level == 0) { break; } level--; }
                        if (items[start].kind == ItemKind.Comma && level == 0) { break; }
                    }
                    start++;
                    items.Insert(end, new Item(ItemKind.RParen, ")"));
                    items.Insert(start, new Item(ItemKind.LParen, "("));
                    items.Insert(start, new Item(ItemKind.Func, "zgrp"));
                    i += 2;
                }
            }
        }

        bool isPercentOperand(List<Item> items, int start, int end)
        {
            Item first = items[start];
            if (first.kind == ItemKind.Value)
            {
                return values[int.Parse(first.text.Substring(3))].pct;
            }
            return first.kind == ItemKind.Func && (first.text == "zpct" || first.text == "zpctof");
        }

        // ------------------------------------------------------------------ working it out

        /// <summary>The items, brackets balanced, put in RPN order.</summary>
        RPN rpnOf(List<Item> items)
        {
            balance(items);
            StringBuilder sb = new StringBuilder();
            foreach (Item it in items)
            {
                sb.Append(it.text).Append(' ');
            }
            RPN rpn = newRPN();
            rpn.createRPN(sb.ToString());
            return rpn;
        }

        /// <summary>Orders the items with RPN, finds the answer's units and works out the number.</summary>
        Result evaluateItems(List<Item> items, List<UnitPart> target)
        {
            if (items == null || items.Count == 0)
            {
                return null;
            }
            RPN rpn = rpnOf(items);
            if (rpn.rpnSize == 0)
            {
                return null;
            }
            bool mixed = false;
            Dictionary<string, udata> found;
            try
            {
                found = rpn.discoverUnitType(ref mixed);
            }
            catch (Exception)
            {
                found = new Dictionary<string, udata>();
            }

            Result result = new Result();
            Dictionary<string, string> shown = new Dictionary<string, string>();
            if (target != null)
            {
                Dictionary<string, int> want = new Dictionary<string, int>();
                foreach (UnitPart p in target)
                {
                    string m = units[p.unit].Measure.ToString();
                    shown[m] = p.unit;
                    want[m] = p.degree;
                    result.units.Add(p);
                }
                foreach (KeyValuePair<string, udata> f in found)
                {
                    int d;
                    if (f.Value.degree != 0 && (!want.TryGetValue(f.Key, out d) || d != f.Value.degree))
                    {
                        mixed = true;
                    }
                }
                foreach (KeyValuePair<string, int> w in want)
                {
                    if (!found.ContainsKey(w.Key) || found[w.Key].degree != w.Value)
                    {
                        mixed = true;
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<string, udata> f in found)
                {
                    if (f.Value.degree == 0 || !units.ContainsKey(f.Value.specificType))
                    {
                        continue;
                    }
                    string u = f.Value.specificType;
                    if (f.Key == measure.CURRENCY.ToString() && defaultOutputCurrency != null && defaultOutputCurrency != "auto" && units.ContainsKey(defaultOutputCurrency.ToLowerInvariant()))
                    {
                        u = defaultOutputCurrency.ToLowerInvariant();
                    }
                    shown[f.Key] = u;
                    result.units.Add(new UnitPart(u, f.Value.degree));
                }
            }
            result.mixed = mixed;
            result.val = run(rpn, shown, mixed);
            if (result.val == null)
            {
                return null;
            }
            return result;
        }

        /// <summary>Closes brackets left open and drops closing ones with no opening.</summary>
        static void balance(List<Item> items)
        {
            int level = 0;
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].kind == ItemKind.LParen) { level++; }
                if (items[i].kind == ItemKind.RParen)
                {
                    if (level == 0)
                    {
                        items.RemoveAt(i);
                        i--;
                        continue;
                    }
                    level--;
                }
            }
            for (; level > 0; level--)
            {
                items.Add(new Item(ItemKind.RParen, ")"));
            }
        }

        double unitFactor(string u, Dictionary<string, string> shown, bool mixed)
        {
            UnitInfo info = units[u];
            string m = info.Measure.ToString();
            string s;
            if (shown.TryGetValue(m, out s) && units.ContainsKey(s) && units[s].Value != 0)
            {
                return info.Value / units[s].Value;
            }
            return mixed ? 1 : info.Value;
        }

        Val run(RPN rpn, Dictionary<string, string> shown, bool mixed)
        {
            Stack<Val> stack = new Stack<Val>();
            for (int i = 0; i < rpn.rpnSize; i++)
            {
                string t = rpn.rpn[i];
                if (t == "¬" || t == "!" || t == "~")
                {
                    if (stack.Count < 1) { return null; }
                    Val a = stack.Pop();
                    if (t == "¬")
                    {
                        stack.Push(new Val(-a.v, a.pct));
                    }
                    else if (t == "!")
                    {
                        stack.Push(boolVal(!(a.v > 0)));
                    }
                    else
                    {
                        stack.Push(new Val(~Convert.ToInt32(a.v)));
                    }
                    continue;
                }
                if (isRPNOperator(t))
                {
                    if (stack.Count < 2) { return null; }
                    Val b = stack.Pop();
                    Val a = stack.Pop();
                    stack.Push(binary(a, b, t, rpn));
                    continue;
                }
                if (rpnFuncs.ContainsKey(t))
                {
                    int n = rpnFuncs[t].numParams;
                    if (stack.Count < n) { return null; }
                    Val[] args = new Val[n];
                    for (int k = n - 1; k >= 0; k--)
                    {
                        args[k] = stack.Pop();
                    }
                    stack.Push(function(t, args, rpn));
                    continue;
                }
                if (t.StartsWith("qqv"))
                {
                    stack.Push(values[int.Parse(t.Substring(3))]);
                    continue;
                }
                if (units.ContainsKey(t))
                {
                    stack.Push(new Val(unitFactor(t, shown, mixed)));
                    continue;
                }
                double d;
                if (double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    stack.Push(new Val(d));
                    continue;
                }
                return null;
            }
            if (stack.Count != 1)
            {
                return null;
            }
            return stack.Pop();
        }

        static bool isRPNOperator(string t)
        {
            switch (t)
            {
            case "+": case "-": case "*": case "/": case "^": case "<": case ">": case "<=": case ">=":
            case "==": case "!=": case "&&": case "||": case "&": case "|": case "<<": case ">>":
                return true;
            }
            return false;
        }

        static Val boolVal(bool b)
        {
            Val v = new Val(b ? 1 : -1);
            v.isBool = true;
            return v;
        }

        /// <summary>Works out one operator of RPN's table, the way RPN does, keeping percentages and truth values.</summary>
        Val binary(Val a, Val b, string op, RPN rpn)
        {
            switch (op)
            {
            case "+":
            case "-":
                {
                    double sign = op == "+" ? 1 : -1;
                    if (b.pct && !a.pct)
                    {
                        return new Val(a.v * (1 + sign * b.v));
                    }
                    return new Val(a.v + sign * b.v, a.pct && b.pct);
                }
            case "*":
                return new Val(a.v * b.v, a.pct && b.pct);
            case "/":
                return new Val(a.v / b.v, a.pct && !b.pct);
            case "^":
                return new Val(Math.Pow(a.v, b.v));
            case "==":
                return boolVal(a.v == b.v);
            case "!=":
                return boolVal(a.v != b.v);
            case "<":
                return boolVal(a.v < b.v);
            case ">":
                return boolVal(a.v > b.v);
            case "<=":
                return boolVal(a.v <= b.v);
            case ">=":
                return boolVal(a.v >= b.v);
            case "&&":
                return boolVal(a.v > 0 && b.v > 0);
            case "||":
                return boolVal(a.v > 0 || b.v > 0);
            }
            return new Val(parseRPNResult(rpn.evaluateRPN(new[] { invariant(a.v), invariant(b.v), op }, 3)));
        }

        static string invariant(double d)
        {
            return d.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>A function of the table, in the angle mode for the trigonometric ones; RPN works out the built-in ones.</summary>
        Val function(string f, Val[] args, RPN rpn)
        {
            switch (f)
            {
            case "zplain":
                return new Val(args[0].v) { isBool = args[0].isBool };
            case "zgrp":
                return args[0];
            case "zpct":
                return new Val(args[0].v / 100, true);
            case "zpctof":
                return new Val(args[0].v / args[1].v, true);
            case "zif":
                return args[0].v > 0 ? args[1] : args[2];
            case "around":
                return boolVal(args[0].v - args[1].v > -args[2].v && args[0].v - args[1].v < args[2].v);
            case "sum":
                return args[0];
            }
            string name = anglePrefix(f);
            string[] tokens = new string[args.Length + 1];
            for (int i = 0; i < args.Length; i++)
            {
                tokens[i] = invariant(args[i].v);
            }
            tokens[args.Length] = name;
            return new Val(parseRPNResult(rpn.evaluateRPN(tokens, tokens.Length)));
        }

        static readonly HashSet<string> angleFunctions = new HashSet<string> { "sin", "cos", "tan", "asin", "acos", "atan", "atan2" };

        string anglePrefix(string f)
        {
            if (angleFunctions.Contains(f))
            {
                switch (angleMode)
                {
                case "Degrees": return "d" + f;
                case "Gradians": return "g" + f;
                case "Turns": return "t" + f;
                }
                return "r" + f;
            }
            if (f == "cot" || f == "acot" || f == "sinh" || f == "cosh" || f == "tanh" || f == "asinh" || f == "acosh" || f == "atanh")
            {
                return "r" + f;
            }
            return f;
        }
    }
}
