using Core.Utils;
using Xunit;

namespace Core.Tests.Utils
{
    public class MelmetixVersionInformationTests
    {
        [Fact]
        public void SerializedFormReadsBack()
        {
            var version = new MelmetixVersionInformation(4, 10, 1, 47, true);
            var copy = new MelmetixVersionInformation(version.Serialize());

            Assert.Equal("4,10,1,47,1", copy.Serialize());
            Assert.Equal(version.ToString(), copy.ToString());
        }

        [Theory]
        [InlineData("4,10,1,0,0", "4010 build 1")]         // normal: Major*1000+Minor, Build
        [InlineData("4,10,1,0,1", "4010 build 1b")]        // developer build
        [InlineData("4,10,1,47,0", "4.10 build 1 (47)")]   // OEM: reference build in brackets
        [InlineData("0,0,3,0,0", "ALPHA build 3")]
        [InlineData("4,10,1", "ALPHA build 0")]            // wrong field count gives all zero
        [InlineData("4,x,1,0,0", "4000 build 1")]          // an unreadable field is zero
        public void ToStringRules(string serialized, string expected)
        {
            Assert.Equal(expected, new MelmetixVersionInformation(serialized).ToString());
        }
    }
}
