using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using GaugeBuilder.View.Effects;

namespace GaugeBuilder.Converters
{
    /// <summary>
    /// Same scoring as ImageColorConverter, but the result is wrapped in a ColorOverlayEffect; it
    /// returns null, meaning no effect, when the mouse is not over.
    /// </summary>
    public class ImageColorOverlayConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length > 0 && values[0] is bool)
            {
                var isMouseOver = (bool)values[0];
                if (isMouseOver) // we handle mouse over event and change the color of the icon to LightBlue
                {
                    var colorOverlayEffect = new ColorOverlayEffect();

                    // A new effect instance is built on every conversion while the mouse is over.
                    if (values.Length > 1 && values[1] is int) // we handle IconViewModel.HitSuccess and change icon color by this value
                    {
                        var color = Colors.Transparent;
                        var k = 5.0;
                        var value = (int)values[1];
                        // Scores from 0 to 50 run red to yellow, and 51 to 100 run yellow to
                        // green, at 5 steps per point. Scores above 100 leave the filter
                        // Transparent.
                        if (value <= 50)
                        {
                            var green = (byte)Math.Round(k * value);
                            color = Color.FromArgb(255, 255, green, 0); // we change the color from Red to Yellow 
                        }
                        else if (value <= 100)
                        {
                            var red = (byte)(255 - Math.Round(k * (value - 50)));
                            color = Color.FromArgb(255, red, 255, 0); // we change the color from Yellow to Green 
                        }
                        colorOverlayEffect.ColorFilter = color;
                    }
                    else  // default behaviour - LightBlue color
                    {
                        var color = Color.FromArgb(200, 173, 216, 230); // LightBlue as default
                        colorOverlayEffect.ColorFilter = color;
                    }

                    return colorOverlayEffect;
                }
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
