using GaugeBuilder.Helpers;
using Xunit;

namespace GaugeBuilder.Tests
{
    public class RecentGaugesManagerTests
    {
        [Fact]
        public void MostRecentFirstWithoutDuplicatesAndAtMostTen()
        {
            var manager = new RecentGaugesManager();
            for (var i = 0; i < 12; i++)
                manager.AddGaugeToRecentList("gauge" + i + ".cab");
            manager.AddGaugeToRecentList("gauge5.cab");

            Assert.Equal(10, manager.RecentList.Count);
            Assert.Equal("gauge5.cab", manager.RecentList[0]);
            Assert.Equal("gauge11.cab", manager.RecentList[1]);
            Assert.Single(manager.RecentList, p => p == "gauge5.cab");
            Assert.DoesNotContain("gauge1.cab", manager.RecentList);
            Assert.Equal(manager.RecentList, Properties.Settings.Default.RecentGauges);
        }
    }
}
