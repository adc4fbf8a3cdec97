using System;
using System.Collections.Generic;

namespace OpalCalc
{
    /// <summary>The built-in operators, functions, constants and words that the menus and the help list.</summary>
    public partial class Calculator
    {
        void initBuiltins()
        {
            addOp("+", "add", "Adds two numbers: 2 + 3 is 5. A percentage adds that share: 50 + 10% is 55", 11);
            addOp("-", "subtract", "Subtracts: 5 - 3 is 2. A percentage takes that share off: 50 - 10% is 45", 11);
            addOp("*", "multiply", "Multiplies: 2 * 3 is 6 (also × or x, or two values side by side: 2n)", 20);
            addOp("/", "divide", "Divides: 6 / 3 is 2 (also ÷)", 20);
            addOp("^", "power", "Raises to a power: 2^3 is 8", 30);
            addOp("%", "percent", "A percentage: 50 + 10% is 55; 10%20 is 10 as a percentage of 20 (50%)", 20);
            addOp("!", "factorial / not", "After a number, the factorial: 4! is 24. Before a value, logical not: !true is False", 50);
            addOp("~", "bitwise not", "Inverts the bits of a whole number: ~0 is -1", 50);
            addOp("==", "equal", "True when both sides are equal: 4 == 4 is True", 8);
            addOp("!=", "not equal", "True when the sides differ", 8);
            addOp("<", "less than", "True when the left side is smaller", 9);
            addOp(">", "greater than", "True when the left side is larger", 9);
            addOp("<=", "less or equal", "True when the left side is smaller or equal", 9);
            addOp(">=", "greater or equal", "True when the left side is larger or equal", 9);
            addOp("&&", "and", "True when both sides are true", 4);
            addOp("||", "or", "True when either side is true", 3);
            addOp("&", "bitwise and", "The bits set in both whole numbers: 6 & 3 is 2", 7);
            addOp("|", "bitwise or", "The bits set in either whole number: 2`00101 | 2`10010 is 23", 5);
            addOp("<<", "shift left", "Shifts the bits left: 1 << 4 is 16", 10);
            addOp(">>", "shift right", "Shifts the bits right: 16 >> 2 is 4", 10);
            addOp("=", "assign", "Names a value or a function: n = 4 + 1, f(x,y) = x*y", 0);
            addOp(":", "label", "Text before a colon is a label and is skipped: bought: £20", 0);
            addOp("'", "comment", "Text after a space and an apostrophe is a comment: 20 + 40 'twenty plus forty", 0);
            addOp("@", "date / time", "Starts a date or time sum: @ 10:00 to 12:51", 0);
            addOp("\\", "RPN", "At the start of a line, the rest is in reverse Polish notation: \\ 4,5,+ is 9", 0);

            addFunc("sqrt", 1, "n", "The square root: sqrt(9) is 3");
            addFunc("exp", 1, "n", "e raised to the power n");
            addFunc("ln", 1, "n", "The natural logarithm");
            addFunc("log", 2, "n,base", "The logarithm of n in a base; with one argument, base 10: log(100) is 2");
            addFunc("log2", 1, "n", "The logarithm in base 2");
            addFunc("log10", 1, "n", "The logarithm in base 10");
            addFunc("pow", 2, "n,power", "n raised to a power: pow(4,2) is 16");
            addFunc("root", 2, "n,degree", "The nth root: root(27,3) is 3");
            addFunc("abs", 1, "n", "The value without its sign");
            addFunc("sign", 1, "n", "1, 0 or -1 by the sign of n");
            addFunc("round", 1, "n", "Rounds to the nearest whole number");
            addFunc("roundm", 2, "n,places", "Rounds to a number of decimal places: roundm(3.14159,2) is 3.14");
            addFunc("floor", 1, "n", "Rounds down");
            addFunc("ceil", 1, "n", "Rounds up");
            addFunc("ceiling", 1, "n", "Rounds up", false);
            addFunc("factorial", 1, "n", "The factorial (also n!): factorial(4) is 24");
            addFunc("mod", 2, "n,base", "The remainder, always of the sign of the base: mod(7.5,5) is 2.5");
            addFunc("fmod", 2, "n,base", "The remainder, as mod", false);
            addFunc("tmod", 2, "n,base", "The remainder, of the sign of n");
            addFunc("emod", 2, "n,base", "The remainder, never negative");
            addFunc("min", 2, "a,b,...", "The smallest of the values");
            addFunc("max", 2, "a,b,...", "The largest of the values");
            addFunc("average", 2, "a,b,...", "The average of the values: average(10,20,60) is 30");
            addFunc("sum", 2, "a,b,...", "The sum of the values");
            addFunc("f2c", 1, "n", "Fahrenheit to Celsius");
            addFunc("c2f", 1, "n", "Celsius to Fahrenheit");
            addFunc("around", 3, "a,b,range", "True when a and b differ by less than range");
            addFunc("normalize", 3, "n,low,high", "Where n lies between low (0) and high (1)");
            addFunc("zif", 3, "condition,a,b", "a when the condition is true, else b: if(30>=29, 5, 6) is 5");
            foreach (string f in new[] { "sin", "cos", "tan", "cot", "asin", "acos", "atan", "acot", "sinh", "cosh", "tanh", "asinh", "acosh", "atanh" })
            {
                addFunc(f, 1, "n", "The " + f + " of an angle in the angle mode of the options (radians unless set)");
                addFunc("r" + f, 1, "n", "The " + f + " in radians", false);
            }
            addFunc("atan2", 2, "x,y", "The angle of the point (x,y), in the angle mode of the options");
            foreach (string p in new[] { "t", "d", "g" })
            {
                string mode = p == "t" ? "turns" : p == "d" ? "degrees" : "gradians";
                foreach (string f in new[] { "sin", "cos", "tan", "asin", "acos", "atan" })
                {
                    addFunc(p + f, 1, "n", "The " + f + " in " + mode + ": " + p + f + "(...)", false);
                }
                addFunc(p + "atan2", 2, "x,y", "atan2 in " + mode, false);
            }
            addFunc("ratan2", 2, "x,y", "atan2 in radians", false);
            addFunc("rgb2hex", 3, "red,green,blue", "A colour as hex text: rgb2hex(192,191,193) is #c0bfc1");
            addFunc("hex2rgb", 1, "hex", "A hex colour as red, green and blue: hex2rgb(c0 bf c1) is 192,191,193");

            addConst("pi", Math.PI, "π, 3.1415927");
            addConst("π", Math.PI, "π, 3.1415927");
            addConst("tau", Math.PI * 2, "τ = 2π");
            addConst("τ", Math.PI * 2, "τ = 2π");
            addConst("e", Math.E, "Euler's number, 2.7182818");
            addConst("phi", (1 + Math.Sqrt(5)) / 2, "the golden ratio, 1.618034");
            addConst("half", 0.5, "0.5: half of 5 is 2.5");
            addConst("quarter", 0.25, "0.25: quarter of 5 is 1.25");
            addConst("third", 1.0 / 3, "1/3");
            addConst("hundred", 100, "100");
            addConst("thousand", 1e3, "1,000: $6 thousand");
            addConst("million", 1e6, "1,000,000");
            addConst("billion", 1e9, "1,000,000,000");
            addConst("trillion", 1e12, "1,000,000,000,000");
            addConst("k", 1e3, "a thousand after a number: $500k");
            addConst("true", 1, "True");
            addConst("false", -1, "False");

            foreach (string s in new[] { "ans", "total", "subtotal", "count", "averageall", "anscount", "clear" })
            {
                builtinSpecial.Add(s);
            }
            foreach (string s in new[] { "plus", "minus", "times", "of", "per", "at", "as", "in", "to", "percent", "x", "rem", "if" })
            {
                operatorWords.Add(s);
            }
            foreach (string s in DateCalc.liveWords)
            {
                datetimeWords.Add(s);
            }
        }

        void addOp(string op, string help, string doc, int precedence)
        {
            operators[op] = new odata(help, doc, true, op == "-" || op == "!" || op == "~", precedence, op != "^");
        }

        void addFunc(string name, int numParams, string parameters, string doc, bool showInMenu = true)
        {
            builtinFuncs[name] = new fdata(null, name + " (" + parameters + ")", name + "(" + parameters + ")", doc, null, showInMenu, numParams);
        }

        void addConst(string name, double value, string help)
        {
            builtinConstants[name] = new vdata("number", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
            constantHelp[name] = help;
        }

        Dictionary<string, string> constantHelp = new Dictionary<string, string>();

        /// <summary>Help for the word under the mouse ("" when the word is none of the calculator's).</summary>
        public string convertTokenToHelp(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return "";
            }
            token = token.Trim();
            if (token == "if")
            {
                token = "zif";
            }
            if (builtinFuncs.ContainsKey(token))
            {
                return builtinFuncs[token].header.Replace("zif", "if") + ": " + builtinFuncs[token].doc;
            }
            if (operators.ContainsKey(token))
            {
                return token + "  " + operators[token].help + ": " + operators[token].doc;
            }
            if (constantHelp.ContainsKey(token) && builtinConstants.ContainsKey(token))
            {
                return token + ": constant, " + constantHelp[token];
            }
            if (customFuncs.ContainsKey(token))
            {
                fdata f = customFuncs[token];
                return "Own function: " + (f.readableCode ?? f.code);
            }
            vdata v = findVar(token);
            if (v != null)
            {
                return token + ": own variable, " + v.value;
            }
            if (units.ContainsKey(token))
            {
                UnitInfo u = units[token];
                return token + ": unit of " + u.Measure.ToString().ToLowerInvariant() + (u.defaultName != "" ? " (" + u.defaultName + ")" : "");
            }
            switch (token)
            {
            case "ans": return "ans: the answer of the last line with one";
            case "total": return "total: the sum of the answers above, since the last clear";
            case "subtotal": return "subtotal: the sum of the answers above, since the last total or subtotal";
            case "count": return "count: how many answers there are above, since the last clear";
            case "averageall": return "averageall: the average of the answers above, since the last clear";
            case "anscount": return "anscount: how many values the last answer's sum had";
            case "clear": return "clear: totals start again from the next line";
            case "as":
            case "in": return token + ": converts the answer: 5in as cm, 10 as hex, @4pm to 5pm as minutes";
            case "of": return "of: times: 10% of 500 is 50";
            case "per": return "per: divided by: 5m per second";
            case "plus": return "plus: adds";
            case "minus": return "minus: subtracts";
            case "percent": return "percent: 10percent is 10%";
            case "rem": return "rem: shows the whole quotient and the remainder: 7 ÷ 3 rem is 2 rem 1";
            }
            if (datetimeWords.Contains(token))
            {
                return token + ": the clock's date and time, after @";
            }
            return "";
        }
    }
}
