/*
 * Looks up, once per process in the static constructor, a product in the 64-bit machine-wide
 * uninstall registry entries and exposes where it is installed. From the matching entry it reads
 * the install location and a packed version number. It then reads LocalSettings.xml and
 * Settings.xml beneath that location to find the settings and VFS folders, and the XML can
 * redirect each of them. A missing key, entry or file ends the search early and leaves the later
 * properties at their defaults.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Microsoft.Win32;

namespace Core.Utils
{
    /// <summary>
    /// Utility for finding installed BI-Suite 4
    /// </summary>
    public static class InstalledBISuite
    {
        static InstalledBISuite()
        {
            Available = false;
            // A load error from either XML file escapes the static constructor, so the first use
            // of the class then fails with a TypeInitializationException.
            using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (var uninstallKey = key.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"))
            {
                if (uninstallKey == null) return;
                var subKeys = uninstallKey.GetSubKeyNames();
                foreach (var subKey in subKeys)
                {
                    using (var product = uninstallKey.OpenSubKey(subKey))
                    {
                        if (product == null) continue;
                        // Only the first uninstall entry whose DisplayName and Publisher are both
                        // exactly "MELMETIX" is used; the loop always returns after it.
                        if (!string.Equals(Convert.ToString(product.GetValue("DisplayName")), "MELMETIX", StringComparison.InvariantCulture)
                            || !string.Equals(Convert.ToString(product.GetValue("Publisher")), "MELMETIX", StringComparison.InvariantCulture)) continue;
                        InstallLocation = Convert.ToString(product.GetValue("InstallLocation"));
                        var version = Convert.ToUInt32(product.GetValue("Version"));
                        // The registry value packs three parts into 32 bits: the top 8 bits are
                        // the major, the next 8 the minor and the low 16 the build, so 0x04020A0B
                        // gives 4.2.2571.
                        Version = new Version((int)(version >> 24), (int)(version >> 16) & 255, (int)(version & 65535));
                    
                        var settingsDir = Path.Combine(InstallLocation, "ANTServer");
                        var localSettingsPath = Path.Combine(settingsDir, "LocalSettings.xml");
                        // Without LocalSettings.xml the search stops here with Available false,
                        // and SettingsDir and VfsDir stay null.
                        if (!File.Exists(localSettingsPath)) return;
                        var localSettings = XDocument.Load(localSettingsPath);
                        if (localSettings.Root != null)
                        {
                            var elemBaseDir = localSettings.Root.Element("basedir");
                            if (elemBaseDir != null)
                            {
                                // When present, the basedir path attribute replaces
                                // InstallLocation\ANTServer as the base for both the Settings and
                                // VFS folders.
                                settingsDir = (string) elemBaseDir.Attribute("path") ?? settingsDir;
                            }
                        }
                        SettingsDir = Path.Combine(settingsDir, "Settings");
                        VfsDir = Path.Combine(settingsDir, "VFS");
                        var settingsPath = Path.Combine(SettingsDir, "Settings.xml");
                        if (!File.Exists(settingsPath)) {
                            return;
                        }
                        // Available turns true as soon as Settings.xml exists and before it is
                        // parsed; if its root or vfsroot element is missing, VfsDir just keeps its
                        // default under the base folder.
                        Available = true;
                        var settings = XDocument.Load(settingsPath);
                        if (settings.Root == null)
                        {
                            return;
                        }
                        var vfs = settings.Root.Element("vfsroot");
                        if (vfs == null)
                        {
                            return;
                        }
                        VfsDir = (string) vfs.Attribute("path") ?? VfsDir;
                    
                        return;
                    }
                }
            }


        }

        /// <summary>
        /// True only when a matching uninstall entry and its Settings.xml file were both found.
        /// </summary>
        public static Boolean Available { get; private set; }
        public static string InstallLocation { get; private set; }
        public static Version Version { get; private set; }

        public static string SettingsDir { get; private set; }
        public static string VfsDir { get; private set; }
    }
}
