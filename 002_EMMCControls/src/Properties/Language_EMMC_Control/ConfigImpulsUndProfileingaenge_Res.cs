/*
 * Localized labels for the pulse and profile input settings: calculation modes, active and
 * reactive power pulses, polarity of time pulses and when a profile change takes effect. Each
 * property reads its key from one embedded resource set, and the ResourceManager is built on first
 * use.
 */
using System.Globalization;
using System.Resources;

namespace EMMC_Controls.Properties.Language_EMMC_Control
{
    /// <summary>Texts of ConfigImpulsUndProfileingaenge_Res.resx (German).</summary>
    internal class ConfigImpulsUndProfileingaenge_Res
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("EMMC_Controls.Properties.Language_EMMC_Control.ConfigImpulsUndProfileingaenge_Res", typeof(ConfigImpulsUndProfileingaenge_Res).Assembly));

        /// <summary>
        /// While Culture is null, the current UI culture decides the language; setting it fixes the
        /// language of every label.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each read looks up the key again, so a key missing from the resources gives null instead
        /// of a label.
        /// </summary>
        internal static string StrCalcAdd => ResourceManager.GetString("StrCalcAdd", Culture);
        internal static string StrCalcIgnore => ResourceManager.GetString("StrCalcIgnore", Culture);
        internal static string StrCalcSubtract => ResourceManager.GetString("StrCalcSubtract", Culture);
        internal static string StrPowerPulseActive => ResourceManager.GetString("StrPowerPulseActive", Culture);
        internal static string StrPowerPulseReactive => ResourceManager.GetString("StrPowerPulseReactive", Culture);
        internal static string StrProfileSwitchingBehaviourAtPeriodStart => ResourceManager.GetString("StrProfileSwitchingBehaviourAtPeriodStart", Culture);
        internal static string StrProfileSwitchingBehaviourImmediate => ResourceManager.GetString("StrProfileSwitchingBehaviourImmediate", Culture);
        internal static string StrProfileSwitchingBehaviourImmediateAndReset => ResourceManager.GetString("StrProfileSwitchingBehaviourImmediateAndReset", Culture);
        internal static string StrTimePulseNegative => ResourceManager.GetString("StrTimePulseNegative", Culture);
        internal static string StrTimePulsePositive => ResourceManager.GetString("StrTimePulsePositive", Culture);
    }
}
