/*
 * Keeps an XML "tickscale" element in step with the tick scale settings inherited from the base
 * model. The constructor builds the element from the current values: name, id and the hide flags
 * as attributes, a "tickscaleformat" child holding the saved number format, and a "font" child. It
 * then listens to its own PropertyChanged, so each later change rewrites the matching attribute.
 * When NumberFormatDefinition is replaced, the listener moves from the old format object to the
 * new one, so edits made inside the format object also rebuild the "tickscaleformat" child.
 */
using System.ComponentModel;
using System.Xml.Linq;

namespace GaugeBuilder.Model.Components.Pre2014
{
    public sealed class TickScaleComponentModel : Components.TickScaleComponentModel, Xml.Interfaces.IHaveXml
    {
        /// <summary>
        /// Element that every handler writes to; while it is null, property changes leave no trace
        /// in XML.
        /// </summary>
        private XElement _xmlElement;

        /// <summary>
        /// Format object this instance is subscribed to, kept so the subscription can be removed
        /// once another object replaces it.
        /// </summary>
        private Core.Utils.StringFormat.FormatDefinition _lastNumberFormat;

        /// <summary>
        /// Create a new model for a tick scale
        /// </summary>
        public TickScaleComponentModel()
        {
            var tickscale = new XElement("tickscale",
                new XAttribute("name", Name),
                new XAttribute("id", ID),
                new XAttribute("hideticks", HideTicks),
                new XAttribute("hidevalue", HideValue)
                );

            var tickscaleformat = new XElement("tickscaleformat");
            var tickscalefont = new XElement("font",
                new XAttribute("default", FontIsDefault),
                new XAttribute("name", FontName),
                new XAttribute("size", FontSize),
                new XAttribute("color", FontColor),
                new XAttribute("bold", FontBold),
                new XAttribute("italic", FontItalic),
                new XAttribute("underline", FontUnderline));

            // The base getter creates a FormatDefinition on first read, so a format element is
            // always saved here, and edits inside that first format rebuild it like a later one's.
            tickscaleformat.Add(NumberFormatDefinition.SaveXml("format"));
            NumberFormatDefinition.PropertyChanged += FormatDefinition_PropertyChanged;
            _lastNumberFormat = NumberFormatDefinition;
            tickscale.Add(tickscaleformat);
            tickscale.Add(tickscalefont);

            SetXml(tickscale);

            // From here on, every change raised by the base setters reaches _PropertyChanged.
            PropertyChanged += _PropertyChanged;
        }

        public XElement GetXml()
        {
            return _xmlElement;
        }

        public void SetXml(XElement XmlElement)
        {
            _xmlElement = XmlElement;
        }

        ~TickScaleComponentModel()
        {
            PropertyChanged -= _PropertyChanged;
        }

        private void _PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            TickScaleComponentModel model = sender as TickScaleComponentModel;

            if (model.GetXml() != null)
            {
                // May be null when an element given through SetXml has no "font" child;
                // SetXmlAttrValue then does nothing, so font changes are not written.
                XElement _fontXml = model.GetXml().Element("font");

                switch (e.PropertyName)
                {
                    case "NumberFormatDefinition":
                        // Remove the event handler 
                        if (model.NumberFormatDefinition != model._lastNumberFormat && model._lastNumberFormat != null)
                        {
                            model._lastNumberFormat.PropertyChanged -=
                                FormatDefinition_PropertyChanged;

                            model._lastNumberFormat = null;
                        }

                        // Update XML and observe changes to new FormatDefinition
                        if (model.NumberFormatDefinition != null)
                        {
                            if (model.GetXml() != null)
                            {
                                // ReplaceAll clears every child and attribute of "tickscaleformat"
                                // and leaves only the freshly saved "format" element.
                                model.GetXml().Element("tickscaleformat")
                                    .ReplaceAll(model.NumberFormatDefinition.SaveXml("format"));
                            }
                            model.NumberFormatDefinition.PropertyChanged += FormatDefinition_PropertyChanged;
                            model._lastNumberFormat = model.NumberFormatDefinition;
                        }
                        break;

                    case "ID":
                        XmlUtils.SetXmlAttrValue(model.GetXml(), model.ID, "id");
                        break;

                    case "Name":
                        // XElement.SetAttributeValue removes the attribute when the value is null,
                        // so a null Name drops "name" from the element.
                        XmlUtils.SetXmlAttrValue(model.GetXml(), model.Name, "name");
                        break;

                    case "HideTicks":
                        XmlUtils.SetXmlAttrValue(model.GetXml(), model.HideTicks, "hideticks");
                        break;

                    case "HideValue":
                        XmlUtils.SetXmlAttrValue(model.GetXml(), model.HideValue, "hidevalue");
                        break;

                    case "FontIsDefault":
                        XmlUtils.SetXmlAttrValue(_fontXml, model.FontIsDefault, "default");
                        break;

                    case "FontName":
                        XmlUtils.SetXmlAttrValue(_fontXml, model.FontName, "name");
                        break;

                    case "FontSize":
                        XmlUtils.SetXmlAttrValue(_fontXml, model.FontSize, "size");
                        break;

                    case "FontColor":
                        XmlUtils.SetXmlAttrValue(_fontXml, model.FontColor, "color");
                        break;

                    case "FontBold":
                        XmlUtils.SetXmlAttrValue(_fontXml, model.FontBold, "bold");
                        break;

                    case "FontItalic":
                        XmlUtils.SetXmlAttrValue(_fontXml, model.FontItalic, "italic");
                        break;

                    case "FontUnderline":
                        XmlUtils.SetXmlAttrValue(_fontXml, model.FontUnderline, "underline");
                        break;

                   // Other properties, such as Text or bounds from the base classes, leave the XML
                   // unchanged.
                   default:
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole format child from the current NumberFormatDefinition on any change
        /// inside the format object, whichever property changed. Sender is not read, so the model's
        /// current format is what gets saved.
        /// </summary>
        private void FormatDefinition_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (NumberFormatDefinition != null && GetXml() != null)
            {
                GetXml().Element("tickscaleformat")
                    .ReplaceAll(NumberFormatDefinition.SaveXml("format"));
            }
        }
    }
}
