using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using GaugeBuilder.Model.Components;
using GaugeBuilder.Model.Message;
using Xunit;

namespace GaugeBuilder.Tests.Components
{
    public class ComponentModelBoundsTests
    {
        /// <summary>
        /// A gauge keeps the default constraints (origin at 0 or beyond); an image may lie anywhere.
        /// </summary>
        private static ComponentModelWithBounds Make(string kind)
        {
            return kind == "image" ? new ImageComponentModel() : (ComponentModelWithBounds)new GaugeComponentModel();
        }

        private static string Bounds(ComponentModelWithBounds model)
        {
            return string.Join(",", model.BoundsLeft, model.BoundsTop, model.BoundsWidth, model.BoundsHeight);
        }

        [Theory]
        [InlineData("gauge", 10.7, 5, 200, 80, "10,5,200,80")]
        [InlineData("gauge", -1, 5, 200, 80, "0,0,0,0")]
        [InlineData("gauge", 5, -1, 200, 80, "0,0,0,0")]
        [InlineData("image", -1, -5, 200, 80, "-1,-5,200,80")]
        public void SetBoundsAppliesOnlyWithinTheConstraints(string kind, double left, double top, double width, double height, string expected)
        {
            var model = Make(kind);

            model.SetBounds(new Rect(left, top, width, height));

            Assert.Equal(expected, Bounds(model));
        }

        [Theory]
        [InlineData("gauge", 40, 40, 30, 30, "0,0,70,70")]
        [InlineData("gauge", 10, 10, 20, 20, "0,0,50,50")]
        [InlineData("gauge", -10, 0, 20, 20, "0,0,50,50")]
        [InlineData("image", -10, 0, 20, 20, "-10,0,60,50")]
        public void ExpandBoundsToContainGrowsToTheUnionWithinTheConstraints(string kind, double left, double top, double width, double height, string expected)
        {
            var model = Make(kind);
            model.SetBounds(new Rect(0, 0, 50, 50));

            model.ExpandBoundsToContain(new Rect(left, top, width, height));

            Assert.Equal(expected, Bounds(model));
        }
    }

    /// <summary>
    /// Font broadcasts go through Messenger.Default and reach every live font model of the group,
    /// so these run alone.
    /// </summary>
    [CollectionDefinition("Font broadcasts", DisableParallelization = true)]
    public class FontBroadcastCollection
    {
    }

    [Collection("Font broadcasts")]
    public class FontBroadcastTests
    {
        [Theory]
        [InlineData(-1, 5, true)]
        [InlineData(2, 2, true)]
        [InlineData(2, 5, false)]
        [InlineData(2, -1, false)]
        public void FontAndColourReachTheSharedFontGroupOrUngroupedModels(int modelGroup, int messageGroup, bool applied)
        {
            var model = new TickScaleComponentModel { SharedFontGroupID = modelGroup };

            Messenger.Default.Send(new FontUpdatedMessage(messageGroup) { FontName = "Courier New", FontSize = 20, FontBold = true });
            Messenger.Default.Send(new FontColorUpdatedMessage(messageGroup) { FontColor = "#FF0000" });

            Assert.Equal(applied ? "Courier New" : "Arial", model.FontName);
            Assert.Equal(applied ? 20 : 12, model.FontSize);
            Assert.Equal(applied, model.FontBold);
            Assert.Equal(applied ? "#FF0000" : "#000000", model.FontColor);
        }

        [Fact]
        public void MissingNameSizeAndColourKeepTheirValuesWhileStylesAreOverwritten()
        {
            var model = new TickComponentModel { SharedFontGroupID = 7, FontName = "Verdana", FontSize = 9, FontBold = true, FontColor = "#00FF00" };

            Messenger.Default.Send(new FontUpdatedMessage(7) { FontName = "", FontItalic = true });
            Messenger.Default.Send(new FontColorUpdatedMessage(7));

            Assert.Equal("Verdana", model.FontName);
            Assert.Equal(9, model.FontSize);
            Assert.False(model.FontBold);
            Assert.True(model.FontItalic);
            Assert.Equal("#00FF00", model.FontColor);
        }
    }
}
