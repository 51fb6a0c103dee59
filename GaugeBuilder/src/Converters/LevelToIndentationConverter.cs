using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using GaugeBuilder.ViewModel.Components;

namespace GaugeBuilder.Converters
{
    /// <summary>
    /// Indents a layer row 15 pixels per ancestor. For example, a grandchild, with a parent and a
    /// grandparent, gets a left margin of 30.
    /// </summary>
    public class LevelToIndentationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = new Thickness(0, 0, 0, 0);
            if (value is ComponentViewModelBase)
            {
                var item = value as ComponentViewModelBase;
                var level = _Inc(item.Parent);
                result.Left = level*15;
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static int _Inc(ComponentViewModelBase viewModel, int level = 0)
        {
            // Counts ancestors up the Parent chain; a cycle in the chain would recurse without
            // end.
            return viewModel == null ? level : _Inc(viewModel.Parent, ++level);
        }
    }
}
