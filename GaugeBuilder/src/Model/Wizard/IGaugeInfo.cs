using System.ComponentModel;

namespace GaugeBuilder.Model.Wizard
{
    /// <summary>
    /// Base information on a gauge
    /// </summary>
    public interface IGaugeInfo
    {
        /// <summary>
        /// The gauge <see cref="PropertyChangedEventArgs"/> implementation
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The title of the gauge
        /// </summary>
        string Title { get; }

        /// <summary>
        /// True if this is a system gauge.
        /// </summary>
        bool SystemGauge { get; }

        /// <summary>
        /// True if this gauge can be opened by the GaugeBuilder and edited
        /// </summary>
        bool Supported { get; }
    }
}
