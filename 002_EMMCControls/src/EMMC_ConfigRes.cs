/*
 * Reads texts by key from the embedded resource set EMMC_Controls.EMMC_ConfigRes, through a
 * ResourceManager built on first use, in the culture given by Culture.
 */
using System.Globalization;
using System.Resources;

namespace EMMC_Controls
{
    /// <summary>Texts of EMMC_ConfigRes.resx (German).</summary>
    internal class EMMC_ConfigRes
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("EMMC_Controls.EMMC_ConfigRes", typeof(EMMC_ConfigRes).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static string DefaultName_AlarmPath => ResourceManager.GetString("DefaultName_AlarmPath", Culture);
        /// <summary>
        /// EMMC_SETTINGS reads this text as the name of output 301 and of the fault contact target
        /// it creates.
        /// </summary>
        internal static string Störmeldekontakt => ResourceManager.GetString("Störmeldekontakt", Culture);

        /// <summary>The text of Key (entries of the selection lists).</summary>
        internal static string Text(string Key) => ResourceManager.GetString(Key, Culture);
    }
}
