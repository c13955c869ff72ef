/*
 * Lets the user edit the first two analog outputs of an EMPQ configuration inside a host panel:
 * for each one, the source, the output type and the source values that map to the output minimum
 * and maximum. ShowControl swaps this control into the panel, copies Config.AnalogOutputs into
 * notifyable copies, binds the combo boxes and double text boxes to those copies, and paints
 * validation errors. Selection handlers keep visibility, unit labels and min/max captions in step
 * with the chosen source and output type, and they set ParameterGeändert. The OK command is
 * allowed only after a change with no validation errors; it writes new ANALOGOUTPUT objects back
 * into Config and marks it changed, while cancel drops the copies after an optional confirmation.
 * Both paths end in HideControl, which puts the displaced panel back and raises UserControlClosed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using FRAKO_Interfaces;
using SWCOM;
using System.Windows.Media;
using TELTATEC_WPF_Tools;
using FRAKO_Settings;
using System.Windows.Controls.Primitives;
using TalriTra;
using Syncfusion.Windows.Shared;
namespace EMPQ_Control
{
    public partial class ConfigAnalog : UserControl, IPartialConfigControl
    {
        public static RoutedCommand OK_Zurück = new RoutedCommand();
        public static RoutedCommand Abbruch_Zurück = new RoutedCommand();
        // Die Kopien der Ausgänge, die auf dem Control editiert werden
        private ANALOGOUTPUT_Notifyable[] AnalogOutputs;
        // Liste der analogen Quellen
        private List<MPSOURCE> AnalogSources = null;

        /// <summary>
        /// Panel that hosts this control while it is shown; ShowControl empties it and adds this
        /// control.
        /// </summary>
        public Panel ParentContainer { get; set; }
        /// <summary>
        /// The panel that was the first child of ParentContainer before ShowControl, kept so
        /// HideControl can put it back.
        /// </summary>
        public Panel ContainerToGoBack { get; set; }
        public Gerät GR { get; set; }
        public ConfigAnalog()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Stores the device and the caller's source list by reference; SetBinding later builds
        /// filtered views over that same list.
        /// </summary>
        public ConfigAnalog(Gerät_PNET GR, SWCOM.SWCOM_Base SWC, List<MPSOURCE> MPSources)
            : this()
        {
            this.GR = GR;
            // Liste der analogen Quellen kommt aus der Konfigurationsoberfläche
            AnalogSources = MPSources;
        }
        /// <summary>
        /// Offers one entry per AnalogOutputType value, Deactivated included, in the order
        /// Enum.GetValues returns them; SetBinding then binds the combo box through the entry's
        /// OutputType property.
        /// </summary>
        private void FillcbOutputType(ComboBox CB)
        {
            List<AnalogOutputTypeEntry> Datenquelle = new List<AnalogOutputTypeEntry>();
            foreach (AnalogOutputType ot in Enum.GetValues(typeof(AnalogOutputType)))
            {
                Datenquelle.Add(new AnalogOutputTypeEntry(ot));
            }
            CB.ItemsSource = Datenquelle;
        }
        /// <summary>
        /// Only sources flagged isAnalog appear in the source combo boxes; the others stay in
        /// AnalogSources but are filtered out of the views.
        /// </summary>
        private bool AnalogSourcesFilter(object o)
        {
            MPSOURCE MPS = o as MPSOURCE;
            return MPS.isAnalog;
        }
        /// <summary>
        /// Requires GetCopiesOfParams to have run first, because it binds to AnalogOutputs[0] and
        /// [1], so the configuration must hold at least two analog outputs.
        /// </summary>
        private void SetBinding()
        {
            // Each combo box gets its own view, so the filter, sorting and current position of one
            // channel do not affect the other.
            ListCollectionView Datasource = new ListCollectionView(AnalogSources);
            // Sorting by GroupName before Text keeps every group's entries together, so the
            // grouping below shows one header per group with its entries sorted by text.
            Datasource.SortDescriptions.Add(new SortDescription("GroupName", ListSortDirection.Ascending));
            Datasource.SortDescriptions.Add(new SortDescription("Text", ListSortDirection.Ascending));
            Datasource.GroupDescriptions.Add(new PropertyGroupDescription("GroupName"));
            Datasource.Filter = AnalogSourcesFilter;
            this.cbSource1.ItemsSource = Datasource;
            ListCollectionView Datasource2 = new ListCollectionView(AnalogSources);
            Datasource2.SortDescriptions.Add(new SortDescription("GroupName", ListSortDirection.Ascending));
            Datasource2.SortDescriptions.Add(new SortDescription("Text", ListSortDirection.Ascending));
            Datasource2.GroupDescriptions.Add(new PropertyGroupDescription("GroupName"));
            Datasource2.Filter = AnalogSourcesFilter;
            this.cbSource2.ItemsSource = Datasource2;

            // The source combo box selects by the source's ID and writes it into the copy's
            // Source_ID.
            FWTools.BindComboBox(this.cbSource1, this.AnalogOutputs[0], "Source_ID", "ID");
            FWTools.BindComboBox(this.cbSource2, this.AnalogOutputs[1], "Source_ID", "ID");
            FillcbOutputType(this.cbOutputType1);
            FillcbOutputType(this.cbOutputType2);
            FWTools.BindComboBox(this.cbOutputType1, this.AnalogOutputs[0], "OutputType", "OutputType");
            FWTools.BindComboBox(this.cbOutputType2, this.AnalogOutputs[1], "OutputType", "OutputType");
            FWTools.BindDoubleTextBox(this.tbSourceValueForOutputMin1, this.AnalogOutputs[0], "SourceValueForOutputMin");
            FWTools.BindDoubleTextBox(this.tbSourceValueForOutputMin2, this.AnalogOutputs[1], "SourceValueForOutputMin");
            FWTools.BindDoubleTextBox(this.tbSourceValueForOutputMax1, this.AnalogOutputs[0], "SourceValueForOutputMax");
            FWTools.BindDoubleTextBox(this.tbSourceValueForOutputMax2, this.AnalogOutputs[1], "SourceValueForOutputMax");
        }

        /// <summary>
        /// Kopiert die Ausgänge, so dass sie editierbar werden.
        /// Die Ausgänge müssen notifyable sein,
        /// damit das Binding aktiv mitbekommt, wenn sie gewechselt werden,
        /// damit die Controls dann auf "schon parametert" aktualisiert werden
        /// </summary>
        private void GetCopiesOfParams()
        {
            // The copy array has the same length as the configuration's array, even though only
            // indices 0 and 1 are bound.
            this.AnalogOutputs = new ANALOGOUTPUT_Notifyable[Config.AnalogOutputs.Length];
            // Und mit kopieren der Felder
            int next = 0;
            foreach (ANALOGOUTPUT Org in this.Config.AnalogOutputs)
            {
                ANALOGOUTPUT_Notifyable Copy = new ANALOGOUTPUT_Notifyable();
                CopyableObject.CopyObject(Org, ref Copy);
                this.AnalogOutputs[next++] = Copy;
            }
        }

        /// <summary>
        /// Builds a new ANALOGOUTPUT from each edited copy and stores it at the same index in
        /// Config.AnalogOutputs, so the configuration only changes here; cancelling never reaches
        /// this method and leaves the original objects in place.
        /// </summary>
        private void AcceptChangedParams()
        {
            int next = 0;
            foreach (ANALOGOUTPUT_Notifyable Copy in AnalogOutputs)
            {
                ANALOGOUTPUT Orginal = new ANALOGOUTPUT();
                CopyableObject.CopyObject(Copy, ref Orginal);
                Config.AnalogOutputs[next++] = Orginal;
            }
            // Marks the configuration as changed after all entries are replaced.
            Config.MarkChanged();
        }
        #region IPartialConfigControl Implementierung
        public EMPQ_SETTINGS Config { get; set; }

        public event UserControlClosedEventHandler UserControlClosed;
        /// <summary>
        /// Methode, die mit den eigenen Werten geladen werden muss. Gibt dann sich selbst zurück.
        /// </summary>
        /// <param name="ParentContainer">Placeholder, der aktiviert werden muss</param>
        /// <param name="IsConfigControl">Ist es das Konfig-Control selbst?</param>
        /// <returns>das kopierte Usercontrol</returns>
        public UserControl ShowControl(Panel ParentContainer, bool IsConfigControl, FRAKO_SETTINGS_BASE Config_Base)
        {
            this.ParentContainer = ParentContainer;
            this.IsConfigControl = true;
            this.Config = Config_Base as EMPQ_SETTINGS;
            // Expects the host panel to have at least one child and treats the first one as a
            // Panel; it is saved so HideControl can put it back.
            this.ContainerToGoBack = (Panel)ParentContainer.Children[0];
            if (IsConfigControl)
                this.IsConfigControlActive = true;
            // Clearing removes every child of the host, not only the saved one; HideControl puts
            // back only the saved one.
            ParentContainer.Children.Clear();
            ParentContainer.Children.Add(this);
            this.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            this.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            // The copies must exist before SetBinding, which binds the controls to them.
            GetCopiesOfParams();
            SetBinding();
            // Called only to paint the initial error styles; the returned list is not used here.
            FindControlsWithError();
            // Reset after the binding setup, so that selection-changed handlers raised while the
            // stored values load do not count as user edits and the OK command stays disabled.
            this.ParameterGeändert = false;
            return this;
        }
        /// <summary>
        /// Checks channels 1 and 2 and returns their error controls in one list; each call also
        /// repaints the error styles.
        /// </summary>
        private List<Control> FindControlsWithError()
        {
            List<Control> TempControlList = new List<Control>();
            TempControlList.AddRange(FindControlsWithError(1));
            TempControlList.AddRange(FindControlsWithError(2));
            return TempControlList;
        }
        /// <summary>
        /// Danach verschwindet das Usercontrol, dafür erscheint der Platzhalter wieder
        /// </summary>
        public void HideControl()
        {
            // Swaps this control out of the host panel and restores the panel ShowControl removed.
            ParentContainer.Children.Clear();
            ParentContainer.Children.Add(this.ContainerToGoBack);
            this.IsConfigControlActive = false;
            // Raised after the swap, so subscribers see the host panel in its restored state.
            if (UserControlClosed != null)
                UserControlClosed(this);
        }

        public bool ParameterGeändert { get; set; }

        public bool IsConfigControl { get; set; }

        public bool IsConfigControlActive { get; set; }

        #endregion

        #region private Methoden
        /// <summary>
        /// Sucht im angegebenen Ausgang nach Controls mit Formatfehler
        /// </summary>
        /// <param name="Ausgang">Nummer des Ausgangs (1 oder 2)</param>
        /// <returns></returns>
        private List<Control> FindControlsWithError(byte Ausgang)
        {
            // Control names are built from the channel number, so channel 2 looks up cbSource2,
            // cbOutputType2, tbSourceValueForOutputMin2 and tbSourceValueForOutputMax2; the method
            // expects both combo boxes to have a selection.
            ErrControl ErrCtrl = new ErrControl();
            ComboBox cbQuellen = this.FindName("cbSource" + Ausgang.ToString()) as ComboBox;
            MPSOURCE QuelleTemp = cbQuellen.SelectedItem as MPSOURCE;
            ComboBox cbOutputType = this.FindName("cbOutputType" + Ausgang.ToString()) as ComboBox;
            AnalogOutputType AusgangsTyp = (cbOutputType.SelectedItem as AnalogOutputTypeEntry).OutputType;
            DoubleTextBox MinTextBox = this.FindName("tbSourceValueForOutputMin" + Ausgang.ToString()) as DoubleTextBox;
            DoubleTextBox MaxTextBox = this.FindName("tbSourceValueForOutputMax" + Ausgang.ToString()) as DoubleTextBox;
            bool MinMaxEqual = false;
            bool MinOutOfRange = false;
            bool MaxOutOfRange = false;
            // Example: with a source range of 0 to 100, a minimum of -5 is out of range and the
            // box turns pink with the range message built from 0 and 100, while 50 passes.
            MinOutOfRange = MinTextBox.Value < QuelleTemp.Analog_Min || MinTextBox.Value > QuelleTemp.Analog_Max;
            FWTools.ShowControlInErrorStyle(MinTextBox,
                MinOutOfRange,
                Colors.Pink,
                string.Format(ConfigAnalog_Res.ErrNotInRange, QuelleTemp.Analog_Min, QuelleTemp.Analog_Max),
                Colors.White,
                null);
            if (MinOutOfRange)
                ErrCtrl.Add(MinTextBox);

            MaxOutOfRange = (MaxTextBox.Value < QuelleTemp.Analog_Min || MaxTextBox.Value > QuelleTemp.Analog_Max);
            FWTools.ShowControlInErrorStyle(MaxTextBox,
                MaxOutOfRange,
                Colors.Pink,
                string.Format(ConfigAnalog_Res.ErrNotInRange, QuelleTemp.Analog_Min, QuelleTemp.Analog_Max),
                Colors.White,
                null);
            if (MaxOutOfRange)
                ErrCtrl.Add(MaxTextBox);
            // Min und Max gleich
            MinMaxEqual = System.Math.Abs((MaxTextBox.Value - MinTextBox.Value).Value) < 1E-9 && AusgangsTyp != AnalogOutputType.Deactivated;
            // The min/max-equal style is applied only when the range check passed, so it does not
            // overwrite the out-of-range message on the same box.
            if (!MinOutOfRange)
                FWTools.ShowControlInErrorStyle(MinTextBox,
                    MinMaxEqual,
                    Colors.Pink,
                    ConfigAnalog_Res.ErrMinMaxEqual,
                    Colors.White,
                    null);
            if (MinMaxEqual)
                ErrCtrl.Add(MinTextBox);
            if (!MaxOutOfRange)
                FWTools.ShowControlInErrorStyle(MaxTextBox,
                    MinMaxEqual,
                    Colors.Pink,
                    ConfigAnalog_Res.ErrMinMaxEqual,
                    Colors.White,
                    null);
            if (MinMaxEqual)
                ErrCtrl.Add(MaxTextBox);
            // A box can be added both for its range and for min/max equality; callers only check
            // whether the list is empty.
            return ErrCtrl.ControlsWithErrors;
        }
        #endregion

        #region Commandbinding OK, Abbrechen
        private void cbOK_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Die Einstellungen landen per Reference Assignment in der Konfig
            this.AcceptChangedParams();
            this.HideControl();
        }

        private void cbOK_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Before initialization is complete the named controls are not ready, so the handler
            // leaves CanExecute at its default false.
            if (!(IsInitialized)) return;
            // OK is enabled only after an edit and when both channels pass validation; because
            // this query calls FindControlsWithError, the error styles are also refreshed each
            // time WPF queries the command.
            e.CanExecute = ParameterGeändert && FindControlsWithError().Count == 0;
        }

        private void cbAbbruch_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The confirmation appears only when something was edited; its default button is
            // Cancel, and only OK closes the control. Closing this way never copies the edits into
            // Config.
            if (!ParameterGeändert || MessageBox.Show(ConfigAnalog_Res.MsgAbbruchConfirmation, ConfigAnalog_Res.MsgHeaderWarnung, MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.Cancel) == MessageBoxResult.OK)
                HideControl();
        }

        private void cbAbbruch_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        #endregion
        /// <summary>
        /// Beim Ändern im Userinterface wird der Button OK freigegeben
        /// </summary>
        private void Float_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ParameterGeändert = true;
        }


        /// <summary>
        /// A source with ID 0 counts as no source: the output-type label and combo box are hidden,
        /// and the min/max fields show only when a real source is chosen and the output type is not
        /// Deactivated.
        /// </summary>
        private void cbSource1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0) return;
            MPSOURCE SelectedMPQuelle = e.AddedItems[0] as MPSOURCE;
            Visibility SourceSelected = SelectedMPQuelle.ID == 0 ? Visibility.Collapsed : Visibility.Visible;
            // If no output type is selected yet, it is treated as Deactivated, which keeps the
            // min/max fields hidden.
            AnalogOutputType SelectedType = cbOutputType1.SelectedItem == null ? AnalogOutputType.Deactivated : ((AnalogOutputTypeEntry)cbOutputType1.SelectedItem).OutputType;
            Visibility MinMaxVisible = (SourceSelected == Visibility.Visible && SelectedType != AnalogOutputType.Deactivated) ? Visibility.Visible : Visibility.Collapsed;
            SetMinMaxVisibility_CH1(MinMaxVisible);
            this.lOutputType1.Visibility = SourceSelected;
            this.cbOutputType1.Visibility = SourceSelected;
            string Name;
            string Einheit;
            // Only the unit is used; both min and max unit labels show it.
            EMPQ_Tools.GetNameUndEinheit(SelectedMPQuelle, Config, out Name, out Einheit);
            this.lSourceValueForOutputMinUnit1.Content = Einheit;
            this.lSourceValueForOutputMaxUnit1.Content = Einheit;
            ParameterGeändert = true;
        }

        /// <summary>
        /// Same steps as channel 1, applied to the controls ending in 2.
        /// </summary>
        private void cbSource2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0) return;
            MPSOURCE SelectedMPQuelle = e.AddedItems[0] as MPSOURCE;
            Visibility SourceSelected = SelectedMPQuelle.ID == 0 ? Visibility.Collapsed : Visibility.Visible;
            AnalogOutputType SelectedType = cbOutputType2.SelectedItem == null ? AnalogOutputType.Deactivated : ((AnalogOutputTypeEntry)cbOutputType2.SelectedItem).OutputType;
            Visibility MinMaxVisible = (SourceSelected == this.Visibility && SelectedType != AnalogOutputType.Deactivated) ? Visibility.Visible : Visibility.Collapsed;
            SetMinMaxVisibility_CH2(MinMaxVisible);
            this.lOutputType2.Visibility = SourceSelected;
            this.cbOutputType2.Visibility = SourceSelected;
            string Name;
            string Einheit;
            EMPQ_Tools.GetNameUndEinheit(SelectedMPQuelle, Config, out Name, out Einheit);
            this.lSourceValueForOutputMinUnit2.Content = Einheit;
            this.lSourceValueForOutputMaxUnit2.Content = Einheit;
            ParameterGeändert = true;
        }
        /// <summary>
        /// Shows or hides the captions, text boxes and unit labels for channel 1's min and max
        /// values together.
        /// </summary>
        private void SetMinMaxVisibility_CH1(Visibility MinMaxVisible)
        {
            this.lSourceValueForOutputMin1.Visibility = MinMaxVisible;
            this.lSourceValueForOutputMax1.Visibility = MinMaxVisible;
            this.tbSourceValueForOutputMax1.Visibility = MinMaxVisible;
            this.tbSourceValueForOutputMin1.Visibility = MinMaxVisible;
            this.lSourceValueForOutputMaxUnit1.Visibility = MinMaxVisible;
            this.lSourceValueForOutputMinUnit1.Visibility = MinMaxVisible;
        }
        private void SetMinMaxVisibility_CH2(Visibility MinMaxVisible)
        {
            this.lSourceValueForOutputMin2.Visibility = MinMaxVisible;
            this.lSourceValueForOutputMax2.Visibility = MinMaxVisible;
            this.tbSourceValueForOutputMax2.Visibility = MinMaxVisible;
            this.tbSourceValueForOutputMin2.Visibility = MinMaxVisible;
            this.lSourceValueForOutputMaxUnit2.Visibility = MinMaxVisible;
            this.lSourceValueForOutputMinUnit2.Visibility = MinMaxVisible;
        }

        /// <summary>
        /// Example: choosing I4_20mA shows the min/max fields with the 4 mA and 20 mA captions,
        /// while Deactivated hides them and leaves the captions as they were.
        /// </summary>
        private void cbOutputType1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0) return;
            AnalogOutputType SelectedType = (e.AddedItems[0] as AnalogOutputTypeEntry).OutputType;
            Visibility MinMaxVisible = SelectedType != AnalogOutputType.Deactivated ? Visibility.Visible : Visibility.Collapsed;
            SetMinMaxVisibility_CH1(MinMaxVisible);
            switch (SelectedType)
            {
                case AnalogOutputType.Deactivated:
                    break;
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
                default:
                    break;
            }
            ParameterGeändert = true;
        }

        /// <summary>
        /// Same steps as channel 1, applied to the channel 2 captions and fields.
        /// </summary>
        private void cbOutputType2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0) return;
            AnalogOutputType SelectedType = (e.AddedItems[0] as AnalogOutputTypeEntry).OutputType;
            Visibility MinMaxVisible = SelectedType != AnalogOutputType.Deactivated ? Visibility.Visible : Visibility.Collapsed;
            SetMinMaxVisibility_CH2(MinMaxVisible);
            switch (SelectedType)
            {
                case AnalogOutputType.Deactivated:
                    break;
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
                default:
                    break;
            }
            ParameterGeändert = true;
        }

    }
}
