namespace NumberFormatEditor.View
{
    using System.Windows;

    using NumberFormatEditor.ViewModel;

    /// <summary>
    /// Interaction logic for NumberFormatWindow.xaml
    /// </summary>
    public partial class NumberFormatWindow : Window
    {
        /// <summary>
        /// The caller takes the view model from DataContext right after construction and hands it
        /// the targets to edit.
        /// </summary>
        public NumberFormatWindow()
        {
            InitializeComponent();
            DataContext = new NumberFormatSelectorViewModel();
            // Unhooks the view model from the targets, which outlive the dialog.
            Closed += (s, e) => ((NumberFormatSelectorViewModel)DataContext).Cleanup();
        }

        private void OKClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
