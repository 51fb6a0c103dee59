using System;
using System.Windows;
using System.Windows.Threading;
using Core.Service;
using GaugeBuilder.Properties;
using GaugeBuilder.Telemetry;

namespace GaugeBuilder
{
    /// <summary>
    /// The start: upgrades the user settings of an earlier version once, reports unhandled
    /// exceptions and shows the main window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            DispatcherUnhandledException += _OnDispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += (sender, args) => Logger.Log(args.ExceptionObject as Exception);

            if (Settings.Default.UpgradeRequired)
            {
                Settings.Default.Upgrade();
                Settings.Default.UpgradeRequired = false;
                Settings.Default.Save();
            }

            new MainWindow().Show();
        }

        private void _OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Logger.Log(e.Exception);
            ServiceLocator.UIService.ShowException(e.Exception);
            e.Handled = true;
        }
    }
}
