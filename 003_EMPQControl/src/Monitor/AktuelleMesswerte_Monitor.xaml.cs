using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using FRAKO_Interfaces;
using FRAKO_Settings;
using GARNENO_Passwort;
using SWCOM;

namespace EMPQ_Control.Monitor
{
    /// <summary>
    /// Interaction logic for AktuelleMesswerte_Monitor.xaml: the current values of the EMPQ
    /// (AMW_MonitorData), read every second; an expander per group, whose interval and extreme
    /// values are read only while it is expanded.
    /// </summary>
    public partial class AktuelleMesswerte_Monitor : UserControl
        , IMonitorControl_WithConfig
    {
        /// <summary>
        /// Routed UI Command
        /// </summary>
        public static RoutedCommand OK_Zurück = new RoutedCommand();

        /// <summary>
        /// Die angezeigten Messwerte (DataContext)
        /// </summary>
        AMW_MonitorData MD;

        /// <summary>
        /// Timer für die Abfrage
        /// </summary>
        DispatcherTimer Timer;

        public AktuelleMesswerte_Monitor()
        {
            InitializeComponent();

            // As in Alarm_Monitor: the one-second poll runs only while the control is loaded.
            Timer = new DispatcherTimer();
            Timer.Interval = new TimeSpan(0, 0, 1);
            Timer.Tick += new EventHandler(Timer_Tick);
            this.Loaded += new RoutedEventHandler(AktuelleMesswerte_Monitor_Loaded);
            this.Unloaded += new RoutedEventHandler(AktuelleMesswerte_Monitor_Unloaded);
        }

        /// <summary>
        /// Init-Routine
        /// </summary>
        /// <param name="Config"></param>
        /// <param name="GR"></param>
        /// <param name="SWC"></param>
        public AktuelleMesswerte_Monitor(EMPQ_SETTINGS Config, Gerät GR, SWCOM_Base SWC)
            : this()
        {
            this.Config = Config;
            this.GR = GR;
            this.SWC = SWC;

            MD = new AMW_MonitorData(Config, GR, SWC);
            DataContext = MD;
        }

        private void AktuelleMesswerte_Monitor_Unloaded(object sender, RoutedEventArgs e)
        {
            Timer.Stop();
        }

        private void AktuelleMesswerte_Monitor_Loaded(object sender, RoutedEventArgs e)
        {
            Timer.Start();
        }

        /// <summary>
        /// Messwerte neu einlesen; ein Fehler steht in der Statuszeile
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Timer_Tick(object sender, EventArgs e)
        {
            if (Application.Current.MainWindow == null) return;
            if (Application.Current.MainWindow.WindowState == WindowState.Minimized) return;

            Exception ex = MD.Update();
            StatusText.Text = ex == null ? String.Empty : ex.Message;
        }

        /// <summary>
        /// Gerätezeit auf die PC-Zeit stellen, nach der Passwortabfrage
        /// </summary>
        private void bUhrzeit_Click(object sender, RoutedEventArgs e)
        {
            if (!PasswordCheck.CheckPasswort(AktuelleMesswerte_Monitor_Res.PasswordTitle_SetTime, string.Empty, SWC, GR, false))
                return;
            AuftragsStatus Status;
            switch (new EMPQ_ReadWrite(GR, SWC, Config).SyncClock(out Status))
            {
                case EMPQ_ReadWrite.ResSyncClock.OK:
                    MessageBox.Show(AktuelleMesswerte_Monitor_Res.StatusText_UhrzeitSchreibenOK);
                    break;
                case EMPQ_ReadWrite.ResSyncClock.RW_ERROR:
                    MessageBox.Show(string.Format(AktuelleMesswerte_Monitor_Res.StatusText_UhrzeitSchreibenFailed, Status));
                    break;
                case EMPQ_ReadWrite.ResSyncClock.TIMEDIFF:
                    MessageBox.Show(AktuelleMesswerte_Monitor_Res.StatusText_UhrzeitDiff);
                    break;
            }
        }

        /// <summary>
        /// Container zum Speichern der Config
        /// </summary>
        public EMPQ_SETTINGS Config { get; set; }

        /// <summary>
        /// Event tritt auf, wenn das UserControl geschlossen wird
        /// </summary>
        public event UserControlClosedEventHandler UserControlClosed;

        public Panel ParentContainer
        {
            get;
            set;
        }

        /// <summary>
        /// Panel zum Wiederherstellen
        /// </summary>
        public Panel ContainerToGoBack
        {
            get;
            set;
        }

        public Gerät GR { get; set; }
        public SWCOM_Base SWC { get; set; }

        /// <summary>
        /// Interfaceimplementierung
        /// </summary>
        /// <param name="ParentContainer"></param>
        /// <param name="Config_Base"></param>
        public UserControl ShowControl(Panel ParentContainer, FRAKO_SETTINGS_BASE Config_Base)
        {
            this.ParentContainer = ParentContainer;
            ContainerToGoBack = (Panel)ParentContainer.Children[0];

            // Update() takes names, transformer ratios and the averaging time event from these settings.
            Config = Config_Base as EMPQ_SETTINGS;
            MD.Config = Config;

            ParentContainer.Children.Clear();
            ParentContainer.Children.Add(this);

            this.VerticalAlignment = VerticalAlignment.Stretch;
            this.HorizontalAlignment = HorizontalAlignment.Stretch;

            return this;
        }

        public void HideControl()
        {
            if (ParentContainer != null)
            {
                ParentContainer.Children.Clear();
                ParentContainer.Children.Add(ContainerToGoBack);
            }

            if (UserControlClosed != null)      // Event auslösen bei Klick auf OK
                UserControlClosed(this);
        }

        /// <summary>
        /// Event-Routine zum Zurückkehren in die vorherige Ansicht
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbOK_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            HideControl();
        }

        private void cbOK_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
    }
}
