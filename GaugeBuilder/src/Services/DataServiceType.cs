namespace GaugeBuilder.Services
{
    using System.Runtime.Serialization;

    /// <summary>The product a report comes from.</summary>
    [DataContract]
    public enum DataServiceType
    {
        [EnumMember]
        GaugeBuilder
    }
}
