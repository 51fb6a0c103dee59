using System.Xml.Linq;

namespace GaugeBuilder.Model.Xml.Interfaces
{
    /// <summary>
    /// A model that reads and writes its own element of Configurator.xml.
    /// </summary>
    public interface IHaveXml
    {
        XElement GetXml();

        void SetXml(XElement element);
    }
}
