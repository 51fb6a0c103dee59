namespace Core.Utils.StringFormat
{
    /// <summary>
    /// Time units from the largest to the smallest; FormatAsDate indexes its tables with them.
    /// </summary>
    public enum TimeUnit
    {
        Days,
        Hours,
        Minutes,
        Seconds,
        MilliSecs
    }
}
