namespace GaugeBuilder.Telemetry
{
using System;
using System.ServiceModel;
using GaugeBuilder.Services;
using System.Runtime.Serialization.Json;
using System.Net.Http;
using System.Net.Http.Headers;

    /// <summary>
    /// Static entry point for reporting a critical exception; it swallows every failure so error
    /// reporting can never raise a second exception in the caller.
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// Used to log critical errors to the telemetry server.
        /// </summary>
        /// <param name="ex">Critical exception need to report</param>
        public static void Log(Exception ex)
        {
            try
            {
                // A new client is created per call, so no state is shared between reports.
                TelemetryClient client = new TelemetryClient();
                client.SendExceptionToTelemetry(ex, ExceptionLevel.Error);
            }
            catch (Exception)
            {
                //  Do Nothing
            }
        }
    }
}
