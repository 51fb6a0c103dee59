using System;
using Core.Utils;
using Xunit;

namespace Core.Tests.Utils
{
    public class StringHelperTests
    {
        [Theory]
        [InlineData("it's", '\'', '\'', "'it''s'")]
        [InlineData("a]b", '[', ']', "[a]]b]")]
        [InlineData("a[b", '[', ']', "[a[b]")]
        [InlineData("''", '\'', '\'', "''''''")]
        public void QuoteDoublesEndQuoteAndUnQuoteReversesIt(string text, char start, char end, string quoted)
        {
            Assert.Equal(quoted, text.Quote(start, end));
            Assert.Equal(text, quoted.UnQuote(start, end));
        }

        [Theory]
        [InlineData("'it''s' x", 0, "it's", 7)]     // stops just after the closing quote
        [InlineData("x'a''' b", 1, "a'", 6)]        // a doubled quote before the closing one
        [InlineData("'abc", 0, "'abc", 4)]          // unclosed: the rest, quote included
        [InlineData("ab cd", 3, "cd", 3)]           // no start quote: the rest, position kept
        [InlineData("ab", 2, "", 2)]
        [InlineData("ab", 3, "", 3)]
        public void UnQuoteFromPosition(string text, int position, string expected, int end)
        {
            Assert.Equal(expected, text.UnQuote(ref position, '\''));
            Assert.Equal(end, position);
        }

        [Fact]
        public void AdvanceMovesPastTheEndAndGivesNul()
        {
            int position = 0;
            Assert.Equal('c', "abc".Advance(ref position, 2));
            Assert.Equal('\0', "abc".Advance(ref position));
            Assert.Equal(3, position);
            Assert.Equal('\0', "abc".CharOrDefault(5));
            Assert.Equal('\0', ((string)null).CharOrDefault(0));
        }

        [Fact]
        public void NegativePositionThrows()
        {
            int position = -1;
            Assert.Throws<ArgumentOutOfRangeException>(() => "abc".CharOrDefault(-1));
            Assert.Throws<ArgumentOutOfRangeException>(() => "abc".Advance(ref position));
        }

        [Theory]
        [InlineData(null, "")]
        [InlineData("", "")]
        [InlineData("x", "X")]
        [InlineData("hello World", "Hello World")]
        public void UppercaseFirst(string text, string expected)
        {
            Assert.Equal(expected, text.UppercaseFirst());
        }
    }
}
