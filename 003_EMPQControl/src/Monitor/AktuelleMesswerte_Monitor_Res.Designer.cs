namespace EMPQ_Control.Monitor {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AktuelleMesswerte_Monitor_Res {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AktuelleMesswerte_Monitor_Res() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EMPQ_Control.Monitor.AktuelleMesswerte_Monitor_Res", typeof(AktuelleMesswerte_Monitor_Res).Assembly);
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

        internal static string Alarm {
            get {
                return ResourceManager.GetString("Alarm", resourceCulture);
            }
        }

        internal static string Aus {
            get {
                return ResourceManager.GetString("Aus", resourceCulture);
            }
        }

        internal static string Ein {
            get {
                return ResourceManager.GetString("Ein", resourceCulture);
            }
        }

        internal static string ErrTxtAbweichungZuPCZeit {
            get {
                return ResourceManager.GetString("ErrTxtAbweichungZuPCZeit", resourceCulture);
            }
        }

        internal static string ErrTxtTimerServerError {
            get {
                return ResourceManager.GetString("ErrTxtTimerServerError", resourceCulture);
            }
        }

        internal static string Normal {
            get {
                return ResourceManager.GetString("Normal", resourceCulture);
            }
        }

        internal static string PasswordTitle_SetTime {
            get {
                return ResourceManager.GetString("PasswordTitle_SetTime", resourceCulture);
            }
        }

        internal static string PasswortBoxHeader {
            get {
                return ResourceManager.GetString("PasswortBoxHeader", resourceCulture);
            }
        }

        internal static string PasswText_ResetExtremwerte {
            get {
                return ResourceManager.GetString("PasswText_ResetExtremwerte", resourceCulture);
            }
        }

        internal static string ResetErfoglreich {
            get {
                return ResourceManager.GetString("ResetErfoglreich", resourceCulture);
            }
        }

        internal static string ResetFehlgeschlagen {
            get {
                return ResourceManager.GetString("ResetFehlgeschlagen", resourceCulture);
            }
        }

        internal static string StatusText_UhrzeitDiff {
            get {
                return ResourceManager.GetString("StatusText_UhrzeitDiff", resourceCulture);
            }
        }

        internal static string StatusText_UhrzeitSchreibenFailed {
            get {
                return ResourceManager.GetString("StatusText_UhrzeitSchreibenFailed", resourceCulture);
            }
        }

        internal static string StatusText_UhrzeitSchreibenOK {
            get {
                return ResourceManager.GetString("StatusText_UhrzeitSchreibenOK", resourceCulture);
            }
        }

        internal static string THD_Iabs {
            get {
                return ResourceManager.GetString("THD_Iabs", resourceCulture);
            }
        }

        internal static string THD_Ie {
            get {
                return ResourceManager.GetString("THD_Ie", resourceCulture);
            }
        }

        internal static string THD_If {
            get {
                return ResourceManager.GetString("THD_If", resourceCulture);
            }
        }

        internal static string THD_Uabs {
            get {
                return ResourceManager.GetString("THD_Uabs", resourceCulture);
            }
        }

        internal static string THD_Ue {
            get {
                return ResourceManager.GetString("THD_Ue", resourceCulture);
            }
        }

        internal static string THD_Uf {
            get {
                return ResourceManager.GetString("THD_Uf", resourceCulture);
            }
        }

        internal static string TitleArbeitszähler {
            get {
                return ResourceManager.GetString("TitleArbeitszähler", resourceCulture);
            }
        }
    }
}
