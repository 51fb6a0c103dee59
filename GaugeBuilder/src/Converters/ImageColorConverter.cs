using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using GaugeBuilder.ViewModel.Components;

namespace GaugeBuilder.Converters
{
    /// <summary>
    /// Picks an icon tint from the mouse-over flag and an optional int score. It returns
    /// Transparent when the mouse is not over the icon.
    /// </summary>
    public class ImageColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var color = Colors.Transparent;
            if (values.Length > 0 && values[0] is bool)
            {
                var isMouseOver = (bool)values[0];
                if (isMouseOver) // we handle mouse over event and change the color of the icon to LightBlue
                {
                    if (values.Length > 1 && values[1] is int) // we handle IconViewModel.HitSuccess and change icon color by this value
                    {
                        // Five steps per point spread 0..50 across 0..255. For example, 20 gives
                        // green 100, and 70 gives red 255 - 100 = 155.
                        var k = 5.0;
                        var value = (int)values[1];
                        // Scores from 0 to 50 move from red to yellow, and 51 to 100 move from
                        // yellow to green. Other ints keep Transparent, and negative ones fall
                        // into this branch.
                        if (value <= 50)
                        {
                            var green = (byte) Math.Round(k*value);
                            color = Color.FromArgb(255, 255, green, 0); // we change the color from Red to Yellow 
                        }
                        else if (value <= 100)
                        {
                            var red = (byte)(255 - Math.Round(k * (value - 50)));
                            color = Color.FromArgb(255, red, 255, 0); // we change the color from Yellow to Green 
                        }
                    }
                    else // default behaviour - LightBlue color
                    {
                        // Semi-transparent light blue (alpha 200) is used when no int score is
                        // bound.
                        color = Color.FromArgb(200, 173, 216, 230); // LightBlue as default    
                    }
                }
            }
            return color;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
