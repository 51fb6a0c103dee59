namespace GaugeBuilder.Helpers.Constants
{
    /// <summary>
    /// Serialized string keys for the vertical growth direction; the offset converter matches these
    /// exact values.
    /// </summary>
    public class TextGrowthVerticalAlignment
    {
        public const string Up = "tvUp";
        public const string Center = "tvCenter";
        public const string Down = "tvDown";
    }
}
