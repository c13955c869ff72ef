/*
 * Looks up German message and status texts from the embedded WinBKEditRes resources. Every
 * property calls GetString on one shared ResourceManager with the optional Culture.
 */
using System.Globalization;
using System.Resources;

namespace EMMC_Controls
{
    /// <summary>Texts of WinBKEditRes.resx (German).</summary>
    internal class WinBKEditRes
    {
        private static ResourceManager resourceMan;

        /// <summary>
        /// Created on first read. The base name has to match the embedded resource, otherwise
        /// GetString throws MissingManifestResourceException.
        /// </summary>
        internal static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("EMMC_Controls.WinBKEditRes", typeof(WinBKEditRes).Assembly));

        /// <summary>
        /// Left null, GetString uses the thread's CurrentUICulture and falls back to the neutral
        /// texts.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string ErrTxtKeinBuskopplerName => ResourceManager.GetString("ErrTxtKeinBuskopplerName", Culture);
        internal static string ErrTxtPortNr => ResourceManager.GetString("ErrTxtPortNr", Culture);
        internal static string ErrTxtUngültigeIPAdresse => ResourceManager.GetString("ErrTxtUngültigeIPAdresse", Culture);
        internal static string InfoTxtBuskopplerFRAKOBUSProtokollnichtEingestellt => ResourceManager.GetString("InfoTxtBuskopplerFRAKOBUSProtokollnichtEingestellt", Culture);
        internal static string InfoTxtBuskopplerFRAKOBUSschonVorhanden => ResourceManager.GetString("InfoTxtBuskopplerFRAKOBUSschonVorhanden", Culture);
        internal static string StatusMsgOK => ResourceManager.GetString("StatusMsgOK", Culture);
    }
}
