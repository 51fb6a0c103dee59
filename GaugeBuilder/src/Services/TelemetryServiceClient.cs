namespace GaugeBuilder.Services
{
    #region Using Directives

    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media.Animation;

    #endregion Using Directives

    /// <summary>Represents a client implementation for the <see cref="Services.ITelemetryService"/> service.</summary>
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThrough]
    public class TelemetryServiceClient : ClientBase<ITelemetryService>, ITelemetryService
    {
        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="Services.TelemetryServiceClient"/> class.</summary>
        public TelemetryServiceClient()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="Services.TelemetryServiceClient"/> class.</summary>
        /// <param name="endpointConfigurationName">The configuration name used for the endpoint.</param>
        public TelemetryServiceClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="Services.TelemetryServiceClient"/> class.</summary>
        /// <param name="endpointConfigurationName">The configuration name used for the endpoint.</param>
        /// <param name="remoteAddress">The remote address.</param>
        public TelemetryServiceClient(string endpointConfigurationName, string remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="Services.TelemetryServiceClient"/> class.</summary>
        /// <param name="endpointConfigurationName">The configuration name used for the endpoint.</param>
        /// <param name="remoteAddress">The remote address.</param>
        public TelemetryServiceClient(string endpointConfigurationName, EndpointAddress remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="Services.TelemetryServiceClient"/> class.</summary>
        /// <param name="binding">The binding of the service.</param>
        /// <param name="remoteAddress">The remote address.</param>
        public TelemetryServiceClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>Sends a <see cref="Services.Report"/> object that encapsulates the information related to an exception.</summary>
        public void Log(GaugeBuilder.Services.Report report)
        {
            this.Channel.Log(report);
        }

        /// <summary>Asynchronously sends a <see cref="Services.Report"/> object that encapsulates the information related to an exception.</summary>
        public System.Threading.Tasks.Task LogAsync(GaugeBuilder.Services.Report report)
        {
            return this.Channel.LogAsync(report);
        }

        #endregion Methods
    }
}
