/*
 * Typed access to the localized message and header texts of the set-point tracking window, each
 * read by key from one embedded resource set.
 */
using System.Globalization;
using System.Resources;

namespace EMMC_Controls.MonitorAktuelleMesswerte
{
    /// <summary>Texts of Win_Sollwertwertnachfuehrung_Res.resx (German).</summary>
    internal class Win_Sollwertwertnachfuehrung_Res
    {
        private static ResourceManager resourceMan;

        /// <summary>
        /// The manager is created on the first read of any text and then reused; the string is the
        /// full name of the embedded resource in this assembly.
        /// </summary>
        internal static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("EMMC_Controls.MonitorAktuelleMesswerte.Win_Sollwertwertnachfuehrung_Res", typeof(Win_Sollwertwertnachfuehrung_Res).Assembly));

        /// <summary>
        /// While Culture is null, GetString uses the current UI culture of the calling thread;
        /// setting it fixes the language of every text here.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each read looks up the key again, so a changed Culture takes effect at once; a key
        /// missing from the resources gives null.
        /// </summary>
        internal static string ErrFehlerBeimLesen => ResourceManager.GetString("ErrFehlerBeimLesen", Culture);
        internal static string ErrFehlerBeimSchreiben => ResourceManager.GetString("ErrFehlerBeimSchreiben", Culture);
        internal static string ErrFehlerSollleistungsReset => ResourceManager.GetString("ErrFehlerSollleistungsReset", Culture);
        internal static string MsgEingabeAußerhalbDesBereichs => ResourceManager.GetString("MsgEingabeAußerhalbDesBereichs", Culture);
        internal static string MsgHeaderConfirm => ResourceManager.GetString("MsgHeaderConfirm", Culture);
        internal static string MsgHeaderError => ResourceManager.GetString("MsgHeaderError", Culture);
        internal static string MsgHeader_Info => ResourceManager.GetString("MsgHeader_Info", Culture);
        internal static string MsgSollwerteZurückgesetztOK => ResourceManager.GetString("MsgSollwerteZurückgesetztOK", Culture);
        internal static string MsgWriteSollwerteOK => ResourceManager.GetString("MsgWriteSollwerteOK", Culture);
    }
}
