/*
 * Edits the events, actions and event-to-action links of an EMPQ_SETTINGS configuration in a WPF
 * user control that stands in for a host panel's first child while it is open. ShowControl copies
 * the three configuration lists into observable collections and binds the editor controls to two
 * working objects, AktEvent and AktAction. Add and Replace copy a working object into a new list
 * entry. The routed commands' CanExecute handlers run validation that also paints bad controls and
 * grid cells pink, and dirty flags decide which commands are enabled. OK writes the collections
 * back through AcceptChangedParams before HideControl restores the panel; Abbruch only restores
 * it.
 */
using System;
using System.Collections.Generic;
using TELTATEC_WPF_Tools;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using SWCOM;
using GARNENO_Interfaces;
using GARNENO_Settings;
using Microsoft.Windows.Controls;
using System.Collections.ObjectModel;

namespace EMPQ_Control
{
    /// <summary>
    /// Interaktionslogik für configereignisse.xaml
    /// </summary>
    public partial class ConfigEreignisse : UserControl, IPartialConfigControl
    {
        #region Dienende Elemente
        /// <summary>
        /// Working copies of the configuration's events, actions and links. All edits go here, and
        /// the configuration is only rewritten from them when OK runs AcceptChangedParams.
        /// </summary>
        readonly ObservableCollection<Event_Notifyable> Events = new ObservableCollection<Event_Notifyable>();
        /// <summary>
        /// Besides the configured actions, this holds a placeholder ACT_NONE entry with ID 0 that
        /// GetCopiesOfParams inserts. An empty action slot in a link (ID 0) therefore matches this
        /// entry in lookups.
        /// </summary>
        readonly ObservableCollection<Action_Notifyable> Actions = new ObservableCollection<Action_Notifyable>();
        /// <summary>
        /// Each link refers to one event and up to three actions by ID, not by reference. Replace
        /// keeps IDs stable, and Delete is blocked while a link still uses an entry.
        /// </summary>
        readonly ObservableCollection<EventControlledAction_Notifyable> EventControlledActions = new ObservableCollection<EventControlledAction_Notifyable>();
        #endregion

        #region Variablen
        /// <summary>
        /// The measuring point sources that every Event_Notifyable, Action_Notifyable and source
        /// list is built from. The parameterless constructor leaves this null, and SetBinding then
        /// returns before binding anything.
        /// </summary>
        private List<MPSOURCE> MPSources;
        /// <summary>
        /// gibt an, ob beim Verlassen des Ereignisfensters die neuen Daten übernommen werden sollen
        /// oder nicht. D.h. ob sich wärend des Benutzens des Ereignisfenster irgendein Element verändert hat.
        /// </summary>
        public Boolean ParameterGeändert { get; set; }

        #region Variablen der Ereignisseite
        /// <summary>
        /// Editing buffer that the event controls bind to. Selecting a list entry copies it in, and
        /// Add/Replace copy it out into a fresh Event_Notifyable, so list entries never share this
        /// object.
        /// </summary>
        private Event_Notifyable AktEvent;
        /// <summary>
        /// Set by the change handlers of the event controls and cleared after New, Add, Replace or
        /// loading a list entry. Add and Replace for events are only enabled while it is true.
        /// </summary>
        private Boolean AktEventGeändert = false;             // gibt an ob an dem AktEvent Merkmal etwas verändert worden ist
        #endregion

        #region Variablen der Aktionsseite
        /// <summary>
        /// Editing buffer for the action page. It plays the same role as AktEvent, and its
        /// MeteringMPs collection also backs the selected measuring point list.
        /// </summary>
        private Action_Notifyable AktAction;
        /// <summary>
        /// Set by the action page's change handlers and by adding or removing measuring points. It
        /// gates the Add and Replace action commands.
        /// </summary>
        private Boolean AktActionGeändert = false;            // gibt an ob an dem AktAction Merkmal etwas verändert worden ist
        #endregion
        #endregion

        #region Command Definition
        /// <summary>
        /// Each command below has an Executed and a CanExecute handler named after it. WPF
        /// requeries CanExecute often, so the validation those handlers run also keeps the pink
        /// error styling up to date.
        /// </summary>
        public static RoutedCommand OK_Zurück = new RoutedCommand();
        public static RoutedCommand Abbruch_Zurück = new RoutedCommand();

        /// <summary>
        /// Bulk command that creates or updates a whole set of limit-exceeding events from a fixed
        /// percentage table; see AddHarmonicsLimitExceedingEvents.
        /// </summary>
        public static RoutedCommand Add_HarmonicsLimitExceedingEvents = new RoutedCommand();

        public static RoutedCommand NewEvent = new RoutedCommand();
        public static RoutedCommand AddEvent = new RoutedCommand();
        public static RoutedCommand ReplaceEvent = new RoutedCommand();
        public static RoutedCommand DeleteEvent = new RoutedCommand();

        public static RoutedCommand NewAction = new RoutedCommand();
        public static RoutedCommand AddAction = new RoutedCommand();
        public static RoutedCommand ReplaceAction = new RoutedCommand();
        public static RoutedCommand DeleteAction = new RoutedCommand();

        public static RoutedCommand AddMP = new RoutedCommand();
        public static RoutedCommand DeleteMP = new RoutedCommand();

        public static RoutedCommand NewEventControlledAction = new RoutedCommand();
        public static RoutedCommand AddEventControlledAction = new RoutedCommand();
        public static RoutedCommand ReplaceEventControlledAction = new RoutedCommand();
        public static RoutedCommand DeleteEventControlledAction = new RoutedCommand();
        #endregion

        /// <summary>
        /// InitializeComponent creates the named controls. IsInitialized is still checked in
        /// SetBinding and the CanExecute handlers, because commands can be queried before this
        /// finishes.
        /// </summary>
        public ConfigEreignisse()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Chains to the parameterless constructor so the controls exist first. The device is
        /// stored in GR, whose Version later decides whether grAnhang is shown, and MPSources must
        /// be set here, before ShowControl builds the working objects from it.
        /// </summary>
        public ConfigEreignisse(Gerät_PNET GR, SWCOM_Base SWC, List<MPSOURCE> MPSources)
            : this()
        {
            this.GR = GR;
            this.MPSources = MPSources;
        }

        #region Public Eigenschaften
        #region IPartialConfigControl Interface
        public System.Windows.Controls.Panel ParentContainer { get; set; }
        public System.Windows.Controls.Panel ContainerToGoBack { get; set; }
        public Gerät GR { get; set; }
        public EMPQ_SETTINGS Config { get; set; }

        /// <summary>
        /// Swaps this control into ParentContainer and loads the data. The steps run in a fixed
        /// order: save the current first child, replace the panel content, copy the parameters,
        /// bind, and reset the dirty flags last.
        /// </summary>
        public UserControl ShowControl(System.Windows.Controls.Panel ParentContainer, Boolean IsConfigControl, GARNENO_SETTINGS_BASE Config_Base)
        {
            this.ParentContainer = ParentContainer;
            this.IsConfigControl = true;
            // The as cast gives null if the settings object is not an EMPQ_SETTINGS. Config is
            // then dereferenced in GetCopiesOfParams, so callers must pass EMPQ settings.
            this.Config = Config_Base as EMPQ_SETTINGS;

            // The working objects are created with default types (limit exceeding, e-mail) before
            // SetBinding, because SetBinding binds every editor control to these exact instances.
            // Replacing them later would detach the bindings.
            AktEvent = new Event_Notifyable(MPSources, Config, new E_LIMITEXCEEDING());
            AktAction = new Action_Notifyable(MPSources, Config, new ACT_EMAIL());

            // The first child is saved before Children.Clear below so HideControl can put it back.
            // This requires the panel to have at least one child and that child to be a Panel, or
            // the index or the cast throws.
            ContainerToGoBack = (System.Windows.Controls.Panel)ParentContainer.Children[0];

            if (IsConfigControl)
                IsConfigControlActive = true;

            ParentContainer.Children.Clear();
            ParentContainer.Children.Add(this);
            VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            // Must run before SetBinding: the list boxes and grid are bound to the collections
            // this fills, and validation looks up IDs in them.
            GetCopiesOfParams();
            SetBinding();

            /* die Erstellung von Ereignissen, die sich auf Werte des 4. Anhangs beziehen gibt es erst ab Firmwareversion 159 */
            grAnhang.Visibility = GR.Version >= 159 ? Visibility.Visible : Visibility.Collapsed;

            // The flags are cleared after binding because filling combo boxes, binding them and
            // the final CopyFrom calls in SetBinding fire change handlers that set these flags.
            // Freshly opened data therefore starts as unchanged, so OK stays disabled until a real
            // edit.
            ParameterGeändert = false;
            AktEventGeändert = false;
            AktActionGeändert = false;
            return this;
        }

        /// <summary>
        /// Restores the panel content saved in ShowControl and raises UserControlClosed. It does
        /// not write anything back; the OK handler calls AcceptChangedParams before calling this.
        /// </summary>
        public void HideControl()
        {
            ParentContainer.Children.Clear();
            ParentContainer.Children.Add(ContainerToGoBack);
            IsConfigControlActive = false;
            if (UserControlClosed != null) UserControlClosed(this);
        }

        public Boolean IsConfigControl { get; set; }
        public Boolean IsConfigControlActive { get; set; }

        public event UserControlClosedEventHandler UserControlClosed;
        #endregion
        #endregion

        #region Dienende Funktionen
        #region variablen
        private bool InitErrors = false;
        #endregion

        #region Fehlersuche
        /// <summary>
        /// Validates the event page for the current AktEvent.Type, styles each checked control pink
        /// with a message or back to white, and returns the controls in error.
        /// cbAddEvent_CanExecute and cbReplaceEvent_CanExecute treat an empty list as valid.
        /// </summary>
        private List<Control> FindEventControlsWithError()
        {
            List<Control> FecwE = new List<Control>();
            if (InitErrors)
            {   // es sind noch keine Firmwareeinstellungen eingelesen worden
                FecwE.Add(cbAlarmFlag_Source_ID);
                FecwE.Add(cbLimitExceding_Source_ID);
                return FecwE;
            }

            Boolean Fehler = false;

            /* EventType */
            Fehler = (cbEventType.SelectedIndex < 0);
            // The type combo box is checked for every event type. Event types without a case below
            // need nothing beyond this check.
            FWTools.ShowControlInErrorStyle(cbEventType, Fehler, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.KeinEreignisTypAusgewählt, System.Windows.Media.Colors.White);
            if (Fehler) FecwE.Add(cbEventType);

            // Only the controls of the selected type are checked. Controls on other tabs keep
            // whatever style they had last, since they are neither styled nor cleared here.
            switch (AktEvent.Type)
            {
                /* E_POWERON */
                case EventType.E_POWERON:
                    break;

                /* E_POWEROFF */
                case EventType.E_POWEROFF:
                    break;

                /* E_COUNTERSET */
                case EventType.E_COUNTERSET:
                    Fehler = cbCounter.SelectedIndex < 0;
                    FWTools.ShowControlInErrorStyle(cbCounter, Fehler, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.KeinZählerAusgewählt, System.Windows.Media.Colors.White);
                    if (Fehler) FecwE.Add(cbCounter);
                    break;

                /* E_EXTREMARESET */
                case EventType.E_EXTREMARESET:
                    break;

                /* E_LIMITCHANGED */
                case EventType.E_LIMITCHANGED:
                    Fehler = cbSourceLimitChanged.SelectedIndex < 0;
                    FWTools.ShowControlInErrorStyle(cbSourceLimitChanged, Fehler, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.KeineÄnderungsquelleAusgewählt, System.Windows.Media.Colors.White);
                    if (Fehler) FecwE.Add(cbSourceLimitChanged);
                    break;

                /* E_CONFIGCHANGED */
                case EventType.E_CONFIGCHANGED:
                    Fehler = cbSourceConfigChanged.SelectedIndex < 0;
                    FWTools.ShowControlInErrorStyle(cbSourceConfigChanged, Fehler, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.KeineÄnderungsquelleAusgewählt, System.Windows.Media.Colors.White);
                    if (Fehler) FecwE.Add(cbSourceConfigChanged);
                    break;

                /* E_TIMECHANGED */
                case EventType.E_TIMECHANGED:
                    break;

                /* E_MEASURINGFINISHED */
                case EventType.E_MEASURINGFINISHED:
                    break;

                /* E_TIMEEVENT */
                case EventType.E_TIMEEVENT:
                    Fehler = cbTimeEvent_ID.SelectedIndex < 0;
                    FWTools.ShowControlInErrorStyle(cbTimeEvent_ID, Fehler, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.KeinZeitereignisAusgewählt, System.Windows.Media.Colors.White);
                    if (Fehler) FecwE.Add(cbSourceConfigChanged);
                    break;

                /* E_LIMITEXCEEDING */
                case EventType.E_LIMITEXCEEDING:
                    Fehler = cbLimitExceding_Source_ID.SelectedIndex < 0;
                    FWTools.ShowControlInErrorStyle(cbLimitExceding_Source_ID, Fehler, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.KeinMesswertAusgewählt, System.Windows.Media.Colors.White);
                    if (Fehler) FecwE.Add(cbLimitExceding_Source_ID);
                    if (cbLimitExceding_Source_ID.SelectedItem != null)
                    {
                        AlarmSourceEntry GME = cbLimitExceding_Source_ID.SelectedItem as AlarmSourceEntry;
                        if (GME != null)
                        {
                            double Analog_Min = GME.AL.Analog_Min;
                            double Analog_Max = GME.AL.Analog_Max;
                            // A status-bit source only takes 0 or 1, so the allowed limit range is
                            // narrowed to [0, 1] whatever Analog_Min and Analog_Max say.
                            if (GME.AL.Type == SWCOM.ValueType.BOOL) // Status bit
                            {
                                Analog_Min = 0;
                                Analog_Max = 1;
                            }
                            // Example: a source with Analog_Min -10 and Analog_Max 10 flags a
                            // limit of 12 and accepts 10, since both bounds are inclusive.
                            Fehler = (dbLimitExceeding_Limit.Value < Analog_Min || dbLimitExceeding_Limit.Value > Analog_Max);
                            FWTools.ShowControlInErrorStyle(dbLimitExceeding_Limit, Fehler, System.Windows.Media.Colors.Pink, String.Format(ConfigEreignisse_Res.LimitGrenzenVerletzt, GME.AL.Analog_Min, GME.AL.Analog_Max, GME.Einheit), System.Windows.Media.Colors.White);
                            if (Fehler) FecwE.Add(dbLimitExceeding_Limit);

                            // The hysteresis must lie between 0 and the absolute limit. Example:
                            // limit -50 allows a hysteresis of 0 to 50, and 60 is flagged.
                            Fehler = (dbLimitExceeding_Hysteresis.Value < 0 || dbLimitExceeding_Hysteresis.Value > Math.Abs(dbLimitExceeding_Limit.Value.Value));
                            FWTools.ShowControlInErrorStyle(dbLimitExceeding_Hysteresis, Fehler, System.Windows.Media.Colors.Pink, String.Format(ConfigEreignisse_Res.HystereseGrößerLimit, dbLimitExceeding_Limit.Value, GME.Einheit), System.Windows.Media.Colors.White);
                            if (Fehler) FecwE.Add(dbLimitExceeding_Hysteresis);
                        }
                    }
                    break;

                /* E_ENVELOPEVIOLATION */
                case EventType.E_ENVELOPEVIOLATION:
                    break;
            }

            return FecwE;
        }
        /// <summary>
        /// Validates the action page like FindEventControlsWithError does for events.
        /// NoSameNameCheck is true for Replace, where the edited action may keep the name of the
        /// entry it replaces; Add passes false, so any existing action with the name is a conflict.
        /// </summary>
        private List<Control> FindActionControlsWithError(Boolean NoSameNameCheck)
        {
            List<Control> FecwE = new List<Control>();
            if (InitErrors)
            {   // es sind noch keine Firmwareeinstellungen eingelesen worden
                FecwE.Add(lbVerfügbareMesspunkte);
                FecwE.Add(lbAusgewählteMesspunkte);
                return FecwE;
            }

            Boolean Fehler = false;

            /* ActionType */
            Fehler = (cbActionType.SelectedIndex < 0);
            FWTools.ShowControlInErrorStyle(cbActionType, Fehler, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.KeinAktionstypAusgewählt, System.Windows.Media.Colors.White);
            if (Fehler) FecwE.Add(cbActionType);

            /* Name */
            if (!NoSameNameCheck) // ist der Fall wenn der Aktionsname geändert wird
            {
                // The name lookup ignores case and surrounding blanks (see
                // FindActionwithThisName), and the ACT_NONE placeholder's name also counts as
                // taken.
                Fehler = (FindActionwithThisName(tbActionName.Text) != null);
                FWTools.ShowControlInErrorStyle(tbActionName, Fehler, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.AktionNameBereitsVerwendet, System.Windows.Media.Colors.White);
                if (Fehler) FecwE.Add(tbActionName);
            }
            else // ist der Fall wenn der Aktionsname nicht geändert wird
                Fehler = false;
            // The empty-name check only runs when there is no duplicate-name error. Otherwise its
            // call would restyle tbActionName to white and replace the duplicate message.
            if (!Fehler)
            {
                Fehler = tbActionName.Text.Trim() == String.Empty;
                FWTools.ShowControlInErrorStyle(tbActionName, Fehler, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.ActionNameLeer, System.Windows.Media.Colors.White);
                if (Fehler) FecwE.Add(tbActionName);
            }

            /* ActionType */
            switch (AktAction.Type)
            {
                /* ACT_EMAIL */
                case ActionType.ACT_EMAIL:
                    // Each address is checked only while the other one is empty. Example: Addr1
                    // "x" with Addr2 empty flags Addr1; Addr1 empty with a valid Addr2 passes both
                    // checks. The SMS and fax cases below follow the same rule.
                    Fehler = ((tbEmailAddr2.Text.Trim() == String.Empty) && (EmailAddrValidationRule.Check(tbEmailAddr1.Text, null) != System.Windows.Controls.ValidationResult.ValidResult));
                    FWTools.ShowControlInErrorStyle(tbEmailAddr1, Fehler, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.UngültigeEMailAdresse, System.Windows.Media.Colors.White);
                    if (Fehler) FecwE.Add(tbEmailAddr1);
                    Fehler = ((tbEmailAddr1.Text.Trim() == String.Empty) && (EmailAddrValidationRule.Check(tbEmailAddr2.Text, null) != System.Windows.Controls.ValidationResult.ValidResult));
                    FWTools.ShowControlInErrorStyle(tbEmailAddr2, Fehler, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.UngültigeEMailAdresse, System.Windows.Media.Colors.White);
                    if (Fehler) FecwE.Add(tbEmailAddr2);
                    break;

                /* ACT_SMS */
                case ActionType.ACT_SMS:
                    Fehler = ((tbSMSAddr2.Text.Trim() == String.Empty) && (SMSValidationRule.Check(tbSMSAddr1.Text, null) != System.Windows.Controls.ValidationResult.ValidResult));
                    FWTools.ShowControlInErrorStyle(tbSMSAddr1, Fehler, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.UngültigeSMSNr, System.Windows.Media.Colors.White);
                    if (Fehler) FecwE.Add(tbSMSAddr1);
                    Fehler = ((tbSMSAddr1.Text.Trim() == String.Empty) && (SMSValidationRule.Check(tbSMSAddr2.Text, null) != System.Windows.Controls.ValidationResult.ValidResult));
                    FWTools.ShowControlInErrorStyle(tbSMSAddr2, Fehler, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.UngültigeSMSNr, System.Windows.Media.Colors.White);
                    if (Fehler) FecwE.Add(tbSMSAddr2);
                    break;

                /* ACT_FAX */
                case ActionType.ACT_FAX:
                    // Fax numbers are checked with the same SMSValidationRule as SMS numbers.
                    Fehler = ((tbFAXAddr2.Text.Trim() == String.Empty) && (SMSValidationRule.Check(tbFAXAddr1.Text, null) != System.Windows.Controls.ValidationResult.ValidResult));
                    FWTools.ShowControlInErrorStyle(tbFAXAddr1, Fehler, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.UngültigeFAXNr, System.Windows.Media.Colors.White);
                    if (Fehler) FecwE.Add(tbFAXAddr1);
                    Fehler = ((tbFAXAddr1.Text.Trim() == String.Empty) && (SMSValidationRule.Check(tbFAXAddr2.Text, null) != System.Windows.Controls.ValidationResult.ValidResult));
                    FWTools.ShowControlInErrorStyle(tbFAXAddr2, Fehler, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.UngültigeFAXNr, System.Windows.Media.Colors.White);
                    if (Fehler) FecwE.Add(tbFAXAddr2);
                    break;

                /* ACT_STARTMETERING */
                case ActionType.ACT_STARTMETERING:
                    // A start-metering action needs a selected time event and at least one
                    // measuring point in the selected list, which shows AktAction.MeteringMPs.
                    Fehler = cbACT_STARTMETERING_TimeEvent_ID.SelectedIndex < 0;
                    FWTools.ShowControlInErrorStyle(cbACT_STARTMETERING_TimeEvent_ID, Fehler, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.KeineIntervalldauerAusgewählt, System.Windows.Media.Colors.White);
                    if (Fehler) FecwE.Add(cbACT_STARTMETERING_TimeEvent_ID);
                    Fehler = lbAusgewählteMesspunkte.Items.Count == 0;
                    FWTools.ShowControlInErrorStyle(lbAusgewählteMesspunkte, Fehler, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.KeineMesspunkteAusgewählt, System.Windows.Media.Colors.White);
                    if (Fehler) FecwE.Add(lbAusgewählteMesspunkte);
                    break;

                /* ACT_AQUIRECURVE */
                case ActionType.ACT_AQUIRECURVE:
                    break;

                /* ACT_AQUIREANALYSIS_EN50160 */
                case ActionType.ACT_AQUIREANALYSIS_EN50160:
                    break;

                /* ACT_AQUIREANALYSIS_IEC61000_2_2 */
                case ActionType.ACT_AQUIREANALYSIS_IEC61000_2_2:
                    break;

                /* ACT_RESETCOUNTER */
                case ActionType.ACT_RESETCOUNTER:
                    Fehler = cbACT_RESETCOUNTER_Counter.SelectedIndex < 0;
                    FWTools.ShowControlInErrorStyle(cbACT_RESETCOUNTER_Counter, Fehler, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.ZählerAuswählen, System.Windows.Media.Colors.White);
                    if (Fehler) FecwE.Add(cbACT_RESETCOUNTER_Counter);
                    break;

                /* ACT_RESETEXTREMVALUES */
                case ActionType.ACT_RESETEXTREMVALUES:
                    break;

                /* ACT_S0OUTPUT */
                case ActionType.ACT_S0OUTPUT:
                    Fehler = cbACT_S0OUTPUT_Output_ID.SelectedIndex < 0;
                    FWTools.ShowControlInErrorStyle(cbACT_S0OUTPUT_Output_ID, Fehler, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.S0_AusgangAuswählen, System.Windows.Media.Colors.White);
                    if (Fehler) FecwE.Add(cbACT_S0OUTPUT_Output_ID);
                    break;

                /* ACT_ALARMREL */
                case ActionType.ACT_ALARMREL:
                    break;

                /* ACT_PRINTER */
                case ActionType.ACT_PRINTER:
                    // The printer address passes if it is a valid IP address, or if it is a valid
                    // network name and at least one DNS server is configured in
                    // Config.TCP_Settings.
                    Boolean IPAddrValid = IPAddrValidationRule.Check(tbACT_PRINTER_IPAddr.Text, null) == System.Windows.Controls.ValidationResult.ValidResult;
                    Boolean DNSSet = (Config.TCP_Settings.DNS1 != String.Empty || Config.TCP_Settings.DNS2 != String.Empty);
                    Boolean ServernameValid = NameInNetworkValidationRule.Check(tbACT_PRINTER_IPAddr.Text, null) == System.Windows.Controls.ValidationResult.ValidResult;
                    String Message = String.Empty;
                    // The message names the missing part. Invalid IP, no DNS and a valid name
                    // reports that DNS is missing; invalid IP, DNS set and an invalid name reports
                    // the bad server name. When neither applies, Message stays empty and Fehler
                    // below is false.
                    if (!IPAddrValid && !DNSSet && !ServernameValid) Message = ConfigEreignisse_Res.PrinterIPAddrUngültig;
                    else if (!IPAddrValid && !DNSSet && ServernameValid) Message = ConfigEreignisse_Res.PrinterKeinDNS;
                    else if (!IPAddrValid && DNSSet && !ServernameValid) Message = ConfigEreignisse_Res.PrinterServernameUngültig;
                    // Example: IP invalid, DNS1 set, name valid gives !true && (false || false),
                    // which is false, so the name is accepted.
                    Fehler = (!IPAddrValid && (!DNSSet || !ServernameValid));
                    FWTools.ShowControlInErrorStyle(tbACT_PRINTER_IPAddr, Fehler, System.Windows.Media.Colors.Pink, Message, System.Windows.Media.Colors.White);
                    if (Fehler) FecwE.Add(tbACT_PRINTER_IPAddr);
                    Fehler = cbACT_PRINTER_PrinterType.SelectedIndex < 0;
                    FWTools.ShowControlInErrorStyle(cbACT_PRINTER_PrinterType, Fehler, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.DruckertypAuswählen, System.Windows.Media.Colors.White);
                    if (Fehler) FecwE.Add(cbACT_PRINTER_PrinterType);
                    break;

                /* ACT_DISPLAY */
                case ActionType.ACT_DISPLAY:
                    Fehler = cbACT_DISPLAY_DisplayDuration.SelectedIndex < 0;
                    FWTools.ShowControlInErrorStyle(cbACT_DISPLAY_DisplayDuration, Fehler, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.DruckertypAuswählen, System.Windows.Media.Colors.White);
                    if (Fehler) FecwE.Add(cbACT_DISPLAY_DisplayDuration);
                    break;
            }

            return FecwE;
        }
        #endregion

        #region DataGrid Methoden
        /// <summary>
        /// Linear search over Actions that compares names upper-cased and trimmed, so " Alarm" and
        /// "ALARM" match. Returns the first match or null.
        /// </summary>
        private Action_Notifyable FindActionwithThisName(String Name)
        {
            Name = Name.ToUpper().Trim();
            foreach (Action_Notifyable AC in Actions)
            {
                if (AC.Name.ToUpper().Trim() == Name) return AC;
            }
            return null;
        }

        /// <summary>
        /// Writes all three working collections back into Config before closing. The order matters,
        /// since HideControl alone would discard the edits.
        /// </summary>
        private void cbOK_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChangedParams();
            HideControl();
        }
        /// <summary>
        /// OK is enabled only when the link grid has no errors and something was changed.
        /// GridHasErrors also repaints the grid cells on every requery.
        /// </summary>
        private void cbOK_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !GridHasErrors() && ParameterGeändert;
        }
        #endregion

        #region Allgemeine Methoden
        /// <summary>
        /// Cancel closes without touching Config. The collections are refilled from Config on the
        /// next ShowControl.
        /// </summary>
        private void cbAbbruch_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            HideControl();
        }
        private void cbAbbruch_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        #endregion

        #region EreignisMethoden
        /// <summary>
        /// Collects the links that use an EN 50160 or IEC 61000-2-2 analysis action in any of their
        /// three slots. Empty slots resolve to the ACT_NONE placeholder. A link with both analysis
        /// types is added twice, so on its own it makes the list count 2.
        /// </summary>
        private List<EventControlledAction_Notifyable> GetEventControlledActionsWithAnalysis()
        {
            List<EventControlledAction_Notifyable> ListWithAnalysis = new List<EventControlledAction_Notifyable>();
            foreach (EventControlledAction_Notifyable ECA in EventControlledActions)
            {
                Action_Notifyable Action1 = Action_Notifyable.Find(ECA.Action1_ID, Actions);
                Action_Notifyable Action2 = Action_Notifyable.Find(ECA.Action2_ID, Actions);
                Action_Notifyable Action3 = Action_Notifyable.Find(ECA.Action3_ID, Actions);
                if (Action1.Type == ActionType.ACT_AQUIREANALYSIS_EN50160 || Action2.Type == ActionType.ACT_AQUIREANALYSIS_EN50160 || Action3.Type == ActionType.ACT_AQUIREANALYSIS_EN50160)
                    ListWithAnalysis.Add(ECA);

                if (Action1.Type == ActionType.ACT_AQUIREANALYSIS_IEC61000_2_2 || Action2.Type == ActionType.ACT_AQUIREANALYSIS_IEC61000_2_2 || Action3.Type == ActionType.ACT_AQUIREANALYSIS_IEC61000_2_2)
                    ListWithAnalysis.Add(ECA);
            }
            return ListWithAnalysis;
        }
        /// <summary>
        /// Checks every link row and styles its cells: column 0 is the event, columns 1 to 3 the
        /// action slots. It returns true if any row breaks a rule. The rules are: at least one
        /// action, no action twice, an event that exists and is not power-off, at most one analysis
        /// link, and analysis only on time events.
        /// </summary>
        private Boolean GridHasErrors()
        {
            Boolean Error = false;
            foreach (EventControlledAction_Notifyable ECA in EventControlledActions)
            {
                // The row index in the grid is used for styling, because the grid may order rows
                // differently from the collection.
                int idx = dgEventControlledActions.Items.IndexOf(ECA);
                // All three slots at 0 means only the placeholder is selected, so all three action
                // cells are flagged.
                if (ECA.Action1_ID == 0 && ECA.Action2_ID == 0 && ECA.Action3_ID == 0)
                {
                    Error = true;
                    FWTools.ShowDGCellInErrorStyle(dgEventControlledActions, 1, idx, true, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.KeineAktionAusgewählt, System.Windows.Media.Colors.White);
                    FWTools.ShowDGCellInErrorStyle(dgEventControlledActions, 2, idx, true, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.KeineAktionAusgewählt, System.Windows.Media.Colors.White);
                    FWTools.ShowDGCellInErrorStyle(dgEventControlledActions, 3, idx, true, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.KeineAktionAusgewählt, System.Windows.Media.Colors.White);
                }
                else if (ECA.Action1_ID > 0 && (ECA.Action1_ID == ECA.Action2_ID))
                {
                    Error = true;
                    FWTools.ShowDGCellInErrorStyle(dgEventControlledActions, 1, idx, true, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.AktionWurdeSchonAusgewählt, System.Windows.Media.Colors.White);
                    FWTools.ShowDGCellInErrorStyle(dgEventControlledActions, 2, idx, true, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.AktionWurdeSchonAusgewählt, System.Windows.Media.Colors.White);
                    FWTools.ShowDGCellInErrorStyle(dgEventControlledActions, 3, idx, false, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.AktionWurdeSchonAusgewählt, System.Windows.Media.Colors.White);
                }
                else if (ECA.Action1_ID > 0 && (ECA.Action1_ID == ECA.Action3_ID))
                {
                    Error = true;
                    FWTools.ShowDGCellInErrorStyle(dgEventControlledActions, 1, idx, true, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.AktionWurdeSchonAusgewählt, System.Windows.Media.Colors.White);
                    FWTools.ShowDGCellInErrorStyle(dgEventControlledActions, 2, idx, false, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.AktionWurdeSchonAusgewählt, System.Windows.Media.Colors.White);
                    FWTools.ShowDGCellInErrorStyle(dgEventControlledActions, 3, idx, true, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.AktionWurdeSchonAusgewählt, System.Windows.Media.Colors.White);
                }
                else if (ECA.Action2_ID > 0 && (ECA.Action2_ID == ECA.Action3_ID))
                {
                    Error = true;
                    FWTools.ShowDGCellInErrorStyle(dgEventControlledActions, 1, idx, false, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.AktionWurdeSchonAusgewählt, System.Windows.Media.Colors.White);
                    FWTools.ShowDGCellInErrorStyle(dgEventControlledActions, 2, idx, true, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.AktionWurdeSchonAusgewählt, System.Windows.Media.Colors.White);
                    FWTools.ShowDGCellInErrorStyle(dgEventControlledActions, 3, idx, true, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.AktionWurdeSchonAusgewählt, System.Windows.Media.Colors.White);
                }
                else
                {   // keine Fehler bezüglich der Action
                    FWTools.ShowDGCellInErrorStyle(dgEventControlledActions, 1, idx, false, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.KeineAktionAusgewählt, System.Windows.Media.Colors.White);
                    FWTools.ShowDGCellInErrorStyle(dgEventControlledActions, 2, idx, false, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.KeineAktionAusgewählt, System.Windows.Media.Colors.White);
                    FWTools.ShowDGCellInErrorStyle(dgEventControlledActions, 3, idx, false, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.KeineAktionAusgewählt, System.Windows.Media.Colors.White);
                }

                Event_Notifyable Event = Event_Notifyable.Find(ECA.Event_ID, Events);
                // A link whose event ID matches no event, or whose event is power-off, is flagged
                // on the event cell.
                Boolean ShowError = (Event == null || Event.Type == EventType.E_POWEROFF);
                FWTools.ShowDGCellInErrorStyle(dgEventControlledActions, 0, idx, ShowError, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.EventPowerOffNotAllowed, System.Windows.Media.Colors.White);
                if (ShowError)
                    Error = true;
        }

            List<EventControlledAction_Notifyable> ListWithAnalysis = GetEventControlledActionsWithAnalysis();
            // Only one link in the whole table may trigger an analysis. When there are more, each
            // analysis slot of every such link is flagged, and slots holding other actions are
            // cleared.
            if (ListWithAnalysis.Count > 1)
            {
                Error = true;
                foreach (EventControlledAction_Notifyable ECA in ListWithAnalysis)
                {
                    int idx = dgEventControlledActions.Items.IndexOf(ECA);
                    Action_Notifyable SlotAction = Action_Notifyable.Find(ECA.Action1_ID, Actions);
                    Boolean ShowError = SlotAction.Type == ActionType.ACT_AQUIREANALYSIS_EN50160 || SlotAction.Type == ActionType.ACT_AQUIREANALYSIS_IEC61000_2_2;
                    FWTools.ShowDGCellInErrorStyle(dgEventControlledActions, 1, idx, ShowError, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.NurEineAnalyseZulässig, System.Windows.Media.Colors.White);
                    SlotAction = Action_Notifyable.Find(ECA.Action2_ID, Actions);
                    ShowError = SlotAction.Type == ActionType.ACT_AQUIREANALYSIS_EN50160 || SlotAction.Type == ActionType.ACT_AQUIREANALYSIS_IEC61000_2_2;
                    FWTools.ShowDGCellInErrorStyle(dgEventControlledActions, 2, idx, ShowError, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.NurEineAnalyseZulässig, System.Windows.Media.Colors.White);
                    SlotAction = Action_Notifyable.Find(ECA.Action3_ID, Actions);
                    ShowError = SlotAction.Type == ActionType.ACT_AQUIREANALYSIS_EN50160 || SlotAction.Type == ActionType.ACT_AQUIREANALYSIS_IEC61000_2_2;
                    FWTools.ShowDGCellInErrorStyle(dgEventControlledActions, 3, idx, ShowError, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.NurEineAnalyseZulässig, System.Windows.Media.Colors.White);
                }
            }

            // Each analysis link must be triggered by a time event; a missing event or any other
            // type is flagged on column 0 with the analysis message.
            if (ListWithAnalysis.Count > 0)
            {
                foreach (EventControlledAction_Notifyable ECA in ListWithAnalysis)
                {
                    int idx = dgEventControlledActions.Items.IndexOf(ECA);
                    Boolean ShowError;
                    Event_Notifyable Event = Event_Notifyable.Find(ECA.Event_ID, Events);
                    ShowError = Event == null || Event.Type != EventType.E_TIMEEVENT;
                    FWTools.ShowDGCellInErrorStyle(dgEventControlledActions, 0, idx, ShowError, System.Windows.Media.Colors.Pink, ConfigEreignisse_Res.AnalyseNurMitZeiteriegnissVerknüpfbar, System.Windows.Media.Colors.White);
                    if (ShowError)
                        Error = true;

                }
            }
            return Error;
        }

        #region Command New, Add, Replace, Delete Event
        /// <summary>
        /// Resets the event editor and clears its dirty flag, so Add stays disabled until the user
        /// changes something.
        /// </summary>
        private void cbNewEvent_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AktEvent.Init(true);
            AktEventGeändert = false;
        }
        private void cbNewEvent_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Adds a copy of AktEvent as a new entry, with a limit of 100 entries. If an event with
        /// the same attributes exists, the user can jump to it instead, and nothing is added.
        /// </summary>
        private void cbAddEvent_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Event_Notifyable Event = AktEvent.FindEventWithSameAttributes(Events);
            if (lbEvents.Items.Count >= 100)
                MessageBox.Show(string.Format(ConfigEreignisse_Res.MsgMaxEvents, 100), ConfigEreignisse_Res.MsgHeaderERROR, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            else if (Event != null)
            {
                if (MessageBox.Show(ConfigEreignisse_Res.MsgEventExists, ConfigEreignisse_Res.MsgHeaderERROR, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    lbEvents.SelectedItem = Event;
                    lbEvents.ScrollIntoView(Event);
                }
            }
            else
            {
                // A new object is filled by CopyFrom so the list entry does not share the working
                // object. getNextID assigns an ID that links can refer to.
                Event_Notifyable EventSave = new Event_Notifyable(MPSources, Config);
                EventSave.CopyFrom(AktEvent);
                EventSave.getNextID(Events);
                Events.Add(EventSave);
                lbEvents.SelectedItem = EventSave;
                lbEvents.ScrollIntoView(EventSave);
                AktEventGeändert = false;
                ParameterGeändert = true;
            }
        }
        /// <summary>
        /// Until the control is initialized the handler returns early and CanExecute keeps its
        /// default of false.
        /// </summary>
        private void cbAddEvent_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsInitialized) return;
            e.CanExecute = FindEventControlsWithError().Count == 0 && AktEventGeändert;
        }

        /// <summary>
        /// Replaces the selected event with a copy of AktEvent that keeps the old ID, so links that
        /// refer to that ID now point to the new data. The selected entry is removed and the new
        /// one added; the sorted view places it.
        /// </summary>
        private void cbReplaceEvent_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Event_Notifyable AktEventSelected = lbEvents.SelectedItem as Event_Notifyable;
            Event_Notifyable Event = new Event_Notifyable(MPSources, Config);
            Event.CopyFrom(AktEvent);
            Event.ID = AktEventSelected.ID;
            Events.Remove(AktEventSelected);
            Events.Add(Event);
            lbEvents.SelectedItem = Event;
            lbEvents.ScrollIntoView(Event);
            // Setting ItemsSource to null and back makes the grid rebuild its rows, so its event
            // and action columns show the replaced entry.
            dgEventControlledActions.ItemsSource = null;
            dgEventControlledActions.ItemsSource = EventControlledActions;
            AktEventGeändert = false;
            ParameterGeändert = true;
        }
        private void cbReplaceEvent_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsInitialized) return;
            e.CanExecute = FindEventControlsWithError().Count == 0 && AktEventGeändert && lbEvents.SelectedIndex >= 0;
        }

        /// <summary>
        /// Removes the selected event and then selects the entry now at the same index, or the last
        /// entry if the removed one was last. When the list becomes empty this sets index -1.
        /// </summary>
        private void cbDeleteEvent_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            int idx = lbEvents.SelectedIndex;
            if (idx >= 0)
            {
                Events.Remove(lbEvents.SelectedItem as Event_Notifyable);
                if (idx < lbEvents.Items.Count)
                    lbEvents.SelectedIndex = idx;
                else
                    lbEvents.SelectedIndex = lbEvents.Items.Count - 1;
                ParameterGeändert = true;
            }
        }
        /// <summary>
        /// Returns every link whose Event_ID equals the given event's ID. An empty result means the
        /// event can be deleted without leaving a dangling link.
        /// </summary>
        private List<EventControlledAction_Notifyable> GetEventControlledActionsUsesThisEvent(Event_Notifyable EN)
        {
            List<EventControlledAction_Notifyable> ListUsedByECA = new List<EventControlledAction_Notifyable>();
            foreach (EventControlledAction_Notifyable ECAN in EventControlledActions)
            {
                if (ECAN.Event_ID == EN.ID)
                    ListUsedByECA.Add(ECAN);
            }
            return ListUsedByECA;
        }
        private void cbDeleteEvent_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsInitialized) return;
            // Deleting is blocked while any link refers to the event. The check uses AktEvent,
            // which lbEvents_SelectionChanged fills from the selected entry.
            e.CanExecute = lbEvents.SelectedIndex >= 0 && GetEventControlledActionsUsesThisEvent(AktEvent).Count == 0;
        }
        #endregion

        #region Command New, Add, Replace, Delete Action
        /// <summary>
        /// Resets the action editor only; unlike New for events, AktActionGeändert is left as it
        /// is.
        /// </summary>
        private void cbNewAction_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AktAction.Init(true);
        }
        private void cbNewAction_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Rejects a start-metering action on an interval time event when it would record more than
        /// 100000 values, shown in a message box. Other action types and non-interval time events
        /// always pass.
        /// </summary>
        private Boolean Check_Action(Action_Notifyable A)
        {   
            if (A.Type == ActionType.ACT_STARTMETERING)
            {
                TIMEEVENT TE = TIMEEVENT.Find(A.TimeEvent_ID);
                if (TE is TIMEEVENT_INTERVAL)
                {
                    TIMEEVENT_INTERVAL TEI = TE as TIMEEVENT_INTERVAL;
                    // Values per measuring point are MaxDuration divided by the interval, and the
                    // total is that times the number of measuring points. Example: MaxDuration
                    // 86400, Interval 60 gives 1440 × 30 points = 43200, which passes; Interval 10
                    // gives 8640 × 30 = 259200, which is rejected.
                    int SampleMPnumer = Convert.ToInt32(A.MaxDuration / TEI.Interval);
                    int ResultNumber = SampleMPnumer * A.MeteringMPs.Count;
                    if (ResultNumber > 100000)
                    {
                        MessageBox.Show(string.Format(ConfigEreignisse_Res.AnzahlWerteZuHoch, ResultNumber, 100000), ConfigEreignisse_Res.MsgHeaderERROR, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Adds a copy of AktAction as a new action. The value-count check runs first, then the
        /// limit of 100 entries, which includes the ACT_NONE placeholder, then the duplicate check
        /// that offers to select the existing entry.
        /// </summary>
        private void cbAddAction_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Action_Notifyable Action = AktAction.FindActionWithSameAttributes(Actions);
            if (!Check_Action(AktAction)) return;
            if (lbActions.Items.Count >= 100)
                MessageBox.Show(string.Format(ConfigEreignisse_Res.MsgMaxActions, 100), ConfigEreignisse_Res.MsgHeaderERROR, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            else if (Action != null)
            {
                if (MessageBox.Show(ConfigEreignisse_Res.MsgActionExists, ConfigEreignisse_Res.MsgHeaderWARNUNG, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    lbActions.SelectedItem = Action;
                    lbActions.ScrollIntoView(Action);
                }
            }
            else
            {
                Action_Notifyable ActionSave = new Action_Notifyable(MPSources, Config);
                ActionSave.CopyFrom(AktAction);
                ActionSave.getNextID(Actions);
                Actions.Add(ActionSave);
                lbActions.SelectedItem = ActionSave;
                lbActions.ScrollIntoView(ActionSave);
                AktActionGeändert = false;
                ParameterGeändert = true;
            }
        }
        /// <summary>
        /// Add needs a change and no validation errors, including no clash with an existing action
        /// name.
        /// </summary>
        private void cbAddAction_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsInitialized) return;
            e.CanExecute = AktActionGeändert && (FindActionControlsWithError(false).Count == 0);
        }

        /// <summary>
        /// Works like cbReplaceEvent_Executed: the new object keeps the selected ID so links stay
        /// valid. The value-count check runs first, so a rejected action leaves the list unchanged.
        /// </summary>
        private void cbReplaceAction_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!Check_Action(AktAction)) return;
            Action_Notifyable AktActionSelected = lbActions.SelectedItem as Action_Notifyable;
            Action_Notifyable Action = new Action_Notifyable(MPSources, Config);
            Action.CopyFrom(AktAction);
            Action.ID = AktActionSelected.ID;
            Actions.Remove(AktActionSelected);
            Actions.Add(Action);
            lbActions.SelectedItem = Action;
            lbActions.ScrollIntoView(Action);
            dgEventControlledActions.ItemsSource = null;
            dgEventControlledActions.ItemsSource = EventControlledActions;
            AktActionGeändert = false;
            ParameterGeändert = true;
        }
        private void cbReplaceAction_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsInitialized) return;
            // Replace skips the name clash check, since the edited action may keep the name it
            // already has. Replacing is also not offered while the editor holds ACT_NONE, so the
            // placeholder is never overwritten.
            e.CanExecute = AktActionGeändert && (lbActions.SelectedIndex >= 0) && (FindActionControlsWithError(true).Count == 0) && (AktAction.Type != ActionType.ACT_NONE);
        }

        /// <summary>
        /// Removes the selected action and moves the selection to the same index or to the new last
        /// entry.
        /// </summary>
        private void cbDeleteAction_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            int idx = lbActions.SelectedIndex;
            if (idx >= 0)
            {
                Actions.Remove(lbActions.SelectedItem as Action_Notifyable);
                if (idx < lbActions.Items.Count)
                    lbActions.SelectedIndex = idx;
                else
                    lbActions.SelectedIndex = lbActions.Items.Count - 1;
                ParameterGeändert = true;
            }
        }
        /// <summary>
        /// Returns every link that uses the action in any of its three slots.
        /// cbDeleteAction_CanExecute uses it to block deleting an action still in use.
        /// </summary>
        private List<EventControlledAction_Notifyable> GetEventControlledActionsUsesThisAction(Action_Notifyable AN)
        {
            List<EventControlledAction_Notifyable> ListUsedByECA = new List<EventControlledAction_Notifyable>();
            foreach (EventControlledAction_Notifyable ECAN in EventControlledActions)
            {
                if (ECAN.Action1_ID == AN.ID || ECAN.Action2_ID == AN.ID || ECAN.Action3_ID == AN.ID)
                    ListUsedByECA.Add(ECAN);
            }
            return ListUsedByECA;
        }
        private void cbDeleteAction_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsInitialized) return;
            // The ACT_NONE placeholder can never be deleted, because empty link slots rely on its
            // ID 0.
            e.CanExecute = lbActions.SelectedIndex >= 0 && AktAction.Type != ActionType.ACT_NONE && GetEventControlledActionsUsesThisAction(AktAction).Count == 0;
        }
        #endregion

        #region Command Add, Delete MP
        /// <summary>
        /// Also called from the double-click handler with null arguments, so it reads only control
        /// state. It adds the chosen source with the processing type from cbMPVerarbeitung to
        /// AktAction.MeteringMPs, with a limit of 30 points.
        /// </summary>
        private void cbAddMP_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (lbVerfügbareMesspunkte.SelectedItem == null)
                return;
            if (lbAusgewählteMesspunkte.Items.Count >= 30)
                MessageBox.Show(string.Format(ConfigEreignisse_Res.MsgMaxMeteringMPs, 30), ConfigEreignisse_Res.MsgHeaderERROR, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            else
            {
                MPSOURCE MPSource = (lbVerfügbareMesspunkte.SelectedItem as MeteringSourceEntry).MP;
                // SetBinding preselects index 1 of cbMPVerarbeitung, so a processing type is
                // selected when this runs.
                MP_RecordTypeEntry RecType = cbMPVerarbeitung.SelectedItem as MP_RecordTypeEntry;
                MeteringMP_Notifyable NewMP = new MeteringMP_Notifyable(MPSources, Config, MPSource, RecType.MP_RecordType);
                // A point already in the list, as judged by FindMP, is refused with a warning
                // rather than added twice.
                MeteringMP_Notifyable ExMP = Action_Notifyable.FindMP(NewMP, AktAction.MeteringMPs);
                if (ExMP != null)
                {
                    MessageBox.Show(ConfigEreignisse_Res.MsgMesspunktExistiertBereits, ConfigEreignisse_Res.MsgHeaderWARNUNG, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                // The ID is computed from the points already in this action's list, so IDs are
                // unique per action, not globally.
                NewMP.ID = NewMP.getNextID(AktAction.MeteringMPs);
                AktAction.MeteringMPs.Add(NewMP);
                AktActionGeändert = true;
            }
        }
        private void cbAddMP_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsInitialized) return;
            e.CanExecute = lbVerfügbareMesspunkte.SelectedItem != null;
        }

        /// <summary>
        /// Removes the selected measuring point from AktAction and keeps the selection at the same
        /// index or the last one. It marks the action as changed so Add or Replace can store the
        /// new list.
        /// </summary>
        private void cbDeleteMP_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (lbAusgewählteMesspunkte.SelectedItem == null)
                return;
            int idx = lbAusgewählteMesspunkte.SelectedIndex;
            if (idx >= 0)
            {
                AktAction.MeteringMPs.Remove(lbAusgewählteMesspunkte.SelectedItem as MeteringMP_Notifyable);
                if (idx < lbAusgewählteMesspunkte.Items.Count)
                    lbAusgewählteMesspunkte.SelectedIndex = idx;
                else
                    lbAusgewählteMesspunkte.SelectedIndex = lbAusgewählteMesspunkte.Items.Count - 1;
                AktActionGeändert = true;
            }
        }
        private void cbDeleteMP_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsInitialized) return;
            e.CanExecute = lbAusgewählteMesspunkte.SelectedItem != null;
        }
        #endregion

        #region Command Add, Delete EventControlledAction
        /// <summary>
        /// Creates a link from the selected event and the selected action (placed in slot 1), with
        /// a limit of 100 links. Also reached by double-clicking either list, with null arguments.
        /// </summary>
        private void cbAddEventControlledAction_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (EventControlledActions.Count >= 100)
                MessageBox.Show(string.Format(ConfigEreignisse_Res.MsgMaxEventControlledActions, 100), ConfigEreignisse_Res.MsgHeaderERROR, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            else
            {
                EventControlledAction_Notifyable ECA = new EventControlledAction_Notifyable();
                Event_Notifyable SelectedEvent = lbEvents.SelectedItem as Event_Notifyable;
                Action_Notifyable SelectedAction = lbActions.SelectedItem as Action_Notifyable;
                // An analysis action tied to an interval time event shorter than a day is refused.
                // Example: an interval of 3600 is below 24 × 3600 = 86400 and shows the warning,
                // while 86400 is accepted.
                if (SelectedAction != null && SelectedEvent != null && (SelectedAction.Type == ActionType.ACT_AQUIREANALYSIS_EN50160 || SelectedAction.Type == ActionType.ACT_AQUIREANALYSIS_IEC61000_2_2) && (SelectedEvent.Type == EventType.E_TIMEEVENT))
                {
                    TIMEEVENT TE = TIMEEVENT.Find(SelectedEvent.TimeEvent_ID);
                    if (TE is TIMEEVENT_INTERVAL && (TE as TIMEEVENT_INTERVAL).Interval < 24 * 3600)
                    {
                        MessageBox.Show(ConfigEreignisse_Res.MsgEreignisFürENAnalyseZuKurz, ConfigEreignisse_Res.MsgHeaderWARNUNG, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                }
                if (SelectedEvent != null)
                    ECA.Event_ID = SelectedEvent.ID;
                if (SelectedAction != null)
                    ECA.Action1_ID = SelectedAction.ID;
                // The ID is assigned before the duplicate search, so
                // FindEventControlledActionWithSameAttributes compares a fully built entry.
                ECA.getNextID(EventControlledActions);
                EventControlledAction_Notifyable ExECA = ECA.FindEventControlledActionWithSameAttributes(EventControlledActions);
                // If an equal link exists and the user answers Yes, the existing row is selected
                // and nothing is added; answering No falls through and adds the new link anyway.
                if (ExECA != null)
                {
                    if (MessageBox.Show(ConfigEreignisse_Res.MsgEventControlledActionExists, ConfigEreignisse_Res.MsgHeaderERROR, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                    {
                        dgEventControlledActions.SelectedItem = ExECA;
                        dgEventControlledActions.ScrollIntoView(ExECA);
                        return;
                    }
                }
                EventControlledActions.Add(ECA);
                // A NullReferenceException thrown while selecting or scrolling to the new row is
                // ignored, and the link stays added.
                try
                {
                    dgEventControlledActions.SelectedItem = ECA;
                    dgEventControlledActions.ScrollIntoView(ECA);
                    ParameterGeändert = true;
                }
                catch (NullReferenceException) { }
            }
        }
        private void cbAddEventControlledAction_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsInitialized) return;
            // A link needs at least one event and one action. Actions always holds the
            // placeholder, so Count > 0 is true for it as soon as the control is filled.
            e.CanExecute = Events.Count > 0 && Actions.Count > 0;
        }

        /// <summary>
        /// Removes the selected link and keeps the selection at the same index or on the last row.
        /// </summary>
        private void cbDeleteEventControlledAction_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            int idx = dgEventControlledActions.SelectedIndex;
            if (idx >= 0)
            {
                EventControlledActions.Remove(dgEventControlledActions.SelectedItem as EventControlledAction_Notifyable);
                if (idx < dgEventControlledActions.Items.Count)
                    dgEventControlledActions.SelectedIndex = idx;
                else
                    dgEventControlledActions.SelectedIndex = dgEventControlledActions.Items.Count - 1;
                ParameterGeändert = true;
            }
        }
        private void cbDeleteEventControlledAction_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsInitialized) return;
            e.CanExecute = dgEventControlledActions.SelectedIndex >= 0;
        }
        #endregion
        #endregion

        #region Accept, Clear, Set Methods
        /// <summary>
        /// Rebuilds the three working collections from Config.EventSettings. Events whose wrapped
        /// Name is null are skipped, and the ACT_NONE placeholder with ID 0 is inserted first into
        /// Actions so empty link slots resolve to it.
        /// </summary>
        private void GetCopiesOfParams()
        {
            Events.Clear();
            foreach (EVENT Event in Config.EventSettings.Events)
            {
                Event_Notifyable EventSave = new Event_Notifyable(MPSources, Config, Event);
                if (EventSave.Name == null)
                    continue;
                Events.Add(EventSave);
            }

            Actions.Clear();
            Action_Notifyable no_action = new Action_Notifyable(MPSources, Config) { ID = 0, Type = ActionType.ACT_NONE, Name = ConfigEreignisse_Res.Type_ACT_NONE };
            Actions.Add(no_action);
            foreach (ACTION Action in Config.EventSettings.Actions)
            {
                Action_Notifyable ActionSave = new Action_Notifyable(MPSources, Config, Action);
                Actions.Add(ActionSave);
            }

            EventControlledActions.Clear();
            foreach (EVENTCONTROLLEDACTION ECA in Config.EventSettings.EventControlledActions)
            {
                EventControlledAction_Notifyable EventControlledActionSave = new EventControlledAction_Notifyable(ECA);
                EventControlledActions.Add(EventControlledActionSave);
            }
        }
        /// <summary>
        /// Clears and refills the three configuration lists from the working collections. The
        /// placeholder is skipped because it only exists in the editor. MarkChanged is called at
        /// the end.
        /// </summary>
        private void AcceptChangedParams()
        {
            Config.EventSettings.Events.Clear();
            foreach (Event_Notifyable Event in Events)
            {
                Config.EventSettings.Events.Add(Event.CreateEVENT(Config));
            }

            Config.EventSettings.Actions.Clear();
            foreach (Action_Notifyable Action in Actions)
            {
                if (Action.Type == ActionType.ACT_NONE)
                    continue;
                Config.EventSettings.Actions.Add(Action.CreateACTION());
            }

            Config.EventSettings.EventControlledActions.Clear();
            foreach (EventControlledAction_Notifyable ECA in EventControlledActions)
            {
                Config.EventSettings.EventControlledActions.Add(ECA.Create_EVENTCONTROLLEDACTION());
            }

            Config.MarkChanged();
        }
        #endregion

        #region Binding Methods
        /// <summary>
        /// SetzeBinding setzt alle Daten aus der Parametertabelle in die einzelnen Elemente des Fensters
        /// </summary>
        private void SetBinding()
        {
            if (!IsInitialized) return;
            if (GR == null) return;
            if (MPSources == null) return;
            Bind_lbEvents();
            FillAndBindcbEventType();
            FillAndBindcbCounter();  
            FillAndBindcbSourceLimitChanged();
            FillAndBindcbSourceConfigChanged();
            FillAndBindcbTimeEvent_ID();
            FillAndBindcbAlarmFlag_Source_ID();
            FillAndBindcbLimitExceding_Source_ID();

            FWTools.BindDoubleTextBox(dbLimitExceeding_Limit, AktEvent, "Limit");
            FWTools.BindDoubleTextBox(dbLimitExceeding_Delay, AktEvent, "Delay");
            FWTools.BindDoubleTextBox(dbLimitExceeding_Integral, AktEvent, "Integral");
            FWTools.BindDoubleTextBox(dbLimitExceeding_Hysteresis, AktEvent, "Hysteresis");

            FillAndBindcbLimitExceding_TriggerWhen();
            FillAndBindcbLimitExceding_RaiseEventWhen();

            FWTools.BindDoubleTextBox(dbVoltage_eff, AktEvent, "Voltage_eff");
            FWTools.BindDoubleTextBox(dbTolerance_abs, AktEvent, "Tolerance_abs");

            FillAndBindcbPhase();


            // The list box shows a view sorted by name; the collection itself keeps insertion
            // order, which is why selection index handling uses the list box, not the collection.
            ListCollectionView view = new ListCollectionView(Actions);
            view.SortDescriptions.Add(new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));
            lbActions.ItemsSource = view;
            FillAndBindcbActionType();
            FWTools.BindTextBox(tbActionName, AktAction, "Name");

            // The e-mail, SMS and fax boxes all bind to the same Addr1 and Addr2 properties, so an
            // address typed on one page shows on the others.
            FWTools.BindTextBox(tbEmailAddr1, AktAction, "Addr1");
            FWTools.BindTextBox(tbEmailAddr2, AktAction, "Addr2");

            FillandBindcbACT_EMAIL_MaxAttachmentSize();

            FWTools.BindTextBox(tbSMSAddr1, AktAction, "Addr1");
            FWTools.BindTextBox(tbSMSAddr2, AktAction, "Addr2");

            FWTools.BindTextBox(tbFAXAddr1, AktAction, "Addr1");
            FWTools.BindTextBox(tbFAXAddr2, AktAction, "Addr2");

            FWTools.BindUpDown(udACT_STARTMETERING_Pretrigger, AktAction, "Pretrigger");

            FWTools.BindDoubleTextBox(dtbACT_STARTMETERING_IntegralTimeForExtrema, AktAction, "IntegralTimeForExtrema");

            FWTools.BindIntegerTextBox(itbACT_STARTMETERING_MaxDuration, AktAction, "MaxDuration");

            FillAndBindcbACT_STARTMETERING_TimeEvent_ID();

            FillAndBindlbVerfügbareMesspunkte();
            FillAndBindlbAusgewählteMesspunkte();
            FillcbMPVerarbeitung();
            cbMPVerarbeitung.SelectedIndex = 1;

            FWTools.BindUpDown(udACT_AQUIRECURVE_Pretrigger, AktAction, "Pretrigger");

            FillAndBindcbACT_AQUIRECURVE_Data();
            FillAndBindcbACT_AQUIRECURVE_Duration();

            FillAndBindcbACT_RESETCOUNTER_Counter();

            FillAndBindcbACT_S0OUTPUT_Output_ID();
            FWTools.BindUpDown(udACT_S0OUTPUT_Duration, AktAction, "Duration");

            FWTools.BindUpDown(udACT_ALARMREL_Duration, AktAction, "Duration");
                       
            FWTools.BindTextBox(tbACT_PRINTER_IPAddr, AktAction, "IPAddr");

            FillAndBindcbACT_PRINTER_PrinterType();

            FillAndBindtbACT_DISPLAY_DisplayDuration();

            // Resets the working objects to a blank limit-exceeding event and an e-mail action
            // named after its type. This is the state the editors show after opening.
            AktEvent.CopyFrom(new E_LIMITEXCEEDING());
            ACTION NewE = new ACT_EMAIL() { Name = ConfigEreignisse_Res.Type_ACT_EMAIL };
            AktAction.CopyFrom(NewE);
            // The grid's event and action columns pick from the same collections as the list
            // boxes, so added, replaced or deleted entries show up there too.
            dgcEvent.ItemsSource = Events;
            dgcAction1.ItemsSource = Actions;
            dgcAction2.ItemsSource = Actions;
            dgcAction3.ItemsSource = Actions;
            dgEventControlledActions.ItemsSource = EventControlledActions;
        }

        /// <summary>
        /// ItemsSource is set to null first so the list box releases its old view before a new
        /// sorted view is attached. AddHarmonicsLimitExceedingEvents calls this again after adding
        /// events.
        /// </summary>
        private void Bind_lbEvents()
        {
            lbEvents.ItemsSource = null;
            ListCollectionView view = new ListCollectionView(Events);
            view.SortDescriptions.Add(new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));
            lbEvents.ItemsSource = view;
        }

        /// <summary>
        /// Fills the type combo box with one entry per EventType value, sorts it by display name,
        /// and binds the selection to AktEvent.Type through the entries' Type property.
        /// </summary>
        private void FillAndBindcbEventType()
        {
            cbEventType.Items.Clear();
            foreach (EventType EventType in Enum.GetValues(typeof(EventType)))
            {
                EventTypeEntry EventTypeEnt = new EventTypeEntry(EventType);
                cbEventType.Items.Add(EventTypeEnt);
            }
            cbEventType.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));

            /* Bind */
            FWTools.BindComboBox(cbEventType, AktEvent, "Type", "Type");

        }

        private void FillandBindcbACT_EMAIL_MaxAttachmentSize()
        {
            cbACT_EMAIL_MaxAttachmentSize.Items.Clear();
            foreach (Max_AttachmentSize MaxAttachmentSize in Enum.GetValues(typeof(Max_AttachmentSize)))
            {
                MaxAttachmentSizeEntry MaxAttachmentSizeEnt = new MaxAttachmentSizeEntry(MaxAttachmentSize);
                cbACT_EMAIL_MaxAttachmentSize.Items.Add(MaxAttachmentSizeEnt);
            }

            /* Bind */
            FWTools.BindComboBox(cbACT_EMAIL_MaxAttachmentSize, AktAction, "MaxAttachmentSize", "MaxAttachmentSize");

        }

        private void FillAndBindcbACT_STARTMETERING_TimeEvent_ID()
        {
            cbACT_STARTMETERING_TimeEvent_ID.ItemsSource = Config.TimeEvents;
            FWTools.BindComboBox(cbACT_STARTMETERING_TimeEvent_ID, AktAction, "TimeEvent_ID", "ID");
        }

        /// <summary>
        /// Offers only sources marked as meters with a nonzero ID, sorted and grouped by group
        /// name. The same filter is used for alarm sources in FillAndBindcbLimitExceding_Source_ID.
        /// </summary>
        private void FillAndBindlbVerfügbareMesspunkte()
        {
            ObservableCollection<MeteringSourceEntry> MSEs = new ObservableCollection<MeteringSourceEntry>();
            foreach (MPSOURCE MS in MPSources)
            {
                if (MS.isMeter == false)
                    continue;
                if (MS.ID == 0)
                    continue;
                MSEs.Add(new MeteringSourceEntry(MS, Config));
            }

            ListCollectionView MSEView = new ListCollectionView(MSEs);
            MSEView.SortDescriptions.Add(new System.ComponentModel.SortDescription("GroupName", System.ComponentModel.ListSortDirection.Ascending));
            MSEView.SortDescriptions.Add(new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));
            MSEView.GroupDescriptions.Add(new PropertyGroupDescription("GroupName"));
            lbVerfügbareMesspunkte.ItemsSource = MSEView;
        }
        
        /// <summary>
        /// The view wraps AktAction.MeteringMPs, so CopyFrom into AktAction must update that
        /// collection in place for this list to follow.
        /// </summary>
        private void FillAndBindlbAusgewählteMesspunkte()
        {
            ListCollectionView view = new ListCollectionView(AktAction.MeteringMPs);
            view.SortDescriptions.Add(new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));
            lbAusgewählteMesspunkte.ItemsSource = view;
        }
        private void FillcbMPVerarbeitung()
        {
            cbMPVerarbeitung.Items.Clear();
            foreach (MP_RecordType RT in Enum.GetValues(typeof(MP_RecordType)))
                            {
                MP_RecordTypeEntry RTE = new MP_RecordTypeEntry(RT);
                cbMPVerarbeitung.Items.Add(RTE);
            }
        }

        private void FillAndBindcbCounter()
        {
            cbCounter.Items.Clear();
            foreach (Counter Counter in Enum.GetValues(typeof(Counter)))
            {
                cbCounter.Items.Add(new CounterEntry(Counter));
            }
            FWTools.BindComboBox(cbCounter, AktEvent, "Counter", "Counter");
        }
        private void FillAndBindcbSourceConfigChanged()
        {
            cbSourceConfigChanged.Items.Clear();
            foreach (ChangeSource ChangeSourceTyp in Enum.GetValues(typeof(ChangeSource)))
            {
                cbSourceConfigChanged.Items.Add(new ChangeSourceEntry(ChangeSourceTyp));
            }
            FWTools.BindComboBox(cbSourceConfigChanged, AktEvent, "Source", "Source");
        }

        private void FillAndBindcbSourceLimitChanged()
        {
            cbSourceLimitChanged.Items.Clear();
            foreach (ChangeSource ChangeSourceTyp in Enum.GetValues(typeof(ChangeSource)))
            {
                cbSourceLimitChanged.Items.Add(new ChangeSourceEntry(ChangeSourceTyp));
            }
            FWTools.BindComboBox(cbSourceLimitChanged, AktEvent, "Source", "Source");
        }
        /// <summary>
        /// The list of time events comes from Config.TimeEvents, sorted by name; the combo box
        /// writes the selected event's ID into AktEvent.TimeEvent_ID.
        /// </summary>
        private void FillAndBindcbTimeEvent_ID()
        {
            cbTimeEvent_ID.ItemsSource = null;
            cbTimeEvent_ID.ItemsSource = Config.TimeEvents;
            FWTools.BindComboBox(cbTimeEvent_ID, AktEvent, "TimeEvent_ID", "ID");
            cbTimeEvent_ID.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));
        }

        private void FillAndBindcbAlarmFlag_Source_ID()
        {
            cbAlarmFlag_Source_ID.Items.Clear();
            foreach (MPSOURCE MPS in MPSources)
            {
                // Only sources whose Group is exactly "error flags" are listed; the string
                // comparison is case-sensitive.
                if (MPS.Group == "error flags")
                {
                    cbAlarmFlag_Source_ID.Items.Add(MPS);
                }
            }
            FWTools.BindComboBox(cbAlarmFlag_Source_ID, AktEvent, "AlarmFlag_Source_ID", "ID");
        }

        private void FillAndBindcbLimitExceding_Source_ID()
        {
            ObservableCollection<AlarmSourceEntry> ALSEs = new ObservableCollection<AlarmSourceEntry>();
            foreach (MPSOURCE MS in MPSources)
            {
                if (MS.isAlarm == false)
                    continue;
                if (MS.ID == 0)
                    continue;
                ALSEs.Add(new AlarmSourceEntry(MS, Config));
            }
            ListCollectionView ALSEView = new ListCollectionView(ALSEs);
            ALSEView.SortDescriptions.Add(new System.ComponentModel.SortDescription("GroupName", System.ComponentModel.ListSortDirection.Ascending));
            ALSEView.SortDescriptions.Add(new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));
            ALSEView.GroupDescriptions.Add(new PropertyGroupDescription("GroupName"));
            cbLimitExceding_Source_ID.ItemsSource = ALSEView;

            FWTools.BindComboBox(cbLimitExceding_Source_ID, AktEvent, "Source_ID", "ID");

        }
        private void FillAndBindcbLimitExceding_TriggerWhen()
        {
            cbLimitExceding_TriggerWhen.Items.Clear();
            foreach (TriggerWhen TriggerWhenTyp in Enum.GetValues(typeof(TriggerWhen)))
            {
                cbLimitExceding_TriggerWhen.Items.Add(new TriggerWhenEntry(TriggerWhenTyp));
            }
            FWTools.BindComboBox(cbLimitExceding_TriggerWhen, AktEvent, "TriggerWhen", "TriggerWhen");
        }

        private void FillAndBindcbLimitExceding_RaiseEventWhen()
        {
            cbLimitExceding_RaiseEventWhen.Items.Clear();
            foreach (RaiseEventWhen RaiseEventWhenType in Enum.GetValues(typeof(RaiseEventWhen)))
            {
                cbLimitExceding_RaiseEventWhen.Items.Add(new RaiseEventWhenEntry(RaiseEventWhenType));
            }
            FWTools.BindComboBox(cbLimitExceding_RaiseEventWhen, AktEvent, "RaiseEventWhen", "RaiseEventWhen");
        }

        /// <summary>
        /// Phases are offered as the fixed values 0 to 3 and bound to AktEvent.Phase.
        /// </summary>
        private void FillAndBindcbPhase()
        {
            cbPhase.Items.Clear();
            cbPhase.Items.Add(new PhaseEntry(0));
            cbPhase.Items.Add(new PhaseEntry(1));
            cbPhase.Items.Add(new PhaseEntry(2));
            cbPhase.Items.Add(new PhaseEntry(3));

            /* Bind */
            FWTools.BindComboBox(cbPhase, AktEvent, "Phase", "Phase");

        }


        private void FillAndBindcbActionType()
        {
            cbActionType.Items.Clear();
            foreach (ActionType ActionType in Enum.GetValues(typeof(ActionType)))
            {
                // SMS, fax and printer are not offered in the type list, although their validation
                // and tab cases remain; an action of those types can still appear when loaded from
                // the configuration.
                if ((ActionType == ActionType.ACT_SMS) || (ActionType == ActionType.ACT_FAX) || (ActionType == ActionType.ACT_PRINTER))
                    continue;
                ActionTypeEntry ActionTypeEnt = new ActionTypeEntry(ActionType);
                cbActionType.Items.Add(ActionTypeEnt);
            }


            /* Bind */
            FWTools.BindComboBox(cbActionType, AktAction, "Type", "Type");
        }

        private void FillAndBindtbACT_DISPLAY_DisplayDuration()
        {
            cbACT_DISPLAY_DisplayDuration.Items.Clear();
            foreach (DisplayDuration DD in Enum.GetValues(typeof(DisplayDuration)))
            {
                DisplayDurationEntry DDE = new DisplayDurationEntry(DD);
                cbACT_DISPLAY_DisplayDuration.Items.Add(DDE);
            }

            /* Bind */
            FWTools.BindComboBox(cbACT_DISPLAY_DisplayDuration, AktAction, "DisplayDuration", "DisplayDuration");
        }

        private void FillAndBindcbACT_RESETCOUNTER_Counter()
        {
            cbACT_RESETCOUNTER_Counter.Items.Clear();
            foreach (Counter Counter in Enum.GetValues(typeof(Counter)))
            {
                CounterEntry CE = new CounterEntry(Counter);
                cbACT_RESETCOUNTER_Counter.Items.Add(CE);
            }
            /* Bind */
            FWTools.BindComboBox(cbACT_RESETCOUNTER_Counter, AktAction, "Counter", "Counter");
        }

        private void FillAndBindcbACT_S0OUTPUT_Output_ID()
        {
            cbACT_S0OUTPUT_Output_ID.Items.Clear();
            foreach (S0_OUTPUT O in Config.S0_Outputs)
            {
                cbACT_S0OUTPUT_Output_ID.Items.Add(O);
            }
            /* Bind */
            FWTools.BindComboBox(cbACT_S0OUTPUT_Output_ID, AktAction, "Output_ID", "ID");
        }

        private void FillAndBindcbACT_PRINTER_PrinterType()
        {
            cbACT_PRINTER_PrinterType.Items.Clear();
            foreach (PrinterType PT in Enum.GetValues(typeof(PrinterType)))
            {
                PrinterTypeEntry PTE = new PrinterTypeEntry(PT);
                cbACT_PRINTER_PrinterType.Items.Add(PTE);
            }
            /* Bind */
            FWTools.BindComboBox(cbACT_PRINTER_PrinterType, AktAction, "PrinterType", "PrinterType");
        }

        private void FillAndBindcbACT_AQUIRECURVE_Data()
        {
            cbACT_AQUIRECURVE_Data.Items.Clear();
            foreach (Curve_Data CD in Enum.GetValues(typeof(Curve_Data)))
            {
                CurveData_Entry CDEntry = new CurveData_Entry(CD);
                cbACT_AQUIRECURVE_Data.Items.Add(CDEntry);
            }
            FWTools.BindComboBox(cbACT_AQUIRECURVE_Data, AktAction, "CurveData", "CurveData");
        }

        private void FillAndBindcbACT_AQUIRECURVE_Duration()
        {
            cbACT_AQUIRECURVE_Duration.Items.Clear();
            foreach (Curve_Duration CD in Enum.GetValues(typeof(Curve_Duration)))
            {
                CurveDuration_Entry CDEntry = new CurveDuration_Entry(CD);
                cbACT_AQUIRECURVE_Duration.Items.Add(CDEntry);
            }
            FWTools.BindComboBox(cbACT_AQUIRECURVE_Duration, AktAction, "CurveDuration", "CurveDuration");
        }
        #endregion

        #region DataGrid Methoden
        /// <summary>
        /// Makes a single click start cell interaction in the grid: it focuses the clicked editable
        /// cell, then selects the cell itself or its whole row, depending on the grid's selection
        /// unit. If focusing throws, the click is left alone.
        /// </summary>
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.DataGridCell cell = sender as System.Windows.Controls.DataGridCell;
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
        /// Walks up the visual tree from the element itself and returns the first ancestor of type
        /// T. Returns null at the root, or when a parent is not a UIElement, since the as cast then
        /// ends the walk.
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
        #endregion
        #endregion

        #region SelectionChanged - Funktionen
        /// <summary>
        /// Events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbEventType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbEventType.SelectedIndex < 0)
                return;
            // The combo box only holds EventTypeEntry items, so the cast is expected to succeed
            // once an index is selected.
            EventType ET = (cbEventType.SelectedItem as EventTypeEntry).Type;
            /* setze vorbelegung des Event Typs */
            AktEvent.Init(false);
            // Shows the settings tab that belongs to the chosen type; types with no extra settings
            // still get their own tab.
            switch (ET)
            {
                case EventType.E_POWERON:
                    tabEventConfig.SelectedItem = tiE_POWERON;
                    break;
            
                case EventType.E_POWEROFF:
                    tabEventConfig.SelectedItem = tiE_POWEROFF;
                    break;

                case EventType.E_COUNTERSET:
                    tabEventConfig.SelectedItem = tiE_COUNTERSET;
                    break;

                case EventType.E_EXTREMARESET:
                    tabEventConfig.SelectedItem = tiE_EXTREMARESET;
                    break;

                case EventType.E_LIMITCHANGED:
                    tabEventConfig.SelectedItem = tiE_LIMITCHANGED;
                    break;

                case EventType.E_CONFIGCHANGED:
                    tabEventConfig.SelectedItem = tiE_CONFIGCHANGED;
                    break;

                case EventType.E_TIMECHANGED:
                    tabEventConfig.SelectedItem = tiE_TIMECHANGED;
                    break;

                case EventType.E_MEASURINGFINISHED:
                    tabEventConfig.SelectedItem = tiE_MEASURINGFINISHED;
                    break;

                case EventType.E_TIMEEVENT:
                    tabEventConfig.SelectedItem = tiE_TIMEEVENT;
                    break;

                case EventType.E_LIMITEXCEEDING:
                    tabEventConfig.SelectedItem = tiE_LIMITEXCEEDING;
                    break;

                case EventType.E_ENVELOPEVIOLATION:
                    tabEventConfig.SelectedItem = tiE_ENVELOPEVIOLATION;
                    break;


            }
            AktEventGeändert = true;
        }
        private Boolean NolbEvents_SelectionChanged = false;
        /// <summary>
        /// Loads the selected event into the editor and clears its dirty flag, which discards
        /// unsaved edits in AktEvent.
        /// </summary>
        private void lbEvents_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (NolbEvents_SelectionChanged) return;
            if (lbEvents.SelectedItem == null)
                return;
            Event_Notifyable Event = lbEvents.SelectedItem as Event_Notifyable;
            AktEvent.CopyFrom(Event);
            AktEventGeändert = false;
        }

        /// <summary>
        /// Called with null arguments on mouse down, so clicking the already selected event, which
        /// raises no SelectionChanged, still reloads it into the editor.
        /// </summary>
        private void lbEvents_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            lbEvents_SelectionChanged(sender, null);
        }

        /// <summary>
        /// Actions
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbActionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbActionType.SelectedIndex < 0)
                return;
            // Type is set after Init(false), so the reset cannot change the chosen type; an empty
            // name then gets the type's default name.
            ActionType AT = (cbActionType.SelectedItem as ActionTypeEntry).Type;
            /* setze vorbelegung des Action Typs */
            AktAction.Init(false);
            AktAction.Type = AT;
            if (AktAction.Name.Trim() == String.Empty)
                AktAction.Name = AktAction.DefaultName;
            switch (AT)
            {
                case ActionType.ACT_EMAIL:
                    tabActionConfig.SelectedItem = tiACT_EMAIL;
                    break;

                case ActionType.ACT_SMS:
                    tabActionConfig.SelectedItem = tiACT_SMS;
                    break;

                case ActionType.ACT_FAX:
                    tabActionConfig.SelectedItem = tiACT_FAX;
                    break;

                case ActionType.ACT_STARTMETERING:
                    tabActionConfig.SelectedItem = tiACT_STARTMETERING;
                    break;

                case ActionType.ACT_AQUIRECURVE:
                    tabActionConfig.SelectedItem = tiACT_AQUIRECURVE;
                    break;

                case ActionType.ACT_AQUIREANALYSIS_EN50160:
                    tabActionConfig.SelectedItem = tiACT_AQUIREANALYSIS_EN50160;
                    break;

                case ActionType.ACT_AQUIREANALYSIS_IEC61000_2_2:
                    tabActionConfig.SelectedItem = tiACT_AQUIREANALYSIS_IEC61000_2_2;
                    break;

                case ActionType.ACT_RESETCOUNTER:
                    tabActionConfig.SelectedItem = tiACT_RESETCOUNTER;
                    break;

                case ActionType.ACT_RESETEXTREMVALUES:
                    tabActionConfig.SelectedItem = tiACT_RESETEXTREMVALUES;
                    break;

                case ActionType.ACT_S0OUTPUT:
                    tabActionConfig.SelectedItem = tiACT_S0OUTPUT;
                    break;

                case ActionType.ACT_ALARMREL:
                    tabActionConfig.SelectedItem = tiACT_ALARMREL;
                    break;


                case ActionType.ACT_PRINTER:
                    tabActionConfig.SelectedItem = tiACT_PRINTER;
                    break;

                case ActionType.ACT_DISPLAY:
                    tabActionConfig.SelectedItem = tiACT_DISPLAY;
                    break;

                case ActionType.ACT_NONE:
                    tabActionConfig.SelectedItem = tiACT_NONE;
                    break;
            }
            AktActionGeändert = true;
        }
        /// <summary>
        /// Linear search by ID in Events; returns null when no entry has that ID. GetAction and
        /// GetEventControlledAction below work the same way on their collections.
        /// </summary>
        private Event_Notifyable GetEvent(UInt16 ID)
        {
            foreach (Event_Notifyable E in Events)
            {
                if (E.ID == ID)
                    return E;
            }
            return null;
        }
        private Action_Notifyable GetAction(UInt16 ID)
        {
            foreach (Action_Notifyable A in Actions)
            {
                if (A.ID == ID)
                    return A;
            }
            return null;
        }
        private EventControlledAction_Notifyable GetEventControlledAction(UInt16 ID)
        {
            foreach (EventControlledAction_Notifyable ECA in EventControlledActions)
            {
                if (ECA.ID == ID)
                    return ECA;
            }
            return null;
        }

        /// <summary>
        /// Copies the selected action into AktAction. Unlike the event handler, the dirty flag is
        /// not cleared here.
        /// </summary>
        private void lbActions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lbActions.SelectedItem == null)
                return;
            Action_Notifyable Action = lbActions.SelectedItem as Action_Notifyable;
            AktAction.CopyFrom(Action);
        }

        private void lbActions_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            lbActions_SelectionChanged(sender, null);
        }

        /// <summary>
        /// Adapts the limit editors to the chosen alarm source: units, tooltip and hysteresis
        /// visibility. Range checking is left to FindEventControlsWithError.
        /// </summary>
        private void cbLimitExceding_Source_ID_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbLimitExceding_Source_ID.SelectedIndex < 0)
                return;
            AlarmSourceEntry GSE = cbLimitExceding_Source_ID.SelectedItem as AlarmSourceEntry;
            lLimitExceeding_Einheit.Content = GSE.Einheit;
            lLimitExceeding_Hysteresis_Einheit.Content = GSE.Einheit;
            if (GSE.AL.Type == SWCOM.ValueType.BOOL) // Status bit
            {
                // A status-bit limit must lie strictly between 0 and 1. Example: Limit 1 or 0
                // becomes 0.5, while 0.3 is kept; hysteresis is forced to 0 and its editor hidden.
                if (AktEvent.Limit <= 0 || AktEvent.Limit >= 1)
                    AktEvent.Limit = 0.5f;
                AktEvent.Hysteresis = 0;
                

                gHysteresis.Visibility = System.Windows.Visibility.Collapsed;
                dbLimitExceeding_Limit.ToolTip = ConfigEreignisse_Res.TooltipLimit_BoolValue;
            }
            else
            {
                dbLimitExceeding_Limit.ToolTip = String.Format(ConfigEreignisse_Res.TooltipLimit_FloatValue, GSE.AL.Analog_Min, GSE.AL.Analog_Max, GSE.Einheit);
                gHysteresis.Visibility = System.Windows.Visibility.Visible;
                dbLimitExceeding_Hysteresis.MinValue = 0;
                dbLimitExceeding_Hysteresis.MaxValue = double.MaxValue;
            }

            // The limit box itself accepts any double; out-of-range values are flagged by
            // validation rather than blocked while typing.
            dbLimitExceeding_Limit.MinValue = double.MinValue;
            dbLimitExceeding_Limit.MaxValue = double.MaxValue;

            AktEventGeändert = true;
        }

        /// <summary>
        /// Messpunkt-Binding in Ereignisse (Action)
        /// 
        /// Funktionen für ListView SelectedIndexChanged
        /// 
        /// Im folgenden die Funktionen für die ListViews:
        /// lbVerfügbareMesspunkte und lbAusgewählteMesspunkte
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbAusgewählteMesspunkte_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Select the same item in lbVerfügbareMesspunkte as in lbAusgewählteMesspunkte when selecting in lbAusgewählteMesspunkte
            if (lbAusgewählteMesspunkte.SelectedIndex < 0)
                return;
            // Finds the entry in the available list with the same source ID and selects it, so
            // both lists show the same measuring point.
            MeteringMP_Notifyable AktMetering = lbAusgewählteMesspunkte.SelectedItem as MeteringMP_Notifyable;
            MeteringSourceEntry CorrespondingMSEntry = null;
            foreach (MeteringSourceEntry MSEntry in lbVerfügbareMesspunkte.Items)
            {
                if (MSEntry.MP.ID == AktMetering.MP_Source_ID)
                {
                    CorrespondingMSEntry = MSEntry;
                    break;
                }
            }
            if (CorrespondingMSEntry != null)
                lbVerfügbareMesspunkte.SelectedItem = CorrespondingMSEntry;
            lbVerfügbareMesspunkte.ScrollIntoView(CorrespondingMSEntry);
        }
        /// <summary>
        /// Selecting a link selects its event and its first action in the two lists, whose
        /// SelectionChanged handlers then load them into the editors.
        /// </summary>
        private void dgEventControlledActions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            EventControlledAction_Notifyable ECA = dgEventControlledActions.SelectedItem as EventControlledAction_Notifyable;
            if (ECA == null) return;
            lbEvents.SelectedItem = Event_Notifyable.Find(ECA.Event_ID, Events);
            lbEvents.ScrollIntoView(lbEvents.SelectedItem);
            lbActions.SelectedItem = Action_Notifyable.Find(ECA.Action1_ID, Actions);
            lbActions.ScrollIntoView(lbActions.SelectedItem);
        }
        /// <summary>
        /// Grid edits write straight into the link objects, so starting an edit already counts as a
        /// change for the OK command.
        /// </summary>
        private void dgEventControlledActions_BeginningEdit(object sender, Microsoft.Windows.Controls.DataGridBeginningEditEventArgs e)
        {
            ParameterGeändert = true;
        }

        /// <summary>
        /// The change handlers here only set the event dirty flag that gates the event Add and
        /// Replace commands; the values themselves reach AktEvent through the bindings.
        /// </summary>
        private void cbSourceLimitChanged_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AktEventGeändert = true;
        }

        private void cbCounter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AktEventGeändert = true;
        }

        private void cbSourceConfigChanged_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AktEventGeändert = true;
        }

        private void cbTimeEvent_ID_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AktEventGeändert = true;
        }

        private void cbAlarmFlag_Source_ID_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AktEventGeändert = true;
        }
        private void dbLimitExceeding_Limit_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AktEventGeändert = true;
        }

        private void dbLimitExceeding_Hysteresis_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AktEventGeändert = true;
        }

        private void dbLimitExceeding_Delay_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AktEventGeändert = true;
        }

        private void dbLimitExceeding_Integral_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AktEventGeändert = true;
        }

        private void cbLimitExceding_TriggerWhen_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AktEventGeändert = true;
        }

        private void cbLimitExceding_RaiseEventWhen_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AktEventGeändert = true;
        }
        #endregion

        #region TextChanged
        /// <summary>
        /// As with the event handlers, these only mark the action editor as changed so Add and
        /// Replace can be enabled.
        /// </summary>
        private void tbEmailAddr1_TextChanged(object sender, TextChangedEventArgs e)
        {
            AktActionGeändert = true;
        }
        private void tbEmailAddr2_TextChanged(object sender, TextChangedEventArgs e)
        {
            AktActionGeändert = true;
        }
        private void tbSMSAddr1_TextChanged(object sender, TextChangedEventArgs e)
        {
            AktActionGeändert = true;
        }
        private void tbSMSAddr2_TextChanged(object sender, TextChangedEventArgs e)
        {
            AktActionGeändert = true;
        }
        private void tbFAXAddr1_TextChanged(object sender, TextChangedEventArgs e)
        {
            AktActionGeändert = true;
        }
        private void tbFAXAddr2_TextChanged(object sender, TextChangedEventArgs e)
        {
            AktActionGeändert = true;
        }
        private void tbActionName_TextChanged(object sender, TextChangedEventArgs e)
        {
            AktActionGeändert = true;
        }

        private void udACT_STARTMETERING_Pretrigger_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AktActionGeändert = true;
        }
        private void dtbACT_STARTMETERING_IntegralTimeForExtrema_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AktActionGeändert = true;
        }

        private void itbACT_STARTMETERING_MaxDuration_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AktActionGeändert = true;
        }
        private void cbACT_STARTMETERING_TimeEvent_ID_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AktActionGeändert = true;
        }
        private void udACT_AQUIRECURVE_Pretrigger_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AktActionGeändert = true;
        }
        private void cbACT_RESETCOUNTER_Counter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AktActionGeändert = true;
        }
        private void cbACT_S0OUTPUT_Output_ID_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AktActionGeändert = true;
        }
        private void udACT_S0OUTPUT_Duration_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AktActionGeändert = true;
        }
        private void udACT_ALARMREL_Duration_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AktActionGeändert = true;
        }
        private void cbACT_DISPLAY_DisplayDuration_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AktActionGeändert = true;
        }
        #endregion

        #region DoubleClickSelect
        /// <summary>
        /// Double-clicking an available measuring point adds it as if the add command had been run.
        /// </summary>
        private void lbVerfügbareMesspunkte_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            cbAddMP_Executed(sender, null);
        }
        /// <summary>
        /// Double-clicking either list creates a link only when both an event and an action are
        /// selected.
        /// </summary>
        private void lbActions_or_Events_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (lbActions.SelectedIndex < 0 || lbEvents.SelectedIndex < 0) return;
            cbAddEventControlledAction_Executed(sender, null);
        }

        private void cbPhase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AktEventGeändert = true;
        }

        private void dbVoltage_eff_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AktEventGeändert = true;
        }

        private void dbTolerance_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AktEventGeändert = true;
        }
        #endregion

        #region Add Harmonics
        /// <summary>
        /// Creates or updates limit-exceeding events for consecutive source IDs, one per table
        /// entry, plus one event for source 2060. It returns false if any new event could not be
        /// added because its ID would exceed 199.
        /// </summary>
        private Boolean AddHarmonicsLimitExceedingEvents()
        {
            float[] prozentual =
                   {2,  5, 1, 
                   6,  0.5f, 
                   5,  0.5f, 
                   1.5f,  0.5f, 
                   3.5f,  0.46f, 
                   3,  0.43f,
                   0.4f, 0.41f, 
                   2,  0.39f, 
                   1.76f,  0.38f, 
                   0.3f, 0.36f,
                   1.41f, 0.35f, 
                   1.27f,  0.35f,
                   0.2f, 0.34f,
                   1.06f,  0.33f,
                   0.97f, 0.33f, 
                   0.2f, 0.32f,
                   0.83f, 0.32f, 
                   0.77f,  0.32f, 
                   0.2f, 0.31f,
                   0.67f, 0.31f,
                   0.63f, 0.31f, 
                   0.2f, 0.3f,
                   0.55f,  0.3f,
                   0.52f,  0.3f, 
                   0.3f,  0.3f};

            ushort Source_ID = 3007;
            Boolean RetVal = true;
            float Faktor;
            // With phase-to-phase voltage harmonics the base is scaled by √3. Example:
            // NominalVoltage_PhN 230 gives a base of 230 for Ph-N and about 398.4 for Ph-Ph.
            if (Config.BasicSettings.VoltageHarmonics_Source == VoltageHarmonics_Source.Ph_Ph)
                Faktor = (float)Math.Sqrt(3);
            else
                Faktor = 1;
            Event_Notifyable EN;
            for (int i = 0; i < prozentual.Length; i++)
            {
                float Limit;
                float Grundwert = Faktor * (Config.BasicSettings.NominalVoltage_PhN);
                // Each table value is a percentage of the base. Example: entry 2 with base 230
                // gives 2 × 230 / 100 = 4.6; entry 5 with base 398.4 gives about 19.9.
                Limit = prozentual[i] *  Grundwert/ 100;

                // An existing limit-exceeding event for the source only gets its limit updated and
                // keeps its other settings. New events trigger on greater-than, report coming and
                // going, and use hysteresis 0.1.
                EN = Event_Notifyable.FindEventLimitExceedingWithSameSourceID(Events, Source_ID);
                if (EN == null)
                {
                    EN = new Event_Notifyable(MPSources, Config);
                    EN.Type = EventType.E_LIMITEXCEEDING;
                    EN.Source_ID = Source_ID;
                    EN.Limit = Limit;
                    EN.TriggerWhen = SWCOM.TriggerWhen.Greater;
                    EN.RaiseEventWhen = SWCOM.RaiseEventWhen.ComingAndGoing;
                    EN.Delay = 0;
                    EN.Integral = 0;
                    EN.Hysteresis = 0.1f;
                    int ID = EN.getNextID(Events);
                    // An event whose ID would exceed 199 is not added; the loop still goes on so
                    // later sources can be updated, and the failure is reported once via RetVal.
                    if (ID > 199)
                        RetVal = false;
                    else
                        Events.Add(EN);
                }
                else
                {
                    EN.Limit = Limit;
                }
                Source_ID += 1;
            }
            {
                // The extra event for source 2060 follows the same create-or-update rule, with a
                // fixed limit of 3.0 instead of a percentage.
                EN = Event_Notifyable.FindEventLimitExceedingWithSameSourceID(Events, 2060);
                if (EN == null)
                {
                    EN = new Event_Notifyable(MPSources, Config);
                    EN.Type = EventType.E_LIMITEXCEEDING;
                    EN.Source_ID = 2060;
                    EN.Limit = (float)3.0;
                    EN.TriggerWhen = SWCOM.TriggerWhen.Greater;
                    EN.RaiseEventWhen = SWCOM.RaiseEventWhen.ComingAndGoing;
                    EN.Delay = 0;
                    EN.Integral = 0;
                    EN.Hysteresis = 0.1f;
                    int ID = EN.getNextID(Events);
                    if (ID > 199)
                        RetVal = false;
                    else
                        Events.Add(EN);
                }
                else
                    EN.Limit = (float)3.0;
            }
            // The list box view is rebuilt so the events added in the loop show up sorted.
            Bind_lbEvents();
            return RetVal;
        }


        /// <summary>
        /// The changed flag is set even when some events could not be added, because existing
        /// events may still have been updated or added.
        /// </summary>
        private void cbAdd_HarmonicsLimitExceedingEvents_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!AddHarmonicsLimitExceedingEvents())
            {
                MessageBox.Show(ConfigEreignisse_Res.MsgErrorAddHamonics, ConfigEreignisse_Res.MsgHeaderERROR, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            ParameterGeändert = true;
        }
        private void cbAdd_HarmonicsLimitExceedingEvents_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Only the starting count is limited here; one run can add many events, bounded by the
            // ID check inside AddHarmonicsLimitExceedingEvents.
            e.CanExecute = Events.Count < 100;
        }

        #endregion

        #region Analysis

        private void cbACT_AQUIRECURVE_Data_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AktActionGeändert = true;
        }

        private void cbACT_AQUIRECURVE_Duration_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AktActionGeändert = true;
        }

        private void cbACT_EMAIL_MaxAttachmentSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AktActionGeändert = true;
        }
        #endregion
    }
}
