/*
 * Hosts editing of one number format part as a WPF user control. The OK and Cancel mouse handlers
 * first run the matching command on the NumberFormatPart data context, then raise a bubbling
 * EditingDone routed event so ancestors learn that editing ended.
 */
namespace NumberFormatEditor.View
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using static NumberFormatEditor.ViewModel.NumberFormatSelectorViewModel;

    /// <summary>
    /// Interaction logic for NumberFormatDefinePart.xaml
    /// </summary>
    public partial class NumberFormatDefinePart : UserControl
    {
        /// <summary>
        /// Bubbling lets any ancestor element handle it through AddHandler, not only direct
        /// subscribers.
        /// </summary>
        public static readonly RoutedEvent EditingDoneEvent =
            EventManager.RegisterRoutedEvent(
                "EditingDone",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(NumberFormatDefinePart));

        /// <summary>
        /// Registered without metadata, so its value defaults to false.
        /// </summary>
        public static readonly DependencyProperty IsNullPartProperty =
            DependencyProperty.Register("IsNullPart", typeof(bool), typeof(NumberFormatDefinePart));

        public event RoutedEventHandler EditingDone
        {
            add { AddHandler(EditingDoneEvent, value); }
            remove { RemoveHandler(EditingDoneEvent, value); }
        }

        public bool IsNullPart
        {
            get { return (bool)GetValue(IsNullPartProperty); }
            set { SetValue(IsNullPartProperty, value); }
        }

        public NumberFormatDefinePart()
        {
            InitializeComponent();
        }

        private void RaiseEditingDoneEvent()
        {
            RaiseEvent(new RoutedEventArgs(EditingDoneEvent));
        }

        /// <summary>
        /// The DataContext must be a NumberFormatPart, or the cast throws before EditingDone is
        /// raised.
        /// </summary>
        private void OKClick(object sender, MouseButtonEventArgs e)
        {
            ((NumberFormatPart)DataContext).OKCommand.Execute(null);
            RaiseEditingDoneEvent();
            // Marking the mouse event handled stops it routing on to parent elements.
            e.Handled = true;
        }

        private void CancelClick(object sender, MouseButtonEventArgs e)
        {
            ((NumberFormatPart)DataContext).CancelCommand.Execute(null);
            // Cancel also raises EditingDone, so listeners see editing end either way.
            RaiseEditingDoneEvent();
            e.Handled = true;
        }
    }
}
