namespace GaugeBuilder.Telemetry
{
using System.Configuration;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Windows;

/// <summary>
/// This class returns the system settings related to Gauge Builder and ANT Server
/// </summary>
public class SettingsProvider
{
        #region Members
        /// <summary>
        /// A new value is generated once per process, so it differs on every launch.
        /// </summary>
        public static Guid dataServiceUniqueGuidForTelemetry = Guid.NewGuid();

        /// <summary>
        /// These fields cache values read from the license and settings files; an empty value is
        /// treated as not cached and is re-read on the next call.
        /// </summary>
        private static string antServerLicenseSerialNumber;
        private static string antServerLicenseType;
        private static string antServerLicenseVersion;
        private static string antServerSettingsBuildNumber;

        #endregion Members

        #region Primary Methods

        /// <summary>
        /// This Method returns the ANT Server Directory
        /// </summary>
        /// <returns>ANT Server Directory</returns>
        public static string GetANTserverDir()
        {
            String filePath = String.Empty;
            String filePath32 = String.Empty;
            Microsoft.Win32.RegistryHive registryHive = Microsoft.Win32.RegistryHive.LocalMachine;
            Microsoft.Win32.RegistryView view64 = Microsoft.Win32.RegistryView.Registry64;
            // The service entry is looked up in the 64-bit registry view first, then in the 32-bit
            // view below. Each key is released once its value is read.
            using (Microsoft.Win32.RegistryKey hiveKey = Microsoft.Win32.RegistryKey.OpenBaseKey(registryHive, view64))
            using (Microsoft.Win32.RegistryKey baseKey = hiveKey.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\ANTserver"))
            {
                if (baseKey != null)
                {
                    filePath = baseKey.GetValue("ImagePath").ToString();
                }
            }

            Microsoft.Win32.RegistryView view32 = Microsoft.Win32.RegistryView.Registry32;
            using (Microsoft.Win32.RegistryKey hiveKey32 = Microsoft.Win32.RegistryKey.OpenBaseKey(registryHive, view32))
            using (Microsoft.Win32.RegistryKey baseKey32 = hiveKey32.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\ANTserver"))
            {
                if (baseKey32 != null)
                {
                    filePath32 = baseKey32.GetValue("ImagePath").ToString();
                }
            }

            // The 64-bit path wins when both exist. Everything after the last backslash is cut off
            // and surrounding quotes are trimmed, so "\"C:\\A\\srv.exe\"" becomes "C:\\A".
            if (!string.IsNullOrWhiteSpace(filePath))
            {
                return filePath.Substring(0, filePath.LastIndexOf("\\")).Trim('"');
            }
            else
            {
                return filePath32.Substring(0, filePath32.LastIndexOf("\\")).Trim('"');
            }
        }

        /// <summary>
        /// This Method returns the ANT Server base directory
        /// </summary>
        /// <returns>ANT Server base directory</returns>
        public static string GetAntServerBaseDir()
        {
            XmlDocument localsettingsXmlDocument = new XmlDocument();
            // With no resolver, external entities and DTDs in the settings file are not fetched.
            localsettingsXmlDocument.XmlResolver = null;

            string antServerDir = GetANTserverDir();
            string containerStorelocalSettingsPath = Path.Combine(antServerDir, "LocalSettings.xml");

            localsettingsXmlDocument.Load(containerStorelocalSettingsPath);
            // The base directory comes from the path attribute of the basedir element; this throws
            // when the node is absent.
            string basedirPath = localsettingsXmlDocument.SelectSingleNode(@"/localsettings/basedir/@path").Value;
            return basedirPath;
        }

        /// <summary>
        /// This Method returns the ANT Server license Serial Number
        /// </summary>
        /// <returns>ANT Server license Serial Number</returns>
        public static string GetAntServerLicenseSerialNumber()
        {
            try
            {
                // A cached non-empty value skips the registry and file reads.
                if (!string.IsNullOrEmpty(antServerLicenseSerialNumber))
                    return antServerLicenseSerialNumber;

                string antServerDir = GetAntServerBaseDir();
                string licensePath = Path.Combine(antServerDir, "license.xml");

                // A missing file or node is swallowed here; the method then returns whatever was
                // cached before, which may be null.
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(licensePath);
                    antServerLicenseSerialNumber = xmlDoc.SelectSingleNode("/license/licenseversion/signed-block/serialnumber").InnerText;
                }
                catch { }

                return antServerLicenseSerialNumber;
            }
            catch (Exception ex)
            {
                // Failures while locating the base directory give null rather than an exception.
                return null;
            }
        }

        /// <summary>
        /// This Method returns the ANT Server license type
        /// </summary>
        /// <returns>ANT Server license type</returns>
        public static string GetAntServerLicenseType()
        {
            try
            {
                if (!string.IsNullOrEmpty(antServerLicenseType))
                    return antServerLicenseType;

                string antServerDir = GetAntServerBaseDir();
                string licensePath = Path.Combine(antServerDir, "license.xml");

                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(licensePath);
                    antServerLicenseType = xmlDoc.SelectSingleNode("/license/licenseversion/signed-block/type").InnerText;
                }
                catch (Exception exception) { }

                return antServerLicenseType;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// This Method returns the ANT Server license version
        /// </summary>
        /// <returns>ANT Server license version</returns>
        public static string GetAntServerLicenseVersion()
        {
            try
            {
                if (!string.IsNullOrEmpty(antServerLicenseVersion))
                    return antServerLicenseVersion;

                string antServerDir = GetAntServerBaseDir();
                string licensePath = Path.Combine(antServerDir, "license.xml");

                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(licensePath);
                    // Unlike the sibling getters, a read failure here returns an empty string
                    // instead of the prior cached value.
                    antServerLicenseVersion = xmlDoc.SelectSingleNode("/license/licenseversion/signed-block/version").InnerText;
                }
                catch (Exception ex)
                {
                    return string.Empty;
                }

                return antServerLicenseVersion;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// This Method returns the ANT Server installation Built number
        /// </summary>
        /// <returns>ANT Server installation Built number</returns>
        public static string GetAntServerSettingsBuildNumber()
        {
            try
            {
                if (!string.IsNullOrEmpty(antServerSettingsBuildNumber))
                    return antServerSettingsBuildNumber;

                string antServerDir = GetAntServerBaseDir();
                string settingsPath = Path.Combine(antServerDir, "Settings", "Settings.xml");

                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(settingsPath);
                    // The build number is the build attribute on the root settings element of
                    // Settings\\Settings.xml under the base directory.
                    antServerSettingsBuildNumber = xmlDoc.SelectSingleNode("/settings/@build").Value;
                }
                catch (Exception ex)
                {
                }

                return antServerSettingsBuildNumber;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// This Method returns the Gauge Builder version
        /// </summary>
        /// <returns>Gauge Builder version</returns>
        public static string GetGaugeBuilderVersion()
        {
            // This is the file version of the executing assembly, which may differ from its
            // assembly version.
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
        }

        /// <summary>
        /// This Method returns the status of Telemetry collection, should be enable or disable
        /// </summary>
        /// <returns>bool value, True or False</returns>
        public static bool IsEnabledTelemetry()
        {
            // Refreshing the section forces the next AppSettings read to come from disk and not
            // the cached copy.
            ConfigurationManager.RefreshSection("appSettings");
            return GetSettingOrDefault<bool>(AppSettingKey.IS_ENABLED_TELEMETRY, false);
        }

        /// <summary>
        /// This Method returns the setting from Config file.
        /// </summary>
        /// <param name="settingKey"> The value for a creating ConfigurationManager to read setting from config file.</param>
        /// <param name="defaultValue"> The default value to return if setting not found in config file</param>
        /// <returns>Setting from config file</returns>
        internal static T GetSettingOrDefault<T>(string settingKey, T defaultValue)
        {
            try
            {
                var appSettings = ConfigurationManager.AppSettings;
                var stringValue = appSettings.Get(settingKey);
                // A missing key gives null, and a value that fails to convert throws; both fall
                // back to the default. For bool, "True" or "false" convert, while "1" does not.
                return (T)Convert.ChangeType(stringValue, typeof(T));
            }
            catch
            {
                return defaultValue;
            }
        }
    }
    #endregion Public Methods
}
