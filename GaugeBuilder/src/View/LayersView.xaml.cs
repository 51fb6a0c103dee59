using System.Windows;
using System.Windows.Controls;
using GaugeBuilder.ViewModel.Components;

namespace GaugeBuilder.View
{
    /// <summary>
    /// The layers list; up and down move a part one place among its parent's parts.
    /// </summary>
    public partial class LayersView : UserControl
    {
        public LayersView()
        {
            InitializeComponent();
        }

        private void _OnUpClick(object sender, RoutedEventArgs e)
        {
            var viewModel = ((FrameworkElement)sender).DataContext as ComponentViewModelBase;
            if (viewModel != null)
                viewModel.ChangeOrderToUp();
        }

        private void _OnDownClick(object sender, RoutedEventArgs e)
        {
            var viewModel = ((FrameworkElement)sender).DataContext as ComponentViewModelBase;
            if (viewModel != null)
                viewModel.ChangeOrderToDown();
        }
    }
}
