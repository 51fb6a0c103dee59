using GaugeBuilder.Helpers;
using Xunit;

namespace GaugeBuilder.Tests.Components
{
    public class Md5HelperTests
    {
        [Theory]
        [InlineData("", "D41D8CD98F00B204E9800998ECF8427E")]
        [InlineData(@"C:\Gauges\needle.png", "5C0EC957178D3F44BC8F4592742DE4EF")]
        public void HashIsTheUpperCaseHexMd5OfTheText(string input, string expected)
        {
            Assert.Equal(expected, Md5Helper.CalculateMd5Hash(input));
        }
    }
}
