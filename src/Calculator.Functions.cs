/*
 * Lets the sheet define and call its own functions through the Jint JavaScript engine.
 * defineFunction keeps a sheet definition in customFuncs and its raw body in functionBodies.
 * loadUserFunctions creates the engine, gives it the built-ins as calcfn, and registers each
 * function header found in userFunctions.txt. callFunction evaluates the arguments, then for a
 * sheet function rebuilds its JavaScript through javascriptFunction, which parses the body with
 * the calculator's own item and RPN passes and rewrites that RPN in javascriptOf. A body that
 * cannot be translated is evaluated by substituteFunction with the argument values bound as
 * temporary variables, and javascriptRun lets the engine re-execute a definition only when its
 * generated text changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace OpalCalc
{
    /// <summary>
    /// Own functions. "f(x,y) = x+y+1" on the sheet is kept in customFuncs (its JavaScript code
    /// and its readable form; "Save user functions" writes the code to userFunctions.txt), and the
    /// JavaScript functions of that file are loaded at start. All of them run in Jint. A call's answer carries the units of its first
    /// value, as RPN.discoverUnitType has it for own functions.
    /// </summary>
    public partial class Calculator
    {
        /// <summary>
        /// defineFunction refuses these as a function name or parameter name, because both become
        /// identifiers in the generated JavaScript.
        /// </summary>
        static readonly HashSet<string> reservedJavascriptWords = new HashSet<string> {
            "break", "case", "catch", "class", "const", "continue", "debugger", "default", "delete", "do", "else", "enum",
            "export", "extends", "false", "finally", "for", "function", "if", "implements", "import", "in", "instanceof",
            "interface", "let", "new", "null", "package", "private", "protected", "public", "return", "static", "super",
            "switch", "this", "throw", "true", "try", "typeof", "var", "void", "while", "with", "yield", "arguments", "eval" };

        /// <summary>
        /// Created in loadUserFunctions; until then callFunction yields null.
        /// </summary>
        Jint.Engine javascript;
        /// <summary>The JavaScript name of each own function, by its key in customFuncs.</summary>
        Dictionary<string, string> javascriptNames = new Dictionary<string, string>();
        /// <summary>The code last given to Jint for each function of the sheet.</summary>
        Dictionary<string, string> javascriptRun = new Dictionary<string, string>();
        /// <summary>The sum of each function of the sheet as typed, by its key in customFuncs.</summary>
        Dictionary<string, string> functionBodies = new Dictionary<string, string>();
        /// <summary>
        /// Set while javascriptFunction parses a body. An own-function call met during that parse
        /// sets translationFailed instead of running, and the translation then gives up.
        /// </summary>
        bool translating;
        bool translationFailed;

        /// <summary>"f(x,y) = x+y+1": keeps the function in customFuncs and answers "&lt;function&gt;".</summary>
        string defineFunction(string name, string parameters, string body)
        {
            List<string> names = new List<string>();
            // Parameters split on ';' when that is the separator and on ',' otherwise. Blank
            // entries are dropped, so "f() = 1" has no parameters and "f(x,,y)" has two.
            char sep = functionSeperatorSymbol == ';' ? ';' : ',';
            foreach (string p in parameters.Split(sep))
            {
                if (p.Trim() != "")
                {
                    names.Add(p.Trim());
                }
            }
            if (reservedJavascriptWords.Contains(name) || names.Exists(p => reservedJavascriptWords.Contains(p)))
            {
                return "<error - function uses reserved Javascript word>";
            }
            // Unless caseSensitiveCustomVars is set, "F" and "f" share one entry.
            string key = caseSensitiveCustomVars ? name : name.ToLowerInvariant();
            // All whitespace is removed from the body, so "x + y" and "x+y" read the same and a
            // change only in spacing leaves the stored function as it is.
            string readable = name + "(" + string.Join(functionSeperatorSymbol.ToString(), names.ToArray()) + ") = " + Regex.Replace(body, @"\s+", "");
            fdata old;
            if (!customFuncs.TryGetValue(key, out old) || old.readableCode != readable)
            {
                // This must be stored before javascriptFunction runs, which reads the body from
                // functionBodies.
                functionBodies[key] = body;
                Dictionary<string, string> ps = new Dictionary<string, string>();
                foreach (string p in names)
                {
                    ps[p] = "";
                }
                fdata f = new fdata(null, name + " (" + string.Join(",", names.ToArray()) + ")", name + "(" + string.Join(",", names.ToArray()) + ")", "Own function", readable, true, names.Count, ps);
                // When translation gives null, f.code holds the body wrapped verbatim in a
                // JavaScript function.
                f.code = javascriptFunction(key, f) ?? "function " + name + "(" + string.Join(",", names.ToArray()) + ") { return " + body + "; }";
                customFuncs[key] = f;
                // Dropping the cached name and code makes callFunction execute the new definition
                // on the next call.
                javascriptNames.Remove(key);
                javascriptRun.Remove(key);
                rememberToAddToGUImenu = true;
            }
            return "<function>";
        }

        /// <summary>Loads userFunctions.txt (written from Form1.userFunctionsDefaultText when missing) into customFuncs.</summary>
        void loadUserFunctions()
        {
            // A new engine each time drops the earlier definitions. calcfn is bound before the
            // file runs so its functions can reach the built-ins.
            javascript = new Jint.Engine();
            javascript.SetValue("calcfn", new Func<string, double, double, double, double>(builtinForJavascript));
            string path = userPath + "userFunctions.txt";
            string text;
            try
            {
                if (!File.Exists(path))
                {
                    // A missing file is written with the default text and then read. Any I/O
                    // failure returns before anything is registered.
                    File.WriteAllText(path, Form1.userFunctionsDefaultText);
                }
                text = File.ReadAllText(path);
            }
            catch (Exception)
            {
                return;
            }
            string all = wstring.toNewlineCarriageReturns(text);
            try
            {
                // The whole file runs once; a script error sets help and registers no function
                // from it.
                javascript.Execute(all);
            }
            catch (Exception)
            {
                help = "Error in userFunctions.txt";
                return;
            }
            // A name must begin with a letter or underscore. Each function's code runs up to the
            // next line that starts with "function", so text between two functions goes with the
            // one above it.
            foreach (Match m in Regex.Matches(all, @"function\s+([^\W\d]\w*)\s*\(([^)]*)\)"))
            {
                string name = m.Groups[1].Value;
                // Only the parameter count is used, so "a, b" gives 2.
                string[] ps = m.Groups[2].Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                int end = all.IndexOf("\nfunction", m.Index + 1);
                string code = end < 0 ? all.Substring(m.Index) : all.Substring(m.Index, end - m.Index);
                string key = caseSensitiveCustomVars ? name : name.ToLowerInvariant();
                // A null readableCode marks file functions; callFunction invokes them by name
                // without translating them again.
                customFuncs[key] = new fdata(code.Trim(), name + " (" + m.Groups[2].Value + ")", name + "(" + m.Groups[2].Value + ")", "Own function (userFunctions.txt)", null, true, ps.Length);
                javascriptNames[key] = name;
            }
        }

        /// <summary>The built-in functions, for the JavaScript of the sheet's functions: calcfn("sqrt", 9, 0, 0).</summary>
        double builtinForJavascript(string name, double a, double b, double c)
        {
            // An unknown name is given one argument. Past the third, arguments repeat c, so with
            // numParams 4 they are a, b, c, c.
            int n = rpnFuncs != null && rpnFuncs.ContainsKey(name) ? rpnFuncs[name].numParams : 1;
            Val[] args = new Val[n];
            double[] given = { a, b, c };
            for (int i = 0; i < n; i++)
            {
                args[i] = new Val(given[Math.Min(i, 2)]);
            }
            // The built-in runs on a fresh RPN, and only its number returns to JavaScript, without
            // units.
            return function(name, args, newRPN()).v;
        }

        /// <summary>
        /// The JavaScript of a function of the sheet, with the values of the names it reads as they
        /// are now; null when it cannot be had (units in it, or a call of another own function).
        /// </summary>
        string javascriptFunction(string key, fdata f)
        {
            string body;
            if (f.readableCode == null || f.parameters == null || !functionBodies.TryGetValue(key, out body))
            {
                return null;
            }
            string name = f.readableCode.Substring(0, f.readableCode.IndexOf('('));
            List<string> names = new List<string>(f.parameters.Keys);
            // A copy of the temporary variables receives the parameter bindings, and finally
            // restores the original dictionary whether translation succeeds or not.
            Dictionary<string, vdata> saved = customTempVars;
            customTempVars = new Dictionary<string, vdata>(saved, saved.Comparer);
            translating = true;
            translationFailed = false;
            try
            {
                foreach (string p in names)
                {
                    // Each parameter is bound as a value carrying its name, so javascriptOf writes
                    // the name rather than a number.
                    customTempVars[caseSensitiveCustomVars ? p : p.ToLowerInvariant()] = new vdata("param", p);
                }
                List<Item> items = buildItems(toInvariant(body));
                // An empty body, any unit, or a nested own-function call leaves no JavaScript
                // form.
                if (translationFailed || items.Count == 0 || items.Exists(it => it.kind == ItemKind.Unit))
                {
                    return null;
                }
                RPN rpn = rpnOf(items);
                string js = rpn.rpnSize == 0 ? null : javascriptOf(rpn);
                if (js == null)
                {
                    return null;
                }
                return "function " + name + "(" + string.Join(",", names.ToArray()) + ") { return " + js + "; }";
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                translating = false;
                customTempVars = saved;
            }
        }

        /// <summary>An expression in JavaScript from the order RPN gives; null when a word has none.</summary>
        string javascriptOf(RPN rpn)
        {
            // The two stacks move together: one holds expression text and the other holds whether
            // that expression is a percent, which changes how + and - combine.
            Stack<string> stack = new Stack<string>();
            Stack<bool> percent = new Stack<bool>();
            for (int i = 0; i < rpn.rpnSize; i++)
            {
                string t = rpn.rpn[i];
                if (t == "¬" || t == "!" || t == "~")
                {
                    if (stack.Count < 1) { return null; }
                    string a = stack.Pop();
                    bool p = percent.Pop();
                    // "¬" negates and keeps the percent flag. "!" gives -1 for a positive operand
                    // and 1 otherwise, matching the calculator's rule that positive means true.
                    stack.Push(t == "¬" ? "(-" + a + ")" : t == "!" ? "((" + a + ">0)?-1:1)" : "(~" + a + ")");
                    percent.Push(t == "¬" && p);
                    continue;
                }
                if (isRPNOperator(t))
                {
                    if (stack.Count < 2) { return null; }
                    string b = stack.Pop();
                    string a = stack.Pop();
                    bool pb = percent.Pop();
                    bool pa = percent.Pop();
                    string js;
                    switch (t)
                    {
                    case "+":
                    case "-":
                        // A percent added to a plain value scales it: 200 + 10% becomes
                        // "(200*(1+(10/100)))", which is 220. Two percents add plainly and stay a
                        // percent.
                        js = pb && !pa ? "(" + a + "*(1" + t + b + "))" : "(" + a + t + b + ")";
                        break;
                    case "^":
                        js = "Math.pow(" + a + "," + b + ")";
                        break;
                    case "==": case "!=": case "<": case ">": case "<=": case ">=":
                        // Comparisons give 1 for true and -1 for false, as the calculator's
                        // booleans do.
                        js = "((" + a + t + b + ")?1:-1)";
                        break;
                    case "&&": case "||":
                        // Operands count as true when they are above zero.
                        js = "((" + a + ">0" + t + b + ">0)?1:-1)";
                        break;
                    default:
                        js = "(" + a + t + b + ")";
                        break;
                    }
                    stack.Push(js);
                    percent.Push((t == "+" || t == "-") && pa && pb);
                    continue;
                }
                if (rpnFuncs.ContainsKey(t))
                {
                    int n = rpnFuncs[t].numParams;
                    if (stack.Count < n) { return null; }
                    string[] args = new string[n];
                    // Popping from the end puts the first argument in args[0]; their percent flags
                    // are discarded.
                    for (int k = n - 1; k >= 0; k--)
                    {
                        args[k] = stack.Pop();
                        percent.Pop();
                    }
                    switch (t)
                    {
                    case "zplain":
                    case "zgrp":
                        stack.Push(args[0]);
                        break;
                    case "zpct":
                        stack.Push("(" + args[0] + "/100)");
                        break;
                    case "zpctof":
                        stack.Push("(" + args[0] + "/" + args[1] + ")");
                        break;
                    case "zif":
                        // The condition is true when above zero, and only the chosen branch is
                        // evaluated.
                        stack.Push("((" + args[0] + ">0)?" + args[1] + ":" + args[2] + ")");
                        break;
                    default:
                        // Other built-ins go through calcfn with missing arguments passed as 0;
                        // arguments past the third are not passed.
                        stack.Push("calcfn('" + t + "'," + (n > 0 ? args[0] : "0") + "," + (n > 1 ? args[1] : "0") + "," + (n > 2 ? args[2] : "0") + ")");
                        break;
                    }
                    percent.Push(t == "zpct" || t == "zpctof");
                    continue;
                }
                if (t.StartsWith("qqv"))
                {
                    // "qqv" plus a number indexes values. A bound parameter is written by its
                    // name, and any other value is written as its number in invariant form.
                    Val v = values[int.Parse(t.Substring(3))];
                    stack.Push(v.name ?? "(" + invariant(v.v) + ")");
                    percent.Push(v.pct);
                    continue;
                }
                double d;
                // Any other token that isn't an invariant number has no JavaScript form, so the
                // whole translation fails.
                if (!double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    return null;
                }
                stack.Push(t);
                percent.Push(false);
            }
            // A well-formed expression leaves exactly one entry on the stack.
            return stack.Count == 1 ? stack.Pop() : null;
        }

        /// <summary>Runs an own function in Jint with the values of its arguments; null when it cannot be run.</summary>
        vdata callFunction(string key, List<string> args)
        {
            // Runs are refused while a body is being translated, so javascriptFunction falls back
            // to substitution.
            if (translating)
            {
                translationFailed = true;
                return null;
            }
            // depth counts nested calls, and more than 20 gives null; finally lowers the count
            // again even on failure.
            if (depth > 20)
            {
                return null;
            }
            depth++;
            try
            {
                List<Result> results = new List<Result>();
                foreach (string a in args)
                {
                    // Each argument is evaluated as its own expression, and one failure makes the
                    // whole call null.
                    Result r = evaluateItems(buildItems(a), null);
                    if (r == null)
                    {
                        return null;
                    }
                    results.Add(r);
                }
                fdata f = customFuncs[key];
                if (f.readableCode != null)
                {
                    // Sheet functions are translated again on every call because the generated
                    // code holds the current values of the names they read.
                    string code = javascriptFunction(key, f);
                    string run;
                    if (code == null)
                    {
                        return substituteFunction(key, f, results);
                    }
                    if (!javascriptRun.TryGetValue(key, out run) || run != code)
                    {
                        javascript.Execute(code);
                        javascriptRun[key] = code;
                        javascriptNames[key] = f.readableCode.Substring(0, f.readableCode.IndexOf('('));
                    }
                }
                if (javascript == null || !javascriptNames.ContainsKey(key))
                {
                    return null;
                }
                object[] numbers = new object[results.Count];
                for (int i = 0; i < results.Count; i++)
                {
                    numbers[i] = results[i].val.v;
                }
                Jint.Native.JsValue value = javascript.Invoke(javascriptNames[key], numbers);
                // Arguments pass as plain doubles. A boolean result becomes 1 or -1 and is flagged
                // so showValue prints True or False.
                Result answer = new Result { val = new Val(value.IsBoolean() ? (value.AsBoolean() ? 1 : -1) : value.AsNumber()) };
                answer.val.isBool = value.IsBoolean();
                if (results.Count > 0)
                {
                    // The answer takes the units of the first argument; a call with no arguments
                    // has none.
                    answer.units = results[0].units;
                }
                return answer.toVdata();
            }
            catch (Exception)
            {
                // A JavaScript error, a missing key or a failed conversion makes the call give
                // null.
                return null;
            }
            finally
            {
                depth--;
            }
        }

        /// <summary>A function of the sheet that has no JavaScript form: its sum with the values put in for its names.</summary>
        vdata substituteFunction(string key, fdata f, List<Result> results)
        {
            string body = functionBodies[key];
            List<string> names = new List<string>(f.parameters.Keys);
            Dictionary<string, vdata> saved = customTempVars;
            customTempVars = new Dictionary<string, vdata>(saved, saved.Comparer);
            try
            {
                for (int i = 0; i < names.Count; i++)
                {
                    // Missing arguments are bound as the number 0 and extra ones are ignored. The
                    // bindings shadow any variable under the same key until finally restores the
                    // original dictionary.
                    customTempVars[caseSensitiveCustomVars ? names[i] : names[i].ToLowerInvariant()] = i < results.Count ? results[i].toVdata() : new vdata("number", "0");
                }
                Result r = evaluateItems(buildItems(toInvariant(body)), null);
                return r == null ? null : r.toVdata();
            }
            finally
            {
                customTempVars = saved;
            }
        }
    }
}
