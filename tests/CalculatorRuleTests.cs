/*
 * Checks single calculator rules with xUnit facts. Each fact builds a fresh Calculator over its
 * own temporary folder, evaluates a sheet with createAnswers and compares answerWhole, one answer
 * per sheet line, or the flags it sets. Where a rule concerns files, the fact writes the file into
 * the folder before the Calculator is built.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace OpalCalc.Tests
{
    public class CalculatorRuleTests
    {
        static string newFolder()
        {
            // Ends with a separator because callers append file names directly, as in path +
            // "userFunctions.txt". The Guid keeps each call's files apart.
            string path = Path.Combine(Path.GetTempPath(), "calc-rules-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(path);
            return path;
        }

        static Calculator newCalculator(string path = null)
        {
            // The culture is set before the Calculator is built, and the culture symbols are
            // applied without forcing the period.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
            Calculator c = new Calculator(path ?? newFolder());
            c.setSymbolsBasedOnCulture(false);
            return c;
        }

        [Fact]
        public void ASheetThatNeverSettlesStopsAtMaxCycles()
        {
            Calculator c = newCalculator();
            // a and b feed each other, so the sheet never settles. With maxCycles at 4, the
            // warning is set and the second line shows "4".
            c.maxCycles = 4;
            c.createAnswers("a = b + 1\nb = a");
            Assert.True(c.cycleMaxWarning);
            Assert.Equal("4", c.answerWhole[1]);
        }

        [Fact]
        public void AForwardReferenceSettlesWithoutTheWarning()
        {
            Calculator c = newCalculator();
            // n refers to cd, which is defined one line later. It still settles to 5^2 = 25
            // without a warning.
            c.createAnswers("n = cd^2\ncd = 5");
            Assert.False(c.cycleMaxWarning);
            Assert.Equal("25", c.answerWhole[0]);
        }

        [Fact]
        public void AFunctionUsingAReservedJavascriptWordIsRefused()
        {
            Calculator c = newCalculator();
            // A parameter named new is refused, and the function is not stored under f.
            c.createAnswers("f(new) = new + 1");
            Assert.Equal("<error - function uses reserved Javascript word>", c.answerWhole[0]);
            Assert.False(c.customFuncs.ContainsKey("f"));
        }

        [Fact]
        public void ASheetFunctionIsKeptAsJavascriptThatAFileCanHoldForTheNextStart()
        {
            Calculator c = newCalculator();
            c.createAnswers("area(w,h) = w*h^2");
            Assert.True(c.rememberToAddToGUImenu);
            // The call gives 3 × 2^2 = 12. Assigning a variable with the function's name is an
            // error, and the bare name shows the function's definition.
            c.createAnswers("area(3,2)\narea = 1\narea");
            Assert.Equal(new[] { "12", "<error> `area` exists as a stored function", "area(w,h) = w*h^2" }, c.answerWhole);
            string code = c.customFuncs["area"].code;
            // The sheet's ^ becomes Math.pow, and the body is wrapped in brackets inside a return.
            Assert.Equal("function area(w,h) { return (w*Math.pow(h,2)); }", code);

            string path = newFolder();
            // The file holds a hand-written function that calls calcfn, plus the generated area
            // code. A Calculator built over that folder runs both: sqrt(9 + 16) = 5 and 1 × 2^2 =
            // 4, so the answer is 9.
            File.WriteAllText(path + "userFunctions.txt", "function hyp(a,b) { return calcfn('sqrt', a*a + b*b, 0, 0); }\r\n" + code + "\r\n");
            Calculator next = newCalculator(path);
            next.createAnswers("hyp(3,4) + area(1,2)");
            Assert.Equal("9", next.answerWhole[0]);
        }

        [Fact]
        public void TheDefaultUserFunctionsFileIsWrittenAndItsFunctionsRun()
        {
            string path = newFolder();
            Calculator c = newCalculator(path);
            // A fresh folder gets Form1.userFunctionsDefaultText as its functions file. Its
            // examples give 1 + 2 + 3 = 6 and 4 cm + 1 = 5 cm, keeping the unit.
            Assert.Equal(Form1.userFunctionsDefaultText, File.ReadAllText(path + "userFunctions.txt"));
            c.createAnswers("exampleSumFunction(1, 2, 3)\nexampleAddOneFunction(4cm)");
            Assert.Equal(new[] { "6", "5 cm" }, c.answerWhole);
        }

        [Fact]
        public void StoredVariablesComeFromUserVariablesFile()
        {
            string path = newFolder();
            // Lines starting with | are notes, so only shelf loads. "2 shelf" gives 160 cm, and
            // "ignored" gives an empty answer.
            File.WriteAllText(path + "userVariables.txt", "| name = value, one a line\r\nshelf = 80 cm\r\n| ignored = 3\r\n");
            Calculator c = newCalculator(path);
            Assert.Equal(new[] { "shelf" }, new System.Collections.Generic.List<string>(c.customStoredVars.Keys).ToArray());
            c.createAnswers("2 shelf\nignored");
            Assert.Equal(new[] { "160 cm", "" }, c.answerWhole);
        }

        [Fact]
        public void TheWordUnderTheMouseIsFoundAndExplained()
        {
            // Index 6 falls inside "sqrt", which spans indexes 4 to 7. previous(6) followed by
            // next(st.left) yields that whole word.
            GetToken st = new GetToken("n = sqrt(16) + 2", 0, "calc", true, '.', false);
            st.previous(6);
            st.next(st.left);
            Assert.Equal("sqrt", st.token);
            Calculator c = newCalculator();
            Assert.StartsWith("sqrt (n)", c.convertTokenToHelp(st.token));
            // A word with no meaning to the calculator gets empty help.
            Assert.Equal("", c.convertTokenToHelp("oranges"));
        }

        [Fact]
        public void ForcePeriodKeepsThePointUnderACommaCulture()
        {
            Calculator c = newCalculator();
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            // Under de-DE, forcing the period keeps '.' as the point and uses ',' between function
            // arguments. 1.5 × 1000 then shows as "1,500", with ',' grouping the thousands.
            c.setSymbolsBasedOnCulture(true);
            c.createAnswers("1.5*1000");
            Assert.Equal(new[] { '.', ',' }, new[] { c.pointSymbol, c.functionSeperatorSymbol });
            Assert.Equal("1,500", c.answerWhole[0]);
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
        }

        [Fact]
        public void ATimeUnitKeptInAVariableIsTheQuantityItShows()
        {
            Calculator c = newCalculator();
            c.createAnswers(jtext.workday + "done * 12.50 / hour");
            Assert.Equal(new[] { "8 hours", "£100.00", "100" }, new[] { c.answerWhole[5], c.answerWhole[8], c.answerWhole[9] });
        }

        [Fact]
        public void ForcePeriodReadsDateLinesUnderADottedGroupCulture()
        {
            Calculator c = newCalculator();
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            c.setSymbolsBasedOnCulture(true);
            // Even with the period forced, 15.11.1990 reads as a German date: adding 1.5 days
            // gives Friday 16 Nov 1990 at 12:00. 3600.5 seconds shows as 01:00:00, 2 hours × 1.5
            // gives 03:00:00, and 32000 + 0.5 keeps its fraction.
            c.createAnswers("@15.11.1990 + 1.5days\n3600.5 seconds as time\n@2:00:00 * 1.5\n@32000 + 0.5");
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
            Assert.Equal(new[] { "Fr 16 Nov 1990 12:00:00", "01:00:00", "03:00:00", "32,000.5" }, c.answerWhole);
        }

        [Fact]
        public void TheLastNonBlankAnswerSkipsLinesWithoutOne()
        {
            Calculator c = newCalculator();
            c.createAnswers("2+2\n'note\n\nhello");
            Assert.Equal("4", c.returnLastNonBlankAnswer(3));
        }

        [Fact]
        public void TheCustomNotationRoundsAndPads()
        {
            Calculator c = newCalculator();
            c.mathNotationSet = "Custom";
            c.mathCustomNotation.roundPlace = 2;
            c.mathCustomNotation.roundMode = "Floor";
            c.mathCustomNotation.removeExcessZeros = false;
            c.mathCustomNotation.tcomma = "";
            c.mathCustomNotation.paddingMaj = true;
            c.mathCustomNotation.padleft = 4;
            // Floor to 2 places turns 5/3 into 1.66, and padding the whole part to 4 digits gives
            // "0001.66". 12345.678 already has 5 whole digits, so it only floors to 12345.67, with
            // no grouping because tcomma is empty.
            c.createAnswers("5/3\n12345.678");
            Assert.Equal(new[] { "0001.66", "12345.67" }, c.answerWhole);
        }

        [Fact]
        public void AsAnyBaseConvertsToThatBase()
        {
            Calculator c = newCalculator();
            // 50 = 1 × 49 + 0 × 7 + 1, so base 7 gives 7`101.
            c.createAnswers("50 as 7`\n255 as z`\n10 as x`");
            Assert.Equal(new[] { "7`101", "z`7a", "g`a" }, c.answerWhole);
        }

        [Fact]
        public void TheCustomNotationTestsTheThresholdBeforeRoundingAndGivesEngineeringItsPlaces()
        {
            Calculator c = newCalculator();
            c.mathNotationSet = "Custom";
            c.mathCustomNotation.roundPlace = 2;
            c.mathCustomNotation.sciDecThreshold = 3;
            // -0.000123 is compared with the threshold before rounding and goes scientific as
            // -1.23E-004. Rounding first would leave -0.00. The notation change only affects the
            // next sheet, where 2^30 = 1073741824 shows as 1.07E9.
            c.createAnswers("-0.000123");
            c.mathCustomNotation.notation = "Engineering";
            Assert.Equal("-1.23E-004", c.answerWhole[0]);
            c.createAnswers("2^30");
            Assert.Equal("1.07E9", c.answerWhole[0]);
        }

        [Fact]
        public void SuperscriptDigitsArePowers()
        {
            Calculator c = newCalculator();
            // 3² is 9, and (2+2)⁻¹ is 1/4 = 0.25.
            c.createAnswers("3²\n(2+2)⁻¹");
            Assert.Equal(new[] { "9", "0.25" }, c.answerWhole);
        }

        [Fact]
        public void APowerOfUnitsMultipliesTheirDegree()
        {
            Calculator c = newCalculator();
            // The number and the unit's degree are both raised: 2^3 m^(2 × 3) is 8 m^6, and 4^0.5
            // m^(2 × 0.5) is 2 m.
            c.createAnswers("(2m^2)^3\n(4m^2)^0.5");
            Assert.Equal(new[] { "8 m^6", "2 m" }, c.answerWhole);
        }

        [Fact]
        public void ReversePolishLogicKeepsFalseAndTheOrderOfOperators()
        {
            // False is -1: "or" of two false comparisons is false, and "not" of one is true.
            Calculator c = newCalculator();
            // Each line starts with a backslash and lists its postfix items separated by commas.
            // In the second line, 1 > 2 is false and 3 < 4 is true, so && gives false, shown as
            // -1.
            c.createAnswers("\\ 1,2,>,3,4,>,||\n\\ 1,2,>,3,4,<,&&\n\\ 1,2,>,!");
            Assert.Equal(new[] { "-1", "-1", "1" }, c.answerWhole);

            // A two-character operator before a bracket waits for what follows the bracket.
            RPN rpn = new RPN();
            rpn.createRPN("1 <= ( 2 ) + 3");
            // <= comes out after +, so the bracketed 2 and the + bind before the comparison. Each
            // item in rpnString is followed by a comma, including the last.
            Assert.Equal("1,2,3,+,<=,", rpn.rpnString);
        }
    }
}
