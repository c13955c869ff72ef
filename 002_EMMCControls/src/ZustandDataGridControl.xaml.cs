/*
 * Init must run before the control is loaded, because Timer_Tick uses SWC and SD, which only Init
 * sets. Init builds a status request for one data point, and FillGrid rebuilds the rows from the
 * settings. Each tick then runs that request and UpdateStates copies one byte per row into the
 * row's State. The grid binds to Entries through its default collection view, so filtering goes
 * through the view and not the collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using EMMC_Controls.Monitor_Zustandsanzeige;
using GARNENO_Settings;
using SWCOM;
using SWTOOLS;

namespace EMMC_Controls
{
    /// <summary>
    /// State grid of Monitor_ZustandsAnzeige: one row per switching channel, output, input or alarm
    /// of the settings (ViewingSource) with its state, read every second while the grid is loaded
    /// (data points 54010 switching channels, 54011 outputs, 54012 inputs, 54013 alarms: one byte,
    /// an IOState, per ID). While ManualSwitchingEnabled, buttons switch a channel or output by hand.
    /// </summary>
    public partial class ZustandDataGridControl : UserControl
    {
        private EMMC_SETTINGS Config;
        private Gerät_PNET GR;
        private SWCOM_Base SWC;
        private ViewingSource VS;
        private SysAuftrag_Data SD;
        /// <summary>
        /// Bound to dgZustand. The rows are replaced only by FillGrid; their states are replaced by
        /// UpdateStates.
        /// </summary>
        private readonly ObservableCollection<ZustandEntry> Entries = new ObservableCollection<ZustandEntry>();
        private readonly DispatcherTimer Timer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 1) };
        /// <summary>
        /// Read by the view filter, so a change only takes effect after the view is refreshed, as
        /// the property setter does.
        /// </summary>
        private bool showOnlyActiveAlarmsOrRegulatedChannels;

        public ZustandDataGridControl()
        {
            InitializeComponent();
            Timer.Tick += Timer_Tick;
            // While the flag is false every row passes; while it is true only rows whose IsActive
            // is true are shown.
            CollectionViewSource.GetDefaultView(Entries).Filter = E => !showOnlyActiveAlarmsOrRegulatedChannels || ((ZustandEntry)E).IsActive;
            dgZustand.ItemsSource = Entries;
        }

        public void Init(EMMC_SETTINGS Config, Gerät_PNET GR, SWCOM_Base SWC, ViewingSource VS, bool ManualSwitchingEnabled)
        {
            this.Config = Config;
            this.GR = GR;
            this.SWC = SWC;
            this.VS = VS;
            // Switchingchannels → 54010, AllInputs → 54012, Alarms → 54013; both output sources
            // fall through to 54011.
            ushort DP = VS == ViewingSource.Switchingchannels ? (ushort)54010 : VS == ViewingSource.AllInputs ? (ushort)54012
                : VS == ViewingSource.Alarms ? (ushort)54013 : (ushort)54011;
            // A new request replaces the old one on each Init, so the running timer then polls the
            // new data point.
            SD = new SysAuftrag_Data(new SysID(GR.BK.ID, GR.ID, DP), AuftragsTyp.Status, new TimeSpan(0, 0, 5));
            // No field backs this; it sets the column's visibility, and dgcSchalten already exists
            // after InitializeComponent.
            this.ManualSwitchingEnabled = ManualSwitchingEnabled;
            FillGrid();
        }

        /// <summary>Shows or hides the switching buttons.</summary>
        public bool ManualSwitchingEnabled
        {
            get { return dgcSchalten.Visibility == Visibility.Visible; }
            set { dgcSchalten.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>Shows only the regulated switching channels, or only the active alarms.</summary>
        public bool ShowOnlyActiveAlarmsOrRegulatedChannels
        {
            get { return showOnlyActiveAlarmsOrRegulatedChannels; }
            set
            {
                showOnlyActiveAlarmsOrRegulatedChannels = value;
                CollectionViewSource.GetDefaultView(Entries).Refresh();
            }
        }

        /// <summary>
        /// Settings of another type keep the current ones; the grid is rebuilt either way and true
        /// is always returned.
        /// </summary>
        public bool UpdateMonitorControl(GARNENO_SETTINGS_BASE Config)
        {
            this.Config = Config as EMMC_SETTINGS ?? this.Config;
            FillGrid();
            return true;
        }

        /// <summary>
        /// Rows of the chosen source. Outputs that a switching channel switches are shown with the
        /// channel; time-controlled outputs are those no part of the settings switches.
        /// </summary>
        private void FillGrid()
        {
            // Rebuilding drops all old rows and their states; UpdateStates at the end gives the
            // new rows states from the last polled data.
            Entries.Clear();
            switch (VS)
            {
                case ViewingSource.Switchingchannels:
                    foreach (SWITCHINGCHANNEL SC in Config.SwitchingChannels)
                        Entries.Add(new ZustandEntry(SC.ID, SC.Name, true, SC.State == SwitchingChannelState.Reg));
                    break;
                case ViewingSource.AllOutputsNotUsedBySwCh:
                case ViewingSource.TimeControlledOutputs:
                    foreach (OUTPUTCHANNEL OC in Config.OutputChannels)
                    {
                        List<EMLSETTINGS_MEMBER> Verwender = OC.IsUsedBy();
                        // ID 0 and outputs used by a switching channel are skipped for both
                        // sources. TimeControlledOutputs also skips an output with any user, so an
                        // output used only by an alarm appears in AllOutputsNotUsedBySwCh but not
                        // in TimeControlledOutputs.
                        if (OC.ID == 0 || Verwender.OfType<SWITCHINGCHANNEL>().Any()
                            || (VS == ViewingSource.TimeControlledOutputs && Verwender.Count > 0))
                            continue;
                        Entries.Add(new ZustandEntry(OC.ID, OC.Name, false, false));
                    }
                    break;
                case ViewingSource.AllInputs:
                    foreach (INPUTDEF_BASE I in Config.Inputs)
                        Entries.Add(new ZustandEntry(I.ID, I.Name, false, false));
                    break;
                case ViewingSource.Alarms:
                    List<MPSOURCE> MPs;
                    // When MPs comes back null, or the source is not found, the row name falls
                    // back to the alarm's Source_ID number.
                    SWC.GetMPSources(GR.TypNr, swtools.LangTwoLetter, out MPs);
                    foreach (ALARM A in Config.AlarmSettings.Alarms)
                    {
                        MPSOURCE Q = MPs == null ? null : MPSOURCE.Find(A.Source_ID, MPs);
                        Entries.Add(new ZustandEntry(A.ID, Q != null ? Q.Text : A.Source_ID.ToString(), false, false));
                    }
                    break;
            }
            // Gives every new row a State before the filter reads IsActive, which dereferences
            // State for rows that are not regulated.
            UpdateStates();
        }

        private void UpdateStates()
        {
            foreach (ZustandEntry E in Entries)
            {
                // The row ID doubles as the byte offset into the reply. A failed or not yet OK
                // request, or an ID beyond the data, gives UNKNOWN, e.g. ID 12 with 10 data bytes.
                IOState S = SD.Status >= AuftragsStatus.OK && E.ID < SD.Data.Length ? (IOState)SD.rByte(E.ID) : IOState.UNKNOWN;
                // IsAlarm is true only for the Alarms source, so only alarm rows get the alarm
                // texts for EIN and AUS.
                E.State = new IOStateEntry(S, VS == ViewingSource.Alarms);
            }
            // New states can change IsActive, so the view is refreshed only while the filter is
            // actually in use.
            if (showOnlyActiveAlarmsOrRegulatedChannels)
                CollectionViewSource.GetDefaultView(Entries).Refresh();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            float Progress;
            bool Fertig;
            // Progress and the finished flag are ignored; UpdateStates runs on every tick and
            // falls back to UNKNOWN for a status below OK.
            SWC.DoAuftrag(SD, out Progress, out Fertig);
            UpdateStates();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Polling runs only while the control is loaded; Unloaded stops it again.
            Timer.Start();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Timer.Stop();
        }

        /// <summary>The button's Tag names the state (SwitchingChannelState) the row is switched to.</summary>
        private void Schalten_Click(object sender, RoutedEventArgs e)
        {
            ZustandEntry E = (ZustandEntry)((FrameworkElement)sender).DataContext;
            // The Tag must be the name of a SwitchingChannelState, otherwise Enum.Parse throws.
            SwitchingChannelState Ziel = (SwitchingChannelState)Enum.Parse(typeof(SwitchingChannelState), (string)((FrameworkElement)sender).Tag);
            ActionType Aktion;
            // For an output any target other than On, for example Reg, becomes SetOutputOff.
            if (E.IsSwitchingChannel)
                Aktion = Ziel == SwitchingChannelState.On ? ActionType.SetSwitchingchannelOn
                    : Ziel == SwitchingChannelState.Off ? ActionType.SetSwitchingchannelOff : ActionType.SetSwitchingchannelReg;
            else
                Aktion = Ziel == SwitchingChannelState.On ? ActionType.SetOutputOn : ActionType.SetOutputOff;
            // The grid does not change here; the switched state shows on a later tick, once the
            // polled data reflects it.
            AuftragsStatus Status = new EMMC_ReadWrite(GR, SWC, Config).SchaltenManuell(Aktion, E.ID);
            // The error text is formatted with the row name and the failing status.
            if (Status < AuftragsStatus.OK)
                MessageBox.Show(string.Format(ZustandDataGridControl_Res.ErrManuellSchalten, E.Name, Status),
                    ZustandDataGridControl_Res.MsgHeaderError, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>One row: name, state and what the filter and the buttons need.</summary>
        public class ZustandEntry : INotifyPropertyChanged
        {
            /// <summary>
            /// The ID from the settings, also used as this row's byte offset in the polled data.
            /// </summary>
            public ushort ID { get; private set; }
            public string Name { get; private set; }
            public bool IsSwitchingChannel { get; private set; }
            /// <summary>A switching channel set to Reg in the settings.</summary>
            public bool IsRegulated { get; private set; }

            private IOStateEntry state;
            public IOStateEntry State
            {
                get { return state; }
                set
                {
                    state = value;
                    // Only State raises change notifications; the other properties are fixed after
                    // construction.
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("State"));
                }
            }

            /// <summary>Passes the filter: a regulated channel, or an alarm that is on.</summary>
            public bool IsActive
            {
                // IsRegulated comes from the settings at FillGrid time and not from the polled
                // state. An alarm counts as active when it is EIN or EIN_EMT.
                get { return IsRegulated || (State.IsAlarm && (State.IOState == IOState.EIN || State.IOState == IOState.EIN_EMT)); }
            }

            public ZustandEntry(ushort ID, string Name, bool IsSwitchingChannel, bool IsRegulated)
            {
                this.ID = ID;
                this.Name = Name;
                this.IsSwitchingChannel = IsSwitchingChannel;
                this.IsRegulated = IsRegulated;
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }
    }
}
