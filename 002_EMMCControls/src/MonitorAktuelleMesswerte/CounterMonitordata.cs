/*
 * Holds the counter readings and display settings that a WPF view binds to, and every setter
 * raises PropertyChanged so bound controls refresh. The caller builds it with the settings and the
 * counter data block, then calls UpdateData. UpdateData first derives input and profile
 * visibilities and unit labels from the settings. Then, once the block's status reaches
 * Erfolgreich, it copies thirty doubles out of the block. Nothing is cleared between calls, so any
 * property UpdateData skips keeps its last value. UpdateData reads Config and MA_Counter at the
 * moment it runs, so the result reflects their state at that time.
 */
using System.Windows;
using System.ComponentModel;

namespace EMMC_Controls.MonitorAktuelleMesswerte
{
    /// <summary>
    /// Enthält die aktuell verwendeten Datenblöcke:
    /// MA_Counter
    /// </summary>
    class CounterMonitordata : INotifyPropertyChanged
    {
        /// <summary>
        /// UpdateData reads Inputs, BasicSettings and the unit strings from this field, so it must
        /// be non-null before UpdateData runs.
        /// </summary>
        public EMMC_SETTINGS Config;
        /// <summary>
        /// Source block for the counter values: UpdateData reads its Status and, on success, the
        /// doubles at offsets 0 to 232.
        /// </summary>
        public SWCOM.SysAuftrag_Data MA_Counter { get; set; }

        private Visibility eingang1Visible;
        /// <summary>
        /// Uses Collapsed rather than Hidden, so bound elements for an input that is not a
        /// power-pulse input take no layout space.
        /// </summary>
        public Visibility Eingang1Visible
        {
            get { return eingang1Visible; }
            set { eingang1Visible = value; Changed("Eingang1Visible"); }
        }

        private Visibility eingang2Visible;
        public Visibility Eingang2Visible
        {
            get { return eingang2Visible; }
            set { eingang2Visible = value; Changed("Eingang2Visible"); }
        }

        private Visibility eingang3Visible;
        public Visibility Eingang3Visible
        {
            get { return eingang3Visible; }
            set { eingang3Visible = value; Changed("Eingang3Visible"); }
        }

        private Visibility profil1Visible;
        /// <summary>
        /// The profile visibilities follow the ProfileNUsed flags one to one: Profil1Visible tracks
        /// Profile1Used, and so on up to Profil4Visible.
        /// </summary>
        public Visibility Profil1Visible
        {
            get { return profil1Visible; }
            set { profil1Visible = value; Changed("Profil1Visible"); }
        }

        private Visibility profil2Visible;
        public Visibility Profil2Visible 
        {
            get { return profil2Visible; }
            set { profil2Visible = value; Changed("Profil2Visible"); } 
        }
        private Visibility profil3Visible;
        public Visibility Profil3Visible 
        {
            get { return profil3Visible; }
            set { profil3Visible = value; Changed("Profil3Visible"); } 
        }
        private Visibility profil4Visible;
        public Visibility Profil4Visible 
        {
            get { return profil4Visible; }
            set { profil4Visible = value; Changed("Profil4Visible"); } 
        }

        private string einheitWirk;
        /// <summary>
        /// UpdateData copies this straight from BasicSettings.UnitCounter on every call, and
        /// EinheitBlind likewise takes UnitReactiveCounter.
        /// </summary>
        public string EinheitWirk 
        {
            get { return einheitWirk; }
            set { einheitWirk = value; Changed("EinheitWirk"); } 
        }
        
        private string einheitBlind;
        public string EinheitBlind 
        {
            get { return einheitBlind; }
            set { einheitBlind = value; Changed("EinheitBlind"); } 
        }
        
        private string einheit1;
        /// <summary>
        /// Reassigned only when Inputs[0] is a power-pulse input; otherwise it keeps its previous
        /// value, which is null until first set.
        /// </summary>
        public string Einheit1 
        {
            get { return einheit1; }
            set { einheit1 = value; Changed("Einheit1"); } 
        }
        
        private string einheit2;
        public string Einheit2 
        {
            get { return einheit2; }
            set { einheit2 = value; Changed("Einheit2"); } 
        }
        
        private string einheit3;
        public string Einheit3 
        {
            get { return einheit3; }
            set { einheit3 = value; Changed("Einheit3"); } 
        }

        private bool status_Counter;
        /// <summary>
        /// True once MA_Counter.Status is LaeuftInit or any later value in the AuftragsStatus
        /// order, so it can turn true before the counter values themselves are read.
        /// </summary>
        public bool Status_Counter { get { return status_Counter; } set { status_Counter = value; Changed("Status_Counter"); } }

        private double wwirkGesamtBezugAlleProfile;
        /// <summary>
        /// The six AlleProfile values come from offsets 0 to 40, and each following profile block
        /// starts 48 further on.
        /// </summary>
        public double WwirkGesamtBezugAlleProfile { get { return wwirkGesamtBezugAlleProfile; } set { wwirkGesamtBezugAlleProfile = value; Changed("WwirkGesamtBezugAlleProfile"); } }

        private double wwirkGesamtRückAlleProfile;
        public double WwirkGesamtRückAlleProfile { get { return wwirkGesamtRückAlleProfile; } set { wwirkGesamtRückAlleProfile = value; Changed("WwirkGesamtRückAlleProfile"); } }

        private double wblindGesamtAlleProfile;
        public double WblindGesamtAlleProfile { get { return wblindGesamtAlleProfile; } set { wblindGesamtAlleProfile = value; Changed("WblindGesamtAlleProfile"); } }

        private double w1AlleProfile;
        public double W1AlleProfile { get { return w1AlleProfile; } set { w1AlleProfile = value; Changed("W1AlleProfile"); } }

        private double w2AlleProfile;
        public double W2AlleProfile { get { return w2AlleProfile; } set { w2AlleProfile = value; Changed("W2AlleProfile"); } }

        private double w3AlleProfile;
        public double W3AlleProfile { get { return w3AlleProfile; } set { w3AlleProfile = value; Changed("W3AlleProfile"); } }

        private double wwirkGesamtBezugProfil1;
        /// <summary>
        /// Profile 1 occupies offsets 48 to 88, in the same field order as the all-profile block:
        /// Bezug, Rück, Blind, then W1 to W3.
        /// </summary>
        public double WwirkGesamtBezugProfil1 { get { return wwirkGesamtBezugProfil1; } set { wwirkGesamtBezugProfil1 = value; Changed("WwirkGesamtBezugProfil1"); } }

        private double wwirkGesamtRückProfil1;
        public double WwirkGesamtRückProfil1 { get { return wwirkGesamtRückProfil1; } set { wwirkGesamtRückProfil1 = value; Changed("WwirkGesamtRückProfil1"); } }

        private double wblindGesamtProfil1;
        public double WblindGesamtProfil1 { get { return wblindGesamtProfil1; } set { wblindGesamtProfil1 = value; Changed("WblindGesamtProfil1"); } }

        private double w1Profil1;
        public double W1Profil1 { get { return w1Profil1; } set { w1Profil1 = value; Changed("W1Profil1"); } }

        private double w2Profil1;
        public double W2Profil1 { get { return w2Profil1; } set { w2Profil1 = value; Changed("W2Profil1"); } }

        private double w3Profil1;
        public double W3Profil1 { get { return w3Profil1; } set { w3Profil1 = value; Changed("W3Profil1"); } }

        private double wwirkGesamtBezugProfil2;
        public double WwirkGesamtBezugProfil2 { get { return wwirkGesamtBezugProfil2; } set { wwirkGesamtBezugProfil2 = value; Changed("WwirkGesamtBezugProfil2"); } }

        private double wwirkGesamtRückProfil2;
        public double WwirkGesamtRückProfil2 { get { return wwirkGesamtRückProfil2; } set { wwirkGesamtRückProfil2 = value; Changed("WwirkGesamtRückProfil2"); } }

        private double wblindGesamtProfil2;
        public double WblindGesamtProfil2 { get { return wblindGesamtProfil2; } set { wblindGesamtProfil2 = value; Changed("WblindGesamtProfil2"); } }

        private double w1Profil2;
        public double W1Profil2 { get { return w1Profil2; } set { w1Profil2 = value; Changed("W1Profil2"); } }

        private double w2Profil2;
        public double W2Profil2 { get { return w2Profil2; } set { w2Profil2 = value; Changed("W2Profil2"); } }

        private double w3Profil2;
        public double W3Profil2 { get { return w3Profil2; } set { w3Profil2 = value; Changed("W3Profil2"); } }

        private double wwirkGesamtBezugProfil3;
        public double WwirkGesamtBezugProfil3 { get { return wwirkGesamtBezugProfil3; } set { wwirkGesamtBezugProfil3 = value; Changed("WwirkGesamtBezugProfil3"); } }

        private double wwirkGesamtRückProfil3;
        public double WwirkGesamtRückProfil3 { get { return wwirkGesamtRückProfil3; } set { wwirkGesamtRückProfil3 = value; Changed("WwirkGesamtRückProfil3"); } }

        private double wblindGesamtProfil3;
        public double WblindGesamtProfil3 { get { return wblindGesamtProfil3; } set { wblindGesamtProfil3 = value; Changed("WblindGesamtProfil3"); } }

        private double w1Profil3;
        public double W1Profil3 { get { return w1Profil3; } set { w1Profil3 = value; Changed("W1Profil3"); } }

        private double w2Profil3;
        public double W2Profil3 { get { return w2Profil3; } set { w2Profil3 = value; Changed("W2Profil3"); } }

        private double w3Profil3;
        public double W3Profil3 { get { return w3Profil3; } set { w3Profil3 = value; Changed("W3Profil3"); } }

        private double wwirkGesamtBezugProfil4;
        public double WwirkGesamtBezugProfil4 { get { return wwirkGesamtBezugProfil4; } set { wwirkGesamtBezugProfil4 = value; Changed("WwirkGesamtBezugProfil4"); } }

        private double wwirkGesamtRückProfil4;
        public double WwirkGesamtRückProfil4 { get { return wwirkGesamtRückProfil4; } set { wwirkGesamtRückProfil4 = value; Changed("WwirkGesamtRückProfil4"); } }

        private double wblindGesamtProfil4;
        public double WblindGesamtProfil4 { get { return wblindGesamtProfil4; } set { wblindGesamtProfil4 = value; Changed("WblindGesamtProfil4"); } }

        private double w1Profil4;
        public double W1Profil4 { get { return w1Profil4; } set { w1Profil4 = value; Changed("W1Profil4"); } }

        private double w2Profil4;
        public double W2Profil4 { get { return w2Profil4; } set { w2Profil4 = value; Changed("W2Profil4"); } }

        private double w3Profil4;
        public double W3Profil4 { get { return w3Profil4; } set { w3Profil4 = value; Changed("W3Profil4"); } }

        /// <summary>
        /// Leaves Config and MA_Counter null, so UpdateData would throw a NullReferenceException
        /// until both are assigned.
        /// </summary>
        public CounterMonitordata() { }

        /// <summary>
        /// Stores the settings and data block that UpdateData reads; no values are computed until
        /// UpdateData is called.
        /// </summary>
        public CounterMonitordata(EMMC_SETTINGS Config, SWCOM.SysAuftrag_Data MA_Counter)
        {
            this.Config = Config;
            this.MA_Counter = MA_Counter;
        }

        /// <summary>
        /// Refreshes the bound properties from Config and MA_Counter. Every setter raises
        /// PropertyChanged even when the value is unchanged, so each call notifies the view for
        /// every property it assigns.
        /// </summary>
        public void UpdateData()
        {
            // Inputs must hold at least three entries, because indexes 0 to 2 are read
            // unconditionally; an input of any type other than INPUTDEF_POWERPULSE collapses its
            // elements.
            Eingang1Visible = Config.Inputs[0] is INPUTDEF_POWERPULSE ? Visibility.Visible : Visibility.Collapsed;
            Eingang2Visible = Config.Inputs[1] is INPUTDEF_POWERPULSE ? Visibility.Visible : Visibility.Collapsed;
            Eingang3Visible = Config.Inputs[2] is INPUTDEF_POWERPULSE ? Visibility.Visible : Visibility.Collapsed;

            Profil1Visible = Config.BasicSettings.Profile1Used ? Visibility.Visible : Visibility.Collapsed;
            Profil2Visible = Config.BasicSettings.Profile2Used ? Visibility.Visible : Visibility.Collapsed;
            Profil3Visible = Config.BasicSettings.Profile3Used ? Visibility.Visible : Visibility.Collapsed;
            Profil4Visible = Config.BasicSettings.Profile4Used ? Visibility.Visible : Visibility.Collapsed;

            EinheitWirk = Config.BasicSettings.UnitCounter;
            EinheitBlind = Config.BasicSettings.UnitReactiveCounter;
            // The unit for an input depends on its pulse type: PowerPulseType.Reactive takes
            // UnitReactiveCounter, and every other pulse type takes UnitCounter.
            if (Config.Inputs[0] is INPUTDEF_POWERPULSE) 
            {
                if (((INPUTDEF_POWERPULSE)Config.Inputs[0]).PowerPulseType == PowerPulseType.Reactive) {
                    Einheit1 = Config.BasicSettings.UnitReactiveCounter;
                }
                else {
                    Einheit1 = Config.BasicSettings.UnitCounter;
                }
            }
            if (Config.Inputs[1] is INPUTDEF_POWERPULSE) 
            {
                if (((INPUTDEF_POWERPULSE)Config.Inputs[1]).PowerPulseType == PowerPulseType.Reactive) {
                    Einheit2 = Config.BasicSettings.UnitReactiveCounter;
                }
                else {
                    Einheit2 = Config.BasicSettings.UnitCounter;
                }
            }
            if (Config.Inputs[2] is INPUTDEF_POWERPULSE) 
            {
                if (((INPUTDEF_POWERPULSE)Config.Inputs[2]).PowerPulseType == PowerPulseType.Reactive) {
                    Einheit3 = Config.BasicSettings.UnitReactiveCounter;
                }
                else {
                    Einheit3 = Config.BasicSettings.UnitCounter;
                }
            }
            
            //Status
            Status_Counter = MA_Counter.Status >= SWCOM.AuftragsStatus.LaeuftInit;

            //Alle Profile
            if (MA_Counter.Status >= SWCOM.AuftragsStatus.Erfolgreich)
            {
                // The values are read only when the status has reached Erfolgreich or later. For
                // earlier statuses, including the ones that already set Status_Counter, the
                // previous readings stay. Offsets advance in steps of 8, one per double.
                WwirkGesamtBezugAlleProfile = MA_Counter.rDouble(0);

                WwirkGesamtRückAlleProfile = MA_Counter.rDouble(8);

                WblindGesamtAlleProfile = MA_Counter.rDouble(16);

                W1AlleProfile = MA_Counter.rDouble(24);

                W2AlleProfile = MA_Counter.rDouble(32);

                W3AlleProfile = MA_Counter.rDouble(40);

                //Profil1
                WwirkGesamtBezugProfil1 = MA_Counter.rDouble(48);

                WwirkGesamtRückProfil1 = MA_Counter.rDouble(56);

                WblindGesamtProfil1 = MA_Counter.rDouble(64);

                W1Profil1 = MA_Counter.rDouble(72);

                W2Profil1 = MA_Counter.rDouble(80);

                W3Profil1 = MA_Counter.rDouble(88);

                
                //Profil2
                WwirkGesamtBezugProfil2 = MA_Counter.rDouble(96);

                WwirkGesamtRückProfil2 = MA_Counter.rDouble(104);

                WblindGesamtProfil2 = MA_Counter.rDouble(112);

                W1Profil2 = MA_Counter.rDouble(120);

                W2Profil2 = MA_Counter.rDouble(128);

                // A value's offset is 48 × block + 8 × field, with the all-profile block as 0 and
                // the fields numbered Bezug = 0 up to W3 = 5; W3Profil2 is 48·2 + 8·5 = 136.
                W3Profil2 = MA_Counter.rDouble(136);

                //Profil3
                WwirkGesamtBezugProfil3 = MA_Counter.rDouble(144);

                WwirkGesamtRückProfil3 = MA_Counter.rDouble(152);

                WblindGesamtProfil3 = MA_Counter.rDouble(160);

                W1Profil3 = MA_Counter.rDouble(168);

                W2Profil3 = MA_Counter.rDouble(176);
                
                W3Profil3 = MA_Counter.rDouble(184);

                //Profil4
                WwirkGesamtBezugProfil4 = MA_Counter.rDouble(192);

                WwirkGesamtRückProfil4 = MA_Counter.rDouble(200);

                WblindGesamtProfil4 = MA_Counter.rDouble(208);

                W1Profil4 = MA_Counter.rDouble(216);

                W2Profil4 = MA_Counter.rDouble(224);

                W3Profil4 = MA_Counter.rDouble(232);
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name. The setters pass their names as string
        /// literals, so renaming a property means updating its string as well, or bindings on the
        /// new name stop refreshing.
        /// </summary>
        protected void Changed(string PropertyName)
        {
            // The null check makes the call do nothing when no handler has subscribed yet.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }
    }
}
