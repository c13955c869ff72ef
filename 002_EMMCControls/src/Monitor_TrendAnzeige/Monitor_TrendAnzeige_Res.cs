/*
 * Gives the localized trend curve name from an embedded resource set whose ResourceManager is
 * built on first use; while Culture is null the current UI culture decides the language.
 */
using System.Globalization;
using System.Resources;

namespace EMMC_Controls.Monitor_TrendAnzeige
{
    /// <summary>Texts of Monitor_TrendAnzeige_Res.resx (German).</summary>
    internal class Monitor_TrendAnzeige_Res
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("EMMC_Controls.Monitor_TrendAnzeige.Monitor_TrendAnzeige_Res", typeof(Monitor_TrendAnzeige_Res).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static string TrendCurveName => ResourceManager.GetString("TrendCurveName", Culture);
    }
}
