using Core.Service;
using Xunit;

namespace Core.Tests.Service
{
    public class FilterTests
    {
        [Theory]
        [InlineData("Text|*.txt|All|*.*", "Text *.txt,All *.*")]
        [InlineData("Text|*.txt|All", "Text *.txt")]   // an odd trailing piece is dropped
        [InlineData("", "")]
        public void ParseStringPairsDescriptionAndMask(string source, string expected)
        {
            var pairs = new System.Collections.Generic.List<string>();
            foreach (Filter filter in Filter.ParseString(source))
                pairs.Add(filter.Description + " " + filter.Mask);
            Assert.Equal(expected, string.Join(",", pairs));
        }
    }
}
