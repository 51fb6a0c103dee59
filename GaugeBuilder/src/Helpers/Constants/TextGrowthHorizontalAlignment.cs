namespace GaugeBuilder.Helpers.Constants
{
    /// <summary>
    /// Serialized string keys for the horizontal growth direction; the offset converter matches
    /// these exact values.
    /// </summary>
    public class TextGrowthHorizontalAlignment
    {
        public const string Left = "thLeft";
        public const string Center = "thCenter";
        public const string Right = "thRight";
    }
}
