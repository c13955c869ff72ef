/*
 * Lets the user edit two analog outputs and two analog load-control channels of an EMMC_SETTINGS
 * object inside a host panel. ShowControl puts the control in place of the panel's first child,
 * takes editable copies of both config arrays, binds the form controls to those copies and runs
 * validation once. The change handlers set ParameterGeändert, and the OK command is enabled only
 * when that flag is set and FindControlsWithError finds nothing. OK copies the edited values back
 * into Config and calls MarkChanged; Cancel discards the copies, asking first if anything changed.
 * HideControl puts the saved child back and raises UserControlClosed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using GARNENO_Interfaces;
using TalriTra;
using GARNENO_Settings;
using TELTATEC_WPF_Tools;
using SWCOM;
using DoubleTextBox = Syncfusion.Windows.Shared.DoubleTextBox;
using UpDown = Syncfusion.Windows.Shared.UpDown;


namespace EMMC_Controls
{
    /// <summary>
    /// Interaktionslogik für ConfigAnalog.xaml
    /// </summary>
    public partial class ConfigAnalog : UserControl, IPartialConfigControl
    {
        /// <summary>
        /// Only builds the XAML tree. AnalogSources stays unset, and SetBinding builds both source
        /// views from it, so ShowControl needs an instance made with the three-argument
        /// constructor.
        /// </summary>
        public ConfigAnalog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so InitializeComponent runs before the fields
        /// are stored. The source list is stored as given and is the base of both source combo box
        /// views.
        /// </summary>
        public ConfigAnalog(Gerät_PNET GR, SWCOM_Base SWC, List<MPSOURCE> MPSources)
            : this()
        {
            this.GR = GR;
            this.SWC = SWC;
            AnalogSources = MPSources;
        }


        private SWCOM.SWCOM_Base SWC;
        /// <summary>
        /// Enthält beim Öffnen des Controls Kopien der analogen Ausgänge und Lastregekanäle des EMMCs. Der Benutzer hat die Möglichkeit, 
        /// diese Kopien zu verändern. Erst wenn der Benutzer die Änderungen akzeptiert, 
        /// werden die geänderten Werte zurück in den EMMC kopiert.
        /// </summary>
        private ANALOGOUTPUT_Notifyable[] AnalogOutputs;
        /// <summary>
        /// Working copies of the load-control channels, parallel to AnalogOutputs. They are bound
        /// to the name, polarity, max power and change rate controls and written back by
        /// AcceptChangedParams.
        /// </summary>
        private ANALOGLOADCONTROLCHANNEL_Notifyable[] AnalogLoadControlChannels;

        /// <summary>
        /// Analoge Werte, die als Datenquelle in Frage kommen
        /// </summary>
        private List<MPSOURCE> AnalogSources;

        /// <summary>
        /// Anzeige eines Steuerelementes im Parent-Container
        /// </summary>
        /// <param name="ParentContainer">Namensraum, in dem das Control dargestellt werden soll</param>
        /// <param name="IsConfigControl">Auf 'true' setzen, wenn dieses Control ein Control für die Konfigurationsseite ist</param>
        public UserControl ShowControl(Panel ParentContainer, bool IsConfigControl, GARNENO_SETTINGS_BASE Config_Base)
        {
            this.ParentContainer = ParentContainer;
            // The property is set to true whatever the argument is; the argument only decides
            // IsConfigControlActive below.
            this.IsConfigControl = true;

            // Only the first child is kept. Clear then removes all children, and HideControl
            // restores just this one. The parent must have at least one child and it must be a
            // Panel, or the index or the cast throws.
            ContainerToGoBack = (Panel)ParentContainer.Children[0];

            if (IsConfigControl)
                IsConfigControlActive = true;
            ParentContainer.Children.Clear();
            ParentContainer.Children.Add(this);
            this.VerticalAlignment = VerticalAlignment.Stretch;
            this.HorizontalAlignment = HorizontalAlignment.Stretch;


            // If the settings object is not an EMMC_SETTINGS, Config becomes null and the next
            // call fails on it. Config must be set before SetCbSourceReadOnlyIfUsed, which reads
            // it.
            Config = Config_Base as EMMC_SETTINGS;
            SetCbSourceReadOnlyIfUsed();

            // Old bindings go first so the controls are not left attached to an earlier set of
            // copies. GetCopiesOfParams must run before SetBinding, which indexes AnalogOutputs[0]
            // and [1].
            RemoveBindings();
            GetCopiesOfParams();
            SetBinding();

            // The result is thrown away; this call is made for its side effect of painting the
            // error styles on the freshly bound controls.
            FindControlsWithError();
            // Binding the controls can raise the selection and value handlers, which all set this
            // flag. Resetting it here makes a freshly opened control count as unchanged, so OK
            // stays disabled until the user edits something.
            ParameterGeändert = false;


            return this;
        }

    
        private void SetCbSourceReadOnlyIfUsed()
        {
            // Reads the stored config, not the copies. A source combo box stays enabled only when
            // IsUsedBy on its load-control channel returns an empty list; with one or more users
            // the source cannot be changed.
            cbSource1.IsEnabled = Config.AnalogLoadControlChannels[0].IsUsedBy().Count == 0;
            cbSource2.IsEnabled = Config.AnalogLoadControlChannels[1].IsUsedBy().Count == 0;
        }


        /// <summary>
        /// Zurück nach dem Parent-Container
        /// </summary>
        public void HideControl()
        {
            // Clear removes this control. The container saved in ShowControl goes back, and the
            // event fires only after the panel is restored.
            ParentContainer.Children.Clear();
            ParentContainer.Children.Add(ContainerToGoBack);
            IsConfigControlActive = false;

            if (UserControlClosed != null)
                UserControlClosed(this);
        }

        public EMMC_SETTINGS Config { get; set; }
        public Panel ParentContainer { get; set; }
        public Panel ContainerToGoBack { get; set; }
        public Gerät GR { get; set; }

        /// <summary>
        /// True wenn dieses Steuerelement ein Steuerelement für die Konfigurationsseite
        /// </summary>
        public bool IsConfigControl { get; set; }

        /// <summary>
        /// True wenn dieses Steuerelement gerade auf einer Konfigurationsseite dargestellt wird
        /// </summary>
        public bool IsConfigControlActive { get; set; }

        /// <summary>
        /// True, nachdem die Einstellungen geändert worden sind
        /// </summary>
        public bool ParameterGeändert { get; set; }
        /// <summary>
        /// Event, das aufgerufen wird, wenn dieses Steuerelement geschlossen wird
        /// </summary>
        public event UserControlClosedEventHandler UserControlClosed;

        /// <summary>
        /// Both commands are static, so every instance shares the same command objects; the
        /// Executed and CanExecute handlers named after them are below.
        /// </summary>
        static public RoutedCommand OK_Zurück = new RoutedCommand();
        static public RoutedCommand Abbruch_Zurück = new RoutedCommand();

        /// <summary>
        /// When true, FindOutputControlsWithError reports only the source combo box and skips every
        /// other check.
        /// </summary>
        bool InitErrors;


        #region Allgemein

        

        /// <summary>
        /// Adds one entry per AnalogOutputType value, in the order Enum.GetValues returns them.
        /// </summary>
        private void FillcbOutputType(ComboBox CB)
        {
            List<AnalogOutputTypeEntry> entries = new List<AnalogOutputTypeEntry>();
            foreach (AnalogOutputType item in Enum.GetValues(typeof(AnalogOutputType)))
            {
                entries.Add(new AnalogOutputTypeEntry(item));
            }
            CB.ItemsSource = entries;
        }


        /// <summary>
        /// Exactly two entries, false first and then true.
        /// </summary>
        private void FillcbPolarity(ComboBox CB)
        {
            List<AnalogLoadControlChannel_InvertedEntry> entries = new List<AnalogLoadControlChannel_InvertedEntry>();
            entries.Add(new AnalogLoadControlChannel_InvertedEntry(false));
            entries.Add(new AnalogLoadControlChannel_InvertedEntry(true));
            CB.ItemsSource = entries;
        }

        /// <summary>
        /// Builds 100 entries for priorities 0 through 99. The byte counter stops at 100, so it
        /// never wraps.
        /// </summary>
        private void FillCBPriority(ComboBox CB)
        {
            List<PriorityEntry> entries = new List<PriorityEntry>();
            for (byte i = 0; i <= 99; i++)
            {
                PriorityEntry entry = new PriorityEntry(i);
                entries.Add(entry);
            }

            CB.ItemsSource = entries;
        }

        #endregion

        #region  Bindings

        private bool AnalogSourcesFilter(Object o)
        {
            // The cast throws if the list holds anything other than MPSOURCE. Only items with
            // isAnalog set pass the filter.
            MPSOURCE source = (MPSOURCE)o;
            return source.isAnalog;
        }

        private void SetBinding()
        {
            // Sorted by GroupName, then Text, and grouped by GroupName. Each combo box gets its
            // own view over the same list, so the sorting, grouping and filter are set up twice
            // with identical settings.
            ListCollectionView cv = new ListCollectionView(AnalogSources);
            cv.SortDescriptions.Add(new SortDescription("GroupName", ListSortDirection.Ascending));
            cv.SortDescriptions.Add(new SortDescription("Text", ListSortDirection.Ascending));
            cv.GroupDescriptions.Add(new PropertyGroupDescription("GroupName"));
            cv.Filter = new Predicate<object>(AnalogSourcesFilter);
            cbSource1.ItemsSource = cv;


            ListCollectionView cv2 = new ListCollectionView(AnalogSources);
            cv2.SortDescriptions.Add(new SortDescription("GroupName", ListSortDirection.Ascending));
            cv2.SortDescriptions.Add(new SortDescription("Text", ListSortDirection.Ascending));
            cv2.GroupDescriptions.Add(new PropertyGroupDescription("GroupName"));
            cv2.Filter = new Predicate<object>(AnalogSourcesFilter);
            cbSource2.ItemsSource = cv2;


            // Receives the copy, the property name Source_ID and the item property name ID, so a
            // source is matched by its ID.
            FWTools.BindComboBox(cbSource1, AnalogOutputs[0], "Source_ID", "ID");
            FWTools.BindComboBox(cbSource2, AnalogOutputs[1], "Source_ID", "ID");

            // The output type lists are filled before their selected values are bound, so the
            // bound OutputType has entries to match against.
            FillcbOutputType(cbOutputType1);
            FillcbOutputType(cbOutputType2);
            FWTools.BindComboBox(cbOutputType1, AnalogOutputs[0], "OutputType", "OutputType");
            FWTools.BindComboBox(cbOutputType2, AnalogOutputs[1], "OutputType", "OutputType");

            // Only indexes 0 and 1 are bound, so both config arrays need at least two elements.
            // Any further elements are copied but never shown.
            FWTools.BindDoubleTextBox(tbSourceValueForOutputMin1, AnalogOutputs[0], "SourceValueForOutputMin");
            FWTools.BindDoubleTextBox(tbSourceValueForOutputMin2, AnalogOutputs[1], "SourceValueForOutputMin");
            FWTools.BindDoubleTextBox(tbSourceValueForOutputMax1, AnalogOutputs[0], "SourceValueForOutputMax");
            FWTools.BindDoubleTextBox(tbSourceValueForOutputMax2, AnalogOutputs[1], "SourceValueForOutputMax");


            FWTools.BindTextBox(tbName1, AnalogLoadControlChannels[0], "Name");
            FWTools.BindTextBox(tbName2, AnalogLoadControlChannels[1], "Name");



            FillcbPolarity(cbPolarity1);
            FillcbPolarity(cbPolarity2);
            FWTools.BindComboBox(cbPolarity1, AnalogLoadControlChannels[0], "Inverted", "Inverted");
            FWTools.BindComboBox(cbPolarity2, AnalogLoadControlChannels[1], "Inverted", "Inverted");

            FWTools.BindDoubleTextBox(dtMaxPower1, AnalogLoadControlChannels[0], "MaxPower");
            FWTools.BindDoubleTextBox(dtMaxPower2, AnalogLoadControlChannels[1], "MaxPower");

            FWTools.BindUpDown(udChangeRate1, AnalogLoadControlChannels[0], "ChangeRate");
            FWTools.BindUpDown(udChangeRate2, AnalogLoadControlChannels[1], "ChangeRate");

        }

        private void RemoveBindings()
        {
            
            // Clearing the source lists first empties both combo boxes before their selected-value
            // bindings are removed.
            cbSource1.ItemsSource = null;
            cbSource2.ItemsSource = null;

            FWTools.Remove_ComboxSelectedValueBinding(cbSource1);
            FWTools.Remove_ComboxSelectedValueBinding(cbSource2);
            
            FWTools.Remove_ComboxSelectedValueBinding(cbOutputType1);
            FWTools.Remove_ComboxSelectedValueBinding(cbOutputType2);

            FWTools.Remove_DoubleTextBoxBinding(tbSourceValueForOutputMin1);
            FWTools.Remove_DoubleTextBoxBinding(tbSourceValueForOutputMin2);
            FWTools.Remove_DoubleTextBoxBinding(tbSourceValueForOutputMax1);
            FWTools.Remove_DoubleTextBoxBinding(tbSourceValueForOutputMax2);

            FWTools.Remove_TextBoxBinding(tbName1);
            FWTools.Remove_TextBoxBinding(tbName2);

            FWTools.Remove_ComboxSelectedValueBinding(cbPolarity1);
        }

        #endregion

        #region Events

        private void cbOK_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The values are accepted before hiding, so UserControlClosed handlers already see the
            // updated Config.
            AcceptChangedParams();
            HideControl();
        }

        private void cbOK_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // CanExecute can be asked before the named controls exist. Returning early leaves
            // CanExecute at its default of false.
            if (!this.IsInitialized) return;

            // Runs the full validation on every query, which also repaints the error styles.
            // Example: with no errors but ParameterGeändert false, OK stays disabled.
            e.CanExecute = (FindControlsWithError().Count == 0) && (ParameterGeändert == true);
        }


        /// <summary>
        /// Liefert die gefundenen Fehler in einer Profil-Zeile der Tabelle mit den Lastsequenzen
        /// </summary>
        /// <param name="Profil">Nr des Profils im BoardSetting zwischen 1 und cGreatestNumberOfProfiles</param>
        private List<Control> FindProfilControlsWithError(byte Ausgang, byte Profil)
        {
            // Controls are looked up by name, e.g. Ausgang 1 and Profil 3 give "tbPower1_3" and
            // "udChangeRate1_3". A missing name gives null, and the checks below then throw.
            MPSOURCE SelectedSource = cbSource1.SelectedItem as MPSOURCE;
            ErrControl controls = new ErrControl();
            bool isError = false;


            DoubleTextBox tbPower = FindName(string.Format("tbPower{0}_{1}", Ausgang, Profil)) as DoubleTextBox;
            UpDown updChangeRate = FindName(string.Format("udChangeRate{0}_{1}", Ausgang, Profil)) as UpDown;

            // Value is nullable. A comparison with null is false, so an empty box passes both the
            // power check (0 to 1e6) and the change-rate check (1 to 100).
            isError = (tbPower.Value < 0 || tbPower.Value > 1000000);
            FWTools.ShowControlInErrorStyle(tbPower, isError, Colors.Pink, string.Format(ConfigAnalog_Res.ErrNotInRange, 0d, 1e6), Colors.White);
            if (isError)
                controls.Add(tbPower);


            isError = (updChangeRate.Value < 1 || updChangeRate.Value > 100);
            FWTools.ShowControlInErrorStyle(updChangeRate, isError, Colors.Pink, string.Format(ConfigAnalog_Res.ErrNotInRange, 1, 100), Colors.White);
            if (isError)
                controls.Add(updChangeRate);


            return controls.ControlsWithErrors;
        }

        private List<Control> FindOutputControlsWithError(byte Ausgang)
        {
            ErrControl controls = new ErrControl();

            // Control names are built from the output number, e.g. Ausgang 2 gives "cbSource2".
            ComboBox cbSource = FindName("cbSource" + Ausgang.ToString()) as ComboBox;

            if (InitErrors)
            {
                controls.Add(cbSource);
                return controls.ControlsWithErrors;
            }

            // A source and an output type must be selected. Otherwise the member accesses below
            // throw.
            MPSOURCE SelectedSource = cbSource.SelectedItem as MPSOURCE;
            ComboBox cbOutputType = FindName("cbOutputType" + Ausgang.ToString()) as ComboBox;
            AnalogOutputType SelectedType = (cbOutputType.SelectedItem as AnalogOutputTypeEntry).OutputType;
            DoubleTextBox tbSourceValueForOutputMin = FindName("tbSourceValueForOutputMin" + Ausgang.ToString()) as DoubleTextBox;
            DoubleTextBox tbSourceValueForOutputMax = FindName("tbSourceValueForOutputMax" + Ausgang.ToString()) as DoubleTextBox;

            TextBox tbName = FindName("tbName" + Ausgang.ToString()) as TextBox;
            DoubleTextBox dtMaxPower = FindName("dtMaxPower" + Ausgang.ToString()) as DoubleTextBox;
            UpDown udChangeRate = FindName("udChangeRate" + Ausgang.ToString()) as UpDown;



            bool isError = false;
            bool MinIstError = false;
            bool MaxIstError = false;

            // Each bound is checked against the selected source's Analog_Min and Analog_Max.
            // Example: with a source range of 0 to 100, a minimum of 120 is marked pink with a
            // message formatted with 0 and 100.
            isError = (tbSourceValueForOutputMin.Value < SelectedSource.Analog_Min) || (tbSourceValueForOutputMin.Value > SelectedSource.Analog_Max);
            MinIstError = isError;
            FWTools.ShowControlInErrorStyle(tbSourceValueForOutputMin, isError, Colors.Pink, string.Format(ConfigAnalog_Res.ErrNotInRange, SelectedSource.Analog_Min, SelectedSource.Analog_Max), Colors.White);
            if (isError)
                controls.Add(tbSourceValueForOutputMin);

            isError = (tbSourceValueForOutputMax.Value < SelectedSource.Analog_Min) || (tbSourceValueForOutputMax.Value > SelectedSource.Analog_Max);
            MaxIstError = isError;
            FWTools.ShowControlInErrorStyle(tbSourceValueForOutputMax, isError, Colors.Pink, string.Format(ConfigAnalog_Res.ErrNotInRange, SelectedSource.Analog_Min, SelectedSource.Analog_Max), Colors.White);
            if (isError)
                controls.Add(tbSourceValueForOutputMax);



            // Applies only to sources with an ID above 0. Min and max counting as equal (within
            // 1e-9) is an error, e.g. 5 and 5, since they would give a zero-width range. ID 0 is
            // the load-channel case, where these fields are hidden.
            if (SelectedSource.ID > 0)
                isError = (Math.Abs((tbSourceValueForOutputMax.Value - tbSourceValueForOutputMin.Value).Value) < 1e-9);
            else
                isError = false;

            // The equal-values style is applied only if the range check passed, so it does not
            // overwrite a range message. The control is still added to the list whenever isError
            // is true.
            if (!MinIstError)
                FWTools.ShowControlInErrorStyle(tbSourceValueForOutputMin, isError, Colors.Pink, ConfigAnalog_Res.ErrMinMaxEqual, Colors.White);
            if (isError)
                controls.Add(tbSourceValueForOutputMin);

            if (!MaxIstError)
                FWTools.ShowControlInErrorStyle(tbSourceValueForOutputMax, isError, Colors.Pink, ConfigAnalog_Res.ErrMinMaxEqual, Colors.White);
            if (isError)
                controls.Add(tbSourceValueForOutputMax);


            // Only for source ID 0, where the load setup panel is shown. The name must not be
            // blank after trimming, and max power must be between 0 and 1e6.
            if (SelectedSource.ID == 0)
            {
                isError = (tbName.Text.Trim() == string.Empty);
                FWTools.ShowControlInErrorStyle(tbName, isError, Colors.Pink, ConfigAnalog_Res.ErrNameUngültig, Colors.White);
                if (isError)
                    controls.Add(tbName);

                isError = ((dtMaxPower.Value < 0) || (dtMaxPower.Value > 1000000));
                FWTools.ShowControlInErrorStyle(dtMaxPower, isError, Colors.Pink, string.Format(ConfigAnalog_Res.ErrNotInRange, 0d, 1e6), Colors.White);
                if (isError)
                    controls.Add(dtMaxPower);
            }



            return controls.ControlsWithErrors;
        }

        private List<Control> FindControlsWithError()
        {
            ErrControl controls = new ErrControl();

            // Checks outputs 1 and 2 and joins their error lists. Each call also updates the error
            // styles as a side effect.
            for (byte i = 1; i <= 2; i++)
                    controls.ControlsWithErrors.AddRange(FindOutputControlsWithError(i));



            return controls.ControlsWithErrors;

        }


        private void cbAbbruch_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Cancel never touches Config; the copies are simply left behind. With unsaved edits,
            // only OK in the dialog closes the control, and Cancel is the dialog's default.
            if (ParameterGeändert)
            {
                if (MessageBox.Show(ConfigAnalog_Res.MsgAbbruchConfirmation, ConfigAnalog_Res.MsgHeaderWarnung, MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.Cancel) == MessageBoxResult.OK)
                    HideControl();
            }
            else
            {
                HideControl();
            }
               
        }

        



        private void cbAbbruch_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Cancel is always available, even when the inputs have errors.
            e.CanExecute = true;
        }

        /// <summary>
        /// On a left click into an editable cell that is not already editing, focuses it and
        /// selects either the cell or its whole row, depending on the grid's SelectionUnit.
        /// e.Handled is not set, so the click still goes on to normal processing.
        /// </summary>
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Microsoft.Windows.Controls.DataGridCell cell = sender as Microsoft.Windows.Controls.DataGridCell;
            if (cell != null && !cell.IsEditing && !cell.IsReadOnly)
            {
                if (!cell.IsFocused)
                {
                    cell.Focus();
                }

                Microsoft.Windows.Controls.DataGrid dataGrid = FindVisualParent<Microsoft.Windows.Controls.DataGrid>(cell);
                if (dataGrid != null)
                {
                    if (dataGrid.SelectionUnit != Microsoft.Windows.Controls.DataGridSelectionUnit.FullRow)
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
        /// Walks up the visual tree starting with the element itself, so the element is returned if
        /// it already is a T. Returns null when the root is reached without a match.
        /// </summary>
        static private T FindVisualParent<T>(UIElement element) where T : UIElement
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





        private void GetCopiesOfParams()
        {
            // New arrays are created on each call, sized from Config. CopyObject fills a new
            // Notifyable instance from each config element, so the bound controls edit only these
            // copies and Config stays unchanged until AcceptChangedParams.
            AnalogOutputs = new ANALOGOUTPUT_Notifyable[Config.AnalogOutputs.Length];
            int i = 0;
            foreach (ANALOGOUTPUT item in Config.AnalogOutputs)
            {
                ANALOGOUTPUT_Notifyable HS = new ANALOGOUTPUT_Notifyable();
                TalriTra.CopyableObject.CopyObject(item, ref HS);
                AnalogOutputs[i++] = HS;
            }



            AnalogLoadControlChannels = new ANALOGLOADCONTROLCHANNEL_Notifyable[Config.AnalogLoadControlChannels.Length];
            i = 0;
            foreach (ANALOGLOADCONTROLCHANNEL item in Config.AnalogLoadControlChannels)
            {
                ANALOGLOADCONTROLCHANNEL_Notifyable HS = new ANALOGLOADCONTROLCHANNEL_Notifyable();
                TalriTra.CopyableObject.CopyObject(item, ref HS);
                AnalogLoadControlChannels[i++] = HS;
            }

        }

        private void AcceptChangedParams()
        {
            // Each slot of Config's arrays receives a new instance copied from the edited copy.
            // This relies on the copy arrays having the same lengths as Config's arrays, as
            // GetCopiesOfParams created them.
            int i = 0;
            foreach (ANALOGOUTPUT_Notifyable item in AnalogOutputs)
            {
                ANALOGOUTPUT HS = new ANALOGOUTPUT();
                TalriTra.CopyableObject.CopyObject(item, ref HS);
                Config.AnalogOutputs[i++] = HS;
            }

            i = 0;
            foreach (ANALOGLOADCONTROLCHANNEL_Notifyable item in AnalogLoadControlChannels)
            {
                ANALOGLOADCONTROLCHANNEL HS = new ANALOGLOADCONTROLCHANNEL();
                TalriTra.CopyableObject.CopyObject(item, ref HS);
                Config.AnalogLoadControlChannels[i++] = HS;
            }

            // Called once, after both arrays are written back.
            Config.MarkChanged();
        }



        /// <summary>
        /// A linear search over all sources, including non-analog ones, since only the combo box
        /// views are filtered. Returns the first item with a matching ID, or null if there is none.
        /// </summary>
        private SWCOM.MPSOURCE FindAnalogSource(UInt16 Source_ID)
        {
            foreach (MPSOURCE item in AnalogSources)
            {
                if (item.ID == Source_ID)
                    return item;
            }

            return null;
        }

        private void SetUnitAnalog(int Nr)
        {
            // Labels are found by name with a hard cast, so a missing name throws at the Content
            // assignments. Nr is 1-based: output 1 reads AnalogOutputs[0].
            Label lMin = (Label)this.FindName("lSourceValueForOutputMinUnit" + Nr.ToString());
            Label lMax = (Label)this.FindName("lSourceValueForOutputMaxUnit" + Nr.ToString());
            MPSOURCE Source = FindAnalogSource(AnalogOutputs[Nr - 1].Source_ID);

            

            // A unit of "*" means the value is a power, so the configured power unit is shown
            // instead. Without a source the labels are left as they are.
            if ((Source != null) && Source.Einheit == "*")
            {
                lMin.Content = Config.BasicSettings.UnitPower;
                lMax.Content = Config.BasicSettings.UnitPower;
            }
            else if (Source != null)
            {
                lMin.Content = Source.Einheit;
                lMax.Content = Source.Einheit;
            }

            // The max-power unit label always shows the configured power unit, whatever the source
            // is.
            Label lMaxPower = (Label)this.FindName("lMaxPowerUnit" + Nr.ToString());
            lMaxPower.Content = Config.BasicSettings.UnitPower;
        }


        private void cbSource1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection that only removes items, such as clearing ItemsSource in RemoveBindings,
            // adds nothing and is ignored here.
            if (e.AddedItems.Count == 0)
                return;
            MPSOURCE SelectedSource = e.AddedItems[0] as MPSOURCE;

            if (SelectedSource == null)
                return;

            AnalogOutputTypeEntry SelectedOutputType = cbOutputType1.SelectedItem as AnalogOutputTypeEntry;

            // Source ID 0 shows the load setup panel, and SetMinMaxVisibility then hides the
            // min/max fields. Any other ID does the opposite.
            spSetupLoad1.Visibility = (SelectedSource.ID == 0) ? Visibility.Visible : Visibility.Collapsed;

            if (SelectedOutputType != null) SetMinMaxVisibility(SelectedSource, SelectedOutputType.OutputType, 1);
            
            SetUnitAnalog(1);
            // Also runs when the binding sets the selection, which is why ShowControl resets the
            // flag afterwards.
            ParameterGeändert = true;
        }

        /// <summary>
        /// Does the same for output 2 as cbSource1_SelectionChanged does for output 1, using the
        /// controls whose names end in 2.
        /// </summary>
        private void cbSource2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;
            MPSOURCE SelectedSource = e.AddedItems[0] as MPSOURCE;

            if (SelectedSource == null)
                return;

            AnalogOutputTypeEntry SelectedOutputType = cbOutputType2.SelectedItem as AnalogOutputTypeEntry;

            spSetupLoad2.Visibility = (SelectedSource.ID == 0) ? Visibility.Visible : Visibility.Collapsed;

            if (SelectedOutputType != null) SetMinMaxVisibility(SelectedSource, SelectedOutputType.OutputType, 2);

            SetUnitAnalog(2);
            ParameterGeändert = true;
        }


        private void SetMinMaxVisibility(MPSOURCE SelectedSource, AnalogOutputType SelectedOutputType, int AusgangNr)
        {
            Label lMin = this.FindName("lSourceValueForOutputMin" + AusgangNr.ToString()) as Label;
            Label lMax = this.FindName("lSourceValueForOutputMax" + AusgangNr.ToString()) as Label;
            DockPanel dpMin = this.FindName("dpSourceValueForOutputMin" + AusgangNr.ToString()) as DockPanel;
            DockPanel dpMax = this.FindName("dpSourceValueForOutputMax" + AusgangNr.ToString()) as DockPanel;
           {

                // Visibility depends only on the source ID: ID 0 collapses both labels and both
                // input panels, and any other ID shows them.
                Visibility vis = (SelectedSource.ID == 0) ? Visibility.Collapsed : Visibility.Visible;
                lMax.Visibility = vis;
                lMin.Visibility = vis;
                dpMax.Visibility = vis;
                dpMin.Visibility = vis;
            }
        }

        /// <summary>
        /// Updates the min/max captions of output 1 to match the signal range, e.g. I4_20mA gives
        /// the 4 mA and 20 mA captions. A type without a case leaves the captions as they were.
        /// </summary>
        private void cbOutputType1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;

            MPSOURCE SelectedSource = cbSource1.SelectedItem as MPSOURCE;
            AnalogOutputTypeEntry SelectedOutputType = e.AddedItems[0] as AnalogOutputTypeEntry;

            if (SelectedSource != null)
                SetMinMaxVisibility(SelectedSource, SelectedOutputType.OutputType, 1);
            
            
            
            switch (SelectedOutputType.OutputType)
            {
                case AnalogOutputType.U0_10V:
                    lSourceValueForOutputMin1.Content = ConfigAnalog_Res.Messwert_U0;
                    lSourceValueForOutputMax1.Content = ConfigAnalog_Res.Messwert_U10;
                    break;
                case AnalogOutputType.I0_20mA:
                    lSourceValueForOutputMin1.Content = ConfigAnalog_Res.Messwert_I0;
                    lSourceValueForOutputMax1.Content = ConfigAnalog_Res.Messwert_I20;
                    break;
                case AnalogOutputType.I4_20mA:
                    lSourceValueForOutputMin1.Content = ConfigAnalog_Res.Messwert_I4;
                    lSourceValueForOutputMax1.Content = ConfigAnalog_Res.Messwert_I20;
                    break;
            }

            ParameterGeändert = true;
        }

        /// <summary>
        /// Does the same for output 2 as cbOutputType1_SelectionChanged does for output 1.
        /// </summary>
        private void cbOutputType2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;

            MPSOURCE SelectedSource = cbSource2.SelectedItem as MPSOURCE;
            AnalogOutputTypeEntry SelectedOutputType = e.AddedItems[0] as AnalogOutputTypeEntry;

            if (SelectedSource != null)
                SetMinMaxVisibility(SelectedSource, SelectedOutputType.OutputType, 2);
            

            switch (SelectedOutputType.OutputType)
            {
                case AnalogOutputType.U0_10V:
                    lSourceValueForOutputMin2.Content = ConfigAnalog_Res.Messwert_U0;
                    lSourceValueForOutputMax2.Content = ConfigAnalog_Res.Messwert_U10;
                    break;
                case AnalogOutputType.I0_20mA:
                    lSourceValueForOutputMin2.Content = ConfigAnalog_Res.Messwert_I0;
                    lSourceValueForOutputMax2.Content = ConfigAnalog_Res.Messwert_I20;
                    break;
                case AnalogOutputType.I4_20mA:
                    lSourceValueForOutputMin2.Content = ConfigAnalog_Res.Messwert_I4;
                    lSourceValueForOutputMax2.Content = ConfigAnalog_Res.Messwert_I20;
                    break;
            }
            
            ParameterGeändert = true;
        }

        /// <summary>
        /// These handlers only set the flag. Validation runs when the OK command's CanExecute is
        /// queried.
        /// </summary>
        private void Float_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ParameterGeändert = true;
        }

        private void tbName_TextChanged(object sender, TextChangedEventArgs e)
        {
            ParameterGeändert = true;
        }
        private void cbPriorität_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ParameterGeändert = true;
        }
        private void udChangeRate_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ParameterGeändert = true;
        }

        /// <summary>
        /// Selecting all the text on focus makes typing replace the whole name.
        /// </summary>
        private void tbName_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).SelectAll();
        }





        #endregion

        private void cbPolarity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only sets the flag; the chosen value itself reaches the copy through the binding.
            ParameterGeändert = true;
        }

    }
}
