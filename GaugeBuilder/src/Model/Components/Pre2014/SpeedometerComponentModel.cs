/*
 * Extends the speedometer model with an XML speedometer element in the older file format. The
 * element is written with usage and id at construction and rewritten whenever Usage or ID changes.
 */
using System.ComponentModel;
using System.Xml.Linq;

namespace GaugeBuilder.Model.Components.Pre2014
{
    public sealed class SpeedometerComponentModel : Components.SpeedometerComponentModel, Xml.Interfaces.IHaveXml
    {
        #region Fields
        XElement _xmlElement;
        #endregion

        #region Constructors
        public SpeedometerComponentModel()
        {
            var xmlElement = new XElement("speedometer");
            
            xmlElement.Add(new XAttribute("usage", Usage));
            // ID is -1 here, so the element starts with id="-1". A later change back to -1 takes
            // the other branch in the handler and passes null to SetXmlAttrValue instead.
            xmlElement.Add(new XAttribute("id", ID));

            SetXml(xmlElement);

            // The finalizer removes this subscription.
            PropertyChanged += XmlComponentViewModel_PropertyChanged;
        }

        ~SpeedometerComponentModel()
        {
            PropertyChanged -= XmlComponentViewModel_PropertyChanged;
        }

        private void XmlComponentViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var speedometerComponentModel = sender as Components.Pre2014.SpeedometerComponentModel;
            switch (e.PropertyName)
            {
                case "ID":
                    var id = speedometerComponentModel.ID;
                    if (id != -1)
                        XmlUtils.SetXmlAttrValue(speedometerComponentModel.GetXml(), id, "id");
                    else
                        XmlUtils.SetXmlAttrValue(speedometerComponentModel.GetXml(), null, "id");

                    break;
                case "Usage":
                    XmlUtils.SetXmlAttrValue(speedometerComponentModel.GetXml(), speedometerComponentModel.Usage,
                                             "usage");
                    break;
            }
        }
        #endregion

        #region Methods
        public XElement GetXml()
        {
            return _xmlElement;
        }

        public void SetXml(XElement XmlElement)
        {
            _xmlElement = XmlElement;
        }
        #endregion
    }
}
