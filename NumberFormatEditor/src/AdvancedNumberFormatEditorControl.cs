/*
 * Lets a WPF view open the number format dialog for several format targets at once and receive the
 * edited result through a bindable command. Executing OpenDialogCommand hands the targets to the
 * dialog's NumberFormatSelectorViewModel and shows the dialog modally, owned by the containing
 * window. It calls DialogCompletedCommand with the edited collection only when the dialog returns
 * true. A running flag makes OpenDialogCommand unexecutable while a dialog is open.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using NumberFormatEditor.Model;
using NumberFormatEditor.View;
using NumberFormatEditor.ViewModel;

namespace NumberFormatEditor {
    public class AdvancedNumberFormatEditorControl : FrameworkElement {
        /// <summary>
        /// True only while a dialog opened by OpenDialogCommand is showing; the command's
        /// can-execute predicate returns its negation.
        /// </summary>
        bool running = false;

        public RelayCommand<IEnumerable<FormatTarget>> OpenDialogCommand { get; private set; }

        public static readonly DependencyProperty DialogCompletedCommandProperty =
            DependencyProperty.Register("DialogCompletedCommand", typeof(System.Windows.Input.ICommand), typeof(AdvancedNumberFormatEditorControl));
        public System.Windows.Input.ICommand DialogCompletedCommand {
            get { return (System.Windows.Input.ICommand)GetValue(DialogCompletedCommandProperty); }
            set { SetValue(DialogCompletedCommandProperty, value); }
        }

        public AdvancedNumberFormatEditorControl() {
            OpenDialogCommand = new RelayCommand<IEnumerable<FormatTarget>>((t) => {
                var dialog = new NumberFormatWindow();
                dialog.Owner = Window.GetWindow(this);

                var vm = (NumberFormatSelectorViewModel)dialog.DataContext;
                // The new collection holds the caller's FormatTarget instances, not copies, so
                // edits in the dialog change those objects even if the dialog is cancelled.
                vm.Targets = new ObservableCollection<FormatTarget>(t);

                running = true;
                OpenDialogCommand.RaiseCanExecuteChanged();
                // ShowDialog returns a nullable bool, so cancel and null both skip the callback,
                // as does an unset DialogCompletedCommand.
                if (dialog.ShowDialog() == true && DialogCompletedCommand != null)
                    DialogCompletedCommand.Execute(vm.Targets);
                running = false;
                OpenDialogCommand.RaiseCanExecuteChanged();
            }, (t) => !running);
        }
    }
}
