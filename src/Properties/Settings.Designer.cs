namespace Selrevan.Client.Plat.Properties
{
    /// <summary>
    /// The user-scoped settings of Settings.settings (written by hand in the designer file's shape).
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>
        /// Name of the UI culture, for example zh-CN or en-US.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("zh-CN")]
        public string Culture
        {
            get
            {
                return ((string)(this["Culture"]));
            }
            set
            {
                this["Culture"] = value;
            }
        }

        /// <summary>
        /// Name of the docking theme last chosen, for example Selrevan.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BlackPearlMetro")]
        public string CurrentTheme
        {
            get
            {
                return ((string)(this["CurrentTheme"]));
            }
            set
            {
                this["CurrentTheme"] = value;
            }
        }
    }
}
