using System;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Core.Utils.StringFormat;
using GaugeBuilder.Helpers;
using GaugeBuilder.Model.Components.Pre2014;
using IHaveXml = GaugeBuilder.Model.Xml.Interfaces.IHaveXml;
using Xunit;

namespace GaugeBuilder.Tests.Cab
{
    /// <summary>
    /// The Pre2014 models keep their element of Configurator.xml in step with their properties,
    /// under the names the conversion strategies read back. (The gauge model reads the entry
    /// assembly's version, which a test host does not have.)
    /// </summary>
    public class Pre2014XmlTests
    {
        private static void Set(object model, string property, object value)
        {
            var info = model.GetType().GetProperty(property);
            info.SetValue(model, Convert.ChangeType(value, info.PropertyType));
        }

        private static string Read(XElement element, string path)
        {
            var names = path.Split('/');
            var owner = names.Take(names.Length - 1).Aggregate(element, (e, name) => e.Element(name));
            return (string)owner.Attribute(names.Last());
        }

        [Theory]
        [InlineData(typeof(ImageComponentModel), "BoundsTop", 7, "top", "7")]
        [InlineData(typeof(ImageComponentModel), "Clickable", true, "clickable", "true")]
        [InlineData(typeof(ImageComponentModel), "PrettyName", "Needle", "prettyName", "Needle")]
        [InlineData(typeof(RangeComponentModel), "Threshold", 12.5, "threshold", "12.5")]
        [InlineData(typeof(RangeComponentModel), "IconID", 2, "iconid", "2")]
        [InlineData(typeof(RangeComponentModel), "Inclusive", false, "inclusive", "false")]
        [InlineData(typeof(SpeedometerComponentModel), "Usage", "max", "usage", "max")]
        [InlineData(typeof(SpeedometerComponentModel), "ID", 4, "id", "4")]
        [InlineData(typeof(TickScaleComponentModel), "HideTicks", true, "hideticks", "true")]
        [InlineData(typeof(TickScaleComponentModel), "Name", "Speed", "name", "Speed")]
        [InlineData(typeof(TickScaleComponentModel), "FontSize", 10.5, "font/size", "10.5")]
        [InlineData(typeof(TickScaleComponentModel), "FontBold", true, "font/bold", "true")]
        public void PropertyChangeIsWrittenIntoTheElementSetXmlGave(Type type, string property, object value, string path, string expected)
        {
            var model = (IHaveXml)Activator.CreateInstance(type);
            var element = new XElement(model.GetXml());
            model.SetXml(element);

            Set(model, property, value);

            Assert.Same(element, model.GetXml());
            Assert.Equal(expected, Read(element, path));
        }

        [Fact]
        public void ImageXmlNamesItsFileAsTheSaveCopiesItAndKeepsIdAndRotation()
        {
            var model = new ImageComponentModel { FilePath = "/gauges/needle.PNG", BoundsWidth = 40, BoundsHeight = 100 };
            model.Filename = "needle.PNG";
            model.ID = 3;
            model.AddRotation();
            var xml = model.GetXml();

            Assert.Equal(Md5Helper.CalculateMd5Hash("/gauges/needle.PNG") + ".PNG", (string)xml.Attribute("source"));
            Assert.Equal("3", (string)xml.Attribute("id"));
            Assert.Equal("20,80,-90,90", string.Join(",", Read(xml, "rotate/center/left"), Read(xml, "rotate/center/top"),
                Read(xml, "rotate/span/minangle"), Read(xml, "rotate/span/maxangle")));

            // Without an id the icon reader takes the image as the icon's own, not a range's.
            model.ID = -1;
            model.RemoveRotation();
            Assert.Null(xml.Attribute("id"));
            Assert.Null(xml.Element("rotate"));
        }

        [Theory]
        [InlineData(typeof(TickComponentModel), "thLeft", "tvUp", "30", "49")]
        [InlineData(typeof(TickComponentModel), "thRight", "tvDown", "10", "40")]
        [InlineData(typeof(TickValueComponentModel), "thCenter", "tvCenter", "20", "44")]
        [InlineData(typeof(TickValueComponentModel), "thLeft", "tvDown", "30", "40")]
        public void TickXmlHoldsAlignmentAndTheAnchorOfItsBounds(Type type, string horizontal, string vertical, string left, string top)
        {
            var model = (IHaveXml)Activator.CreateInstance(type);
            Set(model, "Horizontal", horizontal);
            Set(model, "Vertical", vertical);
            ((GaugeBuilder.Model.Components.ComponentModelWithBounds)model).SetBounds(new Rect(10, 40, 20, 9));

            var xml = model.GetXml();
            Assert.Equal(new[] { horizontal, vertical, left, top },
                new[] { "horizontal", "vertical", "left", "top" }.Select(name => (string)xml.Attribute(name)));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TickScaleXmlFollowsItsNumberFormatIntoEdits(bool replaced)
        {
            var model = new TickScaleComponentModel();
            if (replaced)
                model.NumberFormatDefinition = new FormatDefinition();
            model.NumberFormatDefinition.AsTime = true;

            Assert.Equal("true", Read(model.GetXml(), "tickscaleformat/format/astime"));
        }
    }
}
