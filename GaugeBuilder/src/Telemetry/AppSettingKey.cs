namespace GaugeBuilder.Telemetry
{
    /// <summary>
    /// This class maintains all the app setting key for which we are reading value from app config file.
    /// </summary>
    internal class AppSettingKey
    {
        #region Constants

        /// <summary>
        /// This constant represents whether to log the exception details to telemetry server.
        /// </summary>
        internal const string IS_ENABLED_TELEMETRY = "IsEnabledTelemetry";

        #endregion Constants
    }
}
