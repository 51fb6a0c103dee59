namespace GaugeBuilder.Services
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum ExceptionLevel
    {
        [EnumMember]
        Error
    }
}
