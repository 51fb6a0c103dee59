using System.Windows;
using System.Windows.Controls;
using GaugeBuilder.ViewModel.Components;

namespace GaugeBuilder.View
{
    /// <summary>
    /// The templates of the canvas; the code hands each speedometer its items control.
    /// </summary>
    public partial class CanvasTemplates : ResourceDictionary
    {
        public CanvasTemplates()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The speedometer looks up its image and rotation borders in this items control; once its
        /// items are laid out, the rotation handle is set up for parts that were added before the
        /// view existed (an opened gauge).
        /// </summary>
        private void _OnSpeedometerItemsControlLoaded(object sender, RoutedEventArgs e)
        {
            var itemsControl = (ItemsControl)sender;
            var speedometer = itemsControl.DataContext as SpeedometerComponentViewModel;
            if (speedometer == null)
                return;

            speedometer._ItemsControl = itemsControl;
            speedometer.InjectClonedDataContext();
        }
    }
}
