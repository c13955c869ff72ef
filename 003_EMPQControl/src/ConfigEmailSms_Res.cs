/*
 * Supplies the German error and warning texts of the e-mail and SMS settings from the
 * ConfigEmailSms_Res resources, with one lookup per property read.
 */
using System.Globalization;
using System.Resources;

namespace EMPQ_Control
{
    /// <summary>Texts of ConfigEmailSms (German); no designer file, so written by hand.</summary>
    internal static class ConfigEmailSms_Res
    {
        /// <summary>
        /// Created once by the static initializer, before the first property of the class is read.
        /// </summary>
        internal static readonly ResourceManager ResourceManager = new ResourceManager("EMPQ_Control.ConfigEmailSms_Res", typeof(ConfigEmailSms_Res).Assembly);
        /// <summary>
        /// Null means CurrentUICulture at the time of each lookup.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string ErrTxtKeinDNS { get { return ResourceManager.GetString("ErrTxtKeinDNS", Culture); } }
        internal static string ErrTxtKeinProtokoll { get { return ResourceManager.GetString("ErrTxtKeinProtokoll", Culture); } }
        internal static string ErrTxtPOP3 { get { return ResourceManager.GetString("ErrTxtPOP3", Culture); } }
        internal static string ErrTxtPassword { get { return ResourceManager.GetString("ErrTxtPassword", Culture); } }
        internal static string ErrTxtSMSServiceNo { get { return ResourceManager.GetString("ErrTxtSMSServiceNo", Culture); } }
        internal static string ErrTxtSMTP { get { return ResourceManager.GetString("ErrTxtSMTP", Culture); } }
        internal static string ErrTxtSenderAddress { get { return ResourceManager.GetString("ErrTxtSenderAddress", Culture); } }
        internal static string ErrTxtUsername { get { return ResourceManager.GetString("ErrTxtUsername", Culture); } }
        /// <summary>
        /// Each of these classes owns its own ResourceManager and resource file.
        /// MsgAbbruchConfirmation here and MsgAbbruchConfirmation in ConfigAnalog_Res are therefore
        /// separate entries whose texts may differ.
        /// </summary>
        internal static string MsgAbbruchConfirmation { get { return ResourceManager.GetString("MsgAbbruchConfirmation", Culture); } }
        internal static string MsgHeaderWarnung { get { return ResourceManager.GetString("MsgHeaderWarnung", Culture); } }
    }
}
