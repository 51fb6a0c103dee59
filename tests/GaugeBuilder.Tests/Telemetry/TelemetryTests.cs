using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Threading.Tasks;
using System.Xml.Linq;
using GaugeBuilder.Services;
using GaugeBuilder.Telemetry;
using Xunit;
using SettingsProvider = GaugeBuilder.Telemetry.SettingsProvider;

namespace GaugeBuilder.Tests.Telemetry
{
    /// <summary>
    /// Logger.Log against a telemetry service hosted here at the client endpoint of the test config.
    /// </summary>
    public class TelemetryTests : IDisposable
    {
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private class Recorder : ITelemetryService
        {
            public readonly List<Report> Reports = new List<Report>();

            public void Log(Report report)
            {
                Reports.Add(report);
            }

            public Task LogAsync(Report report)
            {
                Log(report);
                return Task.CompletedTask;
            }
        }

        private readonly Recorder _service = new Recorder();
        private readonly ServiceHost _host;

        public TelemetryTests()
        {
            var client = (ClientSection)ConfigurationManager.GetSection("system.serviceModel/client");
            _host = new ServiceHost(_service, client.Endpoints[0].Address);
            _host.AddServiceEndpoint(typeof(ITelemetryService), new BasicHttpBinding(), "");
            _host.Open();
        }

        public void Dispose()
        {
            _host.Close();
        }

        // Logger.Log in a domain of its own whose config file is a copy of this one with the given
        // IsEnabledTelemetry: Mono keeps the config read first (RefreshSection does nothing there).
        private static void LogInDomainWith(string enabledTelemetry)
        {
            var config = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            config.Root.Element("appSettings").Elements("add")
                  .Single(e => (string)e.Attribute("key") == "IsEnabledTelemetry").SetAttributeValue("value", enabledTelemetry);
            var path = Path.GetTempFileName();
            config.Save(path);
            var setup = new AppDomainSetup
            {
                ApplicationBase = Path.GetDirectoryName(typeof(TelemetryTests).Assembly.Location),
                ConfigurationFile = path
            };
            var domain = AppDomain.CreateDomain("Telemetry", null, setup);
            try
            {
                domain.DoCallBack(LogThrown);
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(path);
            }
        }

        private static void LogThrown()
        {
            try
            {
                throw new InvalidOperationException("outer", new ArgumentException("inner"));
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        [Fact]
        public void EnabledLogDeliversTheExceptionChain()
        {
            LogInDomainWith("True");

            var report = Assert.Single(_service.Reports);
            Assert.Equal(DataServiceType.GaugeBuilder, report.ProductId);
            Assert.Equal(ExceptionLevel.Error, report.ExceptionLevel);
            Assert.Equal("1.0.0.0", report.ProductVersion);
            Assert.Equal("System.InvalidOperationException", report.Exception.ExceptionType);
            Assert.Equal("outer", report.Exception.ExceptionMessage);
            Assert.Contains(nameof(LogThrown), report.Exception.ExceptionStackTrace);
            Assert.Equal("System.ArgumentException", report.Exception.InnerReportException.ExceptionType);
            Assert.Equal("inner", report.Exception.InnerReportException.ExceptionMessage);
            Assert.Null(report.Exception.InnerReportException.InnerReportException);
        }

        // Only a value that converts to true enables telemetry.
        [Theory]
        [InlineData("false")]
        [InlineData("1")]
        public void DisabledLogSendsNothing(string enabled)
        {
            LogInDomainWith(enabled);

            Assert.Empty(_service.Reports);
        }

        [Fact]
        public void ServerGettersGiveNullOrEmptyWithoutTheServerFiles()
        {
            Assert.True(string.IsNullOrEmpty(SettingsProvider.GetAntServerSettingsBuildNumber()));
            Assert.True(string.IsNullOrEmpty(SettingsProvider.GetAntServerLicenseSerialNumber()));
            Assert.True(string.IsNullOrEmpty(SettingsProvider.GetAntServerLicenseType()));
            Assert.True(string.IsNullOrEmpty(SettingsProvider.GetAntServerLicenseVersion()));
        }
    }
}
