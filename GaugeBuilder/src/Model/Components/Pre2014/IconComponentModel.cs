/*
 * Gives the icon component an XML element in the older file format. The constructor creates an
 * empty icon element, and GetXml and SetXml read or replace it. No property changes are mirrored
 * into it.
 */
using System.Xml.Linq;

namespace GaugeBuilder.Model.Components.Pre2014
{
    public sealed class IconComponentModel : Components.IconComponentModel, Xml.Interfaces.IHaveXml
    {
        #region Fields
        private XElement _xmlElement;
        #endregion

        #region Constructors
        public IconComponentModel()
        {
            var xElement = new XElement("icon");

            SetXml(xElement);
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
