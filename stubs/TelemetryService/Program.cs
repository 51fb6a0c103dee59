/*
 * Stand-in for the telemetry service (a WCF server that can't be had): a small ServiceHost console server.
 * It implements the program's ITelemetryService over basicHttpBinding and prints each Report that
 * TelemetryServiceClient (Logger.Log) sends, with its exception chain.
 *
 * TelemetryService.exe [address, default http://localhost:8733/TelemetryService]
 */
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using GaugeBuilder.Services;

namespace TelemetryService
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var address = args.Length > 0 ? args[0] : "http://localhost:8733/TelemetryService";

            using (var host = new ServiceHost(typeof(Service), new Uri(address)))
            {
                host.AddServiceEndpoint(typeof(ITelemetryService), new BasicHttpBinding(), "");
                host.Open();
                Console.WriteLine("Telemetry service on {0}; Ctrl+C stops it", address);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    internal sealed class Service : ITelemetryService
    {
        public void Log(Report report)
        {
            Console.WriteLine("{0:u} {1} {2} {3}; server build {4}, licence serial {5}, type {6}, version {7}",
                              report.TimeStamp, report.ProductId, report.ProductVersion, report.ExceptionLevel,
                              report.MelmetixBuild, report.MelmetixSerialNumber, report.MelmetixType, report.MelmetixVersion);
            for (var exception = report.Exception; exception != null; exception = exception.InnerReportException)
            {
                Console.WriteLine("  {0}: {1}", exception.ExceptionType, exception.ExceptionMessage);
                if (!string.IsNullOrEmpty(exception.ExceptionStackTrace))
                {
                    Console.WriteLine(exception.ExceptionStackTrace);
                }
            }
        }

        public Task LogAsync(Report report)
        {
            Log(report);
            return Task.CompletedTask;
        }
    }
}
