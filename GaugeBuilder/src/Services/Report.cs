namespace GaugeBuilder.Services
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>One exception report: the product, when, how severe, the exception chain and the server it ran against.</summary>
    [DataContract]
    public class Report
    {
        [DataMember]
        public DataServiceType ProductId { get; set; }

        [DataMember]
        public DateTime TimeStamp { get; set; }

        [DataMember]
        public ExceptionLevel ExceptionLevel { get; set; }

        [DataMember]
        public string ProductVersion { get; set; }

        [DataMember]
        public ReportException Exception { get; set; }

        [DataMember]
        public string MelmetixBuild { get; set; }

        [DataMember]
        public string MelmetixSerialNumber { get; set; }

        [DataMember]
        public string MelmetixType { get; set; }

        [DataMember]
        public string MelmetixVersion { get; set; }
    }
}
