/*
 * Extends the range model with an XML range element in the older file format. The constructor
 * writes iconid, threshold and inclusive from their defaults, then listens to its own
 * PropertyChanged. Each later change to one of those three properties rewrites the matching
 * attribute in whatever element GetXml currently returns.
 */
using System.ComponentModel;
using System.Xml.Linq;

namespace GaugeBuilder.Model.Components.Pre2014
{
    public sealed class RangeComponentModel : Components.RangeComponentModel, Xml.Interfaces.IHaveXml
    {
        #region Fields
        XElement _xmlElement;
        #endregion

        #region Constructors
        public RangeComponentModel()
        {
            var xmlElement = new XElement("range");

            // Add Attributes
            xmlElement.Add(new XAttribute("iconid", IconID));
            xmlElement.Add(new XAttribute("threshold", Threshold));
            xmlElement.Add(new XAttribute("inclusive", Inclusive));

            SetXml(xmlElement);

            PropertyChanged += XmlComponentViewModel_PropertyChanged;
        }

        ~RangeComponentModel()
        {
            PropertyChanged -= XmlComponentViewModel_PropertyChanged;
        }

        private void XmlComponentViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only this instance subscribes, so sender is always this object.
            var rangeComponentModel = sender as Components.Pre2014.RangeComponentModel;
            switch (e.PropertyName)
            {
                case "IconID":
                    XmlUtils.SetXmlAttrValue(rangeComponentModel.GetXml(), rangeComponentModel.IconID, "iconid");
                    break;
                case "Threshold":
                    XmlUtils.SetXmlAttrValue(rangeComponentModel.GetXml(), rangeComponentModel.Threshold,
                                             "threshold");
                    break;
                case "Inclusive":
                    XmlUtils.SetXmlAttrValue(rangeComponentModel.GetXml(), rangeComponentModel.Inclusive,
                                             "inclusive");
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
