using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Xml;

namespace OpalCalc
{
    /// <summary>
    /// The unit and currency tables. Each UnitInfo.Value is relative to its measure's base unit, the
    /// one the userUnits.txt template names (meter, m², liter, kg, ...); a currency's Value is the
    /// number of euros one unit of it is worth.
    /// </summary>
    public partial class Calculator
    {
        /// <summary>The environment variable that holds the rates service's address (file:// or http://).</summary>
        public const string ratesUrlVariable = "CALC_RATES_URL";

        /// <summary>Where the last document read from the rates service is kept, in the user folder.</summary>
        const string ratesCacheFile = "currencyRates.xml";

        /// <summary>
        /// Built-in rates per euro, so currencies work before the first update and without the
        /// service. The ISO codes are the keys, and the names are shown in the Units menu.
        /// </summary>
        static readonly (string code, string name, double perEuro)[] defaultCurrencies =
        {
            ("eur", "Euro", 1),
            ("usd", "US dollar", 1.08),
            ("gbp", "British pound", 0.85),
            ("jpy", "Japanese yen", 160),
            ("chf", "Swiss franc", 0.95),
            ("cad", "Canadian dollar", 1.48),
            ("aud", "Australian dollar", 1.65),
            ("nzd", "New Zealand dollar", 1.8),
            ("cny", "Chinese yuan", 7.8),
            ("hkd", "Hong Kong dollar", 8.4),
            ("sgd", "Singapore dollar", 1.45),
            ("inr", "Indian rupee", 90),
            ("krw", "South Korean won", 1480),
            ("idr", "Indonesian rupiah", 17300),
            ("myr", "Malaysian ringgit", 4.8),
            ("php", "Philippine peso", 62),
            ("thb", "Thai baht", 38),
            ("twd", "Taiwan dollar", 35),
            ("sek", "Swedish krona", 11.4),
            ("nok", "Norwegian krone", 11.6),
            ("dkk", "Danish krone", 7.46),
            ("isk", "Icelandic krona", 150),
            ("pln", "Polish zloty", 4.3),
            ("czk", "Czech koruna", 25.2),
            ("huf", "Hungarian forint", 395),
            ("ron", "Romanian leu", 4.97),
            ("bgn", "Bulgarian lev", 1.9558),
            ("try", "Turkish lira", 36),
            ("rub", "Russian ruble", 100),
            ("ils", "Israeli shekel", 4),
            ("aed", "UAE dirham", 3.97),
            ("sar", "Saudi riyal", 4.05),
            ("zar", "South African rand", 19.8),
            ("brl", "Brazilian real", 6),
            ("mxn", "Mexican peso", 20),
        };

        /// <summary>Symbols and words that stand for a fixed currency code ("$" follows dollarType).</summary>
        static readonly (string alias, string code)[] currencyAliases =
        {
            ("£", "gbp"),
            ("€", "eur"),
            ("euro", "eur"),
            ("euros", "eur"),
        };

        /// <summary>
        /// Adds one unit under each of its keys. Only the first key is listed in the Units menu, by
        /// menuName; an empty menuName lists none.
        /// </summary>
        void addUnit(measure m, double value, string menuName, params string[] keys)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                units[keys[i]] = new UnitInfo(value, m, menuName, menuName != "" && i == 0);
            }
        }

        public void initUnits()
        {
            addUnit(measure.LENGTH, 1, "m (meter)", "m", "meter", "meters", "metre", "metres");
            addUnit(measure.LENGTH, 1000, "km (kilometer)", "km", "kilometer", "kilometers", "kilometre", "kilometres");
            addUnit(measure.LENGTH, 0.01, "cm (centimeter)", "cm", "centimeter", "centimeters", "centimetre", "centimetres");
            addUnit(measure.LENGTH, 0.001, "mm (millimeter)", "mm", "millimeter", "millimeters", "millimetre", "millimetres");
            addUnit(measure.LENGTH, 0.0254, "in (inch)", "in", "inch", "inches");
            addUnit(measure.LENGTH, 0.3048, "ft (foot)", "ft", "foot", "feet");
            addUnit(measure.LENGTH, 0.9144, "yd (yard)", "yd", "yard", "yards");
            addUnit(measure.LENGTH, 1609.344, "mile", "mile", "miles", "mi");
            addUnit(measure.LENGTH, 1852, "nmi (nautical mile)", "nmi");
            addUnit(measure.LENGTH, 9460730472580800, "lightyear", "lightyear", "lightyears");

            addUnit(measure.AREA, 1, "m² (square meter)", "m²");
            addUnit(measure.AREA, 1e-4, "cm² (square centimeter)", "cm²");
            addUnit(measure.AREA, 1e-6, "mm² (square millimeter)", "mm²");
            addUnit(measure.AREA, 1e6, "km² (square kilometer)", "km²");
            addUnit(measure.AREA, 0.00064516, "in² (square inch)", "in²");
            addUnit(measure.AREA, 0.09290304, "ft² (square foot)", "ft²");
            addUnit(measure.AREA, 0.83612736, "yd² (square yard)", "yd²");
            addUnit(measure.AREA, 10000, "hectare", "hectare", "hectares");
            addUnit(measure.AREA, 4046.8564224, "acre", "acre", "acres");

            addUnit(measure.VOLUME, 1, "l (liter)", "l", "liter", "liters", "litre", "litres");
            addUnit(measure.VOLUME, 0.001, "ml (milliliter)", "ml", "milliliter", "milliliters", "millilitre", "millilitres");
            addUnit(measure.VOLUME, 1000, "m³ (cubic meter)", "m³");
            addUnit(measure.VOLUME, 0.001, "cm³ (cubic centimeter)", "cm³");
            addUnit(measure.VOLUME, 0.016387064, "in³ (cubic inch)", "in³");
            addUnit(measure.VOLUME, 28.316846592, "ft³ (cubic foot)", "ft³");
            addUnit(measure.VOLUME, 0.56826125, "pint (UK pint)", "pint", "pints");
            addUnit(measure.VOLUME, 4.54609, "gallon (UK gallon)", "gallon", "gallons");
            addUnit(measure.VOLUME, 3.785411784, "usgallon (US gallon)", "usgallon", "usgallons");

            addUnit(measure.MASS, 1, "kg (kilogram)", "kg", "kilogram", "kilograms");
            addUnit(measure.MASS, 0.001, "g (gram)", "g", "gram", "grams");
            addUnit(measure.MASS, 1e-6, "mg (milligram)", "mg", "milligram", "milligrams");
            addUnit(measure.MASS, 1000, "tonne", "tonne", "tonnes");
            addUnit(measure.MASS, 0.028349523125, "oz (ounce)", "oz", "ounce", "ounces");
            addUnit(measure.MASS, 0.45359237, "lb (pound)", "lb", "lbs");
            addUnit(measure.MASS, 6.35029318, "stone", "stone", "stones");

            addUnit(measure.LINEDENSITY, 1, "kg\\m (kilograms per meter)", "kg\\m");
            addUnit(measure.LINEDENSITY, 0.001, "g\\m (grams per meter)", "g\\m");
            addUnit(measure.LINEDENSITY, 0.1, "g\\cm (grams per centimeter)", "g\\cm");
            addUnit(measure.LINEDENSITY, 0.45359237 / 0.3048, "lb\\ft (pounds per foot)", "lb\\ft");

            addUnit(measure.DENSITY, 1, "kg\\l (kilograms per liter)", "kg\\l");
            addUnit(measure.DENSITY, 0.001, "kg\\m³ (kilograms per cubic meter)", "kg\\m³");
            addUnit(measure.DENSITY, 1, "g\\cm³ (grams per cubic centimeter)", "g\\cm³");
            addUnit(measure.DENSITY, 0.001, "g\\l (grams per liter)", "g\\l");
            addUnit(measure.DENSITY, 0.45359237 / 28.316846592, "lb\\ft³ (pounds per cubic foot)", "lb\\ft³");

            addUnit(measure.ENERGY, 1, "joule", "joule", "joules");
            addUnit(measure.ENERGY, 1000, "kj (kilojoule)", "kj", "kilojoule", "kilojoules");
            addUnit(measure.ENERGY, 4.184, "cal (calorie)", "cal", "calorie", "calories");
            addUnit(measure.ENERGY, 4184, "kcal (kilocalorie)", "kcal");
            addUnit(measure.ENERGY, 3600, "wh (watt hour)", "wh");
            addUnit(measure.ENERGY, 3.6e6, "kwh (kilowatt hour)", "kwh");
            addUnit(measure.ENERGY, 1055.05585262, "btu (British thermal unit)", "btu", "btus");
            addUnit(measure.ENERGY, 1.602176634e-19, "ev (electronvolt)", "ev");

            addUnit(measure.FORCE, 1, "newton", "newton", "newtons");
            addUnit(measure.FORCE, 1000, "kn (kilonewton)", "kn");
            addUnit(measure.FORCE, 9.80665, "kgf (kilogram-force)", "kgf");
            addUnit(measure.FORCE, 0.45359237 * 9.80665, "lbf (pound-force)", "lbf");

            addUnit(measure.POWER, 1, "watt", "watt", "watts");
            addUnit(measure.POWER, 1000, "kw (kilowatt)", "kw", "kilowatt", "kilowatts");
            addUnit(measure.POWER, 745.69987158227022, "hp (horsepower)", "hp");
            addUnit(measure.POWER, 1055.05585262 / 3600, "btu\\hour (BTU per hour)", "btu\\hour");

            addUnit(measure.PRESSURE, 1, "pa (pascal)", "pa", "pascal", "pascals");
            addUnit(measure.PRESSURE, 100, "hpa (hectopascal)", "hpa");
            addUnit(measure.PRESSURE, 1000, "kpa (kilopascal)", "kpa");
            addUnit(measure.PRESSURE, 1e5, "bar", "bar", "bars");
            addUnit(measure.PRESSURE, 100, "mbar (millibar)", "mbar");
            addUnit(measure.PRESSURE, 101325, "atm (atmosphere)", "atm");
            addUnit(measure.PRESSURE, 6894.757293168361, "psi (pounds per square inch)", "psi");
            addUnit(measure.PRESSURE, 133.322387415, "mmhg (millimeters of mercury)", "mmhg");

            addUnit(measure.SPEED, 1, "m\\s (meters per second)", "m\\s");
            addUnit(measure.SPEED, 1 / 3.6, "kph (kilometers per hour)", "kph", "km\\h");
            addUnit(measure.SPEED, 0.44704, "mph (miles per hour)", "mph");
            addUnit(measure.SPEED, 0.3048, "ft\\s (feet per second)", "ft\\s");
            addUnit(measure.SPEED, 1852 / 3600.0, "knot", "knot", "knots");

            addUnit(measure.VOLUMESPREAD, 1, "l\\m² (liters per square meter)", "l\\m²");
            addUnit(measure.VOLUMESPREAD, 0.001, "ml\\m² (milliliters per square meter)", "ml\\m²");
            addUnit(measure.VOLUMESPREAD, 1e-4, "l\\hectare (liters per hectare)", "l\\hectare");

            addUnit(measure.TORQUE, 1, "nm (newton meter)", "nm");
            addUnit(measure.TORQUE, 0.45359237 * 9.80665 * 0.3048, "lbft (pound-foot)", "lbft");

            // One mm of rainfall is one kilogram of water on each square meter.
            addUnit(measure.MASSSPREAD, 1, "kg\\m² (kilograms per square meter)", "kg\\m²");
            addUnit(measure.MASSSPREAD, 0.001, "g\\m² (grams per square meter)", "g\\m²");
            addUnit(measure.MASSSPREAD, 1e-4, "kg\\hectare (kilograms per hectare)", "kg\\hectare");
            addUnit(measure.MASSSPREAD, 0.1, "tonne\\hectare (tonnes per hectare)", "tonne\\hectare");
            addUnit(measure.MASSSPREAD, 0.45359237 / 4046.8564224, "lb\\acre (pounds per acre)", "lb\\acre");

            // kb, mb, gb and tb are decimal bytes, kib to tib binary ones, kbit to tbit decimal bits.
            addUnit(measure.DATA, 1, "bit", "bit", "bits");
            addUnit(measure.DATA, 8, "byte", "byte", "bytes");
            addUnit(measure.DATA, 1e3, "kbit (kilobit)", "kbit");
            addUnit(measure.DATA, 1e6, "mbit (megabit)", "mbit");
            addUnit(measure.DATA, 1e9, "gbit (gigabit)", "gbit");
            addUnit(measure.DATA, 1e12, "tbit (terabit)", "tbit");
            addUnit(measure.DATA, 8e3, "kb (kilobyte)", "kb", "kilobyte", "kilobytes");
            addUnit(measure.DATA, 8e6, "mb (megabyte)", "mb", "megabyte", "megabytes");
            addUnit(measure.DATA, 8e9, "gb (gigabyte)", "gb", "gigabyte", "gigabytes");
            addUnit(measure.DATA, 8e12, "tb (terabyte)", "tb", "terabyte", "terabytes");
            addUnit(measure.DATA, 8 * Math.Pow(2, 10), "kib (kibibyte)", "kib");
            addUnit(measure.DATA, 8 * Math.Pow(2, 20), "mib (mebibyte)", "mib");
            addUnit(measure.DATA, 8 * Math.Pow(2, 30), "gib (gibibyte)", "gib");
            addUnit(measure.DATA, 8 * Math.Pow(2, 40), "tib (tebibyte)", "tib");

            // A year is 365 days, so "date - 1year" lands on the same date a year before.
            addUnit(measure.TIME, 0.001, "ms (millisecond)", "ms", "millisecond", "milliseconds");
            addUnit(measure.TIME, 1, "second", "second", "seconds", "sec", "secs");
            addUnit(measure.TIME, 60, "minute", "minute", "minutes", "mins");
            addUnit(measure.TIME, 3600, "hour", "hour", "hours", "hr", "hrs");
            addUnit(measure.TIME, 86400, "day", "day", "days");
            addUnit(measure.TIME, 604800, "week", "week", "weeks");
            addUnit(measure.TIME, 31536000, "year", "year", "years", "yr", "yrs");

            addUnit(measure.ACTIVITY, 1, "bq (becquerel)", "bq", "becquerel", "becquerels");
            addUnit(measure.ACTIVITY, 1e3, "kbq (kilobecquerel)", "kbq");
            addUnit(measure.ACTIVITY, 1e6, "mbq (megabecquerel)", "mbq");
            addUnit(measure.ACTIVITY, 1e9, "gbq (gigabecquerel)", "gbq");
            addUnit(measure.ACTIVITY, 3.7e10, "curie", "curie", "curies");

            addUnit(measure.CURRENCY, 1, "$ (dollar, as set in Options)", "$");
            addUnit(measure.CURRENCY, 1, "£ (British pound)", "£");
            addUnit(measure.CURRENCY, 1, "€ (Euro)", "€");
            addUnit(measure.CURRENCY, 1, "", "euro", "euros");
            foreach (var c in defaultCurrencies)
            {
                addUnit(measure.CURRENCY, 1 / c.perEuro, c.code + " (" + c.name + ")", c.code);
            }
            applyDollarType();
        }

        /// <summary>
        /// Reads userUnits.txt: lines "name_value_TYPE_label" (value relative to the base unit of
        /// TYPE); lines starting with '|' are comments.
        /// </summary>
        public void loadUserUnits()
        {
            foreach (string line in userFileLines("userUnits.txt"))
            {
                string[] parts = line.Split(new char[] { '_' }, 4);
                double value;
                measure m;
                if (parts.Length < 3 || parts[0].Trim() == ""
                    || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                    || !Enum.TryParse(parts[2].Trim(), true, out m) || !Enum.IsDefined(typeof(measure), m))
                {
                    continue;
                }
                string label = parts.Length == 4 ? parts[3].Trim() : parts[0].Trim();
                units[parts[0].Trim().ToLowerInvariant()] = new UnitInfo(value, m, label, false, true);
            }
        }

        /// <summary>
        /// Sets the currencies from the built-in rates, then from the rates saved by the last
        /// update, then from userCurrencies.txt.
        /// </summary>
        public void loadCurrencies()
        {
            foreach (var c in defaultCurrencies)
            {
                setCurrency(c.code, c.perEuro);
            }
            currenciesUpdated = "Currencies not updated yet: built-in rates";

            string cache = userPath + ratesCacheFile;
            if (File.Exists(cache))
            {
                try
                {
                    string date;
                    applyRates(parseRates(File.ReadAllText(cache), out date));
                    currenciesUpdated = "Currencies updated: " + File.GetLastWriteTime(cache).ToString("f") + ratesDateText(date);
                }
                catch
                {
                }
            }
            loadUserCurrencies();
            applyDollarType();
            dailyTimer = true;
        }

        /// <summary>The trimmed lines of a file in the user folder, without blank lines and the '|' comments; none when it is missing.</summary>
        IEnumerable<string> userFileLines(string file)
        {
            string path = userPath + file;
            if (!File.Exists(path))
            {
                yield break;
            }
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line != "" && !line.StartsWith("|"))
                {
                    yield return line;
                }
            }
        }

        /// <summary>
        /// userCurrencies.txt: lines such as "GHS2.2", a code and then its value equal to one euro;
        /// lines starting with '|' are comments.
        /// </summary>
        void loadUserCurrencies()
        {
            foreach (string line in userFileLines("userCurrencies.txt"))
            {
                int i = 0;
                while (i < line.Length && char.IsLetter(line[i]))
                {
                    i++;
                }
                double perEuro;
                if (i > 0 && double.TryParse(line.Substring(i).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out perEuro))
                {
                    setCurrency(line.Substring(0, i).ToLowerInvariant(), perEuro);
                }
            }
        }

        /// <summary>
        /// Sets a currency from its rate per euro, adding the code when it is new. A key that is a
        /// unit of another measure is left alone.
        /// </summary>
        void setCurrency(string code, double perEuro)
        {
            if (!(perEuro > 0) || double.IsInfinity(perEuro))
            {
                return;
            }
            if (!units.ContainsKey(code))
            {
                units[code] = new UnitInfo(1 / perEuro, measure.CURRENCY, code, true);
            }
            else if (units[code].Measure == measure.CURRENCY)
            {
                units[code].Value = 1 / perEuro;
            }
        }

        void applyRates(Dictionary<string, double> rates)
        {
            foreach (KeyValuePair<string, double> r in rates)
            {
                setCurrency(r.Key, r.Value);
            }
        }

        /// <summary>
        /// Reads a rates document: Cube elements with currency and rate attributes give the rates
        /// per euro, and a Cube with a time attribute their date. Throws on a document without
        /// rates.
        /// </summary>
        static Dictionary<string, double> parseRates(string text, out string date)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(text);
            Dictionary<string, double> rates = new Dictionary<string, double>();
            date = "";
            foreach (XmlElement e in doc.GetElementsByTagName("*"))
            {
                if (e.LocalName != "Cube")
                {
                    continue;
                }
                if (e.HasAttribute("time"))
                {
                    date = e.GetAttribute("time");
                }
                double rate;
                if (e.HasAttribute("currency") && double.TryParse(e.GetAttribute("rate"), NumberStyles.Float, CultureInfo.InvariantCulture, out rate) && rate > 0)
                {
                    rates[e.GetAttribute("currency").Trim().ToLowerInvariant()] = rate;
                }
            }
            if (rates.Count == 0)
            {
                throw new FormatException("the document holds no rates");
            }
            return rates;
        }

        static string ratesDateText(string date)
        {
            return date == "" ? "" : " (rates of " + date + ")";
        }

        /// <summary>Makes "$" the currency that dollarType names, and the other symbols theirs.</summary>
        public void applyDollarType()
        {
            string code = (dollarType ?? "").ToLowerInvariant();
            if (!units.ContainsKey(code) || units[code].Measure != measure.CURRENCY)
            {
                code = "usd";
            }
            copyCurrency(code, "$");
            foreach (var a in currencyAliases)
            {
                copyCurrency(a.code, a.alias);
            }
        }

        void copyCurrency(string code, string alias)
        {
            if (units.ContainsKey(code) && units.ContainsKey(alias))
            {
                units[alias].Value = units[code].Value;
            }
        }

        /// <summary>
        /// Reads the day's rates per euro from the rates service at the address in CALC_RATES_URL
        /// and keeps the document in the user folder for starts without the service. The outcome
        /// goes in help (the menu command shows nothing itself) and, on success, in
        /// currenciesUpdated; on failure the rates in use stay.
        /// </summary>
        public void updateCurrencies(bool showResult)
        {
            // Units switched off (or not loaded) means no currencies to update.
            if (!units.ContainsKey("eur"))
            {
                return;
            }
            if (dontContactWeb)
            {
                if (showResult)
                {
                    help = "Currencies not updated: the option not to contact the web is on";
                }
                return;
            }
            dailyTimer = true;

            string url = Environment.GetEnvironmentVariable(ratesUrlVariable);
            if (string.IsNullOrEmpty(url))
            {
                help = "Currencies not updated: no rates service address (" + ratesUrlVariable + " is not set)";
                return;
            }
            try
            {
                WebRequest request = WebRequest.Create(url);
                request.Timeout = 15000;
                string text;
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    text = reader.ReadToEnd();
                }
                string date;
                Dictionary<string, double> rates = parseRates(text, out date);

                applyRates(rates);
                loadUserCurrencies();
                applyDollarType();
                try
                {
                    File.WriteAllText(userPath + ratesCacheFile, text);
                }
                catch
                {
                }
                currenciesUpdated = "Currencies updated: " + DateTime.Now.ToString("f") + ratesDateText(date);
                help = "Currencies updated" + ratesDateText(date);
            }
            catch (Exception ex)
            {
                help = "Currencies not updated: " + ex.Message;
            }
        }
    }
}
