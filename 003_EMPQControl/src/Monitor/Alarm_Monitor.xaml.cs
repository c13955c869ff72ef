using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Collections.ObjectModel;
using FRAKO_Interfaces;
using TELTATEC_WPF_Tools;
using SWCOM;
using FRAKO_Settings;
using System.Diagnostics;
using System.Windows.Threading;

namespace EMPQ_Control.Monitor
{
    /// <summary>
    /// Interaction logic for Alarm_Monitor.xaml
    /// </summary>
    public partial class Alarm_Monitor : UserControl
        , IMonitorControl_WithConfig
        , IUpdateableMonitorControl
    {
        /// <summary>
        /// Liste mit Ereignissen und Reaktionen
        /// </summary>
        ObservableCollection<StateGridEntry> StateGridEntries;

        /// <summary>
        /// Routed UI Command
        /// </summary>
        public static RoutedCommand OK_Zurück = new RoutedCommand();

        /// <summary>
        /// Mögliche Messpunkte des Geräts
        /// </summary>
        List<MPSOURCE> MPs;

        /// <summary>
        /// SysAuftrag für das Abholen der 2. Extrawort
        /// </summary>
        SysAuftrag_Data SD;

        /// <summary>
        /// Progress - Platzhalter
        /// </summary>
        float Progress;

        /// <summary>
        ///  fertig - Platzhalter
        /// </summary>
        bool Fertig;

        /// <summary>
        /// Timer für die Abfrage
        /// </summary>
        DispatcherTimer Timer;


        /// <summary>
        /// Debugausgaben eingeschaltet?
        /// </summary>
        protected TraceSwitch TS = new TraceSwitch("DS", "Debugschalter DS");

        /// <summary>
        /// Both the checkbox handlers and FillGrid change the sort through this view source. It is
        /// created in the constructor, so the null checks in the handlers only matter if a handler
        /// fires before construction finishes.
        /// </summary>
        CollectionViewSource CV;        // Die CV dient der Sortierung in der Liste

        public Alarm_Monitor()
        {
            InitializeComponent();

            // The one-second poll only runs while the control is loaded. Loaded starts it and
            // Unloaded stops it, so a control moved into the background does not keep querying the
            // device.
            Timer = new DispatcherTimer();
            Timer.Interval = new TimeSpan(0, 0, 1);
            Timer.Tick += new EventHandler(Timer_Tick);
            this.Loaded += new RoutedEventHandler(Alarm_Monitor_Loaded);
            this.Unloaded += new RoutedEventHandler(Alarm_Monitor_Unloaded);

            CV = new CollectionViewSource();
        }

        /// <summary>
        /// Timer wird wieder gestartet, wenn das UC erhalten bleibt aber sich im Hintergrund befindet
        /// Sonst muss das UC mit alle bindings und Alles neu initialisiert werden
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Alarm_Monitor_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stopping here and restarting in Loaded keeps the existing bindings and grid. Nothing
            // is rebuilt when the control is shown again.
            Debug.WriteLineIf(TS.TraceInfo, "UNLOADED");
            Timer.Stop();
        }

        private void Alarm_Monitor_Loaded(object sender, RoutedEventArgs e)
        {
            Debug.WriteLineIf(TS.TraceInfo, "LOADED");
            Timer.Start();
        }

        /// <summary>
        /// Container zum Speichern der Config
        /// </summary>
        public EMPQ_SETTINGS Config { get; set; }

        /// <summary>
        /// Init-Routine
        /// </summary>
        /// <param name="Config"></param>
        /// <param name="GR"></param>
        /// <param name="MPs"></param>
        public Alarm_Monitor(EMPQ_SETTINGS Config, Gerät_PNET GR, SWCOM_Base SWC, List<MPSOURCE> MPs)
            : this()
        {
            Init(Config, GR, SWC, MPs);
        }

        /// <summary>
        /// Init-Routine
        /// </summary>
        /// <param name="Config"></param>
        /// <param name="GR"></param>
        public void Init(EMPQ_SETTINGS Config, Gerät GR, SWCOM_Base SWC, List<MPSOURCE> MPs)
        {
            this.Config = Config;
            // GR and SWC must be set before InitStateGrid, because InitReadZustände reads GR.BK.ID
            // and GR.ID, and Timer_Tick uses SWC.
            this.GR = GR;
            this.SWC = SWC;
            this.MPs = MPs;

            InitStateGrid();
        }

        /// <summary>
        /// Tabelle mit Zuständen initialisieren
        /// </summary>
        public void InitStateGrid()
        {
            // FillGrid always builds a new collection. Clearing first empties the old one, which
            // is still referenced by the current view, before it is replaced.
            if (StateGridEntries != null)
                StateGridEntries.Clear();

            FillGrid();

            // This must run after FillGrid. It hands the one shared request object to every entry
            // that FillGrid just created.
            InitReadZustände();
        }

        /// <summary>
        /// Füllt das Grid mit Einträgen
        /// </summary>
        private void FillGrid()
        {
            StateGridEntries = new ObservableCollection<StateGridEntry>();

            // texte setzen
            tbHeader.Text = Alarm_Monitor_Res.Header_Alarms;
            tbText.Text = Alarm_Monitor_Res.Text_Alarms;
            DgcName.Header = Alarm_Monitor_Res.NameColumnHeader_Alarms;

            IOState tempState = IOState.UNKNOWN;

            foreach (EVENT E in Config.EventSettings.Events)
            {
                // Only events with an ID of at least 100 that are limit-exceeding events get a
                // row. Every other event type is skipped.
                if (E.ID < 100) continue;
                if (!(E is E_LIMITEXCEEDING)) continue;

                Event_Notifyable EN = new Event_Notifyable(MPs, Config, E);

                // Each row starts as UNKNOWN until the first poll result arrives. The row text is
                // the event's own text plus its ID, for example "… [105]".
                StateGridEntry SGE = new StateGridEntry(string.Format("{0} [{1}]", EN.ToString(), E.ID), tempState, E);
                StateGridEntries.Add(SGE);
            }

            CV.Source = StateGridEntries;

            // Pending dispatcher work is processed here, after the source is set and before the
            // sort is applied and the view is bound to the grid.
            WpfApplication.DoEvents();

            CV.SortDescriptions.Clear();

            // The first sort mirrors the checkbox. State comes before Name, so active alarms are
            // grouped by state and each group is alphabetical.
            if (cbAktiveAlarmeZuerst.IsChecked == false)
                CV.SortDescriptions.Add(new SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));
            else
            {
                CV.SortDescriptions.Add(new SortDescription("State", System.ComponentModel.ListSortDirection.Ascending));
                CV.SortDescriptions.Add(new SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));
            }
            

            dgZustand.ItemsSource = CV.View;
        }

        /// <summary>
        /// SysAufträge initialisieren
        /// </summary>
        private void InitReadZustände()
        {
            // 2.Extrawort - Allg. Zustände Teil 1
            SysID SID = new SysID(GR.BK.ID, GR.ID, 50110);
            // ALARM, Checksumme fehlmessung, Stack, Parameter, Schaltmittel:
            SD = new SysAuftrag_Data(SID, AuftragsTyp.Read_ExtraWordTeil1, new TimeSpan(0, 0, 5));

            // All entries share the same SysAuftrag_Data. One device read per tick serves every
            // row, and each entry reads its own state from it.
            foreach (StateGridEntry SGE in StateGridEntries)
            {
                SGE.SysAuftrag = SD;
            }
        }

        /// <summary>
        /// Abholen der Exrtraworte und eintragen in die Liste
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Timer_Tick(object sender, EventArgs e)
        {
            // No poll is sent while there is no main window or it is minimized. The grid then
            // keeps its last states.
            if (Application.Current.MainWindow == null) return;
            if (Application.Current.MainWindow.WindowState == WindowState.Minimized) return;
            
            // The request has a five-second timeout set in InitReadZustände, while this tick fires
            // every second. Progress and Fertig are received but not evaluated here.
            SWC.DoAuftrag(SD, out Progress, out Fertig);

            foreach (StateGridEntry SGE in StateGridEntries)
            {
                SGE.SetStateFromSysAuftrag();
            }

            // Refresh re-applies the sort so that rows whose state changed move to their new
            // position.
            CV.View.Refresh();
        }

       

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
        /// Interfaceimplementierung Methodenname geändert von InitControl
        /// bzw beim Unterstützten Interface IUpdateableMonitorControl UpdateControl
        /// </summary>
        /// <param name="ParentContainer"></param>
        /// <param name="Config"></param>
        public UserControl ShowControl(Panel ParentContainer, FRAKO_SETTINGS_BASE Config_Base)
        {
            this.ParentContainer = ParentContainer;
            // The panel's first child is remembered and all children are removed. HideControl puts
            // only that first child back.
            ContainerToGoBack = (Panel)ParentContainer.Children[0];

            // If the settings are not EMPQ_SETTINGS, Config becomes null. UpdateMonitorControl
            // instead keeps the previous Config in that case.
            Config = Config_Base as EMPQ_SETTINGS;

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

            // Subscribers are told after the previous view has been restored.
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

        /// <summary>
        /// Prüft, ob der Zurüxk-Befehl ausgeführt werden kann
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbOK_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// CheckBox - Checked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbAktiveAlarmeZuerst_Checked(object sender, RoutedEventArgs e)
        {
            if (CV == null) return;

            CV.SortDescriptions.Clear();
            // Sorting by State uses the entries' IComparable comparison, which follows the IOState
            // enum order. Changing the enum order changes which alarms appear first.
            CV.SortDescriptions.Add(new SortDescription("State", System.ComponentModel.ListSortDirection.Ascending));
            CV.SortDescriptions.Add(new SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));
        }

        /// <summary>
        /// CheckBox - Unchecked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbAktiveAlarmeZuerst_Unchecked(object sender, RoutedEventArgs e)
        {
            if (CV == null) return;
            CV.SortDescriptions.Clear();

            CV.SortDescriptions.Add(new SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));
        }

       /// <summary>
       /// Erneutest Einlesen aller Messwerte
       /// </summary>
       /// <returns></returns>
        public bool UpdateMonitorControl(FRAKO_SETTINGS_BASE Config_Base)
        {
            // The timer stops during the rebuild so a tick cannot walk the collection or use the
            // request while they are being replaced.
            this.Timer.Stop();
            this.Config = Config_Base as EMPQ_SETTINGS ?? this.Config;
            
            this.InitStateGrid();

            // FillGrid has already sorted by the checkbox state, so this step applies the same
            // sort again through the handlers.
            if (cbAktiveAlarmeZuerst.IsChecked == true)
                cbAktiveAlarmeZuerst_Checked(null, null);
            else
                cbAktiveAlarmeZuerst_Unchecked(null, null);
            
            this.Timer.Start();
            return true;
        }
    }
}
