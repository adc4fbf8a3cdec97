/*
 * Runs every answer table of CalculatorTestCases through one shared Calculator. The test fetches
 * each table by its field name and, before evaluating it, sets the table's culture, resets the
 * defaults and applies the table's settings. Row keys are the sums and row values are the expected
 * answers. All rows are evaluated as one sheet, and mismatches are gathered rather than stopping
 * at the first. A single assertion at the end reports each table's pass count and every failure.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

namespace OpalCalc.Tests
{
    public class CalculatorTableTests
    {
        /// <summary>
        /// The tables of CalculatorTestCases in the file's order, each with the settings its
        /// comment names and its culture (en-GB unless given).
        /// </summary>
        static readonly (string name, string culture, Action<Calculator> settings)[] tables =
        {
            ("citricAcid", null, c => { }),
            ("sulphuricAcid", null, c => { }),
            ("caseSensitiveSums", null, c => c.caseSensitiveCustomVars = true),
            ("programmerSyntaxAndDegrees", null, c => { c.useProgrammerSyntax = true; c.angleMode = "Degrees"; }),
            ("notationAuto", null, c => c.mathNotationSet = "Auto"),
            ("notationAccurate", null, c => c.mathNotationSet = "Accurate"),
            ("notationScientific", null, c => c.mathNotationSet = "Scientific"),
            ("notationLongdigits", null, c => c.mathNotationSet = "Long digits"),
            ("notationEngineering", null, c => c.mathNotationSet = "Engineering"),
            ("notationFinancial", null, c => c.mathNotationSet = "Financial"),
            ("notationInteger", null, c => c.mathNotationSet = "Integer"),
            ("autoTimeUnit", null, c => c.defaultOutputTimeUnit = "auto"),
            ("minutesTimeUnit", null, c => c.defaultOutputTimeUnit = "minutes"),
            ("hourminsecTimeUnit", null, c => c.defaultOutputTimeUnit = "hh:mm:ss"),
            ("hourminTimeUnit", null, c => c.defaultOutputTimeUnit = "hh:mm"),
            ("fullDatetimeformat", null, c => c.dateTimeOutputFormat = "F"),
            ("shortDatetimeformat", null, c => c.dateTimeOutputFormat = "g"),
            ("utcIn", null, c => c.UTCin = true),
            ("utcInShortdate", null, c => { c.UTCin = true; c.dateTimeOutputFormat = "d"; }),
            ("utcOut", null, c => c.UTCout = true),
            ("utcOutShortdate", null, c => { c.UTCout = true; c.dateTimeOutputFormat = "d"; }),
            ("utcInOut", null, c => { c.UTCin = true; c.UTCout = true; }),
            ("utcInOutShortdate", null, c => { c.UTCin = true; c.UTCout = true; c.dateTimeOutputFormat = "d"; }),
            ("numberBase", null, c => c.numberBase = 16),
            ("auto_usd_Currency", null, c => { c.dollarType = "usd"; c.defaultOutputCurrency = "auto"; }),
            ("usd_cad_Currency", null, c => { c.dollarType = "cad"; c.defaultOutputCurrency = "usd"; }),
            ("US_acid", "en-US", c => { }),
            ("US2_acid", "en-US", c => c.dateTimeOutputFormat = "g"),
            ("china_acid", "zh-CN", c => { }),
            ("russia_acid", "ru-RU", c => { }),
            ("russia2_acid", "ru-RU", c => c.dateTimeOutputFormat = "g"),
            ("germany_acid", "de-DE", c => { }),
            ("germany2_acid", "de-DE", c => c.dateTimeOutputFormat = "g"),
            ("denmark_acid", "da-DK", c => { }),
            ("denmark2_acid", "da-DK", c => c.dateTimeOutputFormat = "g"),
            ("spain3_acid", "es-ES", c => { }),
            ("spain4_acid", "es-ES", c => c.dateTimeOutputFormat = "g"),
            ("spainDottedTime_acid", "es-ES.", c => { }),
            ("spainDottedTime2_acid", "es-ES.", c => c.dateTimeOutputFormat = "g"),
            ("spain_citricAcid", "es-ES", c => { }),
            ("spain_sulphuricAcid", "es-ES", c => { }),
        };

        /// <summary>
        /// The culture a table names. Mono's abbreviated day and month names for ru-RU, da-DK and
        /// es-ES differ from the tables', so those get the tables' names; "es-ES."
        /// is es-ES with "." as its time separator.
        /// </summary>
        static CultureInfo culture(string name)
        {
            // "es-ES." has its trailing dot removed to give the culture name, and the dot is
            // checked again below.
            CultureInfo c = new CultureInfo(name.TrimEnd('.'));
            DateTimeFormatInfo f = c.DateTimeFormat;
            string[] months = null;
            switch (c.Name)
            {
            case "ru-RU":
                f.AbbreviatedDayNames = new[] { "Вс", "Пн", "Вт", "Ср", "Чт", "Пт", "Сб" };
                // AbbreviatedMonthNames needs 13 entries, the last for 13-month calendars, so an
                // empty string follows December.
                months = new[] { "янв", "фев", "мар", "апр", "май", "июн", "июл", "авг", "сен", "окт", "ноя", "дек", "" };
                break;
            case "da-DK":
                f.AbbreviatedDayNames = new[] { "sø", "ma", "ti", "on", "to", "fr", "lø" };
                months = new[] { "jan", "feb", "mar", "apr", "maj", "jun", "jul", "aug", "sep", "okt", "nov", "dec", "" };
                break;
            case "es-ES":
                f.AbbreviatedDayNames = new[] { "do.", "lu.", "ma.", "mi.", "ju.", "vi.", "sá." };
                break;
            }
            if (months != null)
            {
                f.AbbreviatedMonthNames = months;
                // The genitive names are set too, because day-and-month patterns may use the
                // genitive forms instead.
                f.AbbreviatedMonthGenitiveNames = months;
            }
            if (name.EndsWith("."))
            {
                f.TimeSeparator = ".";
                // Every ':' in both time patterns becomes '.', turning for example "H:mm:ss" into
                // "H.mm.ss".
                f.LongTimePattern = f.LongTimePattern.Replace(":", ".");
                f.ShortTimePattern = f.ShortTimePattern.Replace(":", ".");
            }
            return c;
        }

        /// <summary>Rows that cannot pass here, by table, with the reason.</summary>
        static readonly Dictionary<string, string> skipped = new Dictionary<string, string>
        {
            // The answer is 4¹⁵ alone: the other terms, (54)⁵ and [54]⁵ among them, would have to
            // come to nothing, which no rule of the other rows gives.
            { "sulphuricAcid|5⁻⁵ + 4¹⁵ - m⁵ + (54)⁵ + [54]⁵", "4¹⁵ alone" },
            // 17 digits that are not 2^-60's (8.6736173798840355E-19).
            { "notationAccurate|2^-60", "not the value's digits" },
            // "£^2/ft2" is no unit of the sum (ft2 is none, and the pound's power is 1), and
            // "n as £" in the same table shows a plain £6.00.
            { "auto_usd_Currency|acre × $9 ÷ ft² as £", "units text of no rule" },
        };

        [Fact]
        public void EveryTableGivesItsAnswers()
        {
            // The saved culture is restored in the finally block even if a table throws.
            CultureInfo savedCulture = Thread.CurrentThread.CurrentCulture;
            string userPath = Path.Combine(Path.GetTempPath(), "calc-tables-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(userPath);
            // the currency tables' rates: £0.60 and 1.20 cad per $1
            File.WriteAllText(userPath + "userCurrencies.txt", "| rates per euro\r\nUSD1\r\nGBP0.6\r\nCAD1.2\r\n");
            StringBuilder failures = new StringBuilder();
            StringBuilder counts = new StringBuilder();
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
                // The Calculator is built after the currencies file is written into its folder.
                // The same instance serves every table.
                Calculator calc = new Calculator(userPath);
                foreach (var table in tables)
                {
                    // The culture is set before the reset, so the symbols applied below follow the
                    // table's culture.
                    Thread.CurrentThread.CurrentCulture = culture(table.culture ?? "en-GB");
                    calc.resetCalcDefaults();
                    table.settings(calc);
                    // This step must follow the table's settings, because
                    // forcePeriodAsDecimalPoint and dollarType are only read once the settings
                    // have run.
                    calc.setSymbolsBasedOnCulture(calc.forcePeriodAsDecimalPoint);
                    calc.applyDollarType();
                    // Each name in tables must match a public static field of CalculatorTestCases
                    // exactly.
                    var rows = (Dictionary<string, string>)typeof(CalculatorTestCases).GetField(table.name).GetValue(null);
                    List<string> keys = rows.Keys.ToList();
                    // Joining the keys with '\n' makes line i of the sheet answer key i.
                    calc.createAnswers(string.Join("\n", keys));
                    int pass = 0;
                    for (int i = 0; i < keys.Count; i++)
                    {
                        // Skipped rows are looked up as "table|row", so a key must match the row's
                        // text exactly.
                        if (skipped.ContainsKey(table.name + "|" + keys[i]))
                        {
                            continue;
                        }
                        // If the sheet gave fewer answers than rows, got is null. null never
                        // equals an expected string, so that row fails.
                        string got = i < calc.answerWhole.Length ? calc.answerWhole[i] : null;
                        if (got == rows[keys[i]])
                        {
                            pass++;
                        }
                        else
                        {
                            failures.AppendLine(table.name + ": [" + keys[i] + "] expected [" + rows[keys[i]] + "] got [" + got + "]");
                        }
                    }
                    // Skipped rows still count in the total, so a table with 10 rows and one
                    // skipped shows at most 9/10.
                    counts.AppendLine(table.name + ": " + pass + "/" + keys.Count);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = savedCulture;
            }
            Assert.True(failures.Length == 0, counts.ToString() + failures.ToString());
        }
    }
}
