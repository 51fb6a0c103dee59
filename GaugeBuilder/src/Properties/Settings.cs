#pragma warning disable 1591

namespace GaugeBuilder.Properties
{
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        
        /// <summary>
        /// Wrapped by Synchronized so one shared instance can be used from several threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>
        /// User-scoped, so each user keeps an own value; with nothing stored it reads as an empty
        /// string.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string GaugeDir
        {
            get
            {
                // The key must match the property name, since ApplicationSettingsBase looks the
                // setting up by that name.
                return ((string)(this["GaugeDir"]));
            }
            set
            {
                this["GaugeDir"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public Core.Utils.StoredWindowPosition WindowPosition
        {
            get
            {
                return ((Core.Utils.StoredWindowPosition)(this["WindowPosition"]));
            }
            set
            {
                this["WindowPosition"] = value;
            }
        }

        /// <summary>
        /// Reads true for a user until a stored value says otherwise.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UpgradeRequired
        {
            get
            {
                return ((bool)(this["UpgradeRequired"]));
            }
            set
            {
                this["UpgradeRequired"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public Core.Utils.StoredWindowPosition WizardWindowPosition
        {
            get
            {
                return ((Core.Utils.StoredWindowPosition)(this["WizardWindowPosition"]));
            }
            set
            {
                this["WizardWindowPosition"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string[] RecentGauges
        {
            get
            {
                // The cast expects the stored value to be a string array; callers replace the
                // whole array through the setter.
                return ((string[])(this["RecentGauges"]));
            }
            set
            {
                this["RecentGauges"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.DateTime LastUpdateCheck
        {
            get
            {
                // The stored value is unboxed, so it must hold a DateTime.
                return ((global::System.DateTime)(this["LastUpdateCheck"]));
            }
            set
            {
                this["LastUpdateCheck"] = value;
            }
        }

        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e)
        {
        }

        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}

#pragma warning restore 1591
