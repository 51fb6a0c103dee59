/*
 * Single-target counterpart of AdvancedNumberFormatEditorControl. OpenDialogCommand copies the
 * given target into a one-element collection for the dialog's view model and shows the dialog
 * modally without setting an owner. When the dialog returns true, DialogCompletedCommand receives
 * only the copy's FormatDefinition. A running flag disables the command while the dialog is open.
 */
using System.Collections.ObjectModel;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using NumberFormatEditor.Model;
using NumberFormatEditor.View;
using NumberFormatEditor.ViewModel;

namespace NumberFormatEditor {
    public class NumberFormatEditorControl : FrameworkElement {
        bool running = false;

        public RelayCommand<FormatTarget> OpenDialogCommand { get; private set; }

        public static readonly DependencyProperty DialogCompletedCommandProperty =
            DependencyProperty.Register("DialogCompletedCommand", typeof(System.Windows.Input.ICommand), typeof(NumberFormatEditorControl));
        public System.Windows.Input.ICommand DialogCompletedCommand {
            get { return (System.Windows.Input.ICommand)GetValue(DialogCompletedCommandProperty); }
            set { SetValue(DialogCompletedCommandProperty, value); }
        }

        public NumberFormatEditorControl() {
            OpenDialogCommand = new RelayCommand<FormatTarget>((t) => {
                var dialog = new NumberFormatWindow();
                var vm = (NumberFormatSelectorViewModel)dialog.DataContext;
                // Working on a copy leaves the caller's target untouched when the dialog is
                // cancelled. The copy starts with a fresh FormatDefinition rather than the
                // caller's.
                vm.Targets = new ObservableCollection<FormatTarget>(new FormatTarget[] { new FormatTarget(t) });

                running = true;
                OpenDialogCommand.RaiseCanExecuteChanged();
                if (dialog.ShowDialog() == true && DialogCompletedCommand != null)
                    DialogCompletedCommand.Execute(vm.Targets[0].Format);
                running = false;
                OpenDialogCommand.RaiseCanExecuteChanged();
            }, (t) => !running);
        }
    }
}
