/*
 * Keeps two checkbox states per user through the .NET application settings system. Each property
 * reads and writes the base indexer under a key equal to its own name, returns false until the
 * user has a saved value, and reaches user.config only when Save is called on Default.
 */
using System.Configuration;

namespace EMMC_Controls.Properties
{
    /// <summary>
    /// The user's settings of EMMC_Controls (kept in the user's user.config): the filter boxes of
    /// Monitor_ZustandsAnzeige.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default { get { return defaultInstance; } }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool CheckBoxState_ShowOnlyRegulatedChannels
        {
            get { return (bool)this["CheckBoxState_ShowOnlyRegulatedChannels"]; }
            set { this["CheckBoxState_ShowOnlyRegulatedChannels"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool CheckBoxState_ShowOnlyActiveAlarms
        {
            get { return (bool)this["CheckBoxState_ShowOnlyActiveAlarms"]; }
            set { this["CheckBoxState_ShowOnlyActiveAlarms"] = value; }
        }
    }
}
