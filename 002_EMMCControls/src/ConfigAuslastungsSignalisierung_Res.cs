/*
 * Reads texts by key from the embedded resource set
 * EMMC_Controls.ConfigAuslastungsSignalisierung_Res, through a ResourceManager made on first use.
 */
using System.Globalization;
using System.Resources;

namespace EMMC_Controls
{
    /// <summary>Texts of ConfigAuslastungsSignalisierung_Res.resx (German).</summary>
    internal class ConfigAuslastungsSignalisierung_Res
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("EMMC_Controls.ConfigAuslastungsSignalisierung_Res", typeof(ConfigAuslastungsSignalisierung_Res).Assembly));

        /// <summary>
        /// Left null, the lookups follow the current UI culture; a value set here holds for every
        /// later read.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each read asks the manager again, so no text is cached in this class.
        /// </summary>
        internal static string ErrTxtGrenzwertUngültig => ResourceManager.GetString("ErrTxtGrenzwertUngültig", Culture);
        internal static string ErrTxtKeinAusgangAusgewählt => ResourceManager.GetString("ErrTxtKeinAusgangAusgewählt", Culture);
        internal static string MsgAbbruchConfirmation => ResourceManager.GetString("MsgAbbruchConfirmation", Culture);
        internal static string MsgHeaderWarnung => ResourceManager.GetString("MsgHeaderWarnung", Culture);
    }
}
