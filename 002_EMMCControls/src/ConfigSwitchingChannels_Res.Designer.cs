namespace EMMC_Controls {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ConfigSwitchingChannels_Res {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ConfigSwitchingChannels_Res() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EMMC_Controls.ConfigSwitchingChannels_Res", typeof(ConfigSwitchingChannels_Res).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string DefaultNameSchaltkanal {
            get {
                return ResourceManager.GetString("DefaultNameSchaltkanal", resourceCulture);
            }
        }
        
        internal static string ErrMsgSCPowerExceedsAnalogMaxPower {
            get {
                return ResourceManager.GetString("ErrMsgSCPowerExceedsAnalogMaxPower", resourceCulture);
            }
        }
        
        internal static string ErrTxtZeitvorrangInGruppeNichtErlaubt {
            get {
                return ResourceManager.GetString("ErrTxtZeitvorrangInGruppeNichtErlaubt", resourceCulture);
            }
        }
        
        internal static string ExpHeader {
            get {
                return ResourceManager.GetString("ExpHeader", resourceCulture);
            }
        }
        
        internal static string ExpLegende {
            get {
                return ResourceManager.GetString("ExpLegende", resourceCulture);
            }
        }
        
        internal static string ExpLegende_OhneGeneratorTotzeit {
            get {
                return ResourceManager.GetString("ExpLegende_OhneGeneratorTotzeit", resourceCulture);
            }
        }
        
        internal static string ExpLengendeKanalName {
            get {
                return ResourceManager.GetString("ExpLengendeKanalName", resourceCulture);
            }
        }
        
        internal static string ExpProfil {
            get {
                return ResourceManager.GetString("ExpProfil", resourceCulture);
            }
        }
        
        internal static string ExpSchaltkanalInfoLine {
            get {
                return ResourceManager.GetString("ExpSchaltkanalInfoLine", resourceCulture);
            }
        }
        
        internal static string ExpSchaltkanalInfoLine_OhneGeneratorTotzeit {
            get {
                return ResourceManager.GetString("ExpSchaltkanalInfoLine_OhneGeneratorTotzeit", resourceCulture);
            }
        }
        
        internal static string Ja {
            get {
                return ResourceManager.GetString("Ja", resourceCulture);
            }
        }

        internal static string MsgAbbruchConfirmation {
            get {
                return ResourceManager.GetString("MsgAbbruchConfirmation", resourceCulture);
            }
        }
        
        internal static string MsgHeaderConfirmation {
            get {
                return ResourceManager.GetString("MsgHeaderConfirmation", resourceCulture);
            }
        }
        
        internal static string MsgHeaderInfo {
            get {
                return ResourceManager.GetString("MsgHeaderInfo", resourceCulture);
            }
        }
        
        internal static string MsgHeaderWarning {
            get {
                return ResourceManager.GetString("MsgHeaderWarning", resourceCulture);
            }
        }
        
        internal static string MsgNameExists {
            get {
                return ResourceManager.GetString("MsgNameExists", resourceCulture);
            }
        }

        internal static string Nein {
            get {
                return ResourceManager.GetString("Nein", resourceCulture);
            }
        }

        internal static string ToolTipVerzögerung {
            get {
                return ResourceManager.GetString("ToolTipVerzögerung", resourceCulture);
            }
        }

        internal static string TxtAlMsgTypeEMAIL {
            get {
                return ResourceManager.GetString("TxtAlMsgTypeEMAIL", resourceCulture);
            }
        }
        
        internal static string TxtAlMsgTypeNONE {
            get {
                return ResourceManager.GetString("TxtAlMsgTypeNONE", resourceCulture);
            }
        }
        
        internal static string TxtAlMsgTypeSMS {
            get {
                return ResourceManager.GetString("TxtAlMsgTypeSMS", resourceCulture);
            }
        }
        
        internal static string TxtHeaderIOChannlesConfig {
            get {
                return ResourceManager.GetString("TxtHeaderIOChannlesConfig", resourceCulture);
            }
        }
        
        internal static string TxtHeaderProfileConfig {
            get {
                return ResourceManager.GetString("TxtHeaderProfileConfig", resourceCulture);
            }
        }
        
        internal static string TxtHelpIOChannelsConfig {
            get {
                return ResourceManager.GetString("TxtHelpIOChannelsConfig", resourceCulture);
            }
        }
        
        internal static string TxtHelpProfileConfig {
            get {
                return ResourceManager.GetString("TxtHelpProfileConfig", resourceCulture);
            }
        }
        
        internal static string TxtKanalAuswahlHeader {
            get {
                return ResourceManager.GetString("TxtKanalAuswahlHeader", resourceCulture);
            }
        }
        
        internal static string TxtKanalAuswahlLabeltext {
            get {
                return ResourceManager.GetString("TxtKanalAuswahlLabeltext", resourceCulture);
            }
        }
        
        internal static string TxtKanalUsed {
            get {
                return ResourceManager.GetString("TxtKanalUsed", resourceCulture);
            }
        }
        
        internal static string TxtProfilAuswahlHeaderAktKanal {
            get {
                return ResourceManager.GetString("TxtProfilAuswahlHeaderAktKanal", resourceCulture);
            }
        }
        
        internal static string TxtProfilAuswahlHeaderAlleKanele {
            get {
                return ResourceManager.GetString("TxtProfilAuswahlHeaderAlleKanele", resourceCulture);
            }
        }
        
        internal static string TxtProfilAuswahlHeaderExport {
            get {
                return ResourceManager.GetString("TxtProfilAuswahlHeaderExport", resourceCulture);
            }
        }
        
        internal static string TxtProfilauswahlLabeltext {
            get {
                return ResourceManager.GetString("TxtProfilauswahlLabeltext", resourceCulture);
            }
        }
    }
}
