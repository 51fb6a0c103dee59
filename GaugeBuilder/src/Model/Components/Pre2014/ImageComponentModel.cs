/*
 * Extends the image model with an XML image element in the older file format and mirrors property
 * changes into it. The constructor writes source, color, clickable, left and top, then listens to
 * its own PropertyChanged. Later changes rewrite single attributes, while any change to the four
 * rotation fields rebuilds the whole rotate child. The source attribute holds a hash of FilePath
 * plus the file's extension, not the file name.
 */
using System.ComponentModel;
using System.IO;
using System.Xml.Linq;
using GaugeBuilder.Helpers;

namespace GaugeBuilder.Model.Components.Pre2014
{
    public sealed class ImageComponentModel : Components.ImageComponentModel, Xml.Interfaces.IHaveXml
    {
        #region Fields
        private XElement _xmlElement;
        #endregion

        #region Constructors
        public ImageComponentModel()
        {
            var xmlElement = new XElement("image");

            // Add Attributes
            xmlElement.Add(new XAttribute("source", ""));
            xmlElement.Add(new XAttribute("color", Color));
            xmlElement.Add(new XAttribute("clickable", Clickable));
            xmlElement.Add(new XAttribute("left", BoundsLeft));
            xmlElement.Add(new XAttribute("top", BoundsTop));

            SetXml(xmlElement);

            PropertyChanged += XmlComponentViewModel_PropertyChanged;
        }

        ~ImageComponentModel()
        {
            PropertyChanged -= XmlComponentViewModel_PropertyChanged;
        }

        private void XmlComponentViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var imageComponentModel = sender as Components.Pre2014.ImageComponentModel;

            switch (e.PropertyName)
            {
                // While IsRotateImageModel is true, moves are not written, and the left and top
                // attributes keep their earlier values.
                case "BoundsLeft":
                    // cuz we dont want it to change - whichever object it is - ITS A F%&!*#!@ HACK!!!
                    if (!imageComponentModel.IsRotateImageModel)
                        XmlUtils.SetXmlAttrValue(GetXml(), (sender as ComponentModelWithBounds).BoundsLeft, "left");
                    break;
                case "BoundsTop":
                    // cuz we dont want it to change - whichever object it is - ITS A F%&!*#!@ HACK!!!
                    if (!imageComponentModel.IsRotateImageModel)
                        XmlUtils.SetXmlAttrValue(GetXml(), (sender as ComponentModelWithBounds).BoundsTop, "top");
                    break;

                case "ID":
                    // -1 is the "no ID" value; for it, null is passed to SetXmlAttrValue instead
                    // of the number.
                    if (imageComponentModel.ID != -1)
                        XmlUtils.SetXmlAttrValue(imageComponentModel.GetXml(), imageComponentModel.ID, "id");
                    else
                        XmlUtils.SetXmlAttrValue(imageComponentModel.GetXml(), null, "id");
                    break;
                case "Color":
                    XmlUtils.SetXmlAttrValue(imageComponentModel.GetXml(), imageComponentModel.Color, "color");
                    break;
                case "Clickable":
                    XmlUtils.SetXmlAttrValue(imageComponentModel.GetXml(), imageComponentModel.Clickable,
                                             "clickable");
                    break;
                case "RotateCenterLeft":
                case "RotateCenterTop":
                case "RotateSpanMinAngle":
                case "RotateSpanMaxAngle":
                    // Whichever of the four changed, the rotate child is rebuilt from all four
                    // current values.
                    _OverwriteRotateXml();
                    break;
                case "Filename":
                    // FilePath raises no notification, so it must already hold the new path when
                    // Filename is set, or the hash is taken from the old path. An empty Filename
                    // leaves source as it was. Example: Filename "needle.png" gives the hash of
                    // FilePath followed by ".png".
                    if (Filename != "")
                    {
                        var md5name = Md5Helper.CalculateMd5Hash(FilePath) + Path.GetExtension(Filename);
                        XmlUtils.SetXmlAttrValue(GetXml(), md5name, "source");
                    }
                    break;
                // PrettyName notifies on every assignment, so this rewrites the attribute even
                // when the value is unchanged.
                case "PrettyName":
                    XmlUtils.SetXmlAttrValue(GetXml(), PrettyName, "prettyName");
                    break;
            }
        }

        /// <summary>
        /// Removes any existing rotate child and, only when HasRotation is true, appends a new one
        /// holding a center element (left, top) and a span element (minangle, maxangle). After
        /// RemoveRotation the child is simply dropped. AddRotation can trigger this up to four
        /// times, and each run replaces the previous result.
        /// </summary>
        private void _OverwriteRotateXml()
        {
            // lose it
            if (GetXml().Element("rotate") != null)
                GetXml().Element("rotate").Remove();

            // add a new one with fresh attribute values from above
            if (HasRotation)
            {
                // make rotate xml element
                var rotateCenterXmlElem = new XElement("center");
                rotateCenterXmlElem.Add(new XAttribute("left", RotateCenterLeft));
                rotateCenterXmlElem.Add(new XAttribute("top", RotateCenterTop));

                var rotateSpanXmlElem = new XElement("span");
                rotateSpanXmlElem.Add(new XAttribute("minangle", RotateSpanMinAngle));
                rotateSpanXmlElem.Add(new XAttribute("maxangle", RotateSpanMaxAngle));

                var rotateXmlElem = new XElement("rotate");
                rotateXmlElem.Add(rotateCenterXmlElem);
                rotateXmlElem.Add(rotateSpanXmlElem);

                GetXml().Add(rotateXmlElem);
            }
        }
        #endregion

        #region Methods
        public XElement GetXml()
        {
            return _xmlElement;
        }

        /// <summary>
        /// Replaces the element outright; later changes are written into the element given here.
        /// </summary>
        public void SetXml(XElement XmlElement)
        {
            _xmlElement = XmlElement;
        }
        #endregion
    }
}
