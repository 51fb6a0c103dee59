using System.Globalization;
using Core.Utils.StringFormat;
using Xunit;

namespace Core.Tests.Utils
{
    public class FormatAsDateTests
    {
        private static FormatAsDate Format(TimeUnit source, TimeUnit display)
        {
            return new FormatAsDate(CultureInfo.InvariantCulture) { SourceTimeUnit = source, DisplayTimeUnit = display };
        }

        [Fact]
        public void SecondsShownToMillisecondsUseTheProvidersSeparators()
        {
            var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            culture.NumberFormat.NumberDecimalSeparator = ",";
            culture.DateTimeFormat.TimeSeparator = ".";
            var format = new FormatAsDate(culture) { SourceTimeUnit = TimeUnit.Seconds, DisplayTimeUnit = TimeUnit.MilliSecs };

            Assert.Equal("1.02.05,500", format.FormatDate(3725.5));
            Assert.Equal("1.02.05,500", new FormatAsDate(format).FormatDate(3725.5));
        }

        [Theory]
        [InlineData(90, TimeUnit.Minutes, TimeUnit.Hours, "2")]             // days/hours: one rounded number
        [InlineData(-90, TimeUnit.Minutes, TimeUnit.Hours, "-2")]
        [InlineData(1.5, TimeUnit.Days, TimeUnit.Minutes, "36:00")]         // hours are not folded into days
        [InlineData(90, TimeUnit.Seconds, TimeUnit.Seconds, "1:30")]        // leading zero hours skipped
        [InlineData(59.6, TimeUnit.Minutes, TimeUnit.Minutes, "1:00")]      // rounding up carries
        [InlineData(59.4, TimeUnit.Minutes, TimeUnit.Minutes, "59")]
        [InlineData(59.9996, TimeUnit.Seconds, TimeUnit.MilliSecs, "1:00.000")]
        [InlineData(7200000, TimeUnit.MilliSecs, TimeUnit.Minutes, "2:00")]
        [InlineData(-90, TimeUnit.Seconds, TimeUnit.Seconds, "-1:30")]      // a negative time is its magnitude with a sign
        [InlineData(-3725.5, TimeUnit.Seconds, TimeUnit.MilliSecs, "-1:02:05.500")]
        [InlineData(0.4, TimeUnit.Seconds, TimeUnit.Seconds, "0")]          // zero still shows the display unit
        [InlineData(0, TimeUnit.Seconds, TimeUnit.MilliSecs, "000")]
        public void Rules(double number, TimeUnit source, TimeUnit display, string expected)
        {
            Assert.Equal(expected, Format(source, display).FormatDate(number));
        }
    }
}
