using System;
using System.ComponentModel;
using System.Windows;
using Core.Utils;
using GaugeBuilder.Properties;
using GaugeBuilder.ViewModel.Wizard;

namespace GaugeBuilder.View
{
    /// <summary>
    /// The gauge wizard; its position is kept in Settings.WizardWindowPosition.
    /// </summary>
    public partial class GaugeWizardWindow : Window
    {
        public GaugeWizardWindow(GaugeWizardViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            viewModel.Finished += _OnFinished;
            StoredWindowPosition.ApplyPosition(Settings.Default.WizardWindowPosition, this);
        }

        /// <summary>
        /// Asks to save changes first (CanOpenWizard); a cancel there opens no wizard, and a save
        /// started there finishes before it opens. The gauges offered for opening are those of
        /// gaugeDirectory.
        /// </summary>
        public static void ShowWizard(Window owner, IGaugeWizardCommands commands, string gaugeDirectory)
        {
            if (!commands.CanOpenWizard())
            {
                return;
            }

            MainWindow.AfterSave(() =>
            {
                var window = new GaugeWizardWindow(new GaugeWizardViewModel(commands, gaugeDirectory));
                window.Owner = owner;
                window.ShowDialog();
            });
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Saved with the other settings when the main window closes.
            Settings.Default.WizardWindowPosition = new StoredWindowPosition(this);
        }

        private void _OnFinished(object sender, EventArgs e)
        {
            Close();
        }
    }
}
