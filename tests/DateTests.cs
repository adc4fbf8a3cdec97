/*
 * Checks DateCalc's reading and showing of dates, times and spans in the en-GB culture, with a
 * fresh user folder for each test. xUnit builds a new instance for each test, so the constructor's
 * folder, culture and calculator belong to that one test. Dispose puts back the culture captured
 * before the constructor changed it. Most cases send a text through answer and compare the result,
 * sometimes after changing calculator settings between calls.
 */
using System;
using System.Globalization;
using System.Threading;
using Xunit;

namespace OpalCalc.Tests
{
    /// <summary>Dates, times and spans after '@'. Run with TZ=Europe/London.</summary>
    public class DateTests : IDisposable
    {
        /// <summary>
        /// The field initializer runs before the constructor body sets en-GB, so this holds the
        /// thread's culture as the test found it.
        /// </summary>
        readonly CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture;
        readonly Calculator calculator;

        public DateTests()
        {
            TestSetup.NewUserFolder();
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
            calculator = new Calculator();
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = oldCulture;
        }

        string answer(string expression)
        {
            // Keeps only the answer text of the evaluation, which is the string the assertions
            // compare against.
            return DateCalc.evaluate(expression, calculator).answer;
        }

        [Theory]
        [InlineData("10/10/1500")]
        [InlineData("31/12/9999 + 1 day")]
        public void YearOutOfRangeIsAnError(string expression)
        {
            Assert.Equal("<error> - Year must be from 1601 to 9999", answer(expression));
        }

        [Theory]
        [InlineData("auto", "1.04:00:00", "80 minutes")]
        [InlineData("minutes", "1,680 minutes", "80 minutes")]
        [InlineData("hh:mm:ss", "1.04:00:00", "01:20:00")]
        [InlineData("hh:mm", "1.04:00", "01:20")]
        public void SpansShowInTheDefaultTimeUnit(string unit, string span, string minutes)
        {
            calculator.defaultOutputTimeUnit = unit;
            // 20/10 to 21/10 is 24 hours, and adding 4 gives 28: shown as 1.04:00:00
            // (days.hours:minutes:seconds), or as 28 × 60 = 1,680 minutes.
            Assert.Equal(span, answer("20/10/2010 to 21/10/2010 + 4hours"));
            Assert.Equal(minutes, answer("80 minutes"));
            // An explicit "as hours" overrides the default unit in every row.
            Assert.Equal("28 hours", answer("20/10/2010 to 21/10/2010 + 4hours as hours"));
        }

        [Theory]
        [InlineData(false, false, "Mon 28 May 2012 00:00:00")]
        [InlineData(true, false, "Mon 28 May 2012 01:00:00")]
        [InlineData(false, true, "Sun 27 May 2012 23:00:00")]
        [InlineData(true, true, "Mon 28 May 2012 00:00:00")]
        public void UtcReadsAndShowsTimesInUtc(bool utcIn, bool utcOut, string expected)
        {
            calculator.UTCin = utcIn;
            calculator.UTCout = utcOut;
            // London is an hour ahead of UTC in May. Midnight read as UTC shows as 01:00 local
            // time, and local midnight shown in UTC is 23:00 the day before.
            Assert.Equal(expected, answer("28/5/2012"));
        }

        [Fact]
        public void DaysAreAbsoluteTimeUnlessOnlyTheDateIsShown()
        {
            // Clocks go back on 28 Oct 2012, so 24 hours after local midnight is 23:00 the same
            // day. With only the date shown, the expected 29/10 counts the day on the calendar
            // instead.
            Assert.Equal("Sun 28 Oct 2012 23:00:00", answer("28/10/2012 + 1 day"));
            calculator.UTCout = true;
            calculator.dateTimeOutputFormat = "d";
            Assert.Equal("29/10/2012", answer("28/10/2012 + 1 day"));
        }

        [Fact]
        public void AVariableKeepsADate()
        {
            answer("start = 16 Mar 2012 10:00:00");
            Assert.Equal("00:30:00", answer("start to 16/3/2012 10:30am"));
        }

        [Theory]
        [InlineData("en-GB", "Thu 25 Dec 2014 16:05:06")]
        [InlineData("en-US", "Thu 25 Dec 2014 16:05:06")]
        [InlineData("zh-CN", "周四 25 12月 2014 16:05:06")]
        public void InsertedDateTimeReadsBack(string culture, string expected)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            Assert.Equal(expected, answer(DateCalc.dateTimeText(new DateTime(2014, 12, 25, 16, 5, 6))));
        }

        [Fact]
        public void LiveTimesKeepTheOutputTimerRunning()
        {
            calculator.createAnswers("1+1\n@now");
            Assert.True(calculator.updateOutputTimer);
            calculator.createAnswers("1+1\n@10:00");
            Assert.False(calculator.updateOutputTimer);
        }
    }
}
