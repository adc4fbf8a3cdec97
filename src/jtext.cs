/*
 * Holds the built-in sheets as single strings: the QuickStart tutorial, five example sheets and
 * the note header for the stored variables file. Each sheet is fed to the calculator whole, and
 * each line gets one answer.
 */
namespace OpalCalc
{
    /// <summary>
    /// The texts of the sheet: the tutorial, the example sheets of the Help menu and the header of
    /// the user variables file. Lines are split by '\n'; a line starting with an apostrophe is a
    /// note with no answer. Form1.loadTutorial rewrites some tutorial examples for cultures that
    /// separate arguments with ';' or use ',' as the decimal point, so those stay word for word.
    /// </summary>
    public static class jtext
    {
        /// <summary>
        /// Each line's wording is what gets evaluated, so a change to a sum changes the answer
        /// shown beside it. The lines show one feature each, in order: plain sums, words and notes,
        /// labels, percentages, variables, functions, custom functions, units, currency, bases,
        /// dates, ans and total.
        /// </summary>
        public static string tutorial =
            "OpalCalc QuickStart\n" +
            "' Type a sum on a line and its answer shows on the right. Lines that start with an apostrophe are notes.\n" +
            "1+1\n" +
            "((1+4)*3)^2\n" +
            "' Words are skipped, and a note after a space and an apostrophe is ignored\n" +
            "40 oranges plus 20 apples\n" +
            "20 + 40 'twenty plus forty\n" +
            "' A label ends with a colon symbol : or semicolon symbol ; and the sum follows it\n" +
            "Label text then a colon symbol : or semicolon symbol ; 3 + 4\n" +
            "' Percentages\n" +
            "50 + 10%\n" +
            "10% of 500\n" +
            "' Name a value, then use it (2n means 2 times n)\n" +
            "n = 4 + 1\n" +
            "2n + n*2\n" +
            "' Functions take their arguments in brackets\n" +
            "average(10, 20, 60)\n" +
            "sqrt(16) + 4!\n" +
            "atan(1,1)\n" +
            "modulus(45,30)\n" +
            "' Make your own function, then use it\n" +
            "sq(x) = x^2 + 1\n" +
            "sq(3)\n" +
            "' Units convert with 'as' or 'in'\n" +
            "1m + 10cm\n" +
            "5in as cm\n" +
            "50mb / 10sec\n" +
            "' Currencies\n" +
            "£20 + £10\n" +
            "' Other number bases: g` is base 16\n" +
            "g`5a2.6\n" +
            "' Dates and times start with @\n" +
            "@ 10:00 to 12:51\n" +
            "ans as minutes\n" +
            "' ans is the last answer; total adds up the answers above since the last clear\n" +
            "clear\n" +
            "£1.50 + £2\n" +
            "£4\n" +
            "total\n" +
            "' Open the Options (F2) to change the notation, the colours and more.\n";

        /// <summary>
        /// Uses × for multiplication and a percentage off a price. total sums the item lines above
        /// it.
        /// </summary>
        public static string shopping =
            "' Shopping\n" +
            "bread: £1.20\n" +
            "milk: 2 × £0.90\n" +
            "apples: 6 × £0.35\n" +
            "cheese: £3.50 - 10%\n" +
            "coffee: £4.25\n" +
            "total\n";

        /// <summary>
        /// Defines wide, long and high, then builds area and walls from them. Later lines therefore
        /// depend on earlier ones, and units such as m^2 and £÷m^2 carry through the sums.
        /// </summary>
        public static string shoppingandroom =
            "' Shopping\n" +
            "paint: 2 × £18.99\n" +
            "brushes: £6.50\n" +
            "rollers: £8 - 25%\n" +
            "total\n" +
            "' The room\n" +
            "wide = 4m\n" +
            "long = 5.5m\n" +
            "high = 2.4m\n" +
            "area = wide × long\n" +
            "walls = 2 × (wide + long) × high\n" +
            "litres of paint: walls ÷ 10m^2 × 2\n" +
            "skirting: 2 × (wide + long) as cm\n" +
            "carpet: area × £15÷m^2\n";

        /// <summary>
        /// cd uses b, which is only defined on the next line, so the sheet depends on forward
        /// references settling. CalculatorRuleTests checks that behaviour with n and cd.
        /// </summary>
        public static string complexsums =
            "' Complex sums\n" +
            "34 + 32*(34/5 + 3*(456 + (70 + 50) - 65) + 56) + 67\n" +
            "sqrt(9)! + 4! + 5!\n" +
            "sin(0.125pi*2)\n" +
            "5E3 + 5E+3 + 5E-3\n" +
            "1/3\n" +
            "ans*3\n" +
            "cd = 4 + b\n" +
            "b = 3\n" +
            "(((4cd)cd)cd)cd\n" +
            "2^10 - 1\n" +
            "10 as hex\n" +
            "1/phi\n";

        /// <summary>
        /// CalculatorRuleTests appends a line to this sheet and reads answers by line index. Index
        /// 5 (done) must be "8 hours", from 3.5 + 4.5 hours, and index 8 (pay) must be £100.00,
        /// from 8 × £12.50. Adding or removing a line here shifts those indexes.
        /// </summary>
        public static string workday =
            "' A working day\n" +
            "clear\n" +
            "@ 9:00 to 12:30\n" +
            "@ 13:15 to 17:45\n" +
            "total for datetimes\n" +
            "done = total for datetimes as hours\n" +
            "target = 7.5 hours\n" +
            "overtime: done - target\n" +
            "pay: done × £12.50÷hour\n";

        /// <summary>
        /// Each date or time line starts with @. The ones without @ rely on "as time" to show a
        /// duration as a time.
        /// </summary>
        public static string datesandtimes =
            "' Dates and times start with @\n" +
            "@25th December 2014\n" +
            "ans + 4days\n" +
            "@1/1/10 to 1/1/11\n" +
            "@ 10:00 + 2hours\n" +
            "@4pm to 5pm as minutes\n" +
            "@start = 16 Mar 2012 10:00:00\n" +
            "@ start to 16 Mar 2012 10:30am\n" +
            "400minutes as time\n" +
            "1day + 2hours + 3minutes + 4seconds as time\n";

        /// <summary>
        /// Unlike the sheets, these lines end in \r\n and start with |. A line starting with | is a
        /// note in the user variables file, which is why the test file's "| ignored = 3" loads no
        /// variable.
        /// </summary>
        public static string varhelp =
            "| Your stored variables: each line below these notes holds one variable, as\r\n" +
            "| name = value\r\n" +
            "| for example: vat = 20%\r\n" +
            "| Lines starting with | are notes. Save this file, then restart the calculator for the variables to load.\r\n";
    }
}
