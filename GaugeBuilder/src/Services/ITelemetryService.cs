namespace GaugeBuilder.Services
{
    using System.ServiceModel;
    using System.Threading.Tasks;

    /// <summary>The telemetry service: receives a report for each exception a product sends.</summary>
    [ServiceContract]
    public interface ITelemetryService
    {
        /// <summary>Sends a <see cref="Report"/> object that encapsulates the information related to an exception.</summary>
        [OperationContract]
        void Log(Report report);

        /// <summary>Asynchronously sends a <see cref="Report"/> object that encapsulates the information related to an exception.</summary>
        [OperationContract]
        Task LogAsync(Report report);
    }
}
