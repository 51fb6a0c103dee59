/*
 * Keeps an XML "tickvalue" element in step with a tick label's alignment and bounds, writing
 * vertical, horizontal and a left/top anchor point. All four attributes are rewritten on every
 * PropertyChanged the model raises.
 */
using System.ComponentModel;
using System.Xml.Linq;
using GaugeBuilder.Helpers.Constants;

namespace GaugeBuilder.Model.Components.Pre2014
{
    public sealed class TickValueComponentModel : Components.TickValueComponentModel, Xml.Interfaces.IHaveXml
    {
        private XElement _xmlElement;

        /// <summary>
        /// Create a new model for a tick value
        /// </summary>
        public TickValueComponentModel()
        {
            var tickvalue = new XElement("tickvalue");

            // At construction the base getters still return their placeholders, so the element
            // starts with "tvDown" and "thRight" and an anchor at BoundsLeft, BoundsTop. Once the
            // deferred centred defaults are set, the handler rewrites all four attributes.
            tickvalue.Add(new XAttribute("vertical", Vertical));
            tickvalue.Add(new XAttribute("horizontal", Horizontal));
            tickvalue.Add(new XAttribute("left", FixedBoundsLeft(Horizontal, BoundsLeft, BoundsWidth)));
            tickvalue.Add(new XAttribute("top", FixedBoundsTop(Vertical, BoundsTop, BoundsHeight)));

            SetXml(tickvalue);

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


        ~TickValueComponentModel()
        {
            PropertyChanged -= XmlComponentViewModel_PropertyChanged;
        }

        private void XmlComponentViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            TickValueComponentModel tickvalue = sender as TickValueComponentModel;

            // Both anchor values are recomputed from the current alignment, so the stored point
            // moves whenever alignment or bounds change.
            XmlUtils.SetXmlAttrValue(GetXml(), FixedBoundsLeft(tickvalue), "left");
            XmlUtils.SetXmlAttrValue(GetXml(), FixedBoundsTop(tickvalue), "top");
            XmlUtils.SetXmlAttrValue(tickvalue.GetXml(), tickvalue.Vertical, "vertical");
            XmlUtils.SetXmlAttrValue(tickvalue.GetXml(), tickvalue.Horizontal, "horizontal");
        }

        private int FixedBoundsLeft(TickValueComponentModel model)
        {
            return FixedBoundsLeft(model.Horizontal, model.BoundsLeft, model.BoundsWidth);
        }

        /// <summary>
        /// "thLeft" adds the full width, "thRight" nothing, anything else half, truncated: left 5
        /// and width 11 with "thCenter" gives 5 + 5 = 10.
        /// </summary>
        private int FixedBoundsLeft(string horizontal, int valueLeft, int valueWidth)
        {
            var boundsHorizontal = horizontal == TextGrowthHorizontalAlignment.Left ? 1.0 : horizontal == TextGrowthHorizontalAlignment.Right ? 0.0 : 0.5;
            var ihorizontal = valueWidth * boundsHorizontal;
            return valueLeft + (int)ihorizontal;
        }

        private int FixedBoundsTop(TickValueComponentModel model)
        {
            return FixedBoundsTop(model.Vertical, model.BoundsTop, model.BoundsHeight);
        }

        /// <summary>
        /// "tvUp" adds the full height, "tvDown" nothing, anything else half: top 0 and height 30
        /// give 0 with "tvDown" and 15 with "tvCenter".
        /// </summary>
        private int FixedBoundsTop(string vertical, int valueTop, int valueHeight)
        {
            var boundsVertical = vertical == TextGrowthVerticalAlignment.Up ? 1.0 : vertical == TextGrowthVerticalAlignment.Down ? 0.0 : 0.5;
            var ivertical = valueHeight * boundsVertical;
            return valueTop + (int)ivertical;
        }
    }
}
