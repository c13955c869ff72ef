/*
 * Supplies the German texts for configuring events and actions: validation errors, message box
 * captions and bodies, tooltips for limits and some action type names. Every property is a fresh
 * GetString call on the one ResourceManager, so a changed Culture applies at the next read.
 */
using System.Globalization;
using System.Resources;

namespace EMPQ_Control
{
    /// <summary>Texts of ConfigEreignisse (German); no designer file, so written by hand. Also the texts of the enum values (EMPQ_Tools.EnumText).</summary>
    internal static class ConfigEreignisse_Res
    {
        /// <summary>
        /// Keys such as AktionWurdeSchonAusgewählt and HystereseGrößerLimit contain ä, ö, ü and ß.
        /// The resource names have to carry exactly the same characters, case included, or the
        /// lookup finds nothing.
        /// </summary>
        internal static readonly ResourceManager ResourceManager = new ResourceManager("EMPQ_Control.ConfigEreignisse_Res", typeof(ConfigEreignisse_Res).Assembly);
        /// <summary>
        /// Null lets each lookup use the thread's CurrentUICulture. Setting it fixes the language
        /// of all texts of this class.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string ActionNameLeer { get { return ResourceManager.GetString("ActionNameLeer", Culture); } }
        internal static string AktionNameBereitsVerwendet { get { return ResourceManager.GetString("AktionNameBereitsVerwendet", Culture); } }
        internal static string AktionWurdeSchonAusgewählt { get { return ResourceManager.GetString("AktionWurdeSchonAusgewählt", Culture); } }
        /// <summary>
        /// PhaseEntry shows this for phase 0. Phases 1 to 3 show as L1 to L3.
        /// </summary>
        internal static string AllePhasen { get { return ResourceManager.GetString("AllePhasen", Culture); } }
        internal static string AnalyseNurMitZeiteriegnissVerknüpfbar { get { return ResourceManager.GetString("AnalyseNurMitZeiteriegnissVerknüpfbar", Culture); } }
        internal static string AnzahlWerteZuHoch { get { return ResourceManager.GetString("AnzahlWerteZuHoch", Culture); } }
        internal static string DruckertypAuswählen { get { return ResourceManager.GetString("DruckertypAuswählen", Culture); } }
        internal static string EventPowerOffNotAllowed { get { return ResourceManager.GetString("EventPowerOffNotAllowed", Culture); } }
        internal static string HystereseGrößerLimit { get { return ResourceManager.GetString("HystereseGrößerLimit", Culture); } }
        internal static string KeinAktionstypAusgewählt { get { return ResourceManager.GetString("KeinAktionstypAusgewählt", Culture); } }
        internal static string KeinEreignisTypAusgewählt { get { return ResourceManager.GetString("KeinEreignisTypAusgewählt", Culture); } }
        internal static string KeinMesswertAusgewählt { get { return ResourceManager.GetString("KeinMesswertAusgewählt", Culture); } }
        internal static string KeinZeitereignisAusgewählt { get { return ResourceManager.GetString("KeinZeitereignisAusgewählt", Culture); } }
        internal static string KeinZählerAusgewählt { get { return ResourceManager.GetString("KeinZählerAusgewählt", Culture); } }
        internal static string KeineAktionAusgewählt { get { return ResourceManager.GetString("KeineAktionAusgewählt", Culture); } }
        internal static string KeineIntervalldauerAusgewählt { get { return ResourceManager.GetString("KeineIntervalldauerAusgewählt", Culture); } }
        internal static string KeineMesspunkteAusgewählt { get { return ResourceManager.GetString("KeineMesspunkteAusgewählt", Culture); } }
        internal static string KeineÄnderungsquelleAusgewählt { get { return ResourceManager.GetString("KeineÄnderungsquelleAusgewählt", Culture); } }
        internal static string LimitGrenzenVerletzt { get { return ResourceManager.GetString("LimitGrenzenVerletzt", Culture); } }
        internal static string MsgActionExists { get { return ResourceManager.GetString("MsgActionExists", Culture); } }
        internal static string MsgEreignisFürENAnalyseZuKurz { get { return ResourceManager.GetString("MsgEreignisFürENAnalyseZuKurz", Culture); } }
        internal static string MsgErrorAddHamonics { get { return ResourceManager.GetString("MsgErrorAddHamonics", Culture); } }
        internal static string MsgEventControlledActionExists { get { return ResourceManager.GetString("MsgEventControlledActionExists", Culture); } }
        internal static string MsgEventExists { get { return ResourceManager.GetString("MsgEventExists", Culture); } }
        /// <summary>
        /// MsgHeaderERROR and MsgHeaderWARNUNG differ in case from MsgHeaderWarnung of
        /// ConfigAnalog_Res and ConfigEmailSms_Res. Because lookups are case-sensitive, each class
        /// needs the key spelled its own way in its own resource file.
        /// </summary>
        internal static string MsgHeaderERROR { get { return ResourceManager.GetString("MsgHeaderERROR", Culture); } }
        internal static string MsgHeaderWARNUNG { get { return ResourceManager.GetString("MsgHeaderWARNUNG", Culture); } }
        internal static string MsgMaxActions { get { return ResourceManager.GetString("MsgMaxActions", Culture); } }
        internal static string MsgMaxEventControlledActions { get { return ResourceManager.GetString("MsgMaxEventControlledActions", Culture); } }
        internal static string MsgMaxEvents { get { return ResourceManager.GetString("MsgMaxEvents", Culture); } }
        internal static string MsgMaxMeteringMPs { get { return ResourceManager.GetString("MsgMaxMeteringMPs", Culture); } }
        internal static string MsgMesspunktExistiertBereits { get { return ResourceManager.GetString("MsgMesspunktExistiertBereits", Culture); } }
        internal static string NurEineAnalyseZulässig { get { return ResourceManager.GetString("NurEineAnalyseZulässig", Culture); } }
        internal static string PrinterIPAddrUngültig { get { return ResourceManager.GetString("PrinterIPAddrUngültig", Culture); } }
        internal static string PrinterKeinDNS { get { return ResourceManager.GetString("PrinterKeinDNS", Culture); } }
        internal static string PrinterServernameUngültig { get { return ResourceManager.GetString("PrinterServernameUngültig", Culture); } }
        /// <summary>
        /// The key string is typed separately from the property name, so renaming either one leaves
        /// the other unchanged and breaks the pairing.
        /// </summary>
        internal static string S0_AusgangAuswählen { get { return ResourceManager.GetString("S0_AusgangAuswählen", Culture); } }
        internal static string TooltipLimit_BoolValue { get { return ResourceManager.GetString("TooltipLimit_BoolValue", Culture); } }
        internal static string TooltipLimit_FloatValue { get { return ResourceManager.GetString("TooltipLimit_FloatValue", Culture); } }
        /// <summary>
        /// Keys of the form Type_ plus an ActionType value name. The ActionType enum has fourteen
        /// values, and this class reads the key for ACT_EMAIL and ACT_NONE.
        /// </summary>
        internal static string Type_ACT_EMAIL { get { return ResourceManager.GetString("Type_ACT_EMAIL", Culture); } }
        internal static string Type_ACT_NONE { get { return ResourceManager.GetString("Type_ACT_NONE", Culture); } }
        /// <summary>
        /// These three texts name the address kinds of the three ACT_MESSAGE subclasses ACT_EMAIL,
        /// ACT_SMS and ACT_FAX, whose Addr1 and Addr2 hold an e-mail address or phone number.
        /// </summary>
        internal static string UngültigeEMailAdresse { get { return ResourceManager.GetString("UngültigeEMailAdresse", Culture); } }
        internal static string UngültigeFAXNr { get { return ResourceManager.GetString("UngültigeFAXNr", Culture); } }
        internal static string UngültigeSMSNr { get { return ResourceManager.GetString("UngültigeSMSNr", Culture); } }
        internal static string ZählerAuswählen { get { return ResourceManager.GetString("ZählerAuswählen", Culture); } }
    }
}
