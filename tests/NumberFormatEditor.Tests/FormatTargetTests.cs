using System.Collections.Generic;
using NumberFormatEditor.Model;
using Xunit;

namespace NumberFormatEditor.Tests
{
    public class FormatTargetTests
    {
        [Fact]
        public void UseDBDefaultCountsOnlyWhileADefaultExists()
        {
            var target = new FormatTarget { UseDBDefault = true };
            var changes = new List<string>();
            target.PropertyChanged += (s, e) => changes.Add(e.PropertyName);

            Assert.False(target.UseDBDefault);
            target.DatabaseDefault = "0.00";
            Assert.True(target.UseDBDefault);
            target.DatabaseDefault = string.Empty;
            Assert.False(target.UseDBDefault);
            Assert.Equal(new[] { "DatabaseDefault", "UseDBDefault", "DatabaseDefault", "UseDBDefault" }, changes);
        }

        [Fact]
        public void CopyKeepsDefaultButNotItsUseNorTheFormat()
        {
            var source = new FormatTarget { DatabaseDefault = "0.00", UseDBDefault = true };
            source.Format.NumberFormat.FormatString = "0.0";

            var copy = new FormatTarget(source);

            Assert.Equal("0.00", copy.DatabaseDefault);
            Assert.False(copy.UseDBDefault);
            Assert.NotSame(source.Format, copy.Format);
            Assert.Equal("Standard", copy.Format.NumberFormat.FormatString);
        }
    }
}
