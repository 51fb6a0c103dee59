/*
 * Builds the dialog's declared UI, and once it has loaded, moves keyboard focus to the input box
 * so typing starts there.
 */
using System.Windows;
using System.Windows.Input;

namespace Core.Service.InputDialog.View
{
    public partial class InputDialogView
    {
        public InputDialogView()
        {
            InitializeComponent();
        }

        private void InputDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            Keyboard.Focus(InputBox);
        }
    }
}
