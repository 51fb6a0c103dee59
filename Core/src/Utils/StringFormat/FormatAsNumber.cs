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
    /// empty. The first three are handed to .NET's custom numeric format (an empty negative
    /// section falls back to the positive one with a minus sign, an empty zero section to the
    /// positive one); the empty section is text given back as it stands.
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
        /// <exception cref="FormatException">The pattern has more than four sections.</exception>
        public String FormatNumber(double? Number)
        {
            switch (FormatType)
            {
                case NumberFormatType.GeneralNumber:
                    return Number.HasValue ? Number.Value.ToString("G", _formatProvider) : string.Empty;
                case NumberFormatType.Currency:
                    return Number.HasValue ? Number.Value.ToString("C", _formatProvider) : string.Empty;
            }
            var sections = SplitSections(GetPattern());
            if (sections.Count > SectionCount) throw new FormatException("More than four sections in number format: " + _FormatString);
            if (!Number.HasValue) return sections.Count > 3 ? sections[3] : string.Empty;
            return Number.Value.ToString(string.Join(";", sections.Take(3)), _formatProvider);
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
                    // CurrencyPositivePattern: 0 "$n", 1 "n$", 2 "$ n", 3 "n $". The space is quoted
                    // with the symbol: two quoted pieces side by side read as a doubled quote.
                    switch (NfI.CurrencyPositivePattern)
                    {
                        case 1: return number + symbol;
                        case 2: return (NfI.CurrencySymbol + " ").Quote('\"') + number;
                        case 3: return number + (" " + NfI.CurrencySymbol).Quote('\"');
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
        #endregion
    }

}
