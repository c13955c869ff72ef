/*
 * Edits two linked lists of a device configuration: data recordings, each a measuring source with
 * a time event and a record type, and diagrams that refer to recordings by ID. ShowControl puts
 * the control into a parent panel, copies Config's lists into notifiable working collections, and
 * builds two scratch objects, AktDataRecording and AktMWS, which the editor fields bind to. The
 * routed command handlers change only the working collections and the scratch objects. Only the OK
 * command writes the lists back into Config through AcceptChangedParams; cancel discards them.
 * Because diagrams hold recording IDs, deleting or replacing a recording has to keep those ID
 * lists consistent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using TELTATEC_WPF_Tools;
using SWCOM;
using SWTOOLS;
using System.Collections.ObjectModel;
using GARNENO_Interfaces;
using GARNENO_Settings;
using System.ComponentModel;

namespace EMPQ_Control
{
    /// <summary>
    /// Interaktionslogik für ConfigMessung.xaml
    /// </summary>
    public partial class ConfigMessung : UserControl, IPartialConfigControl
    {
        /// <summary>
        /// Set to true by the add, delete and replace handlers and reset in ShowControl. The OK
        /// command is enabled only while it is true.
        /// </summary>
        public bool ParameterGeändert { get; set; }

        /// <summary>
        /// Panel the control was placed into by ShowControl. HideControl clears it and puts the
        /// saved content back.
        /// </summary>
        public Panel ParentContainer
        {
            get;
            set;
        }

        /// <summary>
        /// First child of the parent panel at the time ShowControl ran, kept so HideControl can
        /// restore it.
        /// </summary>
        public Panel ContainerToGoBack
        {
            get;
            set;
        }
        /// <summary>
        /// Messpunkte, wie sie aus dem Gerät ausgelesen wurden.
        /// </summary>
        private List<MPSOURCE> MPSources;
        /// <summary>
        /// Auflistung vom Typ ObservableCollection, um Binding in WPF zu verwenden.
        /// Notifyfähige Variante der Config-Liste vom Typ DataRecordings.
        /// </summary>
        private ObservableCollection<DATARECORDING_Notifyable> DataRecordings_NA;
        /// <summary>
        /// Working copies of the diagrams. Each one is built over DataRecordings_NA.
        /// </summary>
        private ObservableCollection<MWS_Notifyable> MWSSettings_NA;
        /// <summary>
        /// Scratch recording that the source list box and the time-event and record-type combo
        /// boxes write to. Add and Replace read from it, and selecting a recording copies that
        /// recording into it.
        /// </summary>
        private DATARECORDING_Notifyable AktDataRecording;
        /// <summary>
        /// Scratch diagram behind the name, description, size and age fields. Its ID list fills
        /// lbMesspunkteInDiagramm. Editing it never changes a listed diagram until Add or Replace
        /// diagram runs.
        /// </summary>
        private MWS_Notifyable AktMWS;
        /// <summary>
        /// Device whose TypNr selects the measuring sources and whose Version selects the recording
        /// limit.
        /// </summary>
        public Gerät GR { get; set; }
        /// <summary>
        /// Next free ID computed right after loading. New recordings never get an ID below this
        /// value, even after the loaded recordings with the highest IDs are deleted.
        /// </summary>
        private ushort NextDRIDWhenLoaded;
        bool InitErrors = false;

        /// <summary>
        /// Static routed commands; the Executed and CanExecute handlers below carry matching names.
        /// </summary>
        public static RoutedCommand OK_Zurück = new RoutedCommand();
        public static RoutedCommand Abbruch_Zurück = new RoutedCommand();
        public static RoutedCommand AddDatenpunkt = new RoutedCommand();
        public static RoutedCommand DeleteDatenpunkt = new RoutedCommand();
        public static RoutedCommand ReplaceDatenpunkt = new RoutedCommand();
        public static RoutedCommand NewDiagramm = new RoutedCommand();
        public static RoutedCommand AddDatenpunktToDiagramm = new RoutedCommand();
        public static RoutedCommand DeleteDatenpunktFromDiagramm = new RoutedCommand();
        public static RoutedCommand ReplaceDiagramm = new RoutedCommand();
        public static RoutedCommand AddDiagramm = new RoutedCommand();
        public static RoutedCommand DeleteDiagramm = new RoutedCommand();


        public ConfigMessung()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the measuring sources for the device type in the current UI language. GetMPSources
        /// reports failure by returning an exception instead of throwing, so the error is shown
        /// here and construction still completes.
        /// </summary>
        public ConfigMessung(Gerät_PNET GR, SWCOM_Base SWC)
            : this()
        {
            this.GR = GR;
            Exception ex = SWC.GetMPSources(GR.TypNr, swtools.LangTwoLetter, out MPSources);
            if (ex != null)
            {
                MessageBox.Show(swtools.GetCompleteExceptionMessage(ex), ConfigEreignisse_Res.MsgHeaderERROR, MessageBoxButton.OK, MessageBoxImage.Error);
                InitErrors = true;
            }
        }

        /// <summary>
        /// To editor
        /// </summary>
        private void GetCopiesOfParams()
        {
            //DataRecordings
            //->DataRecordings_NA
            DataRecordings_NA = new ObservableCollection<DATARECORDING_Notifyable>();
            // Each stored recording is wrapped together with the source list and Config, so the
            // editor works on copies and not on Config's own objects.
            foreach (DATARECORDING DR in Config.DataRecordingSettings)
            {
                DATARECORDING_Notifyable DR_NA = new DATARECORDING_Notifyable(MPSources, Config, DR);
                DataRecordings_NA.Add(DR_NA);
            }
            // Computed only after every loaded recording is in the working list, because the value
            // depends on the complete loaded set.
            NextDRIDWhenLoaded = DATARECORDING_Notifyable.getNextID_After_MaxID(this.DataRecordings_NA);

            //MWSSettings
            //->MWS_NA
            MWSSettings_NA = new ObservableCollection<MWS_Notifyable>();
            // Diagrams are wrapped after the recordings because each wrapper receives
            // DataRecordings_NA.
            foreach (MWS mws in Config.MWSSettings)
            {
                MWS_Notifyable MWS_NA = new MWS_Notifyable(DataRecordings_NA, mws);
                MWSSettings_NA.Add(MWS_NA);
            }
            
        }
        /// <summary>
        /// From editor
        /// </summary>
        private void AcceptChangedParams()
        {
            //DataRecordings
            //->DataRecordings
            Config.DataRecordingSettings.Clear();
            // Config's list was cleared above and is rebuilt from the working copies. Deleted
            // entries therefore disappear, and the stored order follows the working collection.
            foreach (DATARECORDING_Notifyable DR_NA in this.DataRecordings_NA)
            {
                DATARECORDING DR = new DATARECORDING(DR_NA.ID, DR_NA.Source_ID, DR_NA.TimeEvent_ID, DR_NA.RecordType, DR_NA.IsUserDefined);
                Config.DataRecordingSettings.Add(DR);
            }

            //MWSSettings
            //->MWS
            Config.MWSSettings.Clear();
            foreach (MWS_Notifyable MWS_NA in this.MWSSettings_NA)
            {
                // The IDs go into a fresh list so the stored MWS does not share its list with the
                // editor object.
                List<ushort> dataRecordingIDs = new List<ushort>();
                dataRecordingIDs.AddRange(MWS_NA.DataRecordings);
                MWS mws = new MWS
                    (
                        MWS_NA.ID,
                        MWS_NA.Name,
                        MWS_NA.Description,
                        MWS_NA.MaxSize,
                        MWS_NA.MaxAge,
                        dataRecordingIDs
                    );
                Config.MWSSettings.Add(mws);
            }
            // Called once, after both lists have been rebuilt.
            Config.MarkChanged();
        }

        #region Bindings
        private void FillAndBindlbVerfügbareMesspunkte()
        {
            ObservableCollection<MeteringSourceEntry> MPEntries
                = new ObservableCollection<MeteringSourceEntry>();
            // Only meter sources with an ID greater than zero are offered.
            foreach (MPSOURCE MPSource in MPSources)
            {
                if (MPSource.isMeter && MPSource.ID > 0)
                    MPEntries.Add(new MeteringSourceEntry(MPSource, Config));
            }

            // View over the entries, sorted by group and then by name, and grouped by group name.
            ListCollectionView lcv = new ListCollectionView(MPEntries);
            lcv.SortDescriptions.Add(new SortDescription("GroupName", ListSortDirection.Ascending));
            lcv.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            lcv.GroupDescriptions.Add(new PropertyGroupDescription("GroupName"));

            this.lbVerfügbareMesspunkte.ItemsSource = lcv;
            // The helper is given AktDataRecording with Source_ID and ID, so picking a source
            // updates the scratch recording rather than a listed one.
            FWTools.BindListBox(lbVerfügbareMesspunkte, this.AktDataRecording, "Source_ID", "ID");
        }
        private void FillAndBindcbTimeEvent()
        {
            // Clearing ItemsSource first makes the combo box reload even when Config.TimeEvents is
            // the same instance as before.
            cbTimeEvent.ItemsSource = null;
            cbTimeEvent.ItemsSource = Config.TimeEvents;
            FWTools.BindComboBox(this.cbTimeEvent, this.AktDataRecording, "TimeEvent_ID", "ID");
            cbTimeEvent.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));
        }
        private void FillcbMPVerarbeitung()
        {
            // The combo box is filled through Items, one entry per MP_RecordType value, instead of
            // through ItemsSource.
            cbMPVerarbeitung.Items.Clear();
            foreach (MP_RecordType recType in System.Enum.GetValues(typeof(MP_RecordType)))
            {
                RecordTypeEntry recTypeEntry = new RecordTypeEntry(recType);
                cbMPVerarbeitung.Items.Add(recTypeEntry);
            }

            FWTools.BindComboBox(this.cbMPVerarbeitung, this.AktDataRecording, "RecordType", "RecordType");
        }
        private void FillAndBindlbAusgewählteMesspunkte()
        {
            // The view wraps DataRecordings_NA directly, so adding or removing items shows up
            // immediately. Entries are sorted by source, then by record type, then by time event.
            ListCollectionView checkerCollection = new ListCollectionView(this.DataRecordings_NA);
            checkerCollection.SortDescriptions.Add(new SortDescription("Source", ListSortDirection.Ascending));
            checkerCollection.SortDescriptions.Add(new SortDescription("RecordType", ListSortDirection.Ascending));
            checkerCollection.SortDescriptions.Add(new SortDescription("TimeEvent", ListSortDirection.Ascending));
            this.lbAusgewählteMesspunkte.ItemsSource = checkerCollection;
        }
        private void FillAndbindlbDiagramme()
        {
            ListCollectionView checkerCollection = new ListCollectionView(this.MWSSettings_NA);
            checkerCollection.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            this.lbDiagramme.ItemsSource = checkerCollection;
        }

        /// <summary>
        /// Rebuilds the list from AktMWS's ID list, resolving each ID against the working
        /// recordings. IDs that no longer resolve are removed from AktMWS only after the loop, so
        /// the ID list is not changed while it is being enumerated.
        /// </summary>
        private void UpdatelbMesspunkteInDiagramm()
        {
            List<ushort> InvalidDataRecordingIDs = new List<ushort>();

            lbMesspunkteInDiagramm.Items.Clear();
            foreach(ushort DR_ID in AktMWS.DataRecordings)
            {
                DATARECORDING_Notifyable DR = DATARECORDING_Notifyable.Find(DR_ID, DataRecordings_NA);
                if (DR != null)
                {
                    lbMesspunkteInDiagramm.Items.Add(DR);
                }
                else
                    InvalidDataRecordingIDs.Add(DR_ID);
            }

            //löschen der ungültigen Datarecording-IDs
            foreach (ushort ID in InvalidDataRecordingIDs)
            {
                AktMWS.DataRecordings.Remove(ID);
            }
        }

        /// <summary>
        /// The lists and combo boxes are filled first, then the diagram fields are bound to AktMWS,
        /// and the scratch defaults are set last.
        /// </summary>
        private void SetBinding()
        {
            FillAndBindlbVerfügbareMesspunkte();
            FillAndBindlbAusgewählteMesspunkte();
            FillAndBindcbTimeEvent();
            FillcbMPVerarbeitung();

            //Diagramm
            FWTools.BindTextBox( tbMSW_Name, AktMWS, "Name" );
            FWTools.BindTextBox( tbMWS_Description, AktMWS, "Description" );
            FWTools.BindUpDown( udMWS_MaxSize, AktMWS, "MaxSize" );
            FWTools.BindUpDown(udMWS_MaxAge, AktMWS, "MaxAge", new TagSekConverter() );

            FillAndbindlbDiagramme();

            // These defaults hold until a recording is selected in lbAusgewählteMesspunkte; that
            // selection overwrites them through CopyFrom.
            AktDataRecording.TimeEvent_ID = 1;
            AktDataRecording.RecordType = MP_RecordType.Average;
        }
        #endregion


        #region IPartialConfigControl Members

        public event UserControlClosedEventHandler UserControlClosed;

        public EMPQ_SETTINGS Config
        {
            get;
            set;
        }

        /// <summary>
        /// The call order matters: the panel is swapped, the working copies are made, the scratch
        /// objects are created, the limit is set, and only then are the bindings made.
        /// </summary>
        public UserControl ShowControl(Panel ParentContainer, bool IsConfigControl, GARNENO_SETTINGS_BASE Config_Base)
        {
            this.ParentContainer = ParentContainer;
            // IsConfigControl is always set to true. The IsConfigControl argument only decides
            // whether IsConfigControlActive is set.
            this.IsConfigControl = true;
            Config = Config_Base as EMPQ_SETTINGS;
            // Requires the parent panel to have at least one child that is a Panel; otherwise the
            // index or the cast throws before anything is changed.
            this.ContainerToGoBack = (Panel)ParentContainer.Children[0];
            if (IsConfigControl)
                this.IsConfigControlActive = true;
            ParentContainer.Children.Clear();
            ParentContainer.Children.Add(this);
            this.VerticalAlignment = VerticalAlignment.Stretch;
            this.HorizontalAlignment = HorizontalAlignment.Stretch;

            // The working copies must exist before the scratch diagram is created, because it is
            // built over DataRecordings_NA.
            GetCopiesOfParams();
            AktDataRecording = new DATARECORDING_Notifyable(MPSources, Config, new DATARECORDING());
            AktMWS = new MWS_Notifyable(this.DataRecordings_NA, new MWS());

            // The limit is static, so it applies to every instance. It is 250 recordings for
            // device version 157 or later and 100 below that.
            if (GR.Version >= 157)
                DATARECORDING_Notifyable.MaxMeterings = 250;
            else
                DATARECORDING_Notifyable.MaxMeterings = 100;
            SetBinding();
            // Reset so OK stays disabled until the user actually edits something.
            ParameterGeändert = false;

            return this;
        }
        /// <summary>
        /// Puts the saved panel content back and raises UserControlClosed. It does not write
        /// anything to Config.
        /// </summary>
        public void HideControl()
        {
            ParentContainer.Children.Clear();
            ParentContainer.Children.Add(ContainerToGoBack);

            IsConfigControlActive = false;
            if (UserControlClosed != null)
                UserControlClosed(this);
        }

        public bool IsConfigControl
        {
            get;
            set;
        }
        public bool IsConfigControlActive
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Writes the working copies into Config, then closes the control.
        /// </summary>
        private void cbOK_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChangedParams();
            HideControl();
        }

        private void cbOK_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ParameterGeändert;
        }

        /// <summary>
        /// Closes without writing back. The next ShowControl copies fresh from Config, so these
        /// edits are lost.
        /// </summary>
        private void cbAbbruch_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            HideControl();
        }

        private void cbAbbruch_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Runs Add with a null argument, but only under the same conditions that enable the Add
        /// command.
        /// </summary>
        private void lbVerfügbareMesspunkte_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (cbAddDatenpunkt_CanExecute())
                cbAddDatenpunkt_Executed(sender, null);
        }
        /// <summary>
        /// The first selected recording is copied into the scratch object. With several recordings
        /// selected, a combo box is disabled when their values for that field differ.
        /// </summary>
        private void lbAusgewählteMesspunkte_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lbAusgewählteMesspunkte.SelectedItem == null)
                return;
            DATARECORDING_Notifyable DR_NA = lbAusgewählteMesspunkte.SelectedItem as DATARECORDING_Notifyable;
            AktDataRecording.CopyFrom(DR_NA);

            List<DATARECORDING_Notifyable> DRs = new List<DATARECORDING_Notifyable>();
            foreach (DATARECORDING_Notifyable DR_NA2 in lbAusgewählteMesspunkte.SelectedItems)
                DRs.Add(DR_NA2);

            cbTimeEvent.IsEnabled = IsSameTimeEvent_ID(DRs);
            cbMPVerarbeitung.IsEnabled = IsSameRecordType(DRs);
        }

        //Wir behandeln hier das Problem, dass immer eine ganze Zeile ausgewählt wird/ oder eben nicht..
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Microsoft.Windows.Controls.DataGridCell cell = sender as Microsoft.Windows.Controls.DataGridCell;
            if (cell != null && !cell.IsEditing && !cell.IsReadOnly)
            {
                if (!cell.IsFocused)
                {
                    try
                    {
                        cell.Focus();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }

                Microsoft.Windows.Controls.DataGrid dataGrid = FindVisualParent<Microsoft.Windows.Controls.DataGrid>(cell);
                if (dataGrid != null)
                {
                    if (!(dataGrid.SelectionUnit == Microsoft.Windows.Controls.DataGridSelectionUnit.FullRow))
                    {
                        if (!cell.IsSelected)
                            cell.IsSelected = true;
                    }
                    else
                    {
                        Microsoft.Windows.Controls.DataGridRow row = FindVisualParent<Microsoft.Windows.Controls.DataGridRow>(cell);
                        if (row != null && !row.IsSelected)
                        {
                            row.IsSelected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks up the visual tree starting at the element itself, so the element is returned if
        /// it already is a T. Returns null when the walk reaches the root or a parent that is not a
        /// UIElement.
        /// </summary>
        private static T FindVisualParent<T>(UIElement element) where T : UIElement
        {
            UIElement parent = element;
            while (parent != null)
            {
                T correctlyTyped = parent as T;
                if (correctlyTyped != null)
                {
                    return correctlyTyped;
                }

                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent) as UIElement;
            }
            return null;
        }


        /// <summary>
        /// Refused when Find reports that the scratch recording already has a match in the working
        /// list.
        /// </summary>
        private void cbAddDatenpunkt_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            //Datarecord exists
            DATARECORDING_Notifyable DR_NA_Exists = DATARECORDING_Notifyable.Find(AktDataRecording, DataRecordings_NA);
            if (DR_NA_Exists != null)
            {
                MessageBox.Show(String.Format(ConfigMessung_Res.DataRecordingExists, AktDataRecording.Source),
                    ConfigMessung_Res.MsgHeaderWARNUNG, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            //DATARECORDING NICHT vorhanden -> neu anlegen
            DATARECORDING_Notifyable DR_NA = new DATARECORDING_Notifyable(AktDataRecording);
            // An ID of 0 is treated as "no free ID". Separately, reaching MaxMeterings also blocks
            // the add; for example, with the limit at 100, a list of 100 recordings refuses any
            // new one.
            ushort ID = DATARECORDING_Notifyable.getNextID_After_MaxID(DataRecordings_NA);
            if (ID == 0 ||  DataRecordings_NA.Count >= DATARECORDING_Notifyable.MaxMeterings)
            {
                MessageBox.Show(ConfigMessung_Res.ZuVieleMesspunte, ConfigMessung_Res.MsgHeaderWARNUNG, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            //wenn der Kanal bereits mal vorhanden war
            DR_NA.ID = Math.Max(NextDRIDWhenLoaded, ID);
            // Marking the recording as user-defined is what later enables Delete and Replace for
            // it.
            DR_NA.IsUserDefined = true;
            DataRecordings_NA.Add( DR_NA );
            lbAusgewählteMesspunkte.SelectedItem = DR_NA;
            lbAusgewählteMesspunkte.ScrollIntoView(lbAusgewählteMesspunkte.SelectedItem);
            ParameterGeändert = true;
        }
        /// <summary>
        /// True only when a source, a time event and a record type are all chosen.
        /// </summary>
        private bool cbAddDatenpunkt_CanExecute()
        {
            return lbVerfügbareMesspunkte.SelectedItem != null
                && cbTimeEvent.SelectedItem != null
                && cbMPVerarbeitung.SelectedItem != null;
        }
        /// <summary>
        /// Until the control is initialized, CanExecute keeps its default of false.
        /// </summary>
        private void cbAddDatenpunkt_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsInitialized)
                return;

            e.CanExecute = cbAddDatenpunkt_CanExecute();
        }

        /// <summary>
        /// The selection is copied to a separate list first, because removing items from
        /// DataRecordings_NA changes SelectedItems.
        /// </summary>
        private void cbDeleteDatenpunkt_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (lbAusgewählteMesspunkte.SelectedItems.Count==0)
                return;

            List<DATARECORDING_Notifyable> DRsToRemove = new List<DATARECORDING_Notifyable>();
            foreach (DATARECORDING_Notifyable DR_NA in lbAusgewählteMesspunkte.SelectedItems)
                DRsToRemove.Add(DR_NA);
            foreach (DATARECORDING_Notifyable DR_NA in DRsToRemove)
            {
                //Datenpunkt aus MWS-Referenzen entfernen
                List<MWS_Notifyable> MWSs = GetDiagramsUseThisDR(DR_NA);
                if (MWSs.Count > 0)
                {
                    foreach(MWS_Notifyable MWS in MWSs)
                        MWS.DataRecordings.Remove(DR_NA.ID);
                }

                this.DataRecordings_NA.Remove(DR_NA);
            }

            UpdatelbMesspunkteInDiagramm();


            lbAusgewählteMesspunkte.SelectedItems.Clear();
            foreach(DATARECORDING_Notifyable DR_NA in DRsToRemove)
                lbAusgewählteMesspunkte.SelectedItems.Add(DR_NA);
            ParameterGeändert = true;
        }

        /// <summary>
        /// Returns every working diagram whose ID list contains the recording's ID, or an empty
        /// list if none does.
        /// </summary>
        private List<MWS_Notifyable> GetDiagramsUseThisDR(DATARECORDING_Notifyable DR)
        {
            List<MWS_Notifyable> MWSs = new List<MWS_Notifyable>();
            foreach (MWS_Notifyable MWS in MWSSettings_NA)
            {
                if (MWS.DataRecordings.Contains(DR.ID))
                    MWSs.Add(MWS);
            }
            return MWSs;
        }

        private void cbDeleteDatenpunkt_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsInitialized)
                return;

            //Wenn selektiert, können nur die vom Anwender definierten Messpunkte gelöschet werden
            DATARECORDING_Notifyable DR_NA = lbAusgewählteMesspunkte.SelectedItem as DATARECORDING_Notifyable;
            e.CanExecute = DR_NA != null && DR_NA.IsUserDefined;
        }

        /// <summary>
        /// True for an empty or single-item list. Otherwise it returns false at the first record
        /// type that differs from the first entry's.
        /// </summary>
        private bool IsSameRecordType(List<DATARECORDING_Notifyable> DRs)
        {
            DATARECORDING_Notifyable DR_First = null;
            foreach (DATARECORDING_Notifyable DR in DRs)
            {
                if (DR_First == null)
                    DR_First = DR;
                else if (DR.RecordType != DR_First.RecordType)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Same rule as IsSameRecordType, applied to TimeEvent_ID. Example: time event IDs 1, 1 and
        /// 2 give false.
        /// </summary>
        private bool IsSameTimeEvent_ID(List<DATARECORDING_Notifyable> DRs)
        {
            DATARECORDING_Notifyable DR_First = null;
            foreach (DATARECORDING_Notifyable DR in DRs)
            {
                if (DR_First == null)
                    DR_First = DR;
                else if (DR.TimeEvent_ID != DR_First.TimeEvent_ID)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The scratch values are copied before the loop, because changes to the list or selection
        /// during the loop can run SelectionChanged, which overwrites AktDataRecording.
        /// </summary>
        private void cbReplaceDatenpunkt_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DATARECORDING_Notifyable DR_NA_TEMP = new DATARECORDING_Notifyable(AktDataRecording);

            List<DATARECORDING_Notifyable> DRs = new List<DATARECORDING_Notifyable>();
            foreach (DATARECORDING_Notifyable DR_NA in lbAusgewählteMesspunkte.SelectedItems)
                DRs.Add(DR_NA);
            // A field is applied only if all selected recordings already share a value for it,
            // which matches the combo boxes that were left enabled. The source is never changed
            // here.
            bool SameRecordType = IsSameRecordType(DRs);
            bool SameTimeEvent_ID = IsSameTimeEvent_ID(DRs);

            foreach (DATARECORDING_Notifyable DR_NA in DRs)
            {
                // Backup used to roll the item back if the changed recording would duplicate
                // another one.
                DATARECORDING_Notifyable DR_NA_Backup = new DATARECORDING_Notifyable(DR_NA);
                if (SameRecordType)
                    DR_NA.RecordType = DR_NA_TEMP.RecordType;
                if (SameTimeEvent_ID)
                    DR_NA.TimeEvent_ID = DR_NA_TEMP.TimeEvent_ID;

                //löschen, da dieser die gleiche DR-ID besitzt, wie die selektierte
                DataRecordings_NA.Remove(DR_NA);

                DATARECORDING_Notifyable DR_NA_Exists = DATARECORDING_Notifyable.Find(DR_NA, DataRecordings_NA);
                if (DR_NA_Exists != null)
                {
                    MessageBox.Show(string.Format(ConfigMessung_Res.DataRecordingExists, DR_NA.ToString()),
                        ConfigMessung_Res.MsgHeaderWARNUNG, MessageBoxButton.OK, MessageBoxImage.Warning);
                    DR_NA.CopyFrom(DR_NA_Backup);
                }
                DataRecordings_NA.Add(DR_NA);
            }

            lbAusgewählteMesspunkte.SelectedItems.Clear();
            foreach (DATARECORDING_Notifyable DR_NA in DRs)
                lbAusgewählteMesspunkte.SelectedItems.Add(DR_NA);

            // Refreshes the diagram's entry list, since it shows these same objects.
            UpdatelbMesspunkteInDiagramm();
            ParameterGeändert = true;
        }

        /// <summary>
        /// Depends only on the first selected item being user-defined.
        /// </summary>
        private void cbReplaceDatenpunkt_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsInitialized)
                return;

            DATARECORDING_Notifyable DR_NA = lbAusgewählteMesspunkte.SelectedItem as DATARECORDING_Notifyable;
            //Wenn selektiert, können nur die vom Anwender definierten Messpunkte geändert werden
            e.CanExecute = DR_NA != null && DR_NA.IsUserDefined;
        }


        /// <summary>
        /// Wird der DATENRECORD bereits in Diagramm benutzt, zurückgeben
        /// </summary>
        /// <param name="DRNA"></param>
        /// <returns></returns>
        private bool DR_ExistsInDiagramm(DATARECORDING_Notifyable DRNA,  MWS_Notifyable MWS)
        {
            foreach (ushort DR_ID in MWS.DataRecordings)
            {
                if (DR_ID == DRNA.ID)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the ID to the scratch diagram only. A listed diagram receives it only through Add
        /// or Replace diagram, and ParameterGeändert is not set here.
        /// </summary>
        private void cbAddDatenpunktToDiagramm_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            //Ausgewählten DR_NA zum lbDiagrammDatenpunkt hinzufügen
            DATARECORDING_Notifyable DR_NA = lbAusgewählteMesspunkte.SelectedItem as DATARECORDING_Notifyable;

            //Dopplungen sind nicht gestattet
            if (DR_ExistsInDiagramm(DR_NA, AktMWS))
            {
                MessageBox.Show(ConfigMessung_Res.DR_ExistsInDiagramm, ConfigMessung_Res.MsgHeaderWARNUNG, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            //Datarecord ist nicht doppelt
            AktMWS.DataRecordings.Add( DR_NA.ID );

            UpdatelbMesspunkteInDiagramm();

            lbMesspunkteInDiagramm.SelectedItem = DR_NA;
            lbMesspunkteInDiagramm.ScrollIntoView(lbMesspunkteInDiagramm.SelectedItem);
        }

        private bool cbAddDatenpunktToDiagramm_CanExecute()
        {
            // A diagram holds at most 10 recordings; with 10 IDs already present this returns
            // false.
            return lbAusgewählteMesspunkte.SelectedItem != null && AktMWS.DataRecordings.Count<10;
        }
        private void cbAddDatenpunktToDiagramm_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsInitialized)
                return;

            e.CanExecute = cbAddDatenpunktToDiagramm_CanExecute();
        }

        /// <summary>
        /// The old index is kept so the same position, or the last entry, is selected afterwards.
        /// If the list becomes empty, Count - 1 gives -1 and clears the selection.
        /// </summary>
        private void cbDeleteDatenpunktFromDiagramm_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DATARECORDING_Notifyable DR_NA = lbMesspunkteInDiagramm.SelectedItem as DATARECORDING_Notifyable;
            int index = lbMesspunkteInDiagramm.SelectedIndex;
            AktMWS.DataRecordings.Remove(DR_NA.ID);
            UpdatelbMesspunkteInDiagramm();

            if (index < lbMesspunkteInDiagramm.Items.Count)
                lbMesspunkteInDiagramm.SelectedIndex = index;
            else
                lbMesspunkteInDiagramm.SelectedIndex = lbMesspunkteInDiagramm.Items.Count - 1;
        }

        private void cbDeleteDatenpunktFromDiagramm_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsInitialized)
                return;

            e.CanExecute = lbMesspunkteInDiagramm.SelectedItem != null;
        }
        /// <summary>
        /// A copy of the scratch diagram gets the next ID from the working list and is added as a
        /// new diagram.
        /// </summary>
        private void cbAddDiagramm_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            MWS_Notifyable MWS_N = new MWS_Notifyable(AktMWS);
            MWS_N.getNextID( MWSSettings_NA );
            MWSSettings_NA.Add(MWS_N);
            
            lbDiagramme.SelectedItem = MWS_N;
            lbDiagramme.ScrollIntoView(lbDiagramme.SelectedItem);
            ParameterGeändert = true;
        }
        /// <summary>
        /// Checking errors also paints the error style on the fields as a side effect. The name
        /// lookup passes 0 as the excluded ID in both branches, and the number of diagrams must
        /// stay below 25.
        /// </summary>
        private void cbAddDiagramm_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsInitialized)
                return;

            MWS_Notifyable selectedMWS = lbDiagramme.SelectedItem as MWS_Notifyable;
            //Wird gar kein Diagramm selektiert, müssen alle Tests bestanden werden.

            if (selectedMWS == null)
                e.CanExecute =
                    FindDiagrammErrors(0).Count == 0 &&
                    FindDiagrammWithThisName(AktMWS.Name, 0) == null &&
                    this.MWSSettings_NA.Count < 25;
            else
                e.CanExecute =
                    FindDiagrammErrors(selectedMWS.ID).Count == 0 &&
                    FindDiagrammWithThisName(AktMWS.Name, 0) == null &&
                    this.MWSSettings_NA.Count < 25;
        }


        /// <summary>
        /// After removal, the same index is selected again, or the last item if the index is now
        /// past the end.
        /// </summary>
        private void cbDeleteDiagramm_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (lbDiagramme.SelectedItem == null)
                return;

            int index = lbDiagramme.SelectedIndex;
            if (index >= 0)
            {
                this.MWSSettings_NA.Remove(lbDiagramme.SelectedItem as MWS_Notifyable);
                if (index < lbDiagramme.Items.Count)
                    lbDiagramme.SelectedIndex = index;
                else
                    lbDiagramme.SelectedIndex = lbDiagramme.Items.Count - 1;

                ParameterGeändert = true;
            }
        }

        private void cbDeleteDiagramm_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsInitialized)
                return;

            e.CanExecute = lbDiagramme.SelectedItem != null;
        }

        /// <summary>
        /// The selected instance stays in the list and takes over the scratch diagram's values. It
        /// is removed and added again so the sorted view positions it by its new name.
        /// </summary>
        private void cbReplaceDiagramm_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            MWS_Notifyable MWS_Old = lbDiagramme.SelectedItem as MWS_Notifyable;

            MWS_Notifyable MWS_New = new MWS_Notifyable(AktMWS);

            this.MWSSettings_NA.Remove(MWS_Old);
            MWS_Old.CopyFrom(MWS_New);
            MWSSettings_NA.Add(MWS_Old);

            lbDiagramme.SelectedItem = MWS_Old;

            ParameterGeändert = true;
        }

        /// <summary>
        /// Requires a selection and no field errors, where the selected diagram's own name is
        /// excluded from the duplicate check.
        /// </summary>
        private void cbReplaceDiagramm_CanExecute(object sender, CanExecuteRoutedEventArgs e )
        {
            if (!IsInitialized)
                return;

            //Bei diesem Diagramm-Namen darf kein anderes mit diesem Namen in den Diarammen vorkommen.
            MWS_Notifyable SelectedDiagramm = lbDiagramme.SelectedItem as MWS_Notifyable;
            e.CanExecute = (SelectedDiagramm != null && FindDiagrammErrors(SelectedDiagramm.ID).Count == 0);
        }

        private void lbVerfügbareMesspunkte_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            lbVerfügbareMesspunkte.ScrollIntoView(lbVerfügbareMesspunkte.SelectedItem);
        }

        /// <summary>
        /// Copies the selected diagram into the scratch object and reloads its recording list. The
        /// listed diagram itself is unchanged until Replace runs.
        /// </summary>
        private void lbDiagramme_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lbDiagramme.SelectedItem == null)
                return;

            MWS_Notifyable MWS = lbDiagramme.SelectedItem as MWS_Notifyable;
            AktMWS.CopyFrom(MWS);
            UpdatelbMesspunkteInDiagramm();
        }

        /// <summary>
        /// Runs "add to diagram" with a null argument, under the same conditions as its command.
        /// </summary>
        private void lbAusgewählteMesspunkte_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (cbAddDatenpunktToDiagramm_CanExecute())
                cbAddDatenpunktToDiagramm_Executed(sender, null);
        }

        /// <summary>
        /// Names are compared trimmed and case-insensitively, so " Temp " matches "TEMP". Returns
        /// the first match whose ID differs from the excluded one, or null. Name must not be null.
        /// </summary>
        private MWS_Notifyable FindDiagrammWithThisName(string Name, ushort DiagrammIDExcluded)
        {
            Name = Name.Trim().ToUpper();
            foreach (MWS_Notifyable MWS in MWSSettings_NA)
            {
                if (MWS.ID != DiagrammIDExcluded && MWS.Name.Trim().ToUpper() == Name)
                    return MWS;
            }
            return null;
        }
        //Versieht die Noch-Nicht-Controls des aktuellen Diagramms mit der Fehlerdarstellung
        private List<Control> FindDiagrammErrors( ushort DiagrammIDExcluded)
        {
            List<Control> ErrorList = new List<Control>();
            bool err = this.tbMSW_Name.Text == String.Empty;
            FWTools.ShowControlInErrorStyle(tbMSW_Name, err, Colors.Pink, ConfigMessung_Res.ErrDiagrammNameFehlt, Colors.White);
            if (err) ErrorList.Add(tbMSW_Name);

            if (!err)
            {
                err = FindDiagrammWithThisName(tbMSW_Name.Text, DiagrammIDExcluded) != null;
                FWTools.ShowControlInErrorStyle(tbMSW_Name, err, Colors.Pink, ConfigMessung_Res.ErrDiagrammExists, Colors.White);
                if (err) ErrorList.Add(tbMSW_Name);
            }

            err = this.lbMesspunkteInDiagramm.Items.Count == 0;
            FWTools.ShowControlInErrorStyle( lbMesspunkteInDiagramm, err, Colors.Pink, ConfigMessung_Res.ErrKeineMesspunkteImDiagramm,Colors.White);
            if (err) ErrorList.Add(lbMesspunkteInDiagramm);

            return ErrorList;
        }

        /// <summary>
        /// Resets the scratch diagram to a blank MWS and empties its recording list. The diagram
        /// list itself is not touched.
        /// </summary>
        private void cbNewDiagramm_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.AktMWS.CopyFrom(new MWS());
            UpdatelbMesspunkteInDiagramm();
            this.tbMSW_Name.Focus();
        }
        private void cbNewDiagramm_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            //Man kann immer ein neues Diagramm erstellen
            e.CanExecute = true;
        }

        /// <summary>
        /// Clicking an already selected diagram reloads it into the scratch object, which discards
        /// unapplied edits in the fields.
        /// </summary>
        private void lbDiagramme_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            lbDiagramme_SelectionChanged(sender, null);
        }
    }
}
