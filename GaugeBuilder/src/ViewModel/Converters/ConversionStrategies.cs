/*
 * Turns the elements of a gauge XML file into view models, with one strategy class per element
 * kind. Each strategy builds its view model through the factory from FactorySelector and fills
 * model fields from attributes, falling back to a default for each missing one. It then sets
 * bounds, hands the chosen child elements to ConverterHelper.ConvertXmlAndReplaceParts to fill the
 * parts, and derives the pretty name. Ranges find their image among the sibling images by icon ID,
 * and tick values read the font element of their parent element. The progress-bar and no-op
 * strategies carry no element and return null.
 */
using System.Reflection;

namespace GaugeBuilder.ViewModel.Converters
{
    using Components;
    using Helpers;
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Xml.Linq;
    using Core.Utils;
    using GaugeBuilder.Helpers.Constants;

    /// <summary>
    /// Represents an XML-to-<see cref="ComponentViewModelBase"/> conversion strategy.
    /// </summary>
    internal abstract class ElementConversionStrategyBase : DependencyObject
    {
        /// <summary>
        /// The element this strategy converts; the two strategies without an element pass null.
        /// </summary>
        protected XElement Element;

        /// <summary>
        /// Returns a view model of the type indicated by the conversion strategy.
        /// </summary>
        /// <param name="workingDir">Currently opened GBuilder file</param>
        /// <returns>An object derived from <see cref="ComponentViewModelBase"/></returns>
        public abstract ComponentViewModelBase Convert(WorkingDir workingDir);

        public ElementConversionStrategyBase(XElement Element)
        {
            this.Element = Element;
        }

        /// <summary>
        /// A missing attribute gives 0. A present one is parsed with the invariant culture, so
        /// "1.5" reads as 1.5 in any locale, and non-numeric text throws.
        /// </summary>
        protected static double GetValidDoubleOrZero(XAttribute xAttribute)
        {
            if (xAttribute == null)
                return 0;
            return System.Convert.ToDouble(xAttribute.Value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Each missing coordinate falls back to 0; width and height must not be negative, since
        /// Rect rejects negative sizes.
        /// </summary>
        protected static Rect GetBoundsFromElement(XElement element)
        {
            return new Rect(GetValidDoubleOrZero(element.Attribute("left")), 
                GetValidDoubleOrZero(element.Attribute("top")),
                GetValidDoubleOrZero(element.Attribute("width")), 
                GetValidDoubleOrZero(element.Attribute("height")));
        }

        /// <summary>
        /// Fallback ID for elements without an id attribute; the tick scale view model treats -1 as
        /// having no number.
        /// </summary>
        protected static int DefaultID = -1;

        protected static string DefaultName = "Unknown";
    }

    /// <summary>
    /// Provides conversions for progress bars (Not used anymore, notify only)
    /// </summary>
    internal sealed class NotifyOnConversionStrategy : ElementConversionStrategyBase
    {
        public NotifyOnConversionStrategy() : base(null) { }

        public override ComponentViewModelBase Convert(WorkingDir workingDir)
        {
            string applicationName = "MELMETIX Gauge Builder";
            // The name shown comes from the AssemblyProductAttribute of the main window's assembly
            // when one is present, else from the fallback above.
            Assembly asm = Application.Current.MainWindow.GetType().Assembly;
            if(asm != null)
            {
                var productAttributes = asm.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if(productAttributes.Length > 0)
                {
                    var attribute = productAttributes[0] as AssemblyProductAttribute;
                    applicationName = attribute.Product;
                }
            }
            MessageBox.Show("You are trying to load a progress bar. Progress bars are no longer supported in " + applicationName + ".", "Notice!", MessageBoxButton.OK, MessageBoxImage.Information);
            // Returns null, so no view model is produced for a progress bar.
            return null;
        }
    }

    /// <summary>
    /// Provides conversions that do nothing.
    /// </summary>
    internal sealed class NoConversionStrategy : ElementConversionStrategyBase
    {
        public NoConversionStrategy() : base(null) { }

        /// <summary>
        /// Yields no view model, whatever the element.
        /// </summary>
        public override ComponentViewModelBase Convert(WorkingDir workingDir) { return null; }
    }

    /// <summary>
    /// Provides conversions for Icons.
    /// </summary>
    internal sealed class IconElementConversionStrategy : ElementConversionStrategyBase
    {
        public IconElementConversionStrategy(XElement Element) : base(Element) { }

        public override ComponentViewModelBase Convert(WorkingDir workingDir)
        {
            var iconViewModel = FactorySelector.SelectFactory().BuildIcon();
            ViewModelWithBounds.SetBoundsOn(iconViewModel, GetBoundsFromElement(Element));
            // Only range elements and images without an id become parts here; images with an id
            // are left for the ranges, which look them up by icon ID.
            var elements = Element.Elements().Where(x => x.Name.LocalName == "range" || (x.Name.LocalName == "image" && x.Attribute("id") == null));
            ConverterHelper.ConvertXmlAndReplaceParts(workingDir, elements, iconViewModel);
            iconViewModel.DeriveAndSetPrettyName();
            return iconViewModel;
        }
    }

    /// <summary>
    /// Provides conversions for Ranges.
    /// </summary>
    internal sealed class RangeElementConversionStrategy : ElementConversionStrategyBase
    {
        public RangeElementConversionStrategy(XElement Element) : base(Element) { }

        public override ComponentViewModelBase Convert(WorkingDir workingDir)
        {
            var rangeViewModel = FactorySelector.SelectFactory().BuildRange("") as RangeComponentViewModel;
            // Missing attributes give icon ID -1, threshold -1 and non-inclusive; the XAttribute
            // casts throw on text of the wrong type.
            rangeViewModel.Model.IconID = (int?)Element.Attribute("iconid") ?? DefaultID;
            rangeViewModel.Model.Threshold = (double?)Element.Attribute("threshold") ?? -1;
            rangeViewModel.Model.Inclusive = (bool?)Element.Attribute("inclusive") ?? false;
            ViewModelWithBounds.SetBoundsOn(rangeViewModel, GetBoundsFromElement(Element));

            // The image is searched among the image elements of the parent, matching id to IconID
            // as text, so iconid 3 picks the image whose id is 3. Where never returns null, so
            // with no match an empty sequence is passed on.
            var imageElement = Element.Parent.Elements("image").Where(x => x.Attribute("id") != null &&
                x.Attribute("id").Value == rangeViewModel.Model.IconID.ToString());

            if (imageElement != null)
            {
                ConverterHelper.ConvertXmlAndReplaceParts(workingDir, imageElement, rangeViewModel);
            }
            rangeViewModel.DeriveAndSetPrettyName();
            return rangeViewModel;
        }
    }

    /// <summary>
    /// Provides conversions for Speedometers.
    /// </summary>
    internal sealed class SpeedometerElementConversionStrategy : ElementConversionStrategyBase
    {
        public SpeedometerElementConversionStrategy(XElement Element) : base(Element) { }

        public override ComponentViewModelBase Convert(WorkingDir workingDir)
        {
            var idAttribute = Element.Attribute("id");
            // Convert.ToInt32 uses the current culture and throws on non-numeric text; without an
            // id attribute the ID is -1.
            var id = (idAttribute != null) ? System.Convert.ToInt32(idAttribute.Value) : DefaultID;

            var usageAttribute = Element.Attribute("usage");
            var usage = (usageAttribute != null) ? usageAttribute.Value : "value";
            
            var vm = FactorySelector.SelectFactory().BuildSpeedometer("") as SpeedometerComponentViewModel;
            vm.Model.ID = id;
            vm.Model.Usage = usage;
            
            ViewModelWithBounds.SetBoundsOn(vm, GetBoundsFromElement(Element));
            // Every child element is converted, with no filtering.
            ConverterHelper.ConvertXmlAndReplaceParts(workingDir, Element.Elements(), vm);
            vm.DeriveAndSetPrettyName();
            return vm;
        }
    }

    /// <summary>
    /// Provides conversions for Tick values.
    /// </summary>
    internal sealed class TickValueElementConversionStrategy : ElementConversionStrategyBase
    {
        public TickValueElementConversionStrategy(XElement Element) : base(Element) { }
        
        public override ComponentViewModelBase Convert(WorkingDir workingDir)
        {
            var verticalAttribute = Element.Attribute("vertical");
            // Without these attributes the label grows from the center vertically and from the
            // left horizontally.
            var vertical = (verticalAttribute != null) ? verticalAttribute.Value : TextGrowthVerticalAlignment.Center;

            var horizontalAttribute = Element.Attribute("horizontal");
            var horizontal = (horizontalAttribute != null) ? horizontalAttribute.Value : TextGrowthHorizontalAlignment.Left;

            var fontName = "Arial";
            var fontSize = 12.0;
            var fontColor = "#000000";
            var fontBold = false;
            var fontItalic = false;
            var fontUnderline = false;

            // Font settings come from the font element of the parent element, so all tick values
            // under one parent get the same font. Without that element the font is Arial 12 in
            // black, not bold, italic or underlined.
            var fontElement = Element.Parent.Element("font");
            if (fontElement != null)
            {
                var nameAttr = fontElement.Attribute("name");
                fontName = nameAttr != null ? nameAttr.Value : "Arial";
                
                var sizeAttr = fontElement.Attribute("size");
                fontSize = sizeAttr != null ? System.Convert.ToDouble(sizeAttr.Value, System.Globalization.CultureInfo.InvariantCulture) : 12;

                var colorAttr = fontElement.Attribute("color");
                fontColor = colorAttr != null ? colorAttr.Value : "#000000";
                // A legacy numeric color is converted to HTML form, as the tick scale does.
                fontColor = TickScaleElementConversionStrategy.ToHtmlColor(fontColor);

                var boldAttr = fontElement.Attribute("bold");
                // Only the exact text "true" counts; "True" or "1" give false.
                fontBold = boldAttr != null ? boldAttr.Value == "true" : false;

                var italicAttr = fontElement.Attribute("italic");
                fontItalic = italicAttr != null ? italicAttr.Value == "true" : false;

                var underlineAttr = fontElement.Attribute("underline");
                fontUnderline = underlineAttr != null ? underlineAttr.Value == "true" : false;
            }
            
            var tickValue = FactorySelector.SelectFactory().BuildTickValue() as TickValueComponentViewModel;
            ViewModelWithBounds.SetBoundsOn(tickValue, GetBoundsFromElement(Element));
            tickValue.Model.Vertical = vertical;
            tickValue.Model.Horizontal = horizontal;
            tickValue.Model.FontName = fontName;
            tickValue.Model.FontSize = fontSize;
            tickValue.Model.FontColor = fontColor;
            tickValue.Model.FontBold = fontBold;
            tickValue.Model.FontItalic = fontItalic;
            tickValue.Model.FontUnderline = fontUnderline;
            tickValue.DeriveAndSetPrettyName();
            return tickValue;
        }
    }

    /// <summary>
    /// Provides conversions for Gauges.
    /// </summary>
    internal class GaugeElementConversionStrategy : ElementConversionStrategyBase
    {
        public GaugeElementConversionStrategy(XElement Element) : base(Element) { }

        public override ComponentViewModelBase Convert(WorkingDir workingDir)
        {
            // Read the general XML 'gauge' structure into a GaugeComponentViewModel
            var title = (string) Element.Attribute("title") ?? "New Gauge";
            var system = (bool?) Element.Attribute("system") ?? false;

            // Convert the Margins
            var marginBounds = new Rect(0, 0, 0, 0);
            // Without a margin element all four margins stay 0.
            var marginElement = Element.Element("margin");
            if (marginElement != null)
            {
                marginBounds = _GetMarginBoundsFromXElementAttributes(marginElement);
            }

            // Select the gauge factory and configure the GaugeComponentViewModel properties
            var gauge = FactorySelector.SelectFactory().BuildGauge(workingDir, "") as GaugeComponentViewModel;
            // The margins are set before the children are converted; a tick scale that gets this
            // gauge as its Parent takes its offset from them at that moment.
            gauge.Model.Title = title;
            gauge.Model.System = system;
            gauge.Model.SetBounds(GetBoundsFromElement(Element));
            // Margins are truncated to int; the Rect's Width and Height carry the right and bottom
            // margins, not a size.
            gauge.Model.MarginBoundsLeft = (int)marginBounds.Left;
            gauge.Model.MarginBoundsTop = (int)marginBounds.Top;
            gauge.Model.MarginBoundsRight = (int)marginBounds.Width;
            gauge.Model.MarginBoundsBottom = (int)marginBounds.Height;

            // Only the presence of a version attribute is checked, never its value; a gauge
            // without one is flagged as coming from the old format.
            var version = Element.Attribute("version");
            gauge.Model.NeededToMoveTextFromOldVersion = version == null;
            // Then convert any children of the 'gauge' element and record them in the parts collection
            ConverterHelper.ConvertXmlAndReplaceParts(workingDir, Element.Elements(), gauge);

            // Give the GaugeComponentViewModel a name and return it to the caller.
            gauge.DeriveAndSetPrettyName();
            return gauge;
        }

        /// <summary>
        /// An all attribute overrides every other, so all=4 gives (4, 4, 4, 4). Otherwise right
        /// wins over width and bottom over height, and a missing pair gives 0. For example, left 2,
        /// right 6 and width 9 give a width slot of 6.
        /// </summary>
        private static Rect _GetMarginBoundsFromXElementAttributes(XElement element)
        {
            if (element.Attribute("all") != null)
            {
                var all = GetValidDoubleOrZero(element.Attribute("all"));
                return new Rect(all, all, all, all);
            }

            var left = element.Attribute("left");
            var top = element.Attribute("top");
            var width = element.Attribute("width");
            var height = element.Attribute("height");
            var right = element.Attribute("right");
            var bottom = element.Attribute("bottom");

            double convertedLeft = GetValidDoubleOrZero(left);
            double convertedTop = GetValidDoubleOrZero(top);
            double convertedWidth = right != null ? GetValidDoubleOrZero(right) : width != null ? GetValidDoubleOrZero(width) : 0;
            double convertedHeight = bottom != null ? GetValidDoubleOrZero(bottom) : height != null ? GetValidDoubleOrZero(height) : 0;

            return new Rect(convertedLeft, convertedTop, convertedWidth, convertedHeight);
        }
    }

    /// <summary>
    /// Provides conversions for ImageComponents.
    /// </summary>
    internal class ImageElementConversionStrategy : ElementConversionStrategyBase, IHaveDirPath
    {
        public ImageElementConversionStrategy(XElement Element) : base(Element) { }

        public string DirPath { get; set; }

        public override ComponentViewModelBase Convert(WorkingDir workingDir)
        {
            // The source attribute is required; without it .Value is read from null and throws.
            // The pretty name falls back to the source text.
            var source = Element.Attribute("source").Value;
            var prettyName = Element.Attribute("prettyName") == null ? source : Element.Attribute("prettyName").Value;
            var idAttribute = Element.Attribute("id");
            var id = (idAttribute != null) ? System.Convert.ToInt32(idAttribute.Value) : DefaultID;

            var colorAttribute = Element.Attribute("color");
            // Convert.ToBoolean accepts "true" or "false" in any letter case and throws on other
            // text; a missing attribute gives false.
            var color =  (colorAttribute != null) ? System.Convert.ToBoolean(colorAttribute.Value) : false;

            var clickableAttribute = Element.Attribute("clickable");
            var clickable = (clickableAttribute != null) ? System.Convert.ToBoolean(clickableAttribute.Value) : false;

            // The source path is resolved relative to the working directory's path.
            var filePath = Path.Combine(workingDir.Path, source);
            var imageVm = FactorySelector.SelectFactory().BuildImage(filePath) as ImageComponentViewModel;

            imageVm.Model.ID = id;
            imageVm.Model.Color = color;
            imageVm.Model.Clickable = clickable;

            var bounds = GetBoundsFromElement(Element);
            var imageSize = ImageFileHelper.GetWidthHeightFromImage(imageVm.FilePath);

            // Only left and top come from the XML; width and height are taken from the image file
            // itself, so sizes given in the XML are ignored.
            ViewModelWithBounds.SetBoundsOn(imageVm, new Rect(bounds.Left, bounds.Top, imageSize.Width, imageSize.Height));

            // The rotation center and angle span are optional, and each missing attribute gives 0.
            var rotateElement = Element.Element("rotate");
            if (rotateElement != null)
            {
                var centerElement = rotateElement.Element("center");
                if (centerElement != null)
                {
                    var topAttribute = centerElement.Attribute("top");
                    var top = topAttribute != null ? System.Convert.ToInt32(topAttribute.Value) : 0;
                    var leftAttribute = centerElement.Attribute("left");
                    var left = leftAttribute != null ? System.Convert.ToInt32(leftAttribute.Value) : 0;
                    imageVm.Model.RotateCenterTop = top;
                    imageVm.Model.RotateCenterLeft = left;
                }
                var spanElement = rotateElement.Element("span");
                if (spanElement != null)
                {
                    var minAngleAttribute = spanElement.Attribute("minangle");
                    var minAngle = minAngleAttribute != null ? System.Convert.ToInt32(minAngleAttribute.Value) : 0;
                    var maxAngleAttribute = spanElement.Attribute("maxangle");
                    var maxAngle = maxAngleAttribute != null ? System.Convert.ToInt32(maxAngleAttribute.Value) : 0;
                    imageVm.Model.RotateSpanMinAngle = minAngle;
                    imageVm.Model.RotateSpanMaxAngle = maxAngle;
                }
            }
            imageVm.PrettyName = prettyName;
            imageVm.Model.PrettyName = prettyName;
            imageVm.DeriveAndSetPrettyName();
            return imageVm;
        }
    }
}
