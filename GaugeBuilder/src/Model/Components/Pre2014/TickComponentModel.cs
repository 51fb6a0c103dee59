/*
 * Keeps an XML "tick" element in step with a tick's alignment, position and bounds. The
 * constructor writes vertical, horizontal and position attributes plus a left/top anchor point
 * derived from the bounds, then listens to its own PropertyChanged. On any change the handler
 * rewrites all five attributes, whichever property changed.
 */
using System.ComponentModel;
using System.Xml.Linq;
using GaugeBuilder.Helpers.Constants;

namespace GaugeBuilder.Model.Components.Pre2014
{
    public sealed class TickComponentModel : Components.TickComponentModel, Xml.Interfaces.IHaveXml
    {
        private XElement _xmlElement;

        /// <summary>
        /// Create a new model for a tick
        /// </summary>
        public TickComponentModel()
        {
            var tick = new XElement("tick");

            tick.Add(new XAttribute("vertical", Vertical));
            tick.Add(new XAttribute("horizontal", Horizontal));
            tick.Add(new XAttribute("left", FixedBoundsLeft(Horizontal, BoundsLeft, BoundsWidth)));
            tick.Add(new XAttribute("top", FixedBoundsTop(Vertical, BoundsTop, BoundsHeight)));
            tick.Add(new XAttribute("position", Position));

            SetXml(tick);

            PropertyChanged += XmlComponentViewModel_PropertyChanged;
        }

        public XElement GetXml()
        {
            return _xmlElement;
        }

        public void SetXml(XElement XmlElement)
        {
            _xmlElement = XmlElement;
        }


        ~TickComponentModel()
        {
            PropertyChanged -= XmlComponentViewModel_PropertyChanged;
        }

        /// <summary>
        /// Recomputes every attribute rather than only the changed one, so a bounds change also
        /// moves the stored anchor.
        /// </summary>
        private void XmlComponentViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            TickComponentModel tick = sender as TickComponentModel;

            XmlUtils.SetXmlAttrValue(GetXml(), FixedBoundsLeft(tick), "left");
            XmlUtils.SetXmlAttrValue(GetXml(), FixedBoundsTop(tick), "top");
            XmlUtils.SetXmlAttrValue(tick.GetXml(), tick.Position, "position");
            XmlUtils.SetXmlAttrValue(tick.GetXml(), tick.Vertical, "vertical");
            XmlUtils.SetXmlAttrValue(tick.GetXml(), tick.Horizontal, "horizontal");
        }

        private int FixedBoundsLeft(TickComponentModel model)
        {
            return FixedBoundsLeft(model.Horizontal, model.BoundsLeft, model.BoundsWidth);
        }

        /// <summary>
        /// "thLeft" adds the full width to the left edge, "thRight" adds nothing, and anything else
        /// adds half. With left 10 and width 20 that gives 30, 10 or 20; the cast truncates, so
        /// width 15 with any other value gives 10 + 7 = 17.
        /// </summary>
        private int FixedBoundsLeft(string horizontal, int valueLeft, int valueWidth)
        {
            var boundsHorizontal = horizontal == TextGrowthHorizontalAlignment.Left ? 1.0 : horizontal == TextGrowthHorizontalAlignment.Right ? 0.0 : 0.5;
            var ihorizontal = valueWidth * boundsHorizontal;
            return valueLeft + (int)ihorizontal;
        }

        private int FixedBoundsTop(TickComponentModel model)
        {
            return FixedBoundsTop(model.Vertical, model.BoundsTop, model.BoundsHeight);
        }

        /// <summary>
        /// Same rule vertically: "tvUp" adds the full height, "tvDown" nothing, anything else half;
        /// top 40 and height 9 with any other value gives 40 + 4 = 44.
        /// </summary>
        private int FixedBoundsTop(string vertical, int valueTop, int valueHeight)
        {
            var boundsVertical = vertical == TextGrowthVerticalAlignment.Up ? 1.0 : vertical == TextGrowthVerticalAlignment.Down ? 0.0 : 0.5;
            var ivertical = valueHeight * boundsVertical;
            return valueTop + (int)ivertical;
        }
    }
}
