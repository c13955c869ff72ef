/*
 * Supplies the German texts of the analog settings: validation errors, Messwert_ labels, a cancel
 * confirmation, a warning caption and button captions. Each is read fresh from the
 * ConfigAnalog_Res resources on every access.
 */
using System.Globalization;
using System.Resources;

namespace EMPQ_Control
{
    /// <summary>Texts of ConfigAnalog (German); no designer file, so written by hand.</summary>
    public static class ConfigAnalog_Res
    {
        /// <summary>
        /// Public, unlike the other text classes here, so code outside the assembly can also read
        /// these texts and set Culture.
        /// </summary>
        public static readonly ResourceManager ResourceManager = new ResourceManager("EMPQ_Control.ConfigAnalog_Res", typeof(ConfigAnalog_Res).Assembly);
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// GetString returns null for a key that is absent from the resources, so these properties
        /// can yield null rather than throw. Keys are matched case included.
        /// </summary>
        public static string ErrMinMaxEqual { get { return ResourceManager.GetString("ErrMinMaxEqual", Culture); } }
        public static string ErrNotInRange { get { return ResourceManager.GetString("ErrNotInRange", Culture); } }
        /// <summary>
        /// The Messwert_ suffixes U0, U10, I0, I4 and I20 match the range ends in the
        /// AnalogOutputType names U0_10V, I0_20mA and I4_20mA.
        /// </summary>
        public static string Messwert_I0 { get { return ResourceManager.GetString("Messwert_I0", Culture); } }
        public static string Messwert_I20 { get { return ResourceManager.GetString("Messwert_I20", Culture); } }
        public static string Messwert_I4 { get { return ResourceManager.GetString("Messwert_I4", Culture); } }
        public static string Messwert_U0 { get { return ResourceManager.GetString("Messwert_U0", Culture); } }
        public static string Messwert_U10 { get { return ResourceManager.GetString("Messwert_U10", Culture); } }
        public static string MsgAbbruchConfirmation { get { return ResourceManager.GetString("MsgAbbruchConfirmation", Culture); } }
        public static string MsgHeaderWarnung { get { return ResourceManager.GetString("MsgHeaderWarnung", Culture); } }
        public static string TextBox_OK { get { return ResourceManager.GetString("TextBox_OK", Culture); } }
        public static string TextBox_Abbrechen { get { return ResourceManager.GetString("TextBox_Abbrechen", Culture); } }
    }
}
