/*
 * Turns a tick XML element into a tick component view model. It reads position and alignment from
 * the element itself and font settings from a "font" child of the element's parent, using fixed
 * defaults for anything absent. It then fills the model of a factory-built tick view model, sets
 * its bounds from the element and derives its display name.
 */
namespace GaugeBuilder.ViewModel.Converters
{
    using System.Xml.Linq;
    using Core.Utils;
    using static GaugeBuilder.MainWindow;
    using ViewModel.Components;
    using GaugeBuilder.Helpers.Constants;

    internal sealed class TickElementConversionStrategy : ElementConversionStrategyBase
    {
        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="Element">The original element.</param>
        public TickElementConversionStrategy(XElement Element)
            : base(Element)
        {
        }

        public override ComponentViewModelBase Convert(WorkingDir workingDir)
        {
            XAttribute positionAttribute = Element.Attribute("position");
            // A missing attribute gives 0. A present but non-numeric value makes Convert.ToInt32
            // throw a FormatException.
            int position = positionAttribute != null ? System.Convert.ToInt32(positionAttribute.Value) : 0;

            XAttribute verticalAttribute = Element.Attribute("vertical");
            string vertical = verticalAttribute != null ? verticalAttribute.Value : TextGrowthVerticalAlignment.Center;

            XAttribute horizontalAttribute = Element.Attribute("horizontal");
            string horizontal = horizontalAttribute != null ? horizontalAttribute.Value : TextGrowthHorizontalAlignment.Left;

            //-- Load Font --//
            string fontName = "Arial";
            double fontSize = 12;
            string fontColor = "#000000";
            bool fontBold = false;
            bool fontItalic = false;
            bool fontUnderline = false;

            // The font comes from the parent, so every tick under the same parent reads the same
            // font element. The element must have a parent, because a null Parent throws here.
            XElement fontElement = Element.Parent.Element("font");
            if (fontElement != null)
            {
                var fontNameAttribute = fontElement.Attribute("name");
                fontName = fontNameAttribute != null ? fontNameAttribute.Value : "Arial";

                var fontSizeAttribute = fontElement.Attribute("size");
                // The invariant culture makes "10.5" read as 10.5 whatever the machine's locale
                // is.
                fontSize = fontSizeAttribute != null ? System.Convert.ToDouble(fontSizeAttribute.Value, System.Globalization.CultureInfo.InvariantCulture) : 12;

                var fontColorAttribute = fontElement.Attribute("color");
                fontColor = fontColorAttribute != null ? fontColorAttribute.Value : "#000000";
                // A legacy numeric color is converted to HTML form, as the tick scale does.
                fontColor = TickScaleElementConversionStrategy.ToHtmlColor(fontColor);

                var fontBoldAttribute = fontElement.Attribute("bold");
                // Only the exact lowercase "true" counts, so "True" or "1" give false.
                fontBold = fontBoldAttribute != null ? fontBoldAttribute.Value == "true" : false;

                var fontItalicAttribute = fontElement.Attribute("italic");
                fontItalic = fontItalicAttribute != null ? fontItalicAttribute.Value == "true" : false;

                var fontUnderlineAttribute = fontElement.Attribute("underline");
                fontUnderline = fontUnderlineAttribute != null ? fontUnderlineAttribute.Value == "true" : false;
            }

            // The selected factory's BuildTick must return a TickComponentViewModel; otherwise the
            // as cast yields null and the next line throws.
            TickComponentViewModel _ret = FactorySelector.SelectFactory().BuildTick() as TickComponentViewModel;
            _ret.Model.Position = position;
            _ret.Model.Vertical = vertical;
            _ret.Model.Horizontal = horizontal;

            _ret.Model.FontName = fontName;
            _ret.Model.FontSize = fontSize;
            _ret.Model.FontColor = fontColor;
            _ret.Model.FontBold = fontBold;
            _ret.Model.FontItalic = fontItalic;
            _ret.Model.FontUnderline = fontUnderline;

            // The bounds are read from the same element's attributes through the base class
            // helper.
            ViewModelWithBounds.SetBoundsOn(_ret, GetBoundsFromElement(Element));

            // This runs last, after the model values and bounds are set.
            _ret.DeriveAndSetPrettyName();
            return _ret;
        }
    }
}
