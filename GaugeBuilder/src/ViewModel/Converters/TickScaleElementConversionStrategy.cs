namespace GaugeBuilder.ViewModel.Converters
{
    using System;
    using System.Xml.Linq;
    using Core.Utils;
    using static GaugeBuilder.MainWindow;
    using ViewModel.Components;

    internal sealed class TickScaleElementConversionStrategy : ElementConversionStrategyBase
    {
        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="Element">The original element.</param>
        public TickScaleElementConversionStrategy(XElement Element)
            : base(Element)
        {
        }

        /// <summary>
        /// Sets the restoration flag for the whole conversion, children included, and clears it
        /// again even when something below throws.
        /// </summary>
        public override ComponentViewModelBase Convert(WorkingDir workingDir)
        {
            //NOTE -- WORKAROUND!
            MainWindowViewModel.IsOnRestoration = true;
            try
            {
                XAttribute idAttr = Element.Attribute("id");
                // A missing id becomes -1. Unlike the font flags, the hide flags go through
                // Convert.ToBoolean, so "True" and "true" both work and any other text throws.
                int id = idAttr != null ? System.Convert.ToInt32(idAttr.Value) : DefaultID;

                XAttribute nameAttr = Element.Attribute("name");
                string name = nameAttr != null ? nameAttr.Value : "Scale";

                XAttribute hideTicksAttr = Element.Attribute("hideticks");
                bool hideTicks = hideTicksAttr != null ? System.Convert.ToBoolean(hideTicksAttr.Value) : false;

                XAttribute hideValueAttr = Element.Attribute("hidevalue");
                bool hideValue = hideValueAttr != null ? System.Convert.ToBoolean(hideValueAttr.Value) : false;

                //-- Load Font --//
                bool fontIsDefault = false;
                string fontName = "Arial";
                double fontSize = 12;
                string fontColor = "#000000";
                bool fontBold = false;
                bool fontItalic = false;
                bool fontUnderline = false;

                // The "font" element takes precedence. "tickscalefont" is read only when "font" is
                // absent.
                XElement fontElement = Element.Element("font");
                if (fontElement == null)
                {
                    fontElement = Element.Element("tickscalefont");
                }

                if (fontElement != null)
                {
                    var fontDefaultAttr = fontElement.Attribute("default");
                    fontIsDefault = fontDefaultAttr != null ? System.Convert.ToBoolean(fontDefaultAttr.Value) : false;

                    var fontNameAttribute = fontElement.Attribute("name");
                    fontName = fontNameAttribute != null ? fontNameAttribute.Value : "Arial";

                    var fontSizeAttribute = fontElement.Attribute("size");
                    fontSize = fontSizeAttribute != null ? System.Convert.ToDouble(fontSizeAttribute.Value, System.Globalization.CultureInfo.InvariantCulture) : 12;

                    var fontColorAttribute = fontElement.Attribute("color");
                    fontColor = fontColorAttribute != null ? fontColorAttribute.Value : "#000000";
                    fontColor = ToHtmlColor(fontColor);

                    var fontBoldAttribute = fontElement.Attribute("bold");
                    fontBold = fontBoldAttribute != null ? fontBoldAttribute.Value == "true" : false;

                    var fontItalicAttribute = fontElement.Attribute("italic");
                    fontItalic = fontItalicAttribute != null ? fontItalicAttribute.Value == "true" : false;

                    var fontUnderlineAttribute = fontElement.Attribute("underline");
                    fontUnderline = fontUnderlineAttribute != null ? fontUnderlineAttribute.Value == "true" : false;
                }

                //-- Load NumberFormat --//
                Core.Utils.StringFormat.FormatDefinition format = null;
                // The number format stays null unless both "tickscaleformat" and its inner "format"
                // element exist.
                XElement formatElement = Element.Element("tickscaleformat");
                if (formatElement != null)
                {
                    XElement subFormatElement = formatElement.Element("format");
                    if (subFormatElement != null)
                    {
                        format = new Core.Utils.StringFormat.FormatDefinition();
                        format.LoadXml(subFormatElement);
                    }
                }

                TickScaleComponentViewModel _ret = FactorySelector.SelectFactory().BuildTickScale() as TickScaleComponentViewModel;
                _ret.Model.ID = id;
                _ret.Model.Name = name;
                _ret.Model.HideTicks = hideTicks;
                _ret.Model.HideValue = hideValue;

                _ret.Model.FontIsDefault = fontIsDefault;
                _ret.Model.FontName = fontName;
                _ret.Model.FontSize = fontSize;
                _ret.Model.FontColor = fontColor;
                _ret.Model.FontBold = fontBold;
                _ret.Model.FontItalic = fontItalic;
                _ret.Model.FontUnderline = fontUnderline;

                _ret.Model.NumberFormatDefinition = format;

                ViewModelWithBounds.SetBoundsOn(_ret, GetBoundsFromElement(Element));

                // convert children
                ConverterHelper.ConvertXmlAndReplaceParts(workingDir, Element.Elements(), _ret);

                _ret.DeriveAndSetPrettyName();
                return _ret;
            }
            finally
            {
                MainWindowViewModel.IsOnRestoration = false;
            }
        }

        /// <summary>
        /// Colors without a leading "#" are treated as legacy numeric color codes and converted to
        /// HTML form; the others are returned as they are.
        /// </summary>
        internal static string ToHtmlColor(string color)
        {
            return color.StartsWith("#") ? color : DelphiColorToHexColor(color);
        }

        /// <summary>
        /// Returns the string representation of a delphi color as hex value
        /// </summary>
        private static string DelphiColorToHexColor(string stringDelphiColor)
        {
            System.Drawing.Color color = System.Drawing.Color.Transparent;
            uint delphiColor;
            if (!uint.TryParse(stringDelphiColor, out delphiColor))
            {
                return System.Drawing.ColorTranslator.ToHtml(color);
            }

            // For example, 0x80000005 gives 0x80.
            uint topByte = (delphiColor >> 24) & 0xFF;

            switch (topByte)
            {
                case 0x01:
                case 0xFF:
                    //-- We ignore everything with not enough color information, show it as transparent --//
                    color = System.Drawing.Color.Transparent;
                    break;
                case 0x80:
                    // With a top byte of 0x80, the low bits are a Windows system color index, which
                    // FromOle resolves; its current value is kept so that ToHtml writes it as hex.
                    color = System.Drawing.Color.FromArgb(System.Drawing.ColorTranslator.FromOle((int)delphiColor).ToArgb());
                    break;
                default:
                    // Red sits in the lowest byte. For example, 255 (0x0000FF) gives red 255,
                    // which ToHtml writes as "#FF0000", and 0x00FF0000 gives blue.
                    int red = (int)(delphiColor & 0xFF),
                        green = (int)((delphiColor >> 8) & 0xFF),
                        blue = (int)((delphiColor >> 16) & 0xFF);

                    color = System.Drawing.Color.FromArgb(red, green, blue);
                    break;
            }

            return System.Drawing.ColorTranslator.ToHtml(color);
        }
    }
}
