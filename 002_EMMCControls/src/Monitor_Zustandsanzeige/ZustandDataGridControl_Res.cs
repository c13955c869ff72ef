/*
 * Typed access to the localized texts of the status grid: one text for each channel or alarm state
 * and the texts of the manual-switching error. All texts come from one embedded resource set, read
 * by key.
 */
using System.Globalization;
using System.Resources;

namespace EMMC_Controls.Monitor_Zustandsanzeige
{
    /// <summary>Texts of ZustandDataGridControl_Res.resx (German).</summary>
    internal class ZustandDataGridControl_Res
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("EMMC_Controls.Monitor_Zustandsanzeige.ZustandDataGridControl_Res", typeof(ZustandDataGridControl_Res).Assembly));

        /// <summary>
        /// While Culture is null, GetString uses the calling thread's current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string ErrManuellSchalten => ResourceManager.GetString("ErrManuellSchalten", Culture);
        internal static string MsgHeaderError => ResourceManager.GetString("MsgHeaderError", Culture);
        /// <summary>
        /// Each state text is looked up again on every read, so a changed Culture shows in the next
        /// refresh; a missing key gives null.
        /// </summary>
        internal static string State_AlarmOFF => ResourceManager.GetString("State_AlarmOFF", Culture);
        internal static string State_AlarmON => ResourceManager.GetString("State_AlarmON", Culture);
        internal static string State_ERROR => ResourceManager.GetString("State_ERROR", Culture);
        internal static string State_IODEVICE_ERROR => ResourceManager.GetString("State_IODEVICE_ERROR", Culture);
        internal static string State_OFF => ResourceManager.GetString("State_OFF", Culture);
        internal static string State_ON => ResourceManager.GetString("State_ON", Culture);
        internal static string State_RegOFF => ResourceManager.GetString("State_RegOFF", Culture);
        internal static string State_RegON => ResourceManager.GetString("State_RegON", Culture);
        internal static string State_UNKNOWN => ResourceManager.GetString("State_UNKNOWN", Culture);
    }
}
