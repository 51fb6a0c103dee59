namespace GaugeBuilder.Services
{
    using System.Runtime.Serialization;

    /// <summary>An exception of a report, with its inner exception as a nested report exception.</summary>
    [DataContract]
    public class ReportException
    {
        [DataMember]
        public string ExceptionMessage { get; set; }

        [DataMember]
        public string ExceptionType { get; set; }

        [DataMember]
        public string ExceptionStackTrace { get; set; }

        [DataMember]
        public ReportException InnerReportException { get; set; }
    }
}
