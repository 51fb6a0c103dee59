/*
 * Extends the gauge model with an XML element in the older file format and keeps that element in
 * step with the model. The constructor builds a gauge element from the current property values,
 * with title, system, width, height and version attributes plus a margin child. It then subscribes
 * to its own PropertyChanged. Each later change to width, height, title, system or a margin is
 * written back into the element, and other properties are not mirrored. Margin writes first
 * convert an older single "all" attribute into four side attributes.
 */
using System.ComponentModel;
using System.Xml.Linq;

namespace GaugeBuilder.Model.Components.Pre2014
{
    public sealed class GaugeComponentModel : Components.GaugeComponentModel, Xml.Interfaces.IHaveXml
    {
        #region Fields

        private XElement _xmlElement;

        #endregion

        #region Constructors
        public GaugeComponentModel()
        {
            // Values written here are the defaults at construction: title "New Gauge1", system
            // false, width and height 0, and 5 for each margin; XAttribute stores the bool as
            // "false".
            var xmlElement = new XElement("gauge");

            // Add Attributes
            xmlElement.Add(new XAttribute("lngsect", "Gauges"));
            xmlElement.Add(new XAttribute("title", Title));
            xmlElement.Add(new XAttribute("system", System));
            xmlElement.Add(new XAttribute("width", BoundsWidth));
            xmlElement.Add(new XAttribute("height", BoundsHeight));
            // Version is an object, so XAttribute stores its string form.
            xmlElement.Add(new XAttribute("version", Version));

            // Add Margins
            var xmlMarginElement = new XElement("margin");

            xmlMarginElement.Add(new XAttribute("left", MarginBoundsLeft));
            xmlMarginElement.Add(new XAttribute("top", MarginBoundsTop));
            xmlMarginElement.Add(new XAttribute("right", MarginBoundsRight));
            xmlMarginElement.Add(new XAttribute("bottom", MarginBoundsBottom));

            xmlElement.Add(xmlMarginElement);

            SetXml(xmlElement);

            // From here on every PropertyChanged raised by this instance is mirrored into the
            // element; the finalizer removes the subscription.
            PropertyChanged += XmlComponentViewModel_PropertyChanged;
        }

        ~GaugeComponentModel()
        {
            PropertyChanged -= XmlComponentViewModel_PropertyChanged;
        }

        private void XmlComponentViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The handler is attached only to this instance, so sender is this object and the cast
            // succeeds.
            var gaugeComponentModel = sender as Components.Pre2014.GaugeComponentModel;

            switch (e.PropertyName)
            {
                case "BoundsWidth":
                    XmlUtils.SetXmlAttrValue(GetXml(), (sender as ComponentModelWithBounds).BoundsWidth, "width");
                    break;
                case "BoundsHeight":
                    XmlUtils.SetXmlAttrValue(GetXml(), (sender as ComponentModelWithBounds).BoundsHeight, "height");
                    break;
                case "Title":
                    XmlUtils.SetXmlAttrValue(gaugeComponentModel.GetXml(), gaugeComponentModel.Title, "title");
                    break;
                case "System":
                    XmlUtils.SetXmlAttrValue(gaugeComponentModel.GetXml(), gaugeComponentModel.System, "system");
                    break;
                case "MarginBoundsLeft":
                    _setMarginXmlAttrValue(gaugeComponentModel.MarginBoundsLeft, "left");
                    break;
                case "MarginBoundsTop":
                    _setMarginXmlAttrValue(gaugeComponentModel.MarginBoundsTop, "top");
                    break;
                case "MarginBoundsRight":
                    _setMarginXmlAttrValue(gaugeComponentModel.MarginBoundsRight, "right");
                    break;
                case "MarginBoundsBottom":
                    _setMarginXmlAttrValue(gaugeComponentModel.MarginBoundsBottom, "bottom");
                    break;
            }
        }

        /// <summary>
        /// Writes a margin side only when the element, its margin child and the named attribute all
        /// exist; otherwise the change is not recorded. The "all" conversion runs before the
        /// attribute lookup, so the lookup sees the margin as _deprecateTheAllAttribute left it.
        /// </summary>
        private void _setMarginXmlAttrValue(int value, string attrName)
        {
            if (GetXml() != null)
            {
                var marginXmlElement = GetXml().Element("margin");
                if (marginXmlElement != null)
                {
                    _deprecateTheAllAttribute(marginXmlElement);
                    // can be null
                    var attr = marginXmlElement.Attribute(attrName);
                    if (attr != null)
                    {
                        XmlUtils.SetXmlAttrValue(marginXmlElement, value, attrName);
                    }
                }
            }
        }

        // When set an attirbute, we should check to see if we need to deprecate the old "all" attribute, and add the new ones, to be in line with the xml schema that changed in release 2
        private void _deprecateTheAllAttribute(XElement targetElem)
        {
            // Example: for a margin with all="3", CreateXmlElementAttrIfNotExists is called for
            // left, top, right and bottom with "3", and then "all" is removed. Because the
            // attribute is gone afterwards, this conversion runs at most once per element.
            var allAttr = targetElem.Attribute("all");
            if (allAttr != null)
            {
                // gaurentee that the minimum attribute are in place
                XmlUtils.CreateXmlElementAttrIfNotExists(targetElem, "left", allAttr.Value);
                XmlUtils.CreateXmlElementAttrIfNotExists(targetElem, "top", allAttr.Value);
                XmlUtils.CreateXmlElementAttrIfNotExists(targetElem, "right", allAttr.Value);
                XmlUtils.CreateXmlElementAttrIfNotExists(targetElem, "bottom", allAttr.Value);
                allAttr.Remove();
            }
        }
        #endregion

        #region Methods
        public XElement GetXml()
        {
            return _xmlElement;
        }

        /// <summary>
        /// Replaces the element outright; later property changes are written into whichever element
        /// it last received, so a loaded element keeps being updated.
        /// </summary>
        public void SetXml(XElement XmlElement)
        {
            _xmlElement = XmlElement;
        }
        #endregion
    }
}
