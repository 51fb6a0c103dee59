using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Core.Utils.StringFormat
{
    /// <summary>
    /// Formats numbers by a named format ("Standard", "General number", "Percent", "Currency") or
    /// by a custom pattern of up to four sections separated by ';': positive; negative; zero;
    /// empty. A section is made of '0' (required digit), '#' (optional digit), ',' (thousand
    /// separator; commas right before the decimal point divide by 1000 each), '.', '%' and
    /// literal text, quoted or escaped with a backslash. An empty negative section falls back to
    /// the positive one with a minus sign, an empty zero section to the positive one.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class FormatAsNumber : GalaSoft.MvvmLight.ObservableObject
    {
        #region Constants & Variables
        public enum NumberFormatType
        {
            Standard,
            GeneralNumber,
            Percent,
            Currency,
            /// <summary>
            /// A custom pattern; only this type has separate sections.
            /// </summary>
            Special
        }

        private const int SectionCount = 4;
        private static readonly string[] namedFormats = new[] { "Standard", "General number", "Percent", "Currency" };
        private string _FormatString = "Standard";
        IFormatProvider _formatProvider;
        #endregion

        #region Constructor
        public FormatAsNumber()
            : this(System.Globalization.CultureInfo.CurrentCulture)
        {

        }
        public FormatAsNumber(IFormatProvider FormatProvider)
        {
            _formatProvider = FormatProvider;
        }

        /// <summary>
        /// Copies the format of <paramref name="source"/>. With <paramref name="expandNamedFormat"/>
        /// a named format is written out as the custom pattern it stands for, so its sections can
        /// be edited.
        /// </summary>
        public FormatAsNumber(FormatAsNumber source, bool expandNamedFormat)
        {
            _formatProvider = source._formatProvider;
            _FormatString = expandNamedFormat ? source.GetPattern() : source.FormatString;
        }
        #endregion

        #region Properties
        public string FormatString
        {
            get { return _FormatString; }
            set
            {
                Set(() => FormatString, ref _FormatString, value);
            }
        }

        /// <summary>
        /// A named format, matched ignoring case; anything else is Special. An empty format string
        /// counts as Standard.
        /// </summary>
        public NumberFormatType FormatType
        {
            get
            {
                if (string.IsNullOrEmpty(_FormatString)) return NumberFormatType.Standard;
                int index = Array.FindIndex(namedFormats, n => string.Equals(n, _FormatString, StringComparison.OrdinalIgnoreCase));
                return index < 0 ? NumberFormatType.Special : (NumberFormatType)index;
            }
        }

        /// <summary>
        /// Section 0 positive, 1 negative, 2 zero, 3 empty; a missing section reads as empty.
        /// Setting a section rewrites FormatString without its trailing empty sections, so
        /// clearing every section gives an empty FormatString.
        /// </summary>
        public string this[int section]
        {
            get
            {
                var sections = SplitSections(_FormatString);
                return section < sections.Count ? sections[section] : string.Empty;
            }
            set
            {
                if (section < 0 || section >= SectionCount) throw new ArgumentOutOfRangeException("section");
                var sections = SplitSections(_FormatString);
                while (sections.Count < SectionCount) sections.Add(string.Empty);
                sections[section] = value ?? string.Empty;
                while (sections.Count > 0 && sections[sections.Count - 1].Length == 0) sections.RemoveAt(sections.Count - 1);
                FormatString = string.Join(";", sections);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Formats <paramref name="Number"/>; null is formatted with the empty section (its text
        /// taken literally), or as an empty string when there is none.
        /// </summary>
        /// <exception cref="FormatException">The pattern has more than four sections, an unclosed
        /// quote or a second decimal point.</exception>
        public String FormatNumber(double? Number)
        {
            NumberFormatInfo NfI = (NumberFormatInfo)_formatProvider.GetFormat(typeof(NumberFormatInfo));
            switch (FormatType)
            {
                case NumberFormatType.GeneralNumber:
                    return Number.HasValue ? Number.Value.ToString("G", _formatProvider) : string.Empty;
                case NumberFormatType.Currency:
                    return Number.HasValue ? Number.Value.ToString("C", _formatProvider) : string.Empty;
            }
            var sections = SplitSections(GetPattern());
            if (sections.Count > SectionCount) throw new FormatException("More than four sections in number format: " + _FormatString);
            string positive = sections[0];
            string negative = sections.Count > 1 ? sections[1] : string.Empty;
            string zero = sections.Count > 2 ? sections[2] : string.Empty;
            string empty = sections.Count > 3 ? sections[3] : string.Empty;

            if (!Number.HasValue)
            {
                var literal = new StringBuilder();
                foreach (var token in Tokenize(empty)) literal.Append(token.Literal ?? token.Kind.ToString());
                return literal.ToString();
            }
            double value = Number.Value;
            if (value == 0 && zero.Length > 0) return FormatSection(zero, 0, NfI);
            if (value < 0)
            {
                // The negative section carries its own sign (a "-" or brackets) and formats the
                // absolute value.
                if (negative.Length > 0) return FormatSection(negative, -value, NfI);
                return NfI.NegativeSign + FormatSection(positive, -value, NfI);
            }
            return FormatSection(positive, value, NfI);
        }

        /// <summary>
        /// The custom pattern a named format stands for; a custom format is returned unchanged.
        /// </summary>
        private string GetPattern()
        {
            switch (FormatType)
            {
                case NumberFormatType.Standard:
                    return "#,##0.00";
                case NumberFormatType.GeneralNumber:
                    return "0.##########";
                case NumberFormatType.Percent:
                    return "0.00%";
                case NumberFormatType.Currency:
                    NumberFormatInfo NfI = (NumberFormatInfo)_formatProvider.GetFormat(typeof(NumberFormatInfo));
                    string number = "#,##0" + (NfI.CurrencyDecimalDigits > 0 ? "." + new string('0', NfI.CurrencyDecimalDigits) : "");
                    string symbol = NfI.CurrencySymbol.Quote('\"');
                    // CurrencyPositivePattern: 0 "$n", 1 "n$", 2 "$ n", 3 "n $"
                    switch (NfI.CurrencyPositivePattern)
                    {
                        case 1: return number + symbol;
                        case 2: return symbol + "\" \"" + number;
                        case 3: return number + "\" \"" + symbol;
                        default: return symbol + number;
                    }
                default:
                    return _FormatString;
            }
        }

        /// <summary>
        /// Splits at each ';' outside quotes and escapes; quotes and escapes stay in the sections.
        /// </summary>
        private static List<string> SplitSections(string format)
        {
            var sections = new List<string>();
            if (string.IsNullOrEmpty(format)) return sections;
            var current = new StringBuilder();
            char quote = default(char);
            for (int i = 0; i < format.Length; i++)
            {
                char c = format[i];
                if (quote != default(char))
                {
                    if (c == quote) quote = default(char);
                }
                else if (c == '\'' || c == '\"')
                {
                    quote = c;
                }
                else if (c == '\\' && i + 1 < format.Length)
                {
                    current.Append(c);
                    c = format[++i];
                }
                else if (c == ';')
                {
                    sections.Add(current.ToString());
                    current.Clear();
                    continue;
                }
                current.Append(c);
            }
            sections.Add(current.ToString());
            return sections;
        }

        private struct Token
        {
            /// <summary>
            /// A format character ('0', '#', ',', '.', '%'), or '\0' for literal text.
            /// </summary>
            public char Kind;
            public string Literal;
        }

        /// <summary>
        /// Reads a section into format characters and literal text; a doubled quote inside quotes
        /// stands for the quote itself.
        /// </summary>
        private static IEnumerable<Token> Tokenize(string section)
        {
            int position = 0;
            char c = section.CharOrDefault(position);
            while (c != default(char))
            {
                if (c == '\'' || c == '\"')
                {
                    var text = new StringBuilder();
                    char quote = c;
                    c = section.Advance(ref position, 1);
                    while (c != quote || section.CharOrDefault(position + 1) == quote)
                    {
                        if (c == default(char)) throw new FormatException("Unclosed quote in number format: " + section);
                        text.Append(c);
                        c = section.Advance(ref position, c == quote ? 2 : 1);
                    }
                    yield return new Token { Literal = text.ToString() };
                    c = section.Advance(ref position, 1);
                }
                else if (c == '\\')
                {
                    c = section.Advance(ref position, 1);
                    if (c == default(char)) yield break;
                    yield return new Token { Literal = c.ToString() };
                    c = section.Advance(ref position, 1);
                }
                else
                {
                    yield return "0#,.%".Contains(c) ? new Token { Kind = c } : new Token { Literal = c.ToString() };
                    c = section.Advance(ref position, 1);
                }
            }
        }

        private string FormatSection(string section, double value, NumberFormatInfo NfI)
        {
            var tokens = Tokenize(section).ToList();
            int integerZeros = 0, minDecimals = 0, maxDecimals = 0, scaleCommas = 0, commaRun = 0;
            bool thousands = false, decimalPoint = false;
            foreach (var token in tokens)
            {
                if (token.Kind == ',' && !decimalPoint)
                {
                    commaRun++;
                    continue;
                }
                // A run of commas right before the decimal point scales, any other run separates
                // thousands.
                if (commaRun > 0)
                {
                    if (token.Kind == '.') scaleCommas += commaRun;
                    else thousands = true;
                    commaRun = 0;
                }
                switch (token.Kind)
                {
                    case '.':
                        if (decimalPoint) throw new FormatException("Second decimal point in number format: " + section);
                        decimalPoint = true;
                        break;
                    case '0':
                        if (decimalPoint) { minDecimals++; maxDecimals++; }
                        else integerZeros++;
                        break;
                    case '#':
                        if (decimalPoint) maxDecimals++;
                        break;
                    case '%':
                        value *= 100;
                        break;
                }
            }
            if (commaRun > 0) thousands = true;
            value /= Math.Pow(1000, scaleCommas);

            var number = FormatDigits(value, integerZeros, minDecimals, maxDecimals, thousands, NfI);
            // The number goes where the first digit placeholder stands; literal text and percent
            // signs keep their places around it.
            var sb = new StringBuilder();
            bool numberWritten = false;
            foreach (var token in tokens)
            {
                if (token.Kind == default(char)) sb.Append(token.Literal);
                else if (token.Kind == '%') sb.Append(NfI.PercentSymbol);
                else if (!numberWritten && token.Kind != ',')
                {
                    sb.Append(number);
                    numberWritten = true;
                }
            }
            return sb.ToString();
        }

        private static string FormatDigits(double value, int integerZeros, int minDecimals, int maxDecimals, bool thousands, NumberFormatInfo NfI)
        {
            // Fixed-point with the invariant culture gives plain digits, split at the point below.
            string digits = Math.Round(value, Math.Min(maxDecimals, 15), MidpointRounding.AwayFromZero)
                .ToString("F" + maxDecimals, CultureInfo.InvariantCulture);
            int point = digits.IndexOf('.');
            string integerPart = point < 0 ? digits : digits.Substring(0, point);
            string fraction = point < 0 ? string.Empty : digits.Substring(point + 1);
            fraction = fraction.Substring(0, minDecimals) + fraction.Substring(minDecimals).TrimEnd('0');

            integerPart = integerPart.TrimStart('0').PadLeft(integerZeros, '0');
            if (thousands)
            {
                for (int i = integerPart.Length - 3; i > 0; i -= 3)
                {
                    integerPart = integerPart.Insert(i, NfI.NumberGroupSeparator);
                }
            }
            return fraction.Length > 0 ? integerPart + NfI.NumberDecimalSeparator + fraction : integerPart;
        }
        #endregion
    }

}
