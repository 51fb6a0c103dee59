using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Core.Utils.StringFormat;
using Xunit;

namespace Core.Tests.StringFormat
{
    public class FormatDefinitionTests
    {
        [Fact]
        public void XmlRoundTrip()
        {
            var format = new FormatDefinition { AsTime = true };
            format.NumberFormat.FormatString = "#,##0.0;\"(\"#,##0.0\")\"";

            var element = format.SaveXml("format");
            var loaded = new FormatDefinition();
            loaded.LoadXml(element);

            Assert.Equal("format", element.Name.LocalName);
            Assert.True(loaded.AsTime);
            Assert.Equal(format.NumberFormat.FormatString, loaded.NumberFormat.FormatString);
        }

        [Fact]
        public void EditsOfTheNumberFormatAreRaised()
        {
            var format = new FormatDefinition();
            var changes = new List<string>();
            format.PropertyChanged += (s, e) => changes.Add(e.PropertyName);

            format.NumberFormat.FormatString = "0.0";
            format.AsTime = true;

            Assert.Equal(new[] { "NumberFormat", "AsTime" }, changes);
        }

        [Theory]
        [InlineData(false, "Standard", "1,234.56")]
        [InlineData(false, "0.0\"x\"", "1234.6x")]
        [InlineData(false, "0;0;0;0;0", "0;0;0;0;0")]
        [InlineData(true, "Standard", "20:35")]
        public void ToStringShowsSampleValue(bool asTime, string formatString, string expected)
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                var format = new FormatDefinition { AsTime = asTime };
                format.NumberFormat.FormatString = formatString;
                Assert.Equal(expected, format.ToString());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
