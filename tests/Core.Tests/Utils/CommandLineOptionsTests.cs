using Core.Utils;
using Xunit;

namespace Core.Tests.Utils
{
    public class CommandLineOptionsTests
    {
        [Fact]
        public void ParsesOptionsAndQuotedArgumentsAndWritesThemBack()
        {
            var options = new CommandLineOptions("app.exe -x=1 /y \"b c\" 'd''e'");

            Assert.Equal(new[] { "app.exe", "b c", "d'e" }, options.Arguments);
            Assert.Equal("1", options.Value("x"));
            Assert.True(options.Exists("y"));
            Assert.False(options.ExistsNotEmpty("y"));
            Assert.Equal("", options.Value("missing"));
            Assert.Equal("-x=1 -y app.exe \"b c\" d'e", options.ToString());

            var again = new CommandLineOptions(options.ToString());
            Assert.Equal(options.Arguments, again.Arguments);
            Assert.Equal("1", again.Value("x"));
        }

        [Fact]
        public void ArgumentListSplitsQueryIntoOptionsAndQuotesValuesWithSpaces()
        {
            var options = new CommandLineOptions(new[] { "-name=a b", "file?size=2&&flag" });

            Assert.Equal(new[] { "file" }, options.Arguments);
            Assert.Equal("2", options.Value("size"));
            Assert.True(options.Exists("flag"));
            Assert.Equal("a b", new CommandLineOptions(options.ToString()).Value("name"));
        }

        [Theory]
        [InlineData("-x=2 -x=3", "x", "3", "")]             // a later duplicate overwrites
        [InlineData("-X=2", "x", "", "")]                   // names are case-sensitive
        [InlineData("a?x=1&y=2", "y", "2", "a")]            // text after ? gives options
        [InlineData("f\"g\ta", "x", "", "f\"g|a")]          // quotes inside a token stay; tab separates
        [InlineData("\"open x", "x", "", "\"open x")]       // an unclosed quote keeps the rest as one argument
        public void Rules(string commandLine, string option, string value, string arguments)
        {
            var options = new CommandLineOptions(commandLine);

            Assert.Equal(value, options.Value(option));
            Assert.Equal(arguments, string.Join("|", options.Arguments));
        }

        [Theory]
        [InlineData("", true)]
        [InlineData(" \t ", true)]
        [InlineData("-x", false)]
        public void IsEmptyOnlyWithoutArgumentsAndOptions(string commandLine, bool empty)
        {
            Assert.Equal(empty, new CommandLineOptions(commandLine).IsEmpty);
        }
    }
}
