namespace NumberFormatEditor.View
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Turns true into false and back, so the unit size option reads as "not percent".
    /// </summary>
    public sealed class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
