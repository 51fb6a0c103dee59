using System.Windows;
using System.Windows.Controls;
using GaugeBuilder.Model.Components;

namespace GaugeBuilder.View
{
    /// <summary>
    /// The properties of the selected part. The alignment buttons assign the model's
    /// MoveToHorizontal / MoveToVertical even when the value is unchanged, so a part can be aligned
    /// again after it was moved.
    /// </summary>
    public partial class PropertiesView : UserControl
    {
        public PropertiesView()
        {
            InitializeComponent();
        }

        private void _OnAlignHorizontalClick(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            var model = button.DataContext as ComponentModelWithBounds;
            if (model != null)
                model.MoveToHorizontal = (string)button.Tag;
        }

        private void _OnAlignVerticalClick(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            var model = button.DataContext as ComponentModelWithBounds;
            if (model != null)
                model.MoveToVertical = (string)button.Tag;
        }
    }
}
