/*
 * Shows live values for one device in a WPF control and lets the user send commands to that
 * device. A one-second DispatcherTimer passes three data requests to SWC.DoAufträge and then calls
 * MD.UpdateData; the same request objects are handed to MD, so both work on one shared set.
 * ShowControl takes the place of a parent panel's content and restarts polling. HideControl closes
 * the child windows, stops polling, puts the saved panel back and raises UserControlClosed. The
 * command handlers ask for a password where the code calls for one, call RW or open a dialog, and
 * report the result through ShowStatusText.
 */
using GARNENO_Interfaces;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using TalriTra;
using SWCOM;
using TELTATEC_WPF_Tools;
using GARNENO_Passwort;
using System.Windows.Controls;
using EMMC_Controls.MonitorAktuelleMesswerte;

namespace EMMC_Controls {
    /// <summary>
    /// Interaction logic for Monitor_AktuelleMesswerte.xaml
    /// </summary>
    public partial class Monitor_AktuelleMesswerte :
            UserControl,
            IMonitorControl_WithConfig {
        #region [DLL Interface]
        /// <summary>
        /// Hides the clock, sync, profile and target-power buttons when true and shows them when
        /// false. Only their visibility changes; the bound commands stay executable, and the flag
        /// is copied into the counter and state windows only when they are opened.
        /// </summary>
        public bool IsReadOnly {
            get { return isReadOnly; }
            set {
                isReadOnly = value;
                bZeit.Visibility = isReadOnly ? Visibility.Collapsed : Visibility.Visible;
                bSync.Visibility = isReadOnly ? Visibility.Collapsed : Visibility.Visible;
                bProfilSetzen.Visibility = isReadOnly ? Visibility.Collapsed : Visibility.Visible;
                bEditSollleistung.Visibility = isReadOnly ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        #endregion

        #region [Routed CMDs]
        /// <summary>
        /// Static fields, so every instance of this control shares one command object per action.
        /// </summary>
        public static RoutedCommand OK_Zurück = new RoutedCommand();
        public static RoutedCommand UhrzeitÄndern = new RoutedCommand();
        public static RoutedCommand NeuesIntervallErzwingen = new RoutedCommand();
        public static RoutedCommand ProfilSetzen = new RoutedCommand();
        public static RoutedCommand SollleistungÄndern = new RoutedCommand();
        public static RoutedCommand ZählerständeAnzeigen = new RoutedCommand();
        public static RoutedCommand SchaltzuständeAnzeigen = new RoutedCommand();
        #endregion
        #region [Lokale Variablen]
        /// <summary>
        /// ReadTimer drives polling, and StatusTimer clears the status bar after a message has been
        /// shown for its time.
        /// </summary>
        DispatcherTimer ReadTimer, StatusTimer;
        /// <summary>
        /// Each request is built once in the constructor and reused on every tick through MAs,
        /// which also gives the order in which they are handed to DoAufträge.
        /// </summary>
        SysAuftrag_Data MA_Analog, MA_Alarme, MA_Uhrzeit;
        List<SysAuftrag> MAs;
        Monitordata MD;
        EMMC_ReadWrite RW;
        Win_Arbeitszaehler WAZ;
        WinAnzeige WinZustände;
        bool isReadOnly = false;
        #endregion

        #region [Konstruktoren]
        /// <summary>
        /// Builds only the XAML tree. Timers, MAs, MD and RW stay null, so ShowControl, HideControl
        /// and the timer handlers need the three-argument constructor to have run.
        /// </summary>
        public Monitor_AktuelleMesswerte()
            : base() {
            InitializeComponent();
        }
        /// <summary>
        /// Chains to this() so that InitializeComponent runs before FindResource("MD") and before
        /// the named buttons are used. The three requests differ only in the third SysID number,
        /// and each carries a 10-second TimeSpan.
        /// </summary>
        public Monitor_AktuelleMesswerte(EMMC_SETTINGS Config, Gerät_PNET GR, SWCOM_Base SWC)
            : this() {
            this.Config = Config;
            this.GR = GR;
            this.SWC = SWC;            
            MAs = new List<SysAuftrag>();
            // Analogwerte auf Geräteebene
            MA_Analog = new SysAuftrag_Data(new SysID(GR.BK.ID, GR.ID, 54000), AuftragsTyp.DataRequest, new TimeSpan(0, 0, 10));
            // Alarme
            MA_Alarme = new SysAuftrag_Data(new SysID(GR.BK.ID, GR.ID, 54002), AuftragsTyp.DataRequest, new TimeSpan(0, 0, 10));
            // Echtzeituhr
            MA_Uhrzeit = new SysAuftrag_Data(new SysID(GR.BK.ID, GR.ID, 100), AuftragsTyp.DataRequest, new TimeSpan(0, 0, 10));
            MAs.Add(MA_Analog);            
            MAs.Add(MA_Alarme);
            MAs.Add(MA_Uhrzeit);
            // FindResource throws if no resource with the key "MD" can be found from this control.
            // The object it returns is given Config and the same three request objects that the
            // timer executes.
            MD = (Monitordata)FindResource("MD");
            MD.Config = Config;
            MD.MA_Alarm = MA_Alarme;
            MD.MA_Analog = MA_Analog;
            MD.MA_Uhrzeit = MA_Uhrzeit;            
            // This instance serves the clock and forced-sync commands. The profile command creates
            // its own.
            RW = new EMMC_ReadWrite(GR, SWC, Config);
            ReadTimer = new DispatcherTimer();
            // Polling starts here, so values are read before ShowControl is called, provided the
            // control is visible.
            ReadTimer.Interval = new TimeSpan(0, 0, 1);
            ReadTimer.Tick += new EventHandler(ReadTimer_Tick);
            ReadTimer.Start();
            // StatusTimer is only configured here. ShowStatusText starts it and its own tick stops
            // it, so it works as a one-shot timer.
            StatusTimer = new DispatcherTimer();
            StatusTimer.Interval = new TimeSpan(0, 0, 1);
            StatusTimer.Tick += StatusTimer_Tick;
        }

        /// <summary>
        /// Resets the status bar to empty text and the Beige background, the same colour as
        /// AnzeigeMode.Normal, then stops the timer so it fires once per message.
        /// </summary>
        private void StatusTimer_Tick(object sender, EventArgs e) {
            StatusTimer.Stop();
            StatusText.Text = string.Empty;
            StatusText.Background = Brushes.Beige;
            Statusbar.Background = StatusText.Background;
        }
        #endregion
        #region [Timer-Events]
        /// <summary>
        /// DispatcherTimer ticks run on the UI thread, so the request call and the display update
        /// run in order there, one tick after another.
        /// </summary>
        private void ReadTimer_Tick(object sender, EventArgs e) {
            // Nicht lesen, wenn das Control unsichtbar ist (wird z.B durch GerätePage.NavigationService.Remove verursacht)
            if (!IsVisible)
                return;

            // Lesen
            float Fortschritt;
            bool Fertig;
            // Fortschritt and Fertig come back from the call but are not used here.
            SWC.DoAufträge(MAs, out Fortschritt, out Fertig);

            // Messwerte anzeigen
            MD.UpdateData();
        }
        #endregion
        #region [INTERFACE: IMonitorControl / IMonitorControl_WithConfig]
        /// <summary>
        /// Raised at the end of HideControl, after the previous content has been put back.
        /// </summary>
        public event UserControlClosedEventHandler UserControlClosed;

        public EMMC_SETTINGS Config { get; set; }
        public System.Windows.Controls.Panel ParentContainer { get; set; }
        public System.Windows.Controls.Panel ContainerToGoBack { get; set; }
        public Gerät GR { get; set; }
        public SWCOM_Base SWC { get; set; }
        /// <summary>
        /// ParentContainer must already hold at least one child, and its first child must be a
        /// Panel; otherwise the index or the cast throws. That child is kept so HideControl can
        /// restore it. Config is replaced through an "as" cast, so a settings object of another
        /// type leaves it null, while MD keeps the Config from the constructor.
        /// </summary>
        public System.Windows.Controls.UserControl ShowControl(System.Windows.Controls.Panel ParentContainer, GARNENO_Settings.GARNENO_SETTINGS_BASE Config_Base) {
            this.ParentContainer = ParentContainer;
            ContainerToGoBack = (Panel)ParentContainer.Children[0];
            Config = Config_Base as EMMC_SETTINGS;
            ParentContainer.Children.Clear();
            ParentContainer.Children.Add(this);
            VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            ReadTimer.Start();
            return this;
        }
        /// <summary>
        /// Closes any counter or state window that is still referenced, so none outlives the
        /// control. Polling stops before the saved panel replaces this control.
        /// </summary>
        public void HideControl() {
            if (WAZ != null)
                WAZ.Close();
            if (WinZustände != null)
                WinZustände.Close();
            ReadTimer.Stop();
            ParentContainer.Children.Clear();
            ParentContainer.Children.Add(ContainerToGoBack);
            // EVENT: UserControlClosed
            if (UserControlClosed != null)
                UserControlClosed(this);
        }
        #endregion
        #region [HelperFunctions]
        /// <summary>
        /// Interval is in milliseconds, so 3000 keeps a message up for 3 seconds. Calling Stop
        /// before Start restarts the countdown, so a second message shown while a first is pending
        /// still gets its full time. A mode not listed keeps Beige.
        /// </summary>
        void ShowStatusText(string Text, int Interval, AnzeigeMode Mode) {
            StatusText.Text = Text;
            Brush Background = Brushes.Beige;
            switch (Mode) {
                case AnzeigeMode.Alarm: Background = Brushes.Red; break;
                case AnzeigeMode.Normal: Background = Brushes.Beige; break;
                case AnzeigeMode.OK: Background = Brushes.Lime; break;
            }
            StatusText.Background = Background;
            Statusbar.Background = Background;
            StatusTimer.Interval = new TimeSpan(0, 0, 0, 0, Interval);
            StatusTimer.Stop();
            StatusTimer.Start();
        }
        #endregion
        #region [Events]
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
        }
        /// <summary>
        /// The load check runs only when GR.Version is below 127. Any one condition triggers the
        /// warning. For example, with Psoll 100, a PkumAkt of 85 exceeds 80, and a Trendleistung of
        /// 95 exceeds 90. The dialog defaults to No, and No cancels before the password prompt.
        /// </summary>
        private void cbUhrzeitÄndern_Executed(object sender, ExecutedRoutedEventArgs e) {

            if(GR.Version < 127) {
                if (MD.PkumAkt > 0.8 * MD.Psoll || MD.Trendleistung > 0.9 * MD.Psoll || MD.Korrekturleistung < 0 || MD.Auslastung > 5) {
                    if(MessageBox.Show(
                        Monitor_AktuelleMesswerte_Res.ACHTUNG_Das_Ändern_der_Uhrzeit_zum_jetzigen_Zeitpunkt_ist_kritisch_weil_dadurch_das_aktuelle_Intervall_eventuell_vorzeitig_beenden_wird_Als_Folge_können_abgeschaltete_Verbraucher_vorzeitig_wieder_zugeschaltet_werden_was_zu_einer_Sollleistungsüberschreitung_führen_kann + "\n" +
                        Monitor_AktuelleMesswerte_Res.Ändern_Sie_die_Uhrzeit_am_EMMC_2200_nur_während_einer_Schwachlastphase_in_der_keine_Verbraucher_abgeschaltet_werden_müssen + "\n" +
                        Monitor_AktuelleMesswerte_Res.Uhrzeit_trotzdem_ändern, 
                        Monitor_AktuelleMesswerte_Res.WARNUNG, 
                        MessageBoxButton.YesNo, 
                        MessageBoxImage.Exclamation, 
                        MessageBoxResult.No) == MessageBoxResult.No)
                        return;
                }
            }
            if (!PasswordCheck.CheckPasswort(Monitor_AktuelleMesswerte_Res.PasswordTitle_SetTime, string.Empty, SWC, GR, false))
                return;
            // The button is disabled while SyncClock runs. Afterwards it is set from the
            // connection state, not simply re-enabled.
            bZeit.IsEnabled = false;
            try {
                Cursor = Cursors.Wait;
                AuftragsStatus Status;
                switch (RW.SyncClock(out Status)) {
                    case ResSyncClock.OK:
                        ShowStatusText(Monitor_AktuelleMesswerte_Res.StatusText_UhrzeitSchreibenOK, 3000, AnzeigeMode.OK);
                        break;
                    case ResSyncClock.RW_ERROR:
                        ShowStatusText(string.Format(Monitor_AktuelleMesswerte_Res.StatusText_UhrzeitSchreibenFailed, Status), 3000, AnzeigeMode.Alarm);
                        break;
                    case ResSyncClock.TIMEDIFF:
                        ShowStatusText(Monitor_AktuelleMesswerte_Res.StatusText_UhrzeitDiff, 3000, AnzeigeMode.Alarm);
                        break;
                }
                bZeit.IsEnabled = SWC.IsConnected(GR.BK.ID);
            } finally {
                Cursor = Cursors.Arrow;
            }
        }
        /// <summary>
        /// Returning early leaves CanExecute at its default of false until the control has finished
        /// initializing.
        /// </summary>
        private void cbUhrzeitÄndern_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            if (!IsInitialized)
                return;
            e.CanExecute = SWC.IsConnected(GR.BK.ID);
        }
        private void cbNeuesIntervallErzwingen_Executed(object sender, ExecutedRoutedEventArgs e) {
            if (!PasswordCheck.CheckPasswort(Monitor_AktuelleMesswerte_Res.PasswordTitle_ResetInterval, string.Empty, SWC, GR, false))
                return;
            // The check relies on enum order: Done and every AuftragsStatus value declared after
            // it count as success.
            AuftragsStatus Status = RW.WriteZwangsSync();
            if (Status >= AuftragsStatus.Done)
                ShowStatusText(Monitor_AktuelleMesswerte_Res.StatusTextZwangsSyncOK, 3000, AnzeigeMode.OK);
            else
                ShowStatusText(string.Format(Monitor_AktuelleMesswerte_Res.StatusText_ZwangsSyncFailed, Status), 3000, AnzeigeMode.Alarm);
        }
        private void cbNeuesIntervallErzwingen_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }
        /// <summary>
        /// Opens a modal dialog without a password check and with no status message afterwards.
        /// </summary>
        private void cbSollleistungÄndern_Executed(object sender, ExecutedRoutedEventArgs e) {
            Win_Sollwertnachführung Win = new Win_Sollwertnachführung(GR, SWC, Config);
            Win.ShowDialog();
        }
        private void cbSollleistungÄndern_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }
        private void cbOK_Zurück_Executed(object sender, ExecutedRoutedEventArgs e) {
            HideControl();
        }
        private void cbOK_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }
        private void cbZählerständeAnzeigen_Executed(object sender, ExecutedRoutedEventArgs e) {
            // The window is kept in WAZ so HideControl can close it. ShowDialog blocks here until
            // the user closes it.
            WAZ = new Win_Arbeitszaehler(Config, GR, SWC);
            WAZ.IsReadOnly = isReadOnly;
            WAZ.Owner = TELTATEC_WPF_Tools.FWTools.FindWindow(this);
            WAZ.ShowDialog();
        }
        private void cbZählerständeAnzeigen_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }
        private void cbSchaltzuständeAnzeigen_Executed(object sender, ExecutedRoutedEventArgs e) {            
            // The cast to Gerät_PNET throws if GR holds another Gerät type.
            Monitor_ZustandsAnzeige Anzeige = new Monitor_ZustandsAnzeige(Config, (Gerät_PNET)GR, SWC, ViewingSource.Switchingchannels);
            Anzeige.IsReadOnly = isReadOnly;
            // SizeToContent.Height sets the height from the content; MaxHeight caps the window at 800.
            WinZustände = new WinAnzeige(this, Monitor_AktuelleMesswerte_Res.TitleZustandsAnzeige, 800, 600);
            WinZustände.Width = 500;
            WinZustände.SizeToContent = SizeToContent.Height;
            WinZustände.MaxHeight = 800;
            // Anzeige puts itself into the window's GR_Main panel through the same ShowControl
            // pattern as this control.
            Anzeige.ShowControl(WinZustände.GR_Main, Config);
            WinZustände.WindowStartupLocation = WindowStartupLocation.CenterOwner; 
            WinZustände.Owner = TELTATEC_WPF_Tools.FWTools.FindWindow(this);
            // Show is non-modal, so this method returns at once. Each click replaces WinZustände,
            // and HideControl closes only the most recent window.
            WinZustände.Show();
            WinZustände.Closed += W_Closed;
        }

        private void W_Closed(object sender, EventArgs e) {
            WinZustände.Close();
        }

        private void cbSchaltzuständeAnzeigen_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }
        /// <summary>
        /// The password check comes before the profile choice is offered.
        /// </summary>
        private void cbProfilSetzen_Executed(object sender, ExecutedRoutedEventArgs e) {
            if (!PasswordCheck.CheckPasswort(Monitor_AktuelleMesswerte_Res.PasswordTitleSetProfile, string.Empty, SWC, GR, false))
                return;
            ListAuswahl ListAuswahl = new ListAuswahl(
                Monitor_AktuelleMesswerte_Res.HeaderProfilAuswahl, Monitor_AktuelleMesswerte_Res.LabelProfilauswahl, null, Monitor_AktuelleMesswerte_Res.BtnProfilAuswahl);
            // Offers exactly the five profiles 0 to 4, with profile 0 (A) preselected.
            List<SetProfilEntry> Entries = new List<SetProfilEntry>();
            // 0, 1, 2, 3, 4
            SetProfilEntry A = new SetProfilEntry(0);
            Entries.Add(A);
            Entries.Add(new SetProfilEntry(1));
            Entries.Add(new SetProfilEntry(2));
            Entries.Add(new SetProfilEntry(3));
            Entries.Add(new SetProfilEntry(4));
            object SelectedEntry;
            // Nothing is sent if the user cancels the dialog or confirms without a selection.
            if ( ! ListAuswahl.ShowModal(Entries, A, out SelectedEntry))
                return;
            if (SelectedEntry == null)
                return;
            SetProfilEntry E = SelectedEntry as SetProfilEntry;
            EMMC_ReadWrite RW = new EMMC_ReadWrite(GR, SWC, Config);
            AuftragsStatus Status = RW.SetProfil(E.Profil);
            // Same enum-order success rule as the forced sync; on success, the message shows the
            // chosen entry through E.ToString().
            if (Status >= AuftragsStatus.Done)
                ShowStatusText(string.Format(Monitor_AktuelleMesswerte_Res.StatusText_ProfilSetzenOK, E.ToString()), 3000, AnzeigeMode.OK);
            else
                ShowStatusText( string.Format(Monitor_AktuelleMesswerte_Res.StatusText_ProfilSetzenFailed, Status), 3000, AnzeigeMode.Alarm);
        }
        /// <summary>
        /// CanExecute stays false while Config is null; otherwise the command is available only
        /// when AllowEMTAccess is off.
        /// </summary>
        private void cbProfilSetzen_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            if (Config == null)
                return;
            e.CanExecute = !Config.BasicSettings.AllowEMTAccess;
        }
        #endregion
    }
}
