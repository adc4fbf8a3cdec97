/*
 * Checks units and currency rates read from the user folder and from a rates service.
 * newCalculator gives each test a calculator with a fresh user folder, web contact allowed, and
 * the units and currencies loaded. updateFrom points the rates service at a local file URI through
 * an environment variable, then restores the old value afterwards.
 */
using System;
using System.IO;
using Xunit;

namespace OpalCalc.Tests
{
    public class UnitsTests
    {
        static Calculator newCalculator()
        {
            string dir = TestSetup.NewUserFolder();
            Calculator c = new Calculator();
            c.userPath = dir;
            c.dontContactWeb = false;
            c.initUnits();
            c.loadCurrencies();
            return c;
        }

        static void updateFrom(Calculator c, string url)
        {
            string old = Environment.GetEnvironmentVariable(Calculator.ratesUrlVariable);
            Environment.SetEnvironmentVariable(Calculator.ratesUrlVariable, url);
            try
            {
                c.updateCurrencies(true);
            }
            finally
            {
                // Setting a null value removes the variable, so later tests see the environment as
                // it was before.
                Environment.SetEnvironmentVariable(Calculator.ratesUrlVariable, old);
            }
        }

        [Fact]
        public void UserUnitsLineIsRead()
        {
            Calculator c = newCalculator();
            // The "|" line is a comment. The next line gives a name, a value, a measure and a
            // fourth field, separated by underscores, with a trailing space.
            File.WriteAllText(c.userPath + "userUnits.txt", "| a comment\r\nhogh_238.480942_VOLUME_hogshead \r\n");
            c.loadUserUnits();

            Assert.Equal(238.480942, c.units["hogh"].Value);
            Assert.Equal(measure.VOLUME, c.units["hogh"].Measure);
            Assert.True(c.units["hogh"].userUnit);
        }

        [Fact]
        public void UpdateReadsTheRatesServiceAndKeepsItsRates()
        {
            Calculator c = newCalculator();
            string rates = c.userPath + "service.xml";
            File.WriteAllText(rates, "<Envelope><Cube><Cube time='2026-01-02'><Cube currency='USD' rate='2'/><Cube currency='GBP' rate='0.5'/></Cube></Cube></Envelope>");
            updateFrom(c, new Uri(rates).AbsoluteUri);

            // A unit's value is the reciprocal of the service's rate: USD at 2 gives 1/2 = 0.5,
            // and GBP at 0.5 gives 2. "$" and "£" share those values.
            Assert.Equal(0.5, c.units["usd"].Value, 10);
            Assert.Equal(0.5, c.units["$"].Value, 10);
            Assert.Equal(2, c.units["£"].Value, 10);
            Assert.StartsWith("Currencies updated", c.currenciesUpdated);

            // A later start without the service uses the saved rates.
            Calculator next = new Calculator();
            next.userPath = c.userPath;
            next.initUnits();
            next.loadCurrencies();
            Assert.Equal(0.5, next.units["usd"].Value, 10);
        }

        [Fact]
        public void UnreachableServiceKeepsTheRatesAndSaysWhy()
        {
            Calculator c = newCalculator();
            double usd = c.units["usd"].Value;
            updateFrom(c, new Uri(c.userPath + "missing.xml").AbsoluteUri);

            Assert.Equal(usd, c.units["usd"].Value);
            Assert.StartsWith("Currencies not updated", c.help);
        }

        [Fact]
        public void UserCurrencyCodeIsAdded()
        {
            Calculator c = newCalculator();
            File.WriteAllText(c.userPath + "userCurrencies.txt", "| comment\r\nGHS2.5\r\nUSD1\r\n");
            c.loadCurrencies();

            // GHS2.5 gives 1/2.5 = 0.4, and the USD1 line overrides the loaded dollar rate.
            Assert.Equal(0.4, c.units["ghs"].Value, 10);
            Assert.Equal(measure.CURRENCY, c.units["ghs"].Measure);
            Assert.Equal(1, c.units["$"].Value, 10);
        }
    }
}
