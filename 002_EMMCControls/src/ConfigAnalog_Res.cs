/*
 * Looks up texts by key in the embedded resource set EMMC_Controls.ConfigAnalog_Res. Every
 * property goes through one shared ResourceManager and reads the key again on each access, in the
 * current Culture.
 */
using System.Globalization;
using System.Resources;

namespace EMMC_Controls
{
    /// <summary>Texts of ConfigAnalog_Res.resx (German).</summary>
    internal class ConfigAnalog_Res
    {
        private static ResourceManager resourceMan;

        /// <summary>
        /// Created on first access and kept in resourceMan; every property below reads through it.
        /// </summary>
        internal static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("EMMC_Controls.ConfigAnalog_Res", typeof(ConfigAnalog_Res).Assembly));

        /// <summary>
        /// When null, the lookups use the calling thread's current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property returns null if the key is missing from the resource set and from its
        /// fallback cultures.
        /// </summary>
        internal static string ErrMinMaxEqual => ResourceManager.GetString("ErrMinMaxEqual", Culture);
        internal static string ErrNameUngültig => ResourceManager.GetString("ErrNameUngültig", Culture);
        internal static string ErrNotInRange => ResourceManager.GetString("ErrNotInRange", Culture);
        internal static string Messwert_I0 => ResourceManager.GetString("Messwert_I0", Culture);
        internal static string Messwert_I20 => ResourceManager.GetString("Messwert_I20", Culture);
        internal static string Messwert_I4 => ResourceManager.GetString("Messwert_I4", Culture);
        internal static string Messwert_U0 => ResourceManager.GetString("Messwert_U0", Culture);
        internal static string Messwert_U10 => ResourceManager.GetString("Messwert_U10", Culture);
        internal static string MsgAbbruchConfirmation => ResourceManager.GetString("MsgAbbruchConfirmation", Culture);
        internal static string MsgHeaderWarnung => ResourceManager.GetString("MsgHeaderWarnung", Culture);
    }
}
