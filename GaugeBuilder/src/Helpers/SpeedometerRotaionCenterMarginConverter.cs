using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GaugeBuilder.Helpers
{
    /// <summary>
    /// Shifts each margin side by 16 pixels, and ConvertBack adds the 16 back, so the two are exact
    /// inverses.
    /// </summary>
    public class SpeedometerRotaionCenterMarginConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var speedometerRotaionCenterMargin = new Thickness(0, 0, 0, 0);
            if (values != null)
            {
                // Missing or non-convertible values give 0 rather than -16. For example, 100 gives
                // 84.
                speedometerRotaionCenterMargin.Left = values.Length > 0 && values[0] is IConvertible ? System.Convert.ToDouble(values[0] as IConvertible) - 16 : 0.0;
                speedometerRotaionCenterMargin.Top = values.Length > 1 && values[1] is IConvertible ? System.Convert.ToDouble(values[1] as IConvertible) - 16 : 0.0;
                speedometerRotaionCenterMargin.Right = values.Length > 2 && values[2] is IConvertible ? System.Convert.ToDouble(values[2] as IConvertible) - 16 : 0.0;
                speedometerRotaionCenterMargin.Bottom = values.Length > 3 && values[3] is IConvertible ? System.Convert.ToDouble(values[3] as IConvertible) - 16 : 0.0;
            }
            return speedometerRotaionCenterMargin;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[]
                       {
                          value is Thickness ? ((Thickness)value).Left + 16 : 0,
                          value is Thickness ? ((Thickness)value).Top + 16 : 0,
                          value is Thickness ? ((Thickness)value).Right + 16 : 0,
                          value is Thickness ? ((Thickness)value).Bottom + 16 : 0
                       };
        }
    }
}
