using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GaugeBuilder.Converters
{
    /// <summary>
    /// Shows a part only while its index in its parent's parts is the parent's visible part index;
    /// at -1 no part is chosen and every part shows. The values are the part, the parent's parts
    /// and the visible part index.
    /// </summary>
    public class VisiblePartConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var parts = values[1] as IList;
            var visiblePartIndex = values[2] is int ? (int)values[2] : -1;
            return visiblePartIndex == -1 || parts == null || parts.IndexOf(values[0]) == visiblePartIndex
                   ? Visibility.Visible
                   : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
