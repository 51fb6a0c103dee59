using System;
using System.Collections.Generic;
using System.Globalization;
using Core.Utils.StringFormat;
using Xunit;

namespace Core.Tests.StringFormat
{
    public class FormatAsNumberTests
    {
        private static FormatAsNumber Format(string formatString)
        {
            return new FormatAsNumber(CultureInfo.InvariantCulture) { FormatString = formatString };
        }

        [Theory]
        [InlineData("Standard", 1234.567, "1,234.57")]
        [InlineData("standard", -0.5, "-0.50")]
        [InlineData("", 1234.5, "1,234.50")]
        [InlineData("General number", 1234.5, "1234.5")]
        [InlineData("Percent", 0.1234, "12.34%")]
        [InlineData("Currency", 1234.5, "\u00a41,234.50")]
        public void NamedFormats(string formatString, double value, string expected)
        {
            Assert.Equal(expected, Format(formatString).FormatNumber(value));
        }

        [Fact]
        public void CustomPatternIsFormattedByDotNetInTheProvidersCulture()
        {
            var format = new FormatAsNumber(new CultureInfo("de-DE")) { FormatString = "#,##0.#0" };

            Assert.Equal("1.234,50", format.FormatNumber(1234.5));
        }

        [Theory]
        [InlineData(-1234.0, "(1,234)")]
        [InlineData(0.0, "zero")]
        [InlineData(null, "it's a\\b")]
        public void EachSectionFormatsItsValues(double? value, string expected)
        {
            Assert.Equal(expected, Format("#,##0;\"(\"#,##0\")\";\"zero\";it's a\\b").FormatNumber(value));
        }

        [Fact]
        public void MissingSectionsFallBack()
        {
            Assert.Equal(string.Empty, Format("0.0").FormatNumber(null));
        }

        [Fact]
        public void MalformedPatternThrowsFormatException()
        {
            Assert.Throws<FormatException>(() => Format("0;0;0;0;0").FormatNumber(1));
        }

        [Fact]
        public void SettingSectionsRewritesFormatString()
        {
            var format = Format("\"a;b\"0;(0);\"zero\"");
            var changes = new List<string>();
            format.PropertyChanged += (s, e) => changes.Add(e.PropertyName);

            Assert.Equal("\"a;b\"0", format[0]);
            Assert.Equal(FormatAsNumber.NumberFormatType.Special, format.FormatType);
            format[1] = string.Empty;
            Assert.Equal("\"a;b\"0;;\"zero\"", format.FormatString);
            format[2] = null;
            format[0] = string.Empty;
            Assert.Equal(string.Empty, format.FormatString);
            Assert.Equal(new[] { "FormatString", "FormatString", "FormatString" }, changes);
        }

        [Fact]
        public void EditableCopyWritesOutNamedFormat()
        {
            var standard = Format("Standard");

            var plain = new FormatAsNumber(standard, false);
            var editable = new FormatAsNumber(standard, true);

            Assert.Equal("Standard", plain.FormatString);
            Assert.Equal("#,##0.00", editable[0]);
            Assert.Equal(standard.FormatNumber(-1234.5), editable.FormatNumber(-1234.5));
        }

        [Theory]
        [InlineData("en-US")]
        [InlineData("nl-NL")]
        [InlineData("de-DE")]
        public void EditableCurrencyPrintsAsCurrency(string cultureName)
        {
            var culture = new CultureInfo(cultureName);
            var currency = new FormatAsNumber(culture) { FormatString = "Currency" };

            Assert.Equal(1234.5.ToString("C", culture), new FormatAsNumber(currency, true).FormatNumber(1234.5));
        }
    }
}
