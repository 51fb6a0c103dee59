using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using Core.Utils;
using GaugeBuilder.Properties;

namespace GaugeBuilder
{
    /// <summary>
    /// The main window; its one view model is shared through MainWindowViewModel.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Unset while a save runs: SaveGaugeCommand resets it when a save starts and the save's
        /// completion sets it again.
        /// </summary>
        public static readonly ManualResetEvent SavingEvent = new ManualResetEvent(true);

        public static MainWindowViewModel MainWindowViewModel { get; private set; }

        public MainWindow()
        {
            MainWindowViewModel = new MainWindowViewModel();
            DataContext = MainWindowViewModel;
            InitializeComponent();
            StoredWindowPosition.ApplyPosition(Settings.Default.WindowPosition, this);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!MainWindowViewModel.CheckFileSaveNeeded())
            {
                e.Cancel = true;
                return;
            }

            // A save started by CheckFileSaveNeeded finishes in the background; the window closes
            // once it has.
            if (!SavingEvent.WaitOne(0))
            {
                e.Cancel = true;
                ThreadPool.RegisterWaitForSingleObject(SavingEvent, (state, timedOut) => Dispatcher.BeginInvoke(new Action(Close)), null, Timeout.Infinite, true);
                return;
            }

            Settings.Default.WindowPosition = new StoredWindowPosition(this);
            Settings.Default.GaugeDir = MainWindowViewModel.InitialCabDirectory;
            Settings.Default.Save();
            MainWindowViewModel.Dispose();
        }

        private void _OnExitClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
