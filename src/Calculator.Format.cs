/*
 * Turns a computed value and its unit parts into answer text. showValue picks the shape of the
 * answer (boolean, percent, currency sign in front, or a plain unit list) and hands the number to
 * formatNumber. formatNumber chooses by number base first, then by the notation in
 * mathNotationSet, and falls back to the Auto form of eight significant digits. Each call to
 * formatNumber builds a fresh NumberFormatInfo through answerFormat, so customNotation's change to
 * the group separator lasts only for that call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace OpalCalc
{
    /// <summary>How answers are shown: the notation, the culture's symbols, the number base, units and currencies.</summary>
    public partial class Calculator
    {
        NumberFormatInfo answerFormat()
        {
            // Cloning leaves the culture's own format object unchanged while the copy takes the
            // sheet's point and group symbols. The sign is fixed to a hyphen so that
            // customNotation's sign strip and the "-0" check in significant can look for it.
            NumberFormatInfo nf = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            nf.NumberDecimalSeparator = pointSymbol.ToString();
            nf.NumberGroupSeparator = groupSymbol;
            nf.NegativeSign = "-";
            return nf;
        }

        /// <summary>The answer text for a value and its units.</summary>
        string showValue(Val v, List<UnitPart> parts, bool mixed)
        {
            // The suffix is added to percent and number answers, but not to booleans.
            string warning = mixed ? " <warning: mixed types>" : "";
            if (v.isBool)
            {
                // Booleans are held as numbers: any positive value reads True, and zero or below
                // reads False.
                return v.v > 0 ? "True" : "False";
            }
            if (v.pct)
            {
                // A percent is stored as a fraction, so 0.25 shows as "25%"; it is formatted
                // without the money rule.
                return formatNumber(v.v * 100, false) + "%" + warning;
            }
            // Only the first known currency part is found, and the sign goes in front only when
            // its power is exactly 1. For example, $ with degree 1 and hour with degree -1 gives
            // "$5.00 /hour".
            UnitPart money = parts.Find(p => units.ContainsKey(p.unit) && units[p.unit].Measure == measure.CURRENCY);
            if (money != null && money.degree == 1)
            {
                string symbol = currencySymbol(money.unit);
                List<UnitPart> rest = parts.FindAll(p => p != money);
                string others = unitText(rest);
                if (symbol != null)
                {
                    return symbol + formatNumber(v.v, true) + (others != "" ? " " + others : "") + warning;
                }
                // A currency that has no sign keeps its code after the number, along with every
                // unit part, so a code-only currency gives "3.00 code".
                return formatNumber(v.v, true) + " " + unitText(parts) + warning;
            }
            string text = unitText(parts);
            // Here money is non-null only when the currency's power is not 1, for example a rate
            // per £. Such a value still gets the two-decimal form under Auto.
            return formatNumber(v.v, money != null) + (text != "" ? " " + text : "") + warning;
        }

        /// <summary>"£", "€" or "$" for the currencies that show a sign, null for those shown by their code.</summary>
        string currencySymbol(string unit)
        {
            switch (unit)
            {
            case "£":
            case "gbp":
                return "£";
            case "€":
            case "eur":
            case "euro":
            case "euros":
                return "€";
            case "$":
                return "$";
            }
            // Any other unit equal to dollarType, compared lower-cased, also shows as "$".
            return unit == (dollarType ?? "").ToLowerInvariant() ? "$" : null;
        }

        /// <summary>"cm^2 kg/sec": the units with a positive power, then "/" and the others.</summary>
        string unitText(List<UnitPart> parts)
        {
            StringBuilder top = new StringBuilder();
            StringBuilder bottom = new StringBuilder();
            foreach (UnitPart p in parts)
            {
                // Parts with power zero have cancelled out and are left out of the text.
                if (p.degree == 0)
                {
                    continue;
                }
                string name = p.unit;
                if (units.ContainsKey(name) && units[name].Measure == measure.CURRENCY)
                {
                    name = currencySymbol(name) ?? name;
                }
                int d = Math.Abs(p.degree);
                // With cm at 2, kg at 1 and sec at -1, top becomes "cm^2 kg" and bottom becomes
                // "/sec". Each negative part gets its own slash, so sec^-1 and h^-2 give
                // "/sec/h^2".
                string one = name + (d != 1 ? "^" + d : "");
                if (p.degree > 0)
                {
                    top.Append(top.Length > 0 ? " " : "").Append(one);
                }
                else
                {
                    bottom.Append("/").Append(one);
                }
            }
            return top.ToString() + bottom.ToString();
        }

        /// <summary>A number as the notation set, the number base and the culture show it; money has two decimals in the Auto notation.</summary>
        string formatNumber(double d, bool money)
        {
            NumberFormatInfo nf = answerFormat();
            if (double.IsNaN(d))
            {
                return "NaN";
            }
            if (double.IsInfinity(d))
            {
                return d > 0 ? "Infinity" : "-Infinity";
            }
            // Bases 2 to 36, other than 10, bypass notation, grouping and the money rule; the
            // conversion gets only the point symbol.
            if (numberBase != 10 && numberBase >= 2 && numberBase <= 36)
            {
                return NumberBase.ConvertBase10ToBaseX(d, numberBase, pointSymbol);
            }
            // A null setting counts as Auto, and an unknown name falls through the switch to the
            // Auto rules as well.
            string notation = mathNotationSet ?? "Auto";
            if (notation == "Custom")
            {
                return customNotation(d, money, nf);
            }
            switch (notation)
            {
            case "Accurate":
                return significant(d, 15, 15, 9, true, nf);
            case "Scientific":
                return d.ToString("0.0000000E+000", nf);
            case "Longdigits":
            case "Long digits":
                return longDigits(d, nf);
            case "Engineering":
                return engineering(d, nf);
            case "Financial":
                return d.ToString("N2", nf);
            case "Integer":
                // Halves round away from zero, so 2.5 gives 3 and -2.5 gives -3.
                return Math.Round(d, MidpointRounding.AwayFromZero).ToString("0", nf);
            }
            if (money)
            {
                return d.ToString("N2", nf);
            }
            // Auto uses 8 significant digits, and switches to the exponent form from 1e15 upward
            // and below 1e-8.
            return significant(d, 8, 15, 9, true, nf);
        }

        /// <summary>
        /// digits significant digits with grouping, or the exponent form at or above 10^major and
        /// below 10^-(minor-1).
        /// </summary>
        static string significant(double d, int digits, int major, int minor, bool grouping, NumberFormatInfo nf)
        {
            double a = Math.Abs(d);
            if (a != 0 && (a >= Math.Pow(10, major) || a < Math.Pow(10, -(minor - 1))))
            {
                // With digits 8 the pattern is "0.#######E+000", so 1.23456789e20 shows as
                // "1.2345679E+020".
                return d.ToString("0." + new string('#', digits - 1) + "E+000", nf);
            }
            // For d = 1234.56789 with digits 8, decimals is 4 and the format is "#,##0.####",
            // which gives "1,234.5679".
            int decimals = decimalsFor(a, digits);
            string format = (grouping ? "#,##0" : "0") + (decimals > 0 ? "." + new string('#', decimals) : "");
            // Math.Round accepts at most 15 digits, and decimalsFor can ask for more: 15 digits at
            // 1.5e-8 would need 22. Rounding first fixes the midpoint rule as away from zero.
            string s = Math.Round(d, Math.Min(decimals, 15), MidpointRounding.AwayFromZero).ToString(format, nf);
            // A small negative that rounds to zero would print "-0", so it is shown as "0".
            return s == "-0" ? "0" : s;
        }

        /// <summary>
        /// Returns the decimals needed for the given number of significant digits. For a = 0.0123
        /// with digits 8, magnitude is -2, so 9 decimals are needed; any a of 10^(digits-1) or more
        /// needs none.
        /// </summary>
        static int decimalsFor(double a, int digits)
        {
            if (a == 0)
            {
                return 0;
            }
            int magnitude = (int)Math.Floor(Math.Log10(a));
            return Math.Max(0, digits - 1 - magnitude);
        }

        /// <summary>
        /// Shows 15 significant digits with no grouping and no exponent form, so large values print
        /// every whole digit through F0.
        /// </summary>
        static string longDigits(double d, NumberFormatInfo nf)
        {
            double a = Math.Abs(d);
            int decimals = decimalsFor(a, 15);
            if (decimals > 0)
            {
                return d.ToString("0." + new string('#', decimals), nf);
            }
            return d.ToString("F0", nf);
        }

        /// <summary>
        /// The exponent is rounded down to a multiple of three, which keeps the mantissa in [1,
        /// 1000). For example, 12345 gives e 4, e3 3 and "12.345E3", while e = -4 gives e3 = -6.
        /// When given, decimals replaces the mantissa's fraction pattern, which otherwise keeps at
        /// least one optional place.
        /// </summary>
        static string engineering(double d, NumberFormatInfo nf, string decimals = null)
        {
            if (d == 0)
            {
                // Log10 of zero is negative infinity, so zero gets a fixed answer here.
                return "0E0";
            }
            int e = (int)Math.Floor(Math.Log10(Math.Abs(d)));
            int e3 = (int)Math.Floor(e / 3.0) * 3;
            double m = d / Math.Pow(10, e3);
            return m.ToString("0" + (decimals ?? "." + new string('#', Math.Max(decimalsFor(Math.Abs(m), 8), 1))), nf) + "E" + e3.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The notation window's own settings: a notation, rounding to roundPlace decimals
        /// (round, floor or ceiling), trailing zeros, a thousands separator, padding of the whole
        /// part and of the decimals, and where the exponent form starts.
        /// </summary>
        string customNotation(double d, bool money, NumberFormatInfo nf)
        {
            CustomNotation c = mathCustomNotation;
            // roundPlace is clamped to 0..15, the range Math.Round accepts.
            int place = Math.Max(0, Math.Min(15, c.roundPlace));
            double scale = Math.Pow(10, place);
            double r;
            switch (c.roundMode)
            {
            case "Floor":
                // Scaling applies Floor and Ceiling at the chosen place: with place 2, 2.347
                // floors to 2.34 and ceils to 2.35, and -2.347 floors to -2.35.
                r = Math.Floor(d * scale) / scale;
                break;
            case "Ceiling":
                r = Math.Ceiling(d * scale) / scale;
                break;
            default:
                r = Math.Round(d, place, MidpointRounding.AwayFromZero);
                break;
            }
            // A '#' pattern drops trailing zeros and a '0' pattern keeps them, so with place 3,
            // 2.5 shows as "2.5" or "2.500".
            string decimals = place > 0 ? "." + new string(c.removeExcessZeros ? '#' : '0', place) : "";
            bool grouping = !string.IsNullOrEmpty(c.tcomma);
            nf.NumberGroupSeparator = grouping ? c.tcomma : nf.NumberGroupSeparator;
            double a = Math.Abs(d);
            // Under Auto, the exponent form starts at 10^sciMajThreshold and below
            // 10^-sciDecThreshold. The engineering and exponent paths format d rather than r, so
            // only the pattern limits their digits.
            bool exponent = c.notation == "Scientific" || (c.notation == "Auto" && a != 0 && (a >= Math.Pow(10, c.sciMajThreshold) || a < Math.Pow(10, -c.sciDecThreshold)));
            if (c.notation == "Engineering")
            {
                return engineering(d, nf, decimals);
            }
            if (exponent)
            {
                return d.ToString("0" + decimals + "E+000", nf);
            }
            string s = r.ToString((grouping ? "#,##0" : "0") + decimals, nf);
            // The sign is taken off so padding goes between it and the digits: -5 with padleft 3
            // and '0' gives "-005". Group separators count toward the whole part's length.
            string sign = s.StartsWith("-") ? "-" : "";
            s = s.TrimStart('-');
            int point = s.IndexOf(nf.NumberDecimalSeparator, StringComparison.Ordinal);
            string whole = point < 0 ? s : s.Substring(0, point);
            string fraction = point < 0 ? "" : s.Substring(point + nf.NumberDecimalSeparator.Length);
            if (c.paddingMaj && whole.Length < c.padleft)
            {
                whole = whole.PadLeft(c.padleft, c.padsymbol);
            }
            // An empty fraction is padded too, so 7 with padright 3 and '0' gives "7.000".
            if (c.paddingDec && fraction.Length < c.padright)
            {
                fraction = fraction.PadRight(c.padright, c.padsymbol);
            }
            return sign + whole + (fraction != "" ? nf.NumberDecimalSeparator + fraction : "");
        }
    }
}
