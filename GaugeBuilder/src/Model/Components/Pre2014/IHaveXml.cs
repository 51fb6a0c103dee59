namespace GaugeBuilder.Model.Components.Pre2014
{
    /// <summary>
    /// The name the Pre2014 models use for Xml.Interfaces.IHaveXml.
    /// </summary>
    public interface IHaveXml : Xml.Interfaces.IHaveXml
    {
    }
}
