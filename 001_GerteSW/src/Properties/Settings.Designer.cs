namespace Geräte_SW.Properties
{
    /// <summary>
    /// Application settings of Geräte_SW; the values can be overridden in the program's .config file.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.ApplicationScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("EM-AM 2108")]
        public string DefaultGerätename
        {
            get { return ((string)(this["DefaultGerätename"])); }
        }
    }
}
