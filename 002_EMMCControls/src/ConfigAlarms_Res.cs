/*
 * Looks up display texts by key in the embedded resource set EMMC_Controls.ConfigAlarms_Res. Each
 * static property asks the one shared ResourceManager for its key in Culture on every read, so
 * only the manager itself is kept between reads.
 */
using System.Globalization;
using System.Resources;

namespace EMMC_Controls
{
    /// <summary>Texts of ConfigAlarms_Res.resx (German).</summary>
    internal class ConfigAlarms_Res
    {
        /// <summary>
        /// Holds the manager once it is built, and stays null until ResourceManager is first read.
        /// </summary>
        private static ResourceManager resourceMan;

        /// <summary>
        /// Built on first access from this class's assembly and reused afterwards. The base name
        /// must match the embedded resource's name, or GetString throws
        /// MissingManifestResourceException.
        /// </summary>
        internal static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("EMMC_Controls.ConfigAlarms_Res", typeof(ConfigAlarms_Res).Assembly));

        /// <summary>
        /// When null, GetString falls back to the current UI culture. A value set here changes
        /// every later lookup, because the properties read it on each call.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string ErrMsgAlarmPathInUse => ResourceManager.GetString("ErrMsgAlarmPathInUse", Culture);
        internal static string ErrTxtAlarmPathNameInvalid => ResourceManager.GetString("ErrTxtAlarmPathNameInvalid", Culture);
        internal static string ErrTxtAlarmPathkonfigurationUnvollständig => ResourceManager.GetString("ErrTxtAlarmPathkonfigurationUnvollständig", Culture);
        internal static string ErrTxtEmailAddrInvalid => ResourceManager.GetString("ErrTxtEmailAddrInvalid", Culture);
        internal static string ErrTxtSMSNoInvalid => ResourceManager.GetString("ErrTxtSMSNoInvalid", Culture);
        internal static string ErrTxttbAlarmPathNameNotUnique => ResourceManager.GetString("ErrTxttbAlarmPathNameNotUnique", Culture);
        internal static string MsgAbbruchConfirmation => ResourceManager.GetString("MsgAbbruchConfirmation", Culture);
        internal static string MsgHeaderError => ResourceManager.GetString("MsgHeaderError", Culture);
        internal static string MsgHeaderWarnung => ResourceManager.GetString("MsgHeaderWarnung", Culture);
        internal static string MsgTxtZuVieleAlarmziele => ResourceManager.GetString("MsgTxtZuVieleAlarmziele", Culture);
        internal static string MsgZuVieleAlarme => ResourceManager.GetString("MsgZuVieleAlarme", Culture);
        internal static string TxtKeineAlarmierung => ResourceManager.GetString("TxtKeineAlarmierung", Culture);
        internal static string TxtMsgAddrEmailAddr => ResourceManager.GetString("TxtMsgAddrEmailAddr", Culture);
        internal static string TxtMsgAddrSMS => ResourceManager.GetString("TxtMsgAddrSMS", Culture);
    }
}
