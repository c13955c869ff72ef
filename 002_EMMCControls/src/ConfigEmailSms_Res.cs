/*
 * Reads texts by key from the embedded resource set EMMC_Controls.ConfigEmailSms_Res. One lazily
 * built ResourceManager serves every property, and each read looks its key up afresh in Culture.
 */
using System.Globalization;
using System.Resources;

namespace EMMC_Controls
{
    /// <summary>Texts of ConfigEmailSms_Res.resx (German).</summary>
    internal class ConfigEmailSms_Res
    {
        /// <summary>
        /// Null until ResourceManager is first read.
        /// </summary>
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("EMMC_Controls.ConfigEmailSms_Res", typeof(ConfigEmailSms_Res).Assembly));

        /// <summary>
        /// Null means GetString uses the current UI culture of the calling thread.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string ErrTxtKeinDNS => ResourceManager.GetString("ErrTxtKeinDNS", Culture);
        internal static string ErrTxtPOP3 => ResourceManager.GetString("ErrTxtPOP3", Culture);
        internal static string ErrTxtPassword => ResourceManager.GetString("ErrTxtPassword", Culture);
        internal static string ErrTxtPort => ResourceManager.GetString("ErrTxtPort", Culture);
        internal static string ErrTxtSMTP => ResourceManager.GetString("ErrTxtSMTP", Culture);
        internal static string ErrTxtSenderAddress => ResourceManager.GetString("ErrTxtSenderAddress", Culture);
        internal static string ErrTxtUsername => ResourceManager.GetString("ErrTxtUsername", Culture);
        /// <summary>
        /// The same two keys also appear in the other Config*_Res classes, but each class reads
        /// them from its own resource set.
        /// </summary>
        internal static string MsgAbbruchConfirmation => ResourceManager.GetString("MsgAbbruchConfirmation", Culture);
        internal static string MsgHeaderWarnung => ResourceManager.GetString("MsgHeaderWarnung", Culture);
    }
}
