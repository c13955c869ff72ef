/*
 * Typed access to the localized checkbox, password-dialog and manual-switching button texts of the
 * status display, each read by key from one embedded resource set.
 */
using System.Globalization;
using System.Resources;

namespace EMMC_Controls.Monitor_Zustandsanzeige
{
    /// <summary>Texts of Monitor_ZustandsAnzeige_Res.resx (German).</summary>
    public class Monitor_ZustandsAnzeige_Res
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("EMMC_Controls.Monitor_Zustandsanzeige.Monitor_ZustandsAnzeige_Res", typeof(Monitor_ZustandsAnzeige_Res).Assembly));

        /// <summary>
        /// Unlike most other text classes, its members are public. While Culture is null, the
        /// current UI culture is used; setting it fixes the language of every text.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each read looks up the key again, so a key missing from the resources gives null.
        /// </summary>
        public static string CheckBoxTextSwitchingChannels => ResourceManager.GetString("CheckBoxTextSwitchingChannels", Culture);
        public static string CheckboxTextAlarms => ResourceManager.GetString("CheckboxTextAlarms", Culture);
        public static string PasswordTitleManuellesSchaltenErlauben => ResourceManager.GetString("PasswordTitleManuellesSchaltenErlauben", Culture);
        public static string btnTxtManuellSchaltenAus => ResourceManager.GetString("btnTxtManuellSchaltenAus", Culture);
        public static string btnTxtManuellSchaltenEin => ResourceManager.GetString("btnTxtManuellSchaltenEin", Culture);
    }
}
