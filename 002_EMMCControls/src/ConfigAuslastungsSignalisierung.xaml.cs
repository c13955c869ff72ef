/*
 * Lets the user edit the load-state signalling settings: one output channel each for green, yellow
 * and red, plus the yellow and red thresholds. ShowControl puts this control into the host panel
 * in place of its first child, copies Config.LoadStateSignalingSettings into a private working
 * copy and binds the controls to that copy. OK writes the copy back and marks Config changed;
 * cancel drops it, asking first if anything was edited. The three combo boxes each filter
 * Config.OutputChannels so that a channel used elsewhere is hidden. The shared field
 * ComboBoxToFilterItems tells the filter which combo box is being filtered, and
 * NoSelectionChangedEvent blocks re-entrant selection handling.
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
using GARNENO_Settings;
using TalriTra;
using TELTATEC_WPF_Tools;
using SWCOM;

namespace EMMC_Controls
{
    /// <summary>
    /// Interaktionslogik für ConfigAuslastungsSignalisierung.xaml
    /// </summary>
    public partial class ConfigAuslastungsSignalisierung : UserControl, IPartialConfigControl
    {
        /// <summary>
        /// Raised by HideControl after the host panel's former content has been restored.
        /// </summary>
        public event UserControlClosedEventHandler UserControlClosed;

        public Panel ParentContainer { get; set; }
        /// <summary>
        /// Holds the host panel's first child as it was before ShowControl, so HideControl can put
        /// it back.
        /// </summary>
        public Panel ContainerToGoBack { get; set; }
        public Gerät GR { get; set; }
        public EMMC_SETTINGS Config { get; set; }
        /// <summary>
        /// Set by any channel selection or threshold change and cleared at the end of ShowControl.
        /// OK is enabled only while this is true, and cancel asks for confirmation only while it is
        /// true.
        /// </summary>
        public bool ParameterGeändert { get; set; }
        public bool IsConfigControl {get; set;}
        /// <summary>
        /// Set by ShowControl only when its IsConfigControl argument is true; HideControl clears
        /// it.
        /// </summary>
        public bool IsConfigControlActive { get; set; }
        #region Eigenschaften

        /// <summary>
        /// Working copy that the controls edit; Config is left untouched until AcceptChangedParams.
        /// </summary>
        private LOADSTATESIGNALING_SETTINGS LoadStateSignalingSettings;

        #endregion

        #region Commands

        public static RoutedCommand OK_Zurück = new RoutedCommand();
        public static RoutedCommand Abbruch_Zurück = new RoutedCommand();

        #endregion

        #region Events

        public ConfigAuslastungsSignalisierung()
            : base()
        {
            InitializeComponent();
        }

        public ConfigAuslastungsSignalisierung(Gerät_PNET GR)
            : this()
        {
            this.GR = GR;
        }

        #endregion

        #region Methoden

        /// <summary>
        /// Each combo box gets its own view over Config.OutputChannels, sorted by Name, so each can
        /// be filtered and refreshed on its own. ComboBoxToFilterItems is set before ItemsSource is
        /// assigned because assigning ItemsSource runs SearchFilterAusgänge, which reads that
        /// field. The flag keeps selection changes caused by binding out of
        /// Channel_SelectionChanged, and the finally block clears it even on an exception.
        /// </summary>
        private void SetBinding()
        {
            NoSelectionChangedEvent = true;
            try
            {
                ListCollectionView LCVAusgänge = new ListCollectionView(Config.OutputChannels);
                LCVAusgänge.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                ComboBoxToFilterItems = cbChannelGreen;
                LCVAusgänge.Filter = SearchFilterAusgänge;
                ComboBoxToFilterItems.ItemsSource = LCVAusgänge;
                FWTools.BindComboBox(ComboBoxToFilterItems, LoadStateSignalingSettings, "ChannelGreen_ID", "ID");

                LCVAusgänge = new ListCollectionView(Config.OutputChannels);
                LCVAusgänge.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                ComboBoxToFilterItems = cbChannelYellow;
                LCVAusgänge.Filter = SearchFilterAusgänge;
                ComboBoxToFilterItems.ItemsSource = LCVAusgänge;
                FWTools.BindComboBox(ComboBoxToFilterItems, LoadStateSignalingSettings, "ChannelYellow_ID", "ID");

                LCVAusgänge = new ListCollectionView(Config.OutputChannels);
                LCVAusgänge.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                ComboBoxToFilterItems = cbChannelRed;
                LCVAusgänge.Filter = SearchFilterAusgänge;
                ComboBoxToFilterItems.ItemsSource = LCVAusgänge;
                FWTools.BindComboBox(ComboBoxToFilterItems, LoadStateSignalingSettings, "ChannelRed_ID", "ID");

                // Both thresholds are bound straight to properties of the working copy.
                FWTools.BindDoubleTextBox(tbThreshholdYellow, LoadStateSignalingSettings, "ThreshholdYellow");
                FWTools.BindDoubleTextBox(tbThreshholdRed, LoadStateSignalingSettings, "ThreshholdRed");
            }
            finally
            {
                NoSelectionChangedEvent = false;
            }

        }

        /// <summary>
        /// Detaches the controls from the working copy of an earlier ShowControl call before
        /// GetCopiesOfParams replaces that copy.
        /// </summary>
        private void RemoveBindings()
        {
            // While an ItemsSource is null, Channel_SelectionChanged returns at its null check, so
            // selection changes caused here do no cross-refreshing.
            cbChannelYellow.ItemsSource = null;
            cbChannelRed.ItemsSource = null;
            FWTools.Remove_ComboxSelectedValueBinding(cbChannelGreen);
            FWTools.Remove_ComboxSelectedValueBinding(cbChannelYellow);
            FWTools.Remove_ComboxSelectedValueBinding(cbChannelRed);
            FWTools.Remove_DoubleTextBoxBinding(tbThreshholdYellow);
            FWTools.Remove_DoubleTextBoxBinding(tbThreshholdRed);
        }

        private void GetCopiesOfParams()
        {
            // A fresh object is filled from Config, so later edits land only on this copy.
            LoadStateSignalingSettings = new LOADSTATESIGNALING_SETTINGS();
            CopyableObject.CopyObject(Config.LoadStateSignalingSettings, ref  LoadStateSignalingSettings);
        }

        private void AcceptChangedParams()
        {
            // Writes the edited copy back into Config and then flags Config as changed.
            CopyableObject.CopyObject(LoadStateSignalingSettings, ref Config.LoadStateSignalingSettings);
            Config.MarkChanged();
        }
        /// <summary>
        /// Prüft, ob ein Ausgang in den Ausgangs-Comboboxen genutzt ist
        /// Diese Methode wird von einem Filter für die ComboBoxen genutzt
        /// </summary>
        /// <param name="OCH"></param>
        /// <returns></returns>
        private bool OutputChannelInUse(OUTPUTCHANNEL OCH)
        {
            // Entries of type LOADSTATESIGNALING_SETTINGS from IsUsedByEx are dropped because they
            // reflect the stored settings, not the edits; the working copy is checked below
            // instead. Example: Config has channel 5 as red, but the user set red to none in the
            // copy. The stored entry is ignored and channel 5 is listed again.
            List<EMLSETTINGS_MEMBER> EMLItemList = OCH.IsUsedByEx(Config, true);
            List<EMLSETTINGS_MEMBER> EMLItemList1 = new List<EMLSETTINGS_MEMBER>();
            foreach (EMLSETTINGS_MEMBER ESM in EMLItemList)
            {
                if (ESM is LOADSTATESIGNALING_SETTINGS)
                {
                    continue;
                }
                else
                {
                    EMLItemList1.Add(ESM);
                }
            }
            // The combo box currently being filtered is excluded, so its own selection stays in
            // its list. Example: while filtering yellow with green=3 and yellow=4, channel 3 is
            // hidden and channel 4 stays.
            if ((ComboBoxToFilterItems != cbChannelGreen && LoadStateSignalingSettings.ChannelGreen_ID == OCH.ID) ||
                 (ComboBoxToFilterItems != cbChannelYellow && LoadStateSignalingSettings.ChannelYellow_ID == OCH.ID) ||
                 (ComboBoxToFilterItems != cbChannelRed && LoadStateSignalingSettings.ChannelRed_ID == OCH.ID))
            {
                EMLItemList1.Add(LoadStateSignalingSettings);
            }
            return (EMLItemList1.Count > 0);
        }
        /// <summary>
        /// Filter für die Ausgangs-Comboboxen
        /// Die Elemente werden in den ComboBoxen nur aufgelistet, wenn sie nicht schon genutzt werden
        /// </summary>
        /// <param name="Sender"></param>
        /// <returns></returns>
        private bool SearchFilterAusgänge(object Sender)
        {
            // Items that are not OUTPUTCHANNEL are hidden. ID 0 is always shown, so every combo
            // box can be cleared.
            OUTPUTCHANNEL Ausgang = Sender as OUTPUTCHANNEL;

            if (Ausgang == null)
            {
                return false;
            }
            if (Ausgang.ID == 0)
	            {
                    return true;//kein Ausgang, "----"
	            }
            return !OutputChannelInUse(Ausgang);
        }

        /// <summary>
        /// Schwellwert-Textboxen prüfen, Ausgangs-Comboboxen prüfen
        /// </summary>
        /// <returns>Liste der Controls mit Eingabefehlern</returns>
        private List<Control> FindControlsWithError()
        {
            // Yellow must lie in the range from -999999 to the current red value, and red in the
            // range from the current yellow value to 999999. Example: yellow=50 and red=40 fail
            // both checks, so both text boxes are flagged. Each control is styled pink with a
            // message when it fails, and the style is reset when it passes.
            List<Control> ctrl = new List<Control>();
            bool err = false;
            double d1 = -999999;
            double d2 = (double)tbThreshholdRed.Value;
            err = DoubleValidationRule.Check(tbThreshholdYellow.Text, d1, d2) != ValidationResult.ValidResult;
            FWTools.ShowControlInErrorStyle(tbThreshholdYellow, err, Colors.Pink, String.Format(ConfigAuslastungsSignalisierung_Res.ErrTxtGrenzwertUngültig, d1, d2));
            if (err)
            {
                ctrl.Add(tbThreshholdYellow);
            }
            d1 = (double)tbThreshholdYellow.Value;
            d2 = 999999;
            err = DoubleValidationRule.Check(tbThreshholdRed.Text, d1, d2) != ValidationResult.ValidResult;
            FWTools.ShowControlInErrorStyle(tbThreshholdRed, err, Colors.Pink, String.Format(ConfigAuslastungsSignalisierung_Res.ErrTxtGrenzwertUngültig, d1, d2));
            if (err)
            {
                ctrl.Add(tbThreshholdRed);
            }

            // The channel check comes from AusgängeOK; see there for the all-or-none rule.
            err = !AusgängeOK(cbChannelGreen);
            FWTools.ShowControlInErrorStyle(cbChannelGreen, err, Colors.Pink, ConfigAuslastungsSignalisierung_Res.ErrTxtKeinAusgangAusgewählt);
            if (err)
            {
                ctrl.Add(cbChannelGreen);
            }

            err = !AusgängeOK(cbChannelYellow);
            FWTools.ShowControlInErrorStyle(cbChannelYellow, err, Colors.Pink, ConfigAuslastungsSignalisierung_Res.ErrTxtKeinAusgangAusgewählt);
            if (err)
            {
                ctrl.Add(cbChannelYellow);
            }

            err = !AusgängeOK(cbChannelRed);
            FWTools.ShowControlInErrorStyle(cbChannelRed, err, Colors.Pink, ConfigAuslastungsSignalisierung_Res.ErrTxtKeinAusgangAusgewählt);
            if (err)
            {
                ctrl.Add(cbChannelRed);
            }

            return ctrl;
        }

        /// <summary>
        /// A combo box with a real channel (ID &gt; 0) passes at once. One with no channel passes
        /// only if the counted other combo boxes also have none. With the three combo boxes passed
        /// in here, the result means all three colours are assigned or none is. Example: green=3,
        /// yellow=0, red=5 flags only yellow.
        /// </summary>
        private bool AusgängeOK(Control Cl)
        {
            int AusgänkeBenutztZaehler = 0;
            if (cbChannelGreen.SelectedItem is OUTPUTCHANNEL && (cbChannelGreen.SelectedItem as OUTPUTCHANNEL).ID > 0)
            {
                AusgänkeBenutztZaehler++;
                if (Cl == cbChannelGreen)
                {
                    return true;
                }
            }
            if (cbChannelYellow.SelectedItem is OUTPUTCHANNEL && (cbChannelYellow.SelectedItem as OUTPUTCHANNEL).ID > 0)
            {
                AusgänkeBenutztZaehler++;
                if (Cl == cbChannelYellow)
                {
                    return true;
                }
            }
            if (cbChannelRed.SelectedItem is OUTPUTCHANNEL && (cbChannelRed.SelectedItem as OUTPUTCHANNEL).ID > 0)
            {
                AusgänkeBenutztZaehler++;
                if (Cl == cbChannelRed)
                {
                    return true;
                }
            }
            return ((AusgänkeBenutztZaehler == 0) || (AusgänkeBenutztZaehler == 3));
        }

        #endregion

        #region Implementierung von IPartialConfigControl

        /// <summary>
        /// The order matters. The panel content is swapped, old bindings are removed, a fresh copy
        /// is taken and the controls are bound to it. ParameterGeändert is cleared last, so value
        /// changes raised while binding do not count as edits. The IsConfigControl property is set
        /// to true whatever the argument is.
        /// </summary>
        public System.Windows.Controls.UserControl ShowControl(System.Windows.Controls.Panel ParentContainer, bool IsConfigControl, GARNENO_SETTINGS_BASE Config_Base)
        {
            this.ParentContainer = ParentContainer;
            this.IsConfigControl = true;//Nur um zu erkennen, ob es die neue InitialSetting-Version ist.
            // Only the first child is kept for HideControl, and the cast throws if that child is
            // not a Panel.
            ContainerToGoBack = (Panel)ParentContainer.Children[0];
            if (IsConfigControl)//Wahr für die Parametrierung, Falsch für die Erstinbetriebnahme
            {//!!Hier nur für die Gerätekonfiguration wichtig!!
                IsConfigControlActive = true;
            }
            ParentContainer.Children.Clear();
            ParentContainer.Children.Add(this);
            VerticalAlignment = VerticalAlignment.Stretch;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            Config = Config_Base as EMMC_SETTINGS;

            RemoveBindings();
            GetCopiesOfParams();
            SetBinding();
            // Both threshold unit labels show the power unit from the basic settings.
            this.lThreshholdYellowUnit.Content = Config.BasicSettings.UnitPower;
            this.lThreshholdRedUnit.Content = Config.BasicSettings.UnitPower;
            ParameterGeändert = false;
            return this;
        }

        /// <summary>
        /// Puts back the child saved by ShowControl and then notifies listeners.
        /// </summary>
        public void HideControl()
        {
            ParentContainer.Children.Clear();
            ParentContainer.Children.Add(ContainerToGoBack);
            IsConfigControlActive = false;
            if (UserControlClosed != null)
            {
                UserControlClosed(this);
            }
        }

        #endregion

        #region Methoden

        /// <summary>
        /// Verbundelement aller Ausgangswahl-Comboboxen ändern sich, wenn
        /// ein Ausgang ausgewählt wird.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Channel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (NoSelectionChangedEvent)
            {
                return;
            }
            if (cbChannelGreen.ItemsSource == null || cbChannelYellow.ItemsSource == null || cbChannelRed.ItemsSource==null)
            {
                //Ausgänge auf keinen Fall an diesem Objekt setzen.
                //Passiert aber beim Ändern der Anzahl Ausgänge bzw. nach der Initialisierung (CopyObject)
                return;
            }
            // Refresh and UpdateTarget below raise selection changes on the other combo boxes; the
            // flag makes those calls return at the first check instead of recursing.
            NoSelectionChangedEvent = true;
            try
            {
                ComboBox Sndr = sender as ComboBox;
                // For each combo box other than the sender, ComboBoxToFilterItems is pointed at
                // it, its view is refreshed so the filter runs with the new selection, and
                // UpdateTarget sets its selection again from the working copy. Example: picking
                // channel 2 in green removes channel 2 from the yellow and red lists.
                if (Sndr != this.cbChannelGreen)
                {//alle anderen Ausgangswahl-Comboboxen aktualisieren
                    ComboBoxToFilterItems=cbChannelGreen;
                    (cbChannelGreen.ItemsSource as ListCollectionView).Refresh();
                    cbChannelGreen.GetBindingExpression(Selector.SelectedValueProperty).UpdateTarget();
                }

                if (Sndr != this.cbChannelYellow)
                {//alle anderen Ausgangswahl-Comboboxen aktualisieren
                    ComboBoxToFilterItems = this.cbChannelYellow;
                    (this.cbChannelYellow.ItemsSource as ListCollectionView).Refresh();
                    this.cbChannelYellow.GetBindingExpression(Selector.SelectedValueProperty).UpdateTarget();
                }

                if (Sndr != this.cbChannelRed)
                {//alle anderen Ausgangswahl-Comboboxen aktualisieren
                    ComboBoxToFilterItems = this.cbChannelRed;
                    (cbChannelRed.ItemsSource as ListCollectionView).Refresh();
                    this.cbChannelRed.GetBindingExpression(Selector.SelectedValueProperty).UpdateTarget();
                }
            }
            finally
            {
                // Runs in finally, so the edit flag is set and blocking is lifted even when a
                // refresh throws.
                ParameterGeändert = true;
                NoSelectionChangedEvent = false;
            }
        }
        /// <summary>
        /// Eingabefeld wurde geändert
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private void Treshhold_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ParameterGeändert = true;
        }

        private ComboBox ComboBoxToFilterItems;
        private bool NoSelectionChangedEvent;

        #endregion
        #region Neue Commands
        /// <summary>
        /// Accepts before hiding, so Config already holds the edits when UserControlClosed is
        /// raised.
        /// </summary>
        private void cbOK_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChangedParams();
            HideControl();
        }

        private void cbOK_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {//Hier wird geprüft, ob alle Eingaben richtig sind.
            // The query can arrive before initialisation finishes. Returning leaves CanExecute at
            // its default of false.
            if(!IsInitialized)
            {
                return;
            }
            // FindControlsWithError also applies the error styles, so each requery refreshes the
            // highlighting.
            e.CanExecute = (FindControlsWithError().Count == 0) && (ParameterGeändert);
        }

        private void cbAbbruch_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The default button is Cancel. Confirming only hides the control; the working copy is
            // dropped and Config is not touched.
            if (ParameterGeändert)
            {
                MessageBoxResult MBR = MessageBox.Show(ConfigAuslastungsSignalisierung_Res.MsgAbbruchConfirmation, ConfigAuslastungsSignalisierung_Res.MsgHeaderWarnung, MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.Cancel);
                if (MBR != MessageBoxResult.OK)
                {
                    return;
                }
            }

            HideControl();
        }

        private void cbAbbruch_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        #endregion
    }
}
