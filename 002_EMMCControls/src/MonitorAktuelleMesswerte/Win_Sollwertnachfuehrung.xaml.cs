/*
 * Dialog for editing the target power values of up to four profiles and writing them to the
 * device. The constructor builds an EMMC_ReadWrite from the device, communication object and
 * settings, and hands it to the EditData resource ED, through which the reads and writes run. On
 * first activation, ED loads the current values. Setting clamps each used profile's entry to its
 * configured range, writes the values and reads them back. Resetting reads the minimum targets and
 * writes them as the current ones, and each step reports its AuftragsStatus in a message box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SWCOM;

namespace EMMC_Controls.MonitorAktuelleMesswerte
{
    /// <summary>
    /// Interaktionslogik für Win_Sollwertnachfuehrung.xaml
    /// </summary>
    public partial class Win_Sollwertnachführung : Window
    {
        /// <summary>
        /// Static routed commands for set, cancel and reset; the CanExecute handlers below always
        /// allow execution.
        /// </summary>
        public static RoutedCommand SetSollleistung = new RoutedCommand();
        public static RoutedCommand Cancel_Zurück = new RoutedCommand();
        public static RoutedCommand ResetSollleistung = new RoutedCommand();

        private EditData ED;
        private EMMC_ReadWrite RW;
        /// <summary>
        /// Guards Window_Activated so the initial read happens only on the first activation, not
        /// every time the window regains focus.
        /// </summary>
        private bool FirstActivation = true;
        private EMMC_SETTINGS Config;

        public Win_Sollwertnachführung(Gerät GR, SWCOM_Base SWC, EMMC_SETTINGS Config)
        {
            InitializeComponent();
            this.Config = Config;
            // Owned by the main window, so it stays above it and is closed together with it.
            this.Owner = Application.Current.MainWindow;
            RW = new EMMC_ReadWrite(GR, SWC, Config);
            // ED must receive RW before any Read or Write call, and FindResource throws if no
            // resource named ED exists.
            ED = (EditData)FindResource("ED");
            ED.RW = RW;
        }

        /// <summary>
        /// Prüft, ob die eingegbene Soll-Leistung zwischen (inkl.) den minimalen und maximalen 
        /// Grenzen liegt. Ist dem nicht so, wird der entsprechende Wert korrigiert und true zurück geliefert.
        /// </summary>
        private bool CheckAndLimitInput()
        {
            // Clamps each used profile's entry into [TargetDemandMin, TargetDemandMax] and returns
            // true if any field changed; entries of unused profiles are left as entered. For
            // example, with Min 10 and Max 50, an entry of 60 becomes 50 and the result is true.
            bool Limited = false;
            if (Config.BasicSettings.Profile1Used) 
            {
                if (ePSoll1.Value < Config.Profiles[0].TargetDemandMin) { 
                    ePSoll1.Value = Config.Profiles[0].TargetDemandMin;
                    Limited = true;
                }
                if (ePSoll1.Value > Config.Profiles[0].TargetDemandMax) { 
                    ePSoll1.Value = Config.Profiles[0].TargetDemandMax;
                    Limited = true; 
                }
            }
            if(Config.BasicSettings.Profile2Used)
            {
                if (ePSoll2.Value < Config.Profiles[1].TargetDemandMin) {
                    ePSoll2.Value = Config.Profiles[1].TargetDemandMin;
                    Limited = true; 
                }
                if (ePSoll2.Value > Config.Profiles[1].TargetDemandMax) {
                    ePSoll2.Value = Config.Profiles[1].TargetDemandMax;
                    Limited = true; 
                }
            }
            if(Config.BasicSettings.Profile3Used)
            {
                if (ePSoll3.Value < Config.Profiles[2].TargetDemandMin) {
                    ePSoll3.Value = Config.Profiles[2].TargetDemandMin;
                    Limited = true; 
                }
                if (ePSoll3.Value > Config.Profiles[2].TargetDemandMax) {
                    ePSoll3.Value = Config.Profiles[2].TargetDemandMax;
                    Limited = true; 
                }
            }
            if(Config.BasicSettings.Profile4Used)
            {
                if (ePSoll4.Value < Config.Profiles[3].TargetDemandMin) {
                    ePSoll4.Value = Config.Profiles[3].TargetDemandMin;
                    Limited = true; 
                }
                if (ePSoll4.Value > Config.Profiles[3].TargetDemandMax) {
                    ePSoll4.Value = Config.Profiles[3].TargetDemandMax;
                    Limited = true; 
                }
            }

            return Limited;
        }

        private void cbSetSollleistung_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Clamping happens before the prompt, so the fields already show the limited values;
            // answering No returns without writing but keeps the clamped values.
            if (CheckAndLimitInput()) {
                if (MessageBox.Show(Win_Sollwertwertnachfuehrung_Res.MsgEingabeAußerhalbDesBereichs,
                                    Win_Sollwertwertnachfuehrung_Res.MsgHeaderConfirm,
                                    MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.No) 
                {
                    return; // Benutzer will die eingegebenen Werte nicht akzeptieren
                }
            }

            // A write counts as successful at Erfolgreich or any later status. The values are then
            // read back through ED, and a failed read-back is reported separately from a failed
            // write.
            AuftragsStatus Status = ED.Write();
            if (Status >= AuftragsStatus.Erfolgreich)
            {
                Status = ED.Read();
                if (Status >= AuftragsStatus.Erfolgreich)
                {
                    MessageBox.Show(Win_Sollwertwertnachfuehrung_Res.MsgWriteSollwerteOK, 
                                    Win_Sollwertwertnachfuehrung_Res.MsgHeader_Info,
                                    MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else MessageBox.Show(string.Format(Win_Sollwertwertnachfuehrung_Res.ErrFehlerBeimLesen, Status),
                                     Win_Sollwertwertnachfuehrung_Res.MsgHeaderError,
                                     MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else MessageBox.Show(string.Format(Win_Sollwertwertnachfuehrung_Res.ErrFehlerBeimSchreiben, Status),
                                 Win_Sollwertwertnachfuehrung_Res.MsgHeaderError,
                                 MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            if (!FirstActivation) return;
            else FirstActivation = false;

            AuftragsStatus Status = ED.Read();
            // Only statuses below LaeuftInit close the window. Statuses from LaeuftInit up to just
            // below Erfolgreich keep it open without a message, unlike the Erfolgreich threshold
            // used when setting.
            if (Status < AuftragsStatus.LaeuftInit) {
                MessageBox.Show(string.Format(Win_Sollwertwertnachfuehrung_Res.ErrFehlerBeimLesen, Status),
                                Win_Sollwertwertnachfuehrung_Res.MsgHeaderError,
                                MessageBoxButton.OK, MessageBoxImage.Error);
                Close();
            }
        }

        private void cbSetSollleistung_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void cbCancel_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        private void cbCancel_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Setzt die Soll-Werte zurück auf die Minima gemäß Einstellungen.
        /// </summary>
        private void cbResetSollleistung_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // ReadMinSollleistungen replaces this initial array through its out parameter.
            Nullable<double>[] m_MinSollWerte = new Nullable<double>[4];
            double[] m_AktuelleSollWerte = new double[4];

            AuftragsStatus status = this.RW.ReadMinSollleistungen(out m_MinSollWerte);

            if (status >= AuftragsStatus.Erfolgreich)
            {
                // Profiles without a minimum keep 0.0 in m_AktuelleSollWerte, so all four slots
                // are written and the missing ones go out as zero; for example, minima {5, null,
                // 8, null} write {5, 0, 8, 0}.
                for (int i = 0; i < 4; ++i)
                {
                    if (m_MinSollWerte[i].HasValue)
                    {
                        m_AktuelleSollWerte[i] = m_MinSollWerte[i].Value;
                    }
                }
                status = this.RW.WriteAktuelleSollleistungen(m_AktuelleSollWerte);
            }
            // Success here means exactly Erfolgreich, not Erfolgreich or later as in the set
            // handler. A failed minimum read reaches this check with its own status and is
            // reported the same way as a failed write.
            if (status != AuftragsStatus.Erfolgreich)
            {
                MessageBox.Show(string.Format(Win_Sollwertwertnachfuehrung_Res.ErrFehlerSollleistungsReset, status),
                                Win_Sollwertwertnachfuehrung_Res.MsgHeaderError, 
                                MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                MessageBox.Show(Win_Sollwertwertnachfuehrung_Res.MsgSollwerteZurückgesetztOK, 
                                Win_Sollwertwertnachfuehrung_Res.MsgHeader_Info, 
                                MessageBoxButton.OK, MessageBoxImage.Information);

                // soll-wert nachfuehrung lesen
                // verzögerung
                System.Threading.Thread.Sleep(100);

                // Runs after a 100 ms pause on the UI thread, which blocks the window meanwhile;
                // the read-back again requires exactly Erfolgreich.
                status = ED.Read();
                if (status != AuftragsStatus.Erfolgreich)
                {
                    MessageBox.Show(string.Format(Win_Sollwertwertnachfuehrung_Res.ErrFehlerBeimLesen, status),
                                    Win_Sollwertwertnachfuehrung_Res.MsgHeaderError, 
                                    MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void cbResetSollleistung_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
    }
}
