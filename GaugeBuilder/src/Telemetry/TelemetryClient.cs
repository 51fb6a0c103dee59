namespace GaugeBuilder.Telemetry
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.ServiceModel.Dispatcher;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using GaugeBuilder.Services;

    public class TelemetryClient
    {
        /// <summary>
        /// Used to send Exceptions to the Telemetry Server
        /// </summary>
        /// <param name="exception">The exception that needed to be logged to telemetry</param>
        /// <param name="exceptionLevel">The exception level that needed to be logged to telemetry</param>
        public void SendExceptionToTelemetry(Exception exception, ExceptionLevel exceptionLevel)
        {
            // The setting is re-read on every call, so turning telemetry off in the config file
            // takes effect without a restart.
            if (!SettingsProvider.IsEnabledTelemetry())
                return;

            // Any failure to build or send the report is swallowed; telemetry must not disturb the
            // designer.
            try
            {
                // The using block disposes the WCF client after the single Log call, closing its
                // channel.
                using (TelemetryServiceClient client = new TelemetryServiceClient())
                {
                    Report report = new Report();
                    report.ProductId = DataServiceType.GaugeBuilder;
                    report.TimeStamp = DateTime.UtcNow;
                    report.ExceptionLevel = exceptionLevel;
                    report.ProductVersion = SettingsProvider.GetGaugeBuilderVersion();
                    // The exception chain is flattened into nested report objects, one per inner
                    // exception.
                    report.Exception = CollectExceptions(exception);
                    // Each server getter returns null or empty on failure, so a report is still
                    // sent when the server details cannot be read.
                    report.MelmetixBuild = SettingsProvider.GetAntServerSettingsBuildNumber();
                    report.MelmetixSerialNumber = SettingsProvider.GetAntServerLicenseSerialNumber();
                    report.MelmetixType = SettingsProvider.GetAntServerLicenseType();
                    report.MelmetixVersion = SettingsProvider.GetAntServerLicenseVersion();
                    client.Log(report);
                }
            }
            catch (Exception)
            {
                //  DO Nothing
            }
        }

        /// <summary>
        /// Converts an exception and its inner exceptions into report exceptions. Returns null when the exception is null.
        /// </summary>
        private ReportException CollectExceptions(Exception exception)
        {
            // Recursion ends here at the innermost exception; a null argument yields a null report
            // exception.
            if (exception == null)
                return null;

            return new ReportException()
            {
                ExceptionMessage = exception.Message,
                ExceptionType = exception.GetType().ToString(),
                ExceptionStackTrace = exception.StackTrace,
                InnerReportException = CollectExceptions(exception.InnerException),
            };
        }
    }
}
