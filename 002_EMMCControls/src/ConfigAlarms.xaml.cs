/*
 * Edits the alarm paths and alarms of an EMMC_SETTINGS configuration on working copies, so the
 * stored configuration changes only when the user confirms. ShowControl puts the control into a
 * parent panel, makes sure the Störmeldekontakt alarm path exists, copies paths and alarms into
 * notifyable collections, fills the combo boxes and binds the editor fields to AktAlarmPath.
 * AktAlarmPath is a single edit buffer: selecting a path copies it in, and the add and replace
 * commands copy it back out. Routed commands change the copies and set ParameterGeändert. OK
 * writes the copies back into Config, while Cancel just restores the previous panel content.
 */
using TalriTra;
using TELTATEC_WPF_Tools;
using GM_Tools;
using Microsoft.Win32;
using Syncfusion.Windows.Shared;
using SWCOM;
using SWTOOLS;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using GARNENO_Interfaces;
using Microsoft.Windows.Controls;
using GARNENO_Settings;
using System.Windows.Controls.Primitives;
using DataGrid = Microsoft.Windows.Controls.DataGrid;
using DataGridCell = System.Windows.Controls.DataGridCell;
using DataGridRow = Microsoft.Windows.Controls.DataGridRow;
using DataGridColumn = System.Windows.Controls.DataGridColumn;
using DataGridSelectionUnit = Microsoft.Windows.Controls.DataGridSelectionUnit;
using DataGridBeginningEditEventArgs = Microsoft.Windows.Controls.DataGridBeginningEditEventArgs;

namespace EMMC_Controls
{
    /// <summary>
    /// Interaction logic for ConfigAlarms.xaml
    /// </summary>
    public partial class ConfigAlarms : System.Windows.Controls.UserControl, IPartialConfigControl
    {
        private SWCOM.SWCOM_Base SWC;
        /// <summary>
        /// When true, both validation methods report only dgAlarms as faulty and skip every other
        /// check.
        /// </summary>
        private bool InitErrors = false;
        /// <summary>
        /// Sources passed in by the constructor; every ALARM_Notifyable and every alarm source
        /// combo box view is built on this list.
        /// </summary>
        private List<MPSOURCE> AlarmSources;
        /// <summary>
        /// Working copy of the configured paths, rebuilt on each ShowControl; it also holds the
        /// pseudo entry with ID 0 that AcceptChangedParams leaves out.
        /// </summary>
        private ObservableCollection<ALARMPATH_Notifyable> Alarmpaths;
        private ObservableCollection<ALARM_Notifyable> Alarms;

        /// <summary>
        /// Edit buffer that the path editor fields are bound to; after creation it is filled
        /// through CopyObject calls rather than reassigned, so the bindings made in SetBinding stay
        /// attached to it.
        /// </summary>
        private ALARMPATH_Notifyable AktAlarmPath;

        /// <summary>
        /// Name-sorted view shared by the path list box, the alarm grid's path column and the path
        /// combo boxes created in the grid cells.
        /// </summary>
        private System.Windows.Data.CollectionViewSource CV_Alarmpaths;
        private System.Windows.Data.CollectionViewSource CV_Alarms;

        #region Laden

        /// <summary>
        /// Set by every editing command, grid edit and limit keystroke; OK needs it to be true, and
        /// Cancel asks for confirmation only when it is true.
        /// </summary>
        public bool ParameterGeändert { get; set; }
        public System.Windows.Controls.Panel ParentContainer { get; set; }
        public System.Windows.Controls.Panel ContainerToGoBack { get; set; }
        public SWCOM.Gerät GR { get; set; }
        /// <summary>
        /// Parameterless constructor used by XAML; Config and the working collections stay null
        /// until ShowControl runs.
        /// </summary>
        public ConfigAlarms()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the device, the communication object and the alarm sources; the configuration
        /// itself only arrives later through ShowControl.
        /// </summary>
        public ConfigAlarms(SWCOM.Gerät_PNET GR, SWCOM_Base SWC, List<MPSOURCE> MPSources)
            : this()
        {
            this.GR = GR;
            this.SWC = SWC;
            this.AlarmSources = MPSources;
        }

        /// <summary>
        /// Paths are copied first because every alarm wrapper receives the path collection in its
        /// constructor. Each stored path goes into a new wrapper that knows the collection and the
        /// output channels, so the Config objects are never edited directly.
        /// </summary>
        private void GetCopiesOfParams()
        {
            this.Alarmpaths = new ObservableCollection<ALARMPATH_Notifyable>();
            ALARMPATH_Notifyable StörmeldeObjekt;

            foreach (var AP1 in this.Config.AlarmSettings.Alarmpaths)
            {
                var AP2 = new ALARMPATH_Notifyable(this.Alarmpaths, this.Config.OutputChannels);
                (AP1).CopyObject(ref AP2);
                this.Alarmpaths.Add(AP2);
            }

            // Pseudo path with ID 0 and IsNone set, so an alarm can be given no alarming at all;
            // AcceptChangedParams filters it out again.
            StörmeldeObjekt = new ALARMPATH_Notifyable(this.Alarmpaths, this.Config.OutputChannels)
            {
                ID = 0,
                Name = ConfigAlarms_Res.TxtKeineAlarmierung,
                IsNone = true
            };
            this.Alarmpaths.Add(StörmeldeObjekt);

            this.Alarms = new ObservableCollection<ALARM_Notifyable>();

            foreach (var AL1 in this.Config.AlarmSettings.Alarms)
            {
                var AL2 = new ALARM_Notifyable(this.Alarms, this.Alarmpaths, this.AlarmSources);
                (AL1).CopyObject(ref AL2);
                this.Alarms.Add(AL2);
            }
        }

        /// <summary>
        /// Clears both Config lists and refills them from the working copies. The copy into ALP1
        /// happens before the filter, so the pseudo entry or any other path with ID 0 is copied but
        /// never added. Every alarm is written back, including alarms whose AlarmPath_ID is 0.
        /// </summary>
        private void AcceptChangedParams()
        {
            this.Config.AlarmSettings.Alarmpaths.Clear();

            foreach (var ALP in this.Alarmpaths)
            {
                var ALP1 = new ALARMPATH();
                ALP.CopyObject(ref ALP1);
                if (!ALP.IsNone && ALP.ID != 0)
                    this.Config.AlarmSettings.Alarmpaths.Add(ALP1);
            }

            this.Config.AlarmSettings.Alarms.Clear();

            foreach (var AL in this.Alarms)
            {
                var AL1 = new ALARM();
                AL.CopyObject(ref AL1);
                this.Config.AlarmSettings.Alarms.Add(AL1);
            }

            // Called once, after both lists have been rewritten.
            Config.MarkChanged();
        }

        /// <summary>
        /// Must run after GetCopiesOfParams and after AktAlarmPath exists, because it binds to
        /// both. Alarms are sorted by Name and then by Limit, so two alarms named Temp with limits
        /// 80 and 60 appear with 60 first.
        /// </summary>
        private void SetBinding()
        {
            this.CV_Alarmpaths = new CollectionViewSource();
            this.CV_Alarmpaths.Source = this.Alarmpaths;
            this.CV_Alarmpaths.SortDescriptions.Add(new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));
            this.lbAlarmPaths.ItemsSource = this.CV_Alarmpaths.View;

            this.tbAlarmPathName.BindTextBox(this.AktAlarmPath, "Name");

            /*Alarmierung*/
            this.cbMsgType.BindComboBox(this.AktAlarmPath, "MsgType", "MsgType");
            this.cbMsgSendWhen.BindComboBox(this.AktAlarmPath, "MsgSendWhen", "MsgSendWhen");
            this.tbMsgAddr.BindTextBox(this.AktAlarmPath, "MsgAddr");

            this.cbAusgang.BindComboBox(this.AktAlarmPath, "OutputChannel_ID", "ID");
            this.udDurationOutputChannelActive.BindUpDown(this.AktAlarmPath, "DurationOutputChannelActive");

            /*Alarme*/
            this.CV_Alarms = new CollectionViewSource();
            this.CV_Alarms.Source = this.Alarms;
            this.CV_Alarms.SortDescriptions.Add(new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));
            this.CV_Alarms.SortDescriptions.Add(new System.ComponentModel.SortDescription("Limit", System.ComponentModel.ListSortDirection.Ascending));
            this.dgAlarms.ItemsSource = this.CV_Alarms.View;

            // The grid's path column uses the same sorted view as the list box, so both show the
            // paths in the same order.
            this.dgcAlarmPath.ItemsSource = this.CV_Alarmpaths.View;

            /*Alarmtrigger*/
            this.FilldgcTriggerWhen();
        }

        /// <summary>
        /// Linear search that matches only when both the source and the path ID are equal; the same
        /// source with a different path counts as a different alarm.
        /// </summary>
        private bool AlarmExists(ushort Source_ID, ushort AlarmPath_ID)
        {
            foreach (ALARM_Notifyable AL in this.Alarms)
                if (AL.Source_ID == Source_ID && AL.AlarmPath_ID == AlarmPath_ID)
                    return true;
            return false;
        }

        /// <summary>
        /// Returns the first path that drives the Störmeldekontakt output and sends no message, or
        /// null when no path matches.
        /// </summary>
        private ALARMPATH_Notifyable GetStörmeldeAlarmpfad()
        {
            ALARMPATH_Notifyable StörmeldeAlarmpfad = null;

            foreach (var AP in this.Alarmpaths)
            {
                if (AP.OutputChannel_ID == EMMC_SETTINGS.ID_Störmeldekontakt &&
                    AP.MsgType == AlarmPathMsgType.None)
                {
                    StörmeldeAlarmpfad = AP;
                    break;
                }
            }

            return StörmeldeAlarmpfad;
        }

        /// <summary>
        /// Copies the current paths field by field, the pseudo entry included, into a fresh
        /// ALARM_SETTINGS. EMMC_SETTINGS.CreateDefaultAlarms then adds its default alarms to that
        /// object, and only the defaults whose source and path pair is not already present are
        /// taken over. Existing alarms are never changed.
        /// </summary>
        private void CreateDefaultAlarms()
        {
            ALARMPATH_Notifyable StörmeldeAlarmpfad = GetStörmeldeAlarmpfad();

            var AS = new ALARM_SETTINGS();

            //Alarmingpaths up to now
            foreach (ALARMPATH_Notifyable AP in this.Alarmpaths)
            {
                AS.Alarmpaths.Add(new ALARMPATH()
                {
                    ID = AP.ID,
                    Name = AP.Name,
                    OutputChannel_ID = AP.OutputChannel_ID,
                    MsgType = AP.MsgType,
                    MsgAddr = AP.MsgAddr,
                    MsgSendWhen = AP.MsgSendWhen,
                    DurationOutputChannelActive = AP.DurationOutputChannelActive
                });
            }

            EMMC_SETTINGS.CreateDefaultAlarms(this.AlarmSources, AS);


            /*Übertragen*/
            foreach (ALARM AL in AS.Alarms)
            {
                // The existence check uses the path ID exactly as the defaults return it, before
                // the redirection below.
                if (!this.AlarmExists(AL.Source_ID, AL.AlarmPath_ID))
                {
                    var AlarmMitAlarmpathobjekt = new ALARM_Notifyable(this.Alarms, this.Alarmpaths, this.AlarmSources);
                    (AL).CopyObject(ref AlarmMitAlarmpathobjekt);

                    // A default that names any path (ID > 0) is moved to the Störmelde path. If it
                    // names no path, or no Störmelde path is found, it gets 0, the pseudo path.
                    if (AlarmMitAlarmpathobjekt.AlarmPath_ID > 0 && StörmeldeAlarmpfad != null)
                        AlarmMitAlarmpathobjekt.AlarmPath_ID = StörmeldeAlarmpfad.ID;
                    else
                        AlarmMitAlarmpathobjekt.AlarmPath_ID = 0;

                    // The new alarm gets its ID from the current alarm collection before it is
                    // added to it.
                    AlarmMitAlarmpathobjekt.getNextID(this.Alarms);
                    this.Alarms.Add(AlarmMitAlarmpathobjekt);
                }
            }
        }
        #endregion

        #region Checken, ob alle Eingaben getätigt wurden, und Speichern der Änderungen
        /// <summary>
        /// Only the alarm grid is checked here; the path editor fields are validated separately for
        /// the add and replace commands.
        /// </summary>
        private List<Control> FindControlsWithError()
        {
            List<Control> ControlsWithErrors = new List<Control>();

            ControlsWithErrors.AddRange(FindControlsWithErrorsIndgAlarms());

            return ControlsWithErrors;
        }

        /// <summary>
        /// Compares the trimmed, upper-cased text of tbAlarmPathName with every path except the one
        /// with IDToIgnore, the pseudo entry included. For example, " pump " collides with an
        /// existing "PUMP".
        /// </summary>
        public bool NameExists(ushort IDToIgnore)
        {
            foreach (ALARMPATH_Notifyable AP in Alarmpaths)
            {
                if ((AP.ID != IDToIgnore) && (AP.Name.ToUpper().Trim() == this.tbAlarmPathName.Text.ToUpper().Trim()))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Validates the edit buffer and marks each faulty field with the pink error style. The
        /// returned list may contain the same control twice, but callers only check whether it is
        /// empty.
        /// </summary>
        private List<Control> FindAlarmpathControlsWithError()
        {
            List<Control> ControlsWithErrors = new List<Control>();

            if (this.InitErrors)
            {
                ControlsWithErrors.Add(this.dgAlarms);
                return ControlsWithErrors;
            }

            bool HasError = false;

            // A path needs a message type or an output channel, unless the buffer is the pseudo
            // entry. MsgType None with OutputChannel_ID 0 flags both combo boxes.
            HasError = this.AktAlarmPath.MsgType == AlarmPathMsgType.None && AktAlarmPath.OutputChannel_ID == 0 && !AktAlarmPath.IsNone;

            this.cbMsgType.ShowControlInErrorStyle(HasError,
                                                     System.Windows.Media.Colors.Pink, ConfigAlarms_Res.ErrTxtAlarmPathkonfigurationUnvollständig,
                                                     System.Windows.Media.Colors.White, null);
            this.cbAusgang.ShowControlInErrorStyle(HasError,
                                         System.Windows.Media.Colors.Pink, ConfigAlarms_Res.ErrTxtAlarmPathkonfigurationUnvollständig,
                                         System.Windows.Media.Colors.White, null);
            if (HasError)
            {
                ControlsWithErrors.Add(this.cbMsgType);
            }

            if (HasError)
            {
                ControlsWithErrors.Add(this.cbAusgang);
            }

            /*Name*/
            HasError = TextValidationRule.Check(this.tbAlarmPathName.Text, string.Empty) != System.Windows.Controls.ValidationResult.ValidResult;
            this.tbAlarmPathName.ShowControlInErrorStyle(HasError, System.Windows.Media.Colors.Pink, ConfigAlarms_Res.ErrTxtAlarmPathNameInvalid, System.Windows.Media.Colors.White, null);
            if (HasError)
            {
                ControlsWithErrors.Add(this.tbAlarmPathName);
            }

            HasError = this.NameExists(this.AktAlarmPath.ID);
            this.tbAlarmPathName.ShowControlInErrorStyle(HasError, System.Windows.Media.Colors.Pink, ConfigAlarms_Res.ErrTxttbAlarmPathNameNotUnique, System.Windows.Media.Colors.White, null);
            if (HasError)
            {
                ControlsWithErrors.Add(this.tbAlarmPathName);
            }


            //SMS
            if (this.AktAlarmPath.MsgType == AlarmPathMsgType.SMS)
            {
                HasError = SMSValidationRule.Check(this.tbMsgAddr.Text, string.Empty) != System.Windows.Controls.ValidationResult.ValidResult;
                this.tbMsgAddr.ShowControlInErrorStyle(HasError, System.Windows.Media.Colors.Pink, ConfigAlarms_Res.ErrTxtSMSNoInvalid, System.Windows.Media.Colors.White, null);
                if (HasError)
                {
                    ControlsWithErrors.Add(this.tbMsgAddr);
                }
            }
            else if (this.AktAlarmPath.MsgType == AlarmPathMsgType.EMAIL)
            {
                HasError = EmailAddrValidationRule.Check(this.tbMsgAddr.Text, string.Empty) != System.Windows.Controls.ValidationResult.ValidResult;
                this.tbMsgAddr.ShowControlInErrorStyle(HasError, System.Windows.Media.Colors.Pink, ConfigAlarms_Res.ErrTxtEmailAddrInvalid, System.Windows.Media.Colors.White, null);
                if (HasError)
                {
                    ControlsWithErrors.Add(this.tbMsgAddr);
                }
            }

            return ControlsWithErrors;
        }
        #endregion

        #region IControlEinbinden Interface

        public EMMC_SETTINGS Config { get; set; }

        public event GARNENO_Interfaces.UserControlClosedEventHandler UserControlClosed;

        /// <summary>
        /// The order matters. The first child of the parent is saved before the parent is cleared,
        /// so HideControl can put it back. The Störmelde path is added to Config before the copies
        /// are made, the combo box sources are filled before SetBinding, and ParameterGeändert is
        /// reset last. IsConfigControl is always set true, and the parameter only switches
        /// IsConfigControlActive.
        /// </summary>
        public System.Windows.Controls.UserControl ShowControl(System.Windows.Controls.Panel ParentContainer, bool IsConfigControl, GARNENO_Settings.GARNENO_SETTINGS_BASE Config_Base)
        {
            this.ParentContainer = ParentContainer;
            this.IsConfigControl = true;
            this.Config = Config_Base as EMMC_SETTINGS;
            this.ContainerToGoBack = (System.Windows.Controls.Panel)this.ParentContainer.Children[0];
            if (IsConfigControl)
                this.IsConfigControlActive = true;

            ParentContainer.Children.Clear();
            ParentContainer.Children.Add(this);

            this.VerticalAlignment = VerticalAlignment.Stretch;
            this.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;

            // Buffer created before the old bindings are removed and the new ones set, so
            // SetBinding binds to this new instance.
            this.AktAlarmPath = new ALARMPATH_Notifyable(this.Alarmpaths, this.Config.OutputChannels);
            this.RemoveBindings();
            EMMC_SETTINGS.Add_AP_Störmeldekontakt(Config.AlarmSettings);

            this.GetCopiesOfParams();

            this.FillcbMsgType();
            this.FillcbMsgSendWhen();

            this.FillCBAusgang();
            this.SetBinding();
            this.ParameterGeändert = false;
            return this;
        }

        /// <summary>
        /// Detaches every list source and field binding so a repeated ShowControl does not leave
        /// controls bound to the previous buffer or collections.
        /// </summary>
        private void RemoveBindings()
        {
            lbAlarmPaths.ItemsSource = null;
            dgAlarms.ItemsSource = null;
            dgcAlarmPath.ItemsSource = null;
            tbAlarmPathName.Remove_TextBoxBinding();
            cbMsgType.Remove_ComboxSelectedValueBinding();
            cbMsgSendWhen.Remove_ComboxSelectedValueBinding();
            tbMsgAddr.Remove_TextBoxBinding();
            cbAusgang.Remove_ComboxSelectedValueBinding();

            udDurationOutputChannelActive.Remove_UpDownBinding();
        }

        /// <summary>
        /// Puts the saved panel content back and raises UserControlClosed if anything subscribed to
        /// it.
        /// </summary>
        public void HideControl()
        {
            this.ParentContainer.Children.Clear();
            this.ParentContainer.Children.Add(this.ContainerToGoBack);
            this.IsConfigControlActive = false;
            if (this.UserControlClosed != null)
                this.UserControlClosed(this);
        }

        public bool IsConfigControl { get; set; }

        public bool IsConfigControlActive { get; set; }
        #endregion

        #region Commands wie OK usw.
        public static RoutedCommand OK_Zurück = new RoutedCommand();
        /// <summary>
        /// Writes the working copies into Config before the panel is swapped back.
        /// </summary>
        private void cbOK_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.AcceptChangedParams();
            this.HideControl();
        }

        /// <summary>
        /// Until the control is initialized, CanExecute keeps its default of false. After that, OK
        /// needs an error-free alarm grid and at least one change.
        /// </summary>
        private void cbOK_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!this.IsInitialized)
                return;

            e.CanExecute = this.FindControlsWithError().Count == 0 && this.ParameterGeändert;
        }

        public static RoutedCommand Abbruch_Zurück = new RoutedCommand();
        /// <summary>
        /// Nothing has to be undone because all edits live in the working copies; the confirmation
        /// dialog defaults to Cancel.
        /// </summary>
        private void cbAbbruch_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.ParameterGeändert)
            {
                if (MessageBox.Show(ConfigAlarms_Res.MsgAbbruchConfirmation,
                                    ConfigAlarms_Res.MsgHeaderWarnung, MessageBoxButton.OKCancel,
                                    MessageBoxImage.Warning, MessageBoxResult.Cancel) == MessageBoxResult.OK)
                {
                    this.HideControl();
                }
            }
            else this.HideControl();
        }

        private void cbAbbruch_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Resets the buffer to a blank path with the next free ID and a default name formatted
        /// with that ID. The pseudo flag is not set here.
        /// </summary>
        private void InitAktAlarmPath()
        {
            ALARMPATH_Notifyable ENL_Temp = new ALARMPATH_Notifyable(this.Alarmpaths, this.Config.OutputChannels);
            ENL_Temp.getNextID(this.Alarmpaths);
            ENL_Temp.Name = string.Format(EMMC_ConfigRes.DefaultName_AlarmPath, ENL_Temp.ID);

            /*Objekt in AktAlarmPath übertragen ohne Änderung der Referenz*/
            ENL_Temp.CopyObject(ref this.AktAlarmPath);
        }

        public static RoutedCommand AddAlarmPath = new RoutedCommand();
        /// <summary>
        /// Rejects a name that is already used, copies the buffer into a new wrapper and gives it a
        /// fresh ID. That replaces any ID the buffer had from a selected path, so adding after
        /// selecting a path duplicates it under a new ID. The limit counts the pseudo entry, so at
        /// 29 entries one more path is accepted and at 30 it is refused.
        /// </summary>
        private void cbAddAlarmPath_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.NameExists(9999))
            {
                MessageBox.Show(ConfigAlarms_Res.ErrTxttbAlarmPathNameNotUnique, ConfigAlarms_Res.MsgHeaderError, MessageBoxButton.OK,
                               MessageBoxImage.Exclamation);
                return;
            }

            ALARMPATH_Notifyable ENL_Copy = new ALARMPATH_Notifyable(this.Alarmpaths, this.Config.OutputChannels);

            /*Objekt in ENL übertragen ohne Änderung der Referenz*/
            this.AktAlarmPath.CopyObject(ref ENL_Copy);
            ENL_Copy.getNextID(this.Alarmpaths);

            ENL_Copy.IsNone = false;

            if (Alarmpaths.Count < 30)
            {
                this.Alarmpaths.Add(ENL_Copy);
                this.lbAlarmPaths.SelectedItem = ENL_Copy;
                this.lbAlarmPaths.ScrollIntoView(ENL_Copy);

                this.InitAktAlarmPath();

                this.ParameterGeändert = true;
                // Makes WPF query CanExecute again at once, so OK becomes available after the
                // change.
                CommandManager.InvalidateRequerySuggested();
            }
            else MessageBox.Show(string.Format(ConfigAlarms_Res.MsgTxtZuVieleAlarmziele,30), ConfigAlarms_Res.MsgHeaderError, MessageBoxButton.OK);
        }

        private void cbAddAlarmPath_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!this.IsInitialized)
                return;

            /*Teste, dass alle Benutzereingaben okay sind*/
            e.CanExecute = this.FindAlarmpathControlsWithError().Count == 0;
        }

        /// <summary>
        /// Collects every alarm whose AlarmPath_ID equals the given path's ID; the result can be
        /// empty.
        /// </summary>
        private List<ALARM_Notifyable> GetAlarmPathUsers(ALARMPATH_Notifyable AP)
        {
            var l_UsedBy = new List<ALARM_Notifyable>();

            foreach (var AL in this.Alarms)
                if (AL.AlarmPath_ID == AP.ID)
                    l_UsedBy.Add(AL);
            return l_UsedBy;
        }

        /// <summary>
        /// Every alarm whose Alarm_Path is null gets path ID 0, which points it at the pseudo path.
        /// </summary>
        private List<ALARM_Notifyable> Reset_AlarmPaths_IfNotExists()
        {
            var l_Changed = new List<ALARM_Notifyable>();

            foreach (var AL in this.Alarms)
                if (AL.Alarm_Path == null)
                {
                    AL.AlarmPath_ID = 0;
                    l_Changed.Add(AL);
                }
            return l_Changed;
        }

        public static RoutedCommand DeleteAlarmPath = new RoutedCommand();
        /// <summary>
        /// If alarms use the selected path, their names are listed one per line and the user must
        /// confirm, with No as the default. After removal the same index stays selected if it is
        /// still in range, otherwise the last item. For example, with index 2 of 5 items, index 2
        /// stays selected among the remaining 4.
        /// </summary>
        private void cbDeleteAlarmPath_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ALARMPATH_Notifyable ENLIn_Selected = this.lbAlarmPaths.SelectedItem as ALARMPATH_Notifyable;
            var l_AlarmPathUsers = this.GetAlarmPathUsers(ENLIn_Selected);

            if (l_AlarmPathUsers.Count > 0)
            {
                string l_Users = string.Empty;
                foreach (var AL in l_AlarmPathUsers)
                    l_Users += "\n- " + AL.Name;
                if (MessageBox.Show(string.Format(ConfigAlarms_Res.ErrMsgAlarmPathInUse, l_Users),
                                    ConfigAlarms_Res.MsgHeaderWarnung, MessageBoxButton.YesNo,
                                    MessageBoxImage.Question, MessageBoxResult.No) ==
                    MessageBoxResult.No)
                    return;
            }

            var i = this.lbAlarmPaths.SelectedIndex;
            this.Alarmpaths.Remove(ENLIn_Selected);

            if (i > -1 && i < this.lbAlarmPaths.Items.Count - 1)
                this.lbAlarmPaths.SelectedIndex = i;
            else
                this.lbAlarmPaths.SelectedIndex = this.lbAlarmPaths.Items.Count - 1;

            // Runs after the removal so alarms that pointed to the deleted path fall back to the
            // pseudo path.
            this.Reset_AlarmPaths_IfNotExists();

            this.ParameterGeändert = true;
        }

        private void cbDeleteAlarmPath_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!this.IsInitialized)
                return;

            // The buffer ID must be above 0, so the pseudo entry, whose ID is 0, cannot be
            // deleted.
            e.CanExecute = (this.lbAlarmPaths.SelectedIndex >= 0) && this.AktAlarmPath.ID > 0;
        }

        public static RoutedCommand ReplaceAlarmPath = new RoutedCommand();
        /// <summary>
        /// Overwrites the selected path with the buffer and then restores its old ID, so alarms
        /// that reference that ID keep pointing to it. Both lists are then rebound to refresh their
        /// display.
        /// </summary>
        private void cbReplaceAlarmPath_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ALARMPATH_Notifyable ENLIn_ToReplace = this.lbAlarmPaths.SelectedItem as ALARMPATH_Notifyable;

            var l_ID = ENLIn_ToReplace.ID;

            /*Objekt in ENLIn übertragen ohne Änderung der Referenz*/
            this.AktAlarmPath.CopyObject(ref ENLIn_ToReplace);

            ENLIn_ToReplace.ID = l_ID;

            /*Weil wenn ein Objekt aus einer Mehrfachauswahl geändert wird, der Datagrid auf eine normale Auswahl zurück ändern, reset! X[ */
            this.lbAlarmPaths.ItemsSource = null;
            this.lbAlarmPaths.ItemsSource = this.CV_Alarmpaths.View;
            this.dgAlarms.ItemsSource = null;
            this.dgAlarms.ItemsSource = this.Alarms;

            // The buffer is reset to a blank path, so the next edit does not change the replaced
            // path again.
            this.InitAktAlarmPath();

            this.ParameterGeändert = true;
        }

        private void cbReplaceAlarmPath_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!this.IsInitialized)
                return;

            /*Teste, dass alle Benutzereingaben okay sind*/
            e.CanExecute = (this.lbAlarmPaths.SelectedIndex >= 0) &&
                           this.FindAlarmpathControlsWithError().Count == 0 && this.AktAlarmPath.ID > 0;
        }

        public static RoutedCommand AddAlarm = new RoutedCommand();
        /// <summary>
        /// Accepts at most 100 alarms; the new alarm keeps the defaults of its wrapper and is
        /// selected and scrolled into view.
        /// </summary>
        private void cbAddAlarm_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.Alarms.Count >= 100)
            {
                MessageBox.Show(string.Format(ConfigAlarms_Res.MsgZuVieleAlarme, 100), ConfigAlarms_Res.MsgHeaderError, MessageBoxButton.OK,
                               MessageBoxImage.Error);
                return;
            }
            var NewAlarm = new ALARM_Notifyable(this.Alarms, this.Alarmpaths, this.AlarmSources);
            this.Alarms.Add(NewAlarm);
            this.dgAlarms.SelectedItem = NewAlarm;
            this.dgAlarms.ScrollIntoView(NewAlarm);

            ParameterGeändert = true;
        }

        private void cbAddAlarm_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!this.IsInitialized)
                return;

            e.CanExecute = true;
        }

        public static RoutedCommand DeleteAlarm = new RoutedCommand();
        /// <summary>
        /// Uses the same selection rule as deleting a path: keep the index if it is still in range,
        /// otherwise select the last row.
        /// </summary>
        private void cbDeleteAlarm_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var l_SelectedIndex = this.dgAlarms.SelectedIndex;
            this.Alarms.Remove(this.dgAlarms.SelectedItem as ALARM_Notifyable);

            if (l_SelectedIndex > -1 && l_SelectedIndex < this.dgAlarms.Items.Count - 1)
                this.dgAlarms.SelectedIndex = l_SelectedIndex;
            else
                this.dgAlarms.SelectedIndex = this.dgAlarms.Items.Count - 1;
            ParameterGeändert = true;
        }

        private void cbDeleteAlarm_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!this.IsInitialized)
                return;

            e.CanExecute = (this.dgAlarms.SelectedIndex >= 0);
        }

        /// <summary>
        /// A null selection, as set by NewAlarmPath, leaves the buffer unchanged. Because the
        /// buffer is a copy, edits do not reach the list entry until Replace.
        /// </summary>
        private void SelectedAlarmpathChanged()
        {
            (lbAlarmPaths.SelectedItem as ALARMPATH_Notifyable)?.CopyObject(ref this.AktAlarmPath);
        }


        private void lbAlarmPaths_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            SelectedAlarmpathChanged();
        }

        private void lbAlarmPaths_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SelectedAlarmpathChanged();
        }

        #endregion

        #region XAML Ressourcen füllen

        /// <summary>
        /// SMS is offered only when the RS485 settings are an RS485_MODEM.
        /// </summary>
        private void FillcbMsgType()
        {
            var ENLTs = new List<MsgTypeEntry>();
            ENLTs.Add(new MsgTypeEntry(AlarmPathMsgType.None));
            ENLTs.Add(new MsgTypeEntry(AlarmPathMsgType.EMAIL));

            if (this.Config.RS485_Settings is RS485_MODEM)
                ENLTs.Add(new MsgTypeEntry(AlarmPathMsgType.SMS));

            this.cbMsgType.ItemsSource = ENLTs;
        }

        private void FillcbMsgSendWhen()
        {
            var ENLTs = new List<MsgSendWhenEntry>();
            ENLTs.Add(new MsgSendWhenEntry(AlarmPathMsgSendWhen.Never));
            ENLTs.Add(new MsgSendWhenEntry(AlarmPathMsgSendWhen.Coming));
            ENLTs.Add(new MsgSendWhenEntry(AlarmPathMsgSendWhen.Going));
            ENLTs.Add(new MsgSendWhenEntry(AlarmPathMsgSendWhen.ComingAndGoing));

            this.cbMsgSendWhen.ItemsSource = ENLTs;
        }

        private void FilldgcTriggerWhen()
        {
            var ENLTs = new List<AlarmTriggerWhenEntry>();
            ENLTs.Add(new AlarmTriggerWhenEntry(AlarmTriggerWhen.Lower));
            ENLTs.Add(new AlarmTriggerWhenEntry(AlarmTriggerWhen.Greater));

            this.dgcTriggerWhen.ItemsSource = ENLTs;
        }

        /// <summary>
        /// True when every user of the channel is an ALARMPATH, and also when the channel has no
        /// users at all.
        /// </summary>
        private bool IsOnlyUsedAsAlarmPath(OUTPUTCHANNEL OC)
        {
            foreach (EMLSETTINGS_MEMBER emls_m in OC.IsUsedBy())
                if (!(emls_m is ALARMPATH))
                    return false;
            return true;
        }

        /// <summary>
        /// Lists only output channels that are unused or used only by alarm paths.
        /// </summary>
        private void FillCBAusgang()
        {
            var Outputs = new List<OUTPUTCHANNEL>();

            foreach (OUTPUTCHANNEL OC in this.Config.OutputChannels)
                if (IsOnlyUsedAsAlarmPath(OC))
                    Outputs.Add(OC);
            this.cbAusgang.ItemsSource = Outputs;
        }
        #endregion

        #region Änderung der Controls während der Benutzereingabe (nicht Kontrolle auf Richtigkeit)
        public static RoutedCommand NewAlarmPath = new RoutedCommand();
        /// <summary>
        /// Clears the selection first, so the SelectionChanged handler copies nothing into the
        /// buffer, then fills the buffer with a blank path and selects its default name for
        /// overtyping.
        /// </summary>
        private void cbNewAlarmPath_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.lbAlarmPaths.SelectedIndex = -1;
            InitAktAlarmPath();
            tbAlarmPathName.Focus();
            tbAlarmPathName.SelectAll();
        }

        private void cbNewAlarmPath_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void cbMsgType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            this.SetMsgTypeDependentFields();
        }

        /// <summary>
        /// With MsgType None the address and send-when fields are hidden. The label text is
        /// switched only for SMS and EMAIL; for None it keeps its previous text while hidden.
        /// </summary>
        private void SetMsgTypeDependentFields()
        {
            this.lMsgAddr.Visibility = this.AktAlarmPath.MsgType == AlarmPathMsgType.None ? Visibility.Hidden : System.Windows.Visibility.Visible;
            this.tbMsgAddr.Visibility = this.AktAlarmPath.MsgType == AlarmPathMsgType.None ? Visibility.Hidden : System.Windows.Visibility.Visible;
            this.lMsgSendWhen.Visibility = this.AktAlarmPath.MsgType == AlarmPathMsgType.None ? Visibility.Hidden : System.Windows.Visibility.Visible;
            this.cbMsgSendWhen.Visibility = this.AktAlarmPath.MsgType == AlarmPathMsgType.None ? Visibility.Hidden : System.Windows.Visibility.Visible;

            switch (this.AktAlarmPath.MsgType)
            {
                case AlarmPathMsgType.SMS:
                    lMsgAddr.Content = ConfigAlarms_Res.TxtMsgAddrSMS;
                    break;
                case AlarmPathMsgType.EMAIL:
                    lMsgAddr.Content = ConfigAlarms_Res.TxtMsgAddrEmailAddr;
                    break;
            }
        }

        private void cbAusgang_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            SetOutputchannelDependentFields();
        }

        /// <summary>
        /// The duration fields are visible only when an output channel with an ID above 0 is
        /// selected.
        /// </summary>
        private void SetOutputchannelDependentFields()
        {
            this.lDurationOutputChannelActive.Visibility = this.AktAlarmPath.OutputChannel_ID > 0 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            this.udDurationOutputChannelActive.Visibility = this.AktAlarmPath.OutputChannel_ID > 0 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            this.lDurationOutputChannelActive2.Visibility = this.AktAlarmPath.OutputChannel_ID > 0 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Only sources marked as alarm-capable and with an ID above 0 pass.
        /// </summary>
        private bool AlarmSourcesFilter(object o)
        {
            var MPSource = o as MPSOURCE;

            return MPSource.isAlarm && MPSource.ID > 0;
        }

        /// <summary>
        /// Each combo box in the source column gets its own view of AlarmSources, sorted and
        /// grouped by GroupName and sorted by Text within a group, with the alarm filter applied.
        /// </summary>
        private void dgcAlarmsource_Initialized(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            ListCollectionView myview = new ListCollectionView(this.AlarmSources);
            myview.SortDescriptions.Add(new System.ComponentModel.SortDescription("GroupName", System.ComponentModel.ListSortDirection.Ascending));
            myview.SortDescriptions.Add(new System.ComponentModel.SortDescription("Text", System.ComponentModel.ListSortDirection.Ascending));
            myview.GroupDescriptions.Add(new PropertyGroupDescription("GroupName"));
            myview.Filter = this.AlarmSourcesFilter;
            cb.ItemsSource = myview;
        }

        private void dgcAlarmPath_Initialized(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            cb.ItemsSource = this.CV_Alarmpaths.View;
        }

        /// <summary>
        /// A binary source gets the fixed limit 0.5, and TextBoxLimit_GotFocus then disables
        /// editing of that limit. The unit comes from the source, unless the source's unit is "*",
        /// in which case UnitPower from the basic settings is used.
        /// </summary>
        private void dgcAlarmsource_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var Alarm = this.dgAlarms.SelectedItem as ALARM_Notifyable;

            if (Alarm.AlarmSource != null && Alarm.AlarmSource.Type == SWCOM.ValueType.Binary)
                Alarm.Limit = 0.5f;

            if (Alarm.AlarmSource != null)
            {
                if (Alarm.AlarmSource.Einheit != "*")
                    Alarm.Einheit = Alarm.AlarmSource.Einheit;
                else
                    Alarm.Einheit = Config.BasicSettings.UnitPower;
            }
        }

        /// <summary>
        /// Selecting an alarm selects its path in the list box, and that selection change then
        /// loads the path into the editor buffer.
        /// </summary>
        private void dgAlarms_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var Alarm = this.dgAlarms.SelectedItem as ALARM_Notifyable;

            if (Alarm == null) return;

            this.lbAlarmPaths.SelectedItem = Alarm.Alarm_Path;
        }

        /// <summary>
        /// Returns the cell content only when the alarm is among the grid's items, otherwise null.
        /// </summary>
        private System.Windows.FrameworkElement getCellContent(ALARM_Notifyable AL, DataGridColumn DC)
        {
            foreach (var item in this.dgAlarms.Items)
            {
                if ((item as ALARM_Notifyable) == AL)
                    return DC.GetCellContent(AL);
            }
            return null;
        }

        /// <summary>
        /// An alarm without a source is an error. When its cell has not produced a Control, a
        /// placeholder Control is added so the count still shows the error.
        /// </summary>
        private List<Control> FindControlsWithErrorsIndgAlarms()
        {
            List<Control> ControlsWithErrors = new List<Control>();

            if (this.InitErrors)
            {
                ControlsWithErrors.Add(this.dgAlarms);
                return ControlsWithErrors;
            }

            System.Windows.FrameworkElement CC;

            foreach (ALARM_Notifyable AL in this.Alarms)
            {
                CC = this.getCellContent(AL, this.dgAlarmSource);
                if (AL.Source_ID == 0 || AL.AlarmSource == null)
                {
                    if (CC is Control)
                        ControlsWithErrors.Add(CC as Control);
                    else
                        ControlsWithErrors.Add(new Control());
                }

                CC = this.getCellContent(AL, this.dgcLimit);
                if (AL.Limit < float.MinValue || AL.Limit > float.MaxValue)
                {
                    if (CC is Control)
                        ControlsWithErrors.Add(CC as Control);
                    else
                        ControlsWithErrors.Add(new Control());
                }
            }

            return ControlsWithErrors;
        }

        /// <summary>
        /// Starting an edit counts as a change even if the value ends up the same.
        /// </summary>
        private void dgAlarms_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            this.ParameterGeändert = true;
        }

        /// <summary>
        /// For binary sources the limit box is disabled and its text is not selected; otherwise it
        /// is enabled and its whole text is selected.
        /// </summary>
        private void TextBoxLimit_GotFocus(object sender, EventArgs e)
        {
            var Alarm = this.dgAlarms.SelectedItem as ALARM_Notifyable;
            var tb = sender as TextBox;

            if (Alarm.AlarmSource != null && Alarm.AlarmSource.Type == SWCOM.ValueType.Binary)
            {
                tb.IsEnabled = false;
                return;
            }
            else tb.IsEnabled = true;

            tb.SelectAll();
        }

        /// <summary>
        /// Blocks characters outside the allowed float characters and a second decimal separator.
        /// For example, with "," as the separator, typing "," into "12,5" is rejected.
        /// ParameterGeändert is set even when the input is blocked.
        /// </summary>
        private void OnDgcLimit_TextInput(object Sender, TextCompositionEventArgs e)
        {
            char DecTrenner = swtools.GetDecimalTrenner();

            if (FTools.Get_ErlaubteZeichenFloat().IndexOf(e.Text) < 0) e.Handled = true;

            var S = (e.Source as TextBox).Text;

            if (e.Text == DecTrenner.ToString() && swtools.GetAnzahlCharInStr(S, DecTrenner) > 0) e.Handled = true;

            this.ParameterGeändert = true;
        }

        private void dgAlarms_MouseMove(object sender, MouseEventArgs e)
        { }
        #endregion

        #region Verhalten des Datagrid wie Alarmquellen Dropdownauswahl
        /// <summary>
        /// Focuses a clicked cell that is neither editing nor read-only, then selects either the
        /// cell or its row, depending on the grid's selection unit.
        /// </summary>
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;
            if (cell != null && !cell.IsEditing && !cell.IsReadOnly)
            {
                if (!cell.IsFocused)
                    cell.Focus();
                DataGrid dataGrid = FindVisualParent<DataGrid>(cell);
                if (dataGrid != null)
                {
                    if (dataGrid.SelectionUnit != DataGridSelectionUnit.FullRow)
                    {
                        if (!cell.IsSelected)
                            cell.IsSelected = true;
                    }
                    else
                    {
                        DataGridRow row = FindVisualParent<DataGridRow>(cell);
                        if (row != null && !row.IsSelected)
                        {
                            row.IsSelected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts with the element itself and walks up the visual tree; it returns null when no
        /// ancestor of type T exists or the walk reaches a parent that is not a UIElement.
        /// </summary>
        static T FindVisualParent<T>(UIElement element) where T : UIElement
        {
            UIElement parent = element;
            while (parent != null)
            {
                T correctlyTyped = parent as T;
                if (correctlyTyped != null)
                {
                    return correctlyTyped;
                }

                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }
            return null;
        }
        #endregion

        public static RoutedCommand StandardAlarmeHinzufügen = new RoutedCommand();
        /// <summary>
        /// Adds only missing default alarms, but the change flag is set even when nothing was
        /// added.
        /// </summary>
        private void cbStandardAlarmeHinzufügen_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CreateDefaultAlarms();

            ParameterGeändert = true;
        }

        private void cbStandardAlarmeHinzufügen_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Typing a name clears IsNone, so the buffer loses the pseudo-entry exemption in the path
        /// validation.
        /// </summary>
        private void tbAlarmPathName_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.AktAlarmPath.IsNone = false;
        }
    }


}
