/*
 * XML helpers that do nothing for a null target element, plus a builder that copies each view
 * model's model XML and nests its parts' trees beneath it.
 */
using System.Xml.Linq;

namespace GaugeBuilder.Model.Components.Pre2014
{
    public static class XmlUtils
    {
        public static void SetXmlAttrValue(XElement targetElement, object value, string attrName)
        {
            if (targetElement != null)
            {
                // SetAttributeValue adds or overwrites the attribute, and removes it when value is
                // null.
                targetElement.SetAttributeValue(attrName, value);
            }
        }

        public static void CreateXmlElementAttrIfNotExists(XElement targetElem, string attrName, string defaultValue = "")
        {
            if (targetElem != null)
            {
                XAttribute attr = targetElem.Attribute(attrName);
                // An existing attribute keeps its value; only a missing one gets the default.
                if (attr == null)
                {
                    targetElem.Add(new XAttribute(attrName, defaultValue));
                }
            }
        }

        public static XElement BuildXmlTreeFrom(GalaSoft.MvvmLight.ViewModelBase source)
        {
            var baseModel = source.GetType().GetProperty("Model").GetValue(source, null) as Xml.Interfaces.IHaveXml;

            // The copy below is deep, so adding children never alters the model's own element.
            if (baseModel != null && baseModel.GetXml() != null)
            {
                // The problem is that every Model will then need a reference to its 
                // ViewModel so that round trip is possible.
                XElement ele = new XElement(baseModel.GetXml());

                // Recursively add children
                if (source is ViewModel.Components.ViewModelWithParts)
                {
                    foreach (ViewModel.Components.ComponentViewModelBase part in (source as ViewModel.Components.ViewModelWithParts).Parts)
                    {
                        // A part whose model has no XML yields null, which XElement.Add ignores,
                        // so that part is left out of the tree.
                        ele.Add(XmlUtils.BuildXmlTreeFrom(part));
                    }
                }
                return ele;
            }

            // Not a valid ViewModel
            return null;
        }
    }
}
