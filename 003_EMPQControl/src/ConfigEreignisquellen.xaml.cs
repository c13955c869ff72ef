/*
 * The control temporarily takes the place of its host panel's first child, lets the user edit a
 * working copy of the settings' time events, and writes them back only when OK is chosen.
 * ShowControl copies Config.TimeEvents into an observable list, binds a sorted view of that list
 * to the list box, and binds every editor control to one scratch event, AktTimeEvent. Selecting a
 * list entry copies it into the scratch event, and editor change handlers set a dirty flag that
 * enables Add and Replace. Add, Replace and Delete change only the working list and set
 * ParameterGeändert, which enables OK. OK replaces the settings' list and marks the config
 * changed, while Cancel just restores the previous panel.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using TELTATEC_WPF_Tools;
using GARNENO_Settings;
using System.Reflection;
using TalriTra;
using System.Collections.Generic;
using GARNENO_Interfaces;

namespace EMPQ_Control
{
  public partial class ConfigEreignisquellen : UserControl, IPartialConfigControl
  {
    #region RoutedCommands
    public static RoutedCommand OK_Zurück = new RoutedCommand();
    public static RoutedCommand Abbruch_Zurück = new RoutedCommand();
    public static RoutedCommand NewEvent = new RoutedCommand();
    public static RoutedCommand AddEvent = new RoutedCommand();
    public static RoutedCommand ReplaceEvent = new RoutedCommand();
    public static RoutedCommand DeleteEvent = new RoutedCommand();
     
    #endregion
    #region private member
    /// <summary>
    /// Working copies: changes here leave Config untouched until AcceptChangedParams runs.
    /// </summary>
    ObservableCollection<TimeEvent> TimeEvents;    // Timeevents des Gmass's
    /// <summary>
    /// The editor bindings are created against this object in FillAndBindcbEventType; New and list
    /// selection fill it through CopyableObject.CopyObject.
    /// </summary>
    TimeEvent                       AktTimeEvent;  // aktuell zu bearbeitendes Timeevent
    /// <summary>
    /// Set by every editor change handler and read by the Add and Replace CanExecute handlers;
    /// cleared after load, New, Add, Replace and list selection.
    /// </summary>
    Boolean                         AktTimeEventGeändert;  // Flag: Akt. Timeevent wurde verändert
    #endregion
    #region public properties
    /// <summary>
    /// Enables OK; set only by Add, Replace and a successful Delete, so editing the scratch event
    /// alone does not enable it.
    /// </summary>
    public Boolean ParameterGeändert { get; set; }
    public SWCOM.Gerät GR { get; set; }
    #endregion
    /// <summary>
    ////////////////////////////////////////////////////////////
    ///        IPartialConfigControl impl
    ////////////////////////////////////////////////////////////
    /// </summary>

    #region IpartialConfigControl impl
    public event UserControlClosedEventHandler UserControlClosed;
    public EMPQ_SETTINGS       Config             { get; set; }         // Static settings
    public Panel               ParentContainer    { get; set; }
    public Panel               ContainerToGoBack  { get; set; }
    /// <summary>
    /// IsConfigControl is always set to true here; the parameter only decides
    /// IsConfigControlActive.
    /// </summary>
    public UserControl         ShowControl(Panel ParentContainer, Boolean IsConfigControl, GARNENO_SETTINGS_BASE Config_Base)
    {
      // EMPQ_SETTINGS filtern
      this.ParentContainer = ParentContainer;
      this.IsConfigControl = true;
      Config = Config_Base as EMPQ_SETTINGS;
      // Saved before the Clear below so HideControl can put it back; it is null if that child is
      // not a Panel.
      ContainerToGoBack = ParentContainer.Children[0] as Panel;
      if (IsConfigControl)
        IsConfigControlActive = true;
      ParentContainer.Children.Clear();
      ParentContainer.Children.Add(this);
      this.VerticalAlignment = VerticalAlignment.Stretch;
      this.HorizontalAlignment = HorizontalAlignment.Stretch;
      // The copies must exist before SetBinding, which binds the list box to them.
      GetCopiesOfParams();   // copy to internal working object copies
      SetBinding();
      // Both flags are reset after binding because selecting the first item and attaching bindings
      // can fire the change handlers, and the control must not open dirty.
      ParameterGeändert = false;
      AktTimeEventGeändert = false; 
      return this;
    }
    /// <summary>
    /// Puts back the saved panel and raises UserControlClosed if it has subscribers. The working
    /// list is not written back here; the next ShowControl rebuilds it from Config.
    /// </summary>
    public void HideControl()
    {
      ParentContainer.Children.Clear();
      ParentContainer.Children.Add(ContainerToGoBack);
      IsConfigControlActive = false;
      if (UserControlClosed != null)
        UserControlClosed(this);
    }
    public Boolean IsConfigControl { get; set; }       // (obligatorisch) Flag, is this a config control
    public Boolean IsConfigControlActive { get; set; } // (obligatorisch) Flag, is this a config control is Active

    #endregion
    /// <summary>
    ///  Routed Commands handler
    /// </summary>
    #region Handlers RoutedUICommands

    // Neu
    private void cbNewEvent_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      // Resets the scratch event to a default interval event, not dirty, so Add stays disabled
      // until the user edits something.
      TIMEEVENT_INTERVAL tivw = new TIMEEVENT_INTERVAL();
      CopyableObject.CopyObject(tivw, ref AktTimeEvent);
      AktTimeEventGeändert = false;
    }
    private void cbNewEvent_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    private void cbAddEvent_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      // The 20-entry limit is checked on the list box items, which show the same entries as the
      // working list through the view.
      if (lbEvents.Items.Count >= 20)
      {
        MessageBox.Show(ConfigEreignisquellen_Res.ErrMsgZuVieleZeitereignisse,
                        ConfigEreignisquellen_Res.MsgHeaderInfo,
                        MessageBoxButton.OK, MessageBoxImage.Warning);
      }
      else
      {
        // Rejects an entry whose type-specific fields equal an existing one's.
        TimeEvent AE = GetTimeEventWithThisParam(AktTimeEvent);
        if (AE != null)
        {
          MessageBox.Show(ConfigEreignisquellen_Res.MsgTimeEventExists, ConfigEreignisquellen_Res.MsgHeaderInfo, MessageBoxButton.OK, MessageBoxImage.Warning);
          return;
        }
        // A separate copy is stored so later edits of the bound scratch object do not change the
        // list entry.
        TimeEvent te = new TimeEvent();
        CopyableObject.CopyObject(AktTimeEvent, ref te);
        // Assigns an ID with reference to the existing entries before the new one joins them.
        te.GetNextID(TimeEvents);          // find new ID
        TimeEvents.Add(te);
        // Selecting the new entry fires lbEvents_SelectionChanged, which copies it back into the
        // scratch event.
        lbEvents.SelectedItem = te;      // eingefügtes zum akt. markieren
        AktTimeEventGeändert = false;    // gesichert
        ParameterGeändert = true;
      }
    }

    /// <summary>
    /// Returns the first entry of the same Type whose type-specific fields match; all other fields
    /// are ignored. For example, two Interval events with equal Start and Interval but different
    /// Month count as equal. For any other type the loop finds nothing and null is returned.
    /// </summary>
    private TimeEvent GetTimeEventWithThisParam(TimeEvent TE)
    {
      foreach (TimeEvent te1 in TimeEvents)
      {
        if (te1.Type != TE.Type) continue;

       
        switch (TE.Type)
        {
          
          case TimeEventType.Interval:  
            if ((te1.Start == TE.Start) &&
                (te1.Interval == TE.Interval))
              return te1;
            break;
          case TimeEventType.Pulse:
            if ((te1.PulseEdge == TE.PulseEdge) &&
                (te1.S0_Input_ID == TE.S0_Input_ID) &&
                (te1.ExpectedInterval == TE.ExpectedInterval))
              return te1;
            break;
          case TimeEventType.YearMonth:
            if ((te1.Month == TE.Month) &&
                (te1.DayOfMonth == TE.DayOfMonth) &&
                (te1.TimeOfDay == TE.TimeOfDay))
              return te1;
            break;
          default:
            break;
        }
      }
      return null;
    }
    private void cbAddEvent_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = AktTimeEventGeändert;
    }

    /// <summary>
    /// Replace has no duplicate check, unlike Add.
    /// </summary>
    private void cbReplaceEvent_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      TimeEvent te1 = lbEvents.SelectedItem as TimeEvent;
      TimeEvent te = new TimeEvent();
      CopyableObject.CopyObject(AktTimeEvent, ref te);
      // Keeping the old ID lets settings members that reference it, as checked by IsUsedBy on
      // delete, stay pointed at the replaced entry.
      te.ID = te1.ID;                    // take id for replacement
      // Removing and re-adding lets the sorted view place the entry by its new values.
      TimeEvents.Remove(te1);
      TimeEvents.Add(te);
      lbEvents.SelectedItem = te;      // eingefügtes zum akt. markieren
      AktTimeEventGeändert = false;    // gesichert
      ParameterGeändert = true;
    }
    private void cbReplaceEvent_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      // Before initialization the list box is not ready; returning leaves CanExecute at its
      // default of false.
      if (!IsInitialized)
        return;
      e.CanExecute = AktTimeEventGeändert && (lbEvents.SelectedIndex >= 0);
    }
    private void cbDeleteEvent_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      int ndx = lbEvents.SelectedIndex;
      if (ndx >= 0)
      {
        TimeEvent te1 = lbEvents.SelectedItem as TimeEvent;
        // Deletion is refused while any settings member uses this ID; their names are listed one
        // per line in the message.
        List<EMPQSETTINGS_MEMBER> ListM = TIMEEVENT.IsUsedBy(te1.ID, Config);
        if (ListM.Count > 0)
        {
          String MList = string.Empty;
          foreach (EMPQSETTINGS_MEMBER EM in ListM)
            MList += EM.ToString() + "\n";
          MessageBox.Show(string.Format(ConfigEreignisquellen_Res.MsgDeleteTimeEvent, MList),
                          ConfigEreignisquellen_Res.MsgHeaderInfo, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        else
        {
          TimeEvents.Remove(te1);
          // Keeps the selection at the same position, or moves it to the new last item. For
          // example, with 3 items, deleting index 2 leaves a count of 2, so index 1 is selected;
          // an emptied list gets -1, meaning no selection.
          if (ndx < lbEvents.Items.Count)
            lbEvents.SelectedIndex = ndx;
          else
            lbEvents.SelectedIndex = lbEvents.Items.Count - 1;
          ParameterGeändert = true;
        }
      }
    }
    private void cbDeleteEvent_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      if (!IsInitialized)
        return;
      e.CanExecute = lbEvents.SelectedIndex >= 0;
    }
    // Zurück  
    private void cbOK_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      // Writes the working list into Config before the host panel is restored.
      AcceptChangedParams();
      HideControl();
    }
    private void cbOK_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = ParameterGeändert;
    }
    // Abbruch
    private void cbAbbruch_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      // Cancel drops the working list; Config is not touched.
      HideControl();
    }
    private void cbAbbruch_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }
    #endregion

    public ConfigEreignisquellen()
    {
      InitializeComponent();
    }
    ///////////////////////////////////////////////////////////////////
    ///       Eigene Methoden
    ///////////////////////////////////////////////////////////////////
    public ConfigEreignisquellen(SWCOM.Gerät_PNET GR) : this()
    {
      // statt Loaded
      this.GR = GR;
      // udIntervall erhält ein eigenes NumberFormat
      udIntervall.NumberFormatInfo = new System.Globalization.NumberFormatInfo();
      udIntervall.NumberFormatInfo.NumberDecimalDigits = 0;
      udIntervall.NumberFormatInfo.NumberGroupSeparator = " ";
      udIntervall.NumberFormatInfo.NumberDecimalSeparator = SWTOOLS.swtools.GetDecimalTrenner().ToString();

    }
    /// <summary>
    /// Nimmt Parameter, die von hier aus konfiguriert werden
    /// Holt von den Gerätesettings Kopien der zu konfigurierenden Parameter 
    /// in Bearbeitungs-Objekte
    /// </summary>
    private void GetCopiesOfParams()
    {
      // A new collection on each call, so a reopened control starts from the current Config.
      TimeEvents = new ObservableCollection<TimeEvent>();
      foreach (TIMEEVENT TE in Config.TimeEvents)
      {
        TimeEvents.Add(new TimeEvent(TE));
      }
    }
    /// <summary>
    /// Creates an instance of the argument's runtime type through its parameterless constructor, so
    /// the derived type is kept, then copies the values into it.
    /// </summary>
    private TIMEEVENT CopyTimeEvent(TIMEEVENT TE)
    {
      Type type = TE.GetType();
      TIMEEVENT TE1 = (TIMEEVENT)type.InvokeMember(null, BindingFlags.CreateInstance, null, null, null);
      CopyableObject.CopyObject(TE, ref TE1);
      return TE1;
    }
    /// <summary>
    /// The settings list is replaced as a whole, in working-list order rather than view sort order,
    /// and MarkChanged flags the config as modified.
    /// </summary>
    private void AcceptChangedParams()
    {
      // Werte setzen und markieren!
      Config.TimeEvents.Clear();
      foreach (TimeEvent TE in TimeEvents)
      {
        Config.TimeEvents.Add(TE.ToTIMEEVENT());
      }
      Config.MarkChanged();
    }

    void SetBinding()
    {
      // TimeEvents Collection sortieren
      ListCollectionView TEvents = new ListCollectionView(TimeEvents);
      // Entries are sorted by Type, then by each type-specific field in turn; fields that do not
      // apply to a type still take part in the comparison.
      TEvents.SortDescriptions.Add(new System.ComponentModel.SortDescription("Type", System.ComponentModel.ListSortDirection.Ascending));
      TEvents.SortDescriptions.Add(new System.ComponentModel.SortDescription("Interval", System.ComponentModel.ListSortDirection.Ascending));
      TEvents.SortDescriptions.Add(new System.ComponentModel.SortDescription("Start", System.ComponentModel.ListSortDirection.Ascending));
      TEvents.SortDescriptions.Add(new System.ComponentModel.SortDescription("Month", System.ComponentModel.ListSortDirection.Ascending));
      TEvents.SortDescriptions.Add(new System.ComponentModel.SortDescription("DayOfMonth", System.ComponentModel.ListSortDirection.Ascending));
      TEvents.SortDescriptions.Add(new System.ComponentModel.SortDescription("TimeOfDay", System.ComponentModel.ListSortDirection.Ascending));
      TEvents.SortDescriptions.Add(new System.ComponentModel.SortDescription("S0_Input_ID", System.ComponentModel.ListSortDirection.Ascending));
      TEvents.SortDescriptions.Add(new System.ComponentModel.SortDescription("ExpectedInterval", System.ComponentModel.ListSortDirection.Ascending));


      lbEvents.ItemsSource = TEvents;
      // The scratch event is created only once, so repeated calls bind to the same object.
      if (AktTimeEvent == null)
        AktTimeEvent = new TimeEvent( new TIMEEVENT_INTERVAL());
      FillAndBindcbEventType();
      // Selecting index 0 loads the first entry into the scratch event through
      // lbEvents_SelectionChanged.
      if (lbEvents.Items.Count > 0)
        lbEvents.SelectedIndex = 0;
    }
    void FillAndBindcbEventType()
    {
      cbEventType.Items.Clear();
      // The combo box shows types in this order, independent of the Type sort order in the list
      // view.
      cbEventType.Items.Add(new TimeEventTypeEntry(TimeEventType.Interval));
      cbEventType.Items.Add(new TimeEventTypeEntry(TimeEventType.YearMonth));
      cbEventType.Items.Add(new TimeEventTypeEntry(TimeEventType.Pulse));
      FWTools.BindComboBox(cbEventType, AktTimeEvent, "Type", "TimeEventType");
      FWTools.BindDateTimeEdit(dtStartDate, AktTimeEvent, "Start");
      FWTools.BindDateTimeUpDown(dtStartTime, AktTimeEvent, "Start");
      FWTools.BindUpDown(udIntervall, AktTimeEvent, "Interval");
      FillAndBindMonths();
      FillAndBindDayOfMonth();
      // The converter translates between the picker's DateTime value and the TimeOfDay property.
      FWTools.BindDateTimeUpDown(dtTimeOfDay, AktTimeEvent, "TimeOfDay", 
                                 new DateTimeToSekOfDayConverter());
      FillAndBind_cbPulseEdge();
      FillAndBind_cbS0_Input_ID();
      FWTools.BindUpDown(udExpectedIntervall, AktTimeEvent, "ExpectedInterval");
    }

    void FillAndBindMonths()
    {
      cbMonth.Items.Clear();
      // Thirteen entries: 0 plus 1 to 12. Index 0 is the value cbDayOfMonth_SelectionChanged
      // forces when the day is 0.
      for (byte Month = 0; Month <= 12; Month++)
        cbMonth.Items.Add(new MonthEntry(Month));
      FWTools.BindComboBox(cbMonth, AktTimeEvent, "Month", "Month");
    }

    void FillAndBindDayOfMonth()
    {
      cbDayOfMonth.Items.Clear();
      // Thirty-two entries, from 0 to 31.
      for (byte Day = 0; Day <= 31; Day++)
        cbDayOfMonth.Items.Add(new DayOfMonthEntry(Day));
      FWTools.BindComboBox(cbDayOfMonth, AktTimeEvent, "DayOfMonth", "DayOfMonth");
    }

    void FillAndBind_cbPulseEdge()
    {
      cbPulseEdge.Items.Clear();
      foreach (PulseEdge DE in Enum.GetValues(typeof(PulseEdge)))
      {
        cbPulseEdge.Items.Add(new PulsEdgeEntry(DE));
      }
      FWTools.BindComboBox(cbPulseEdge, AktTimeEvent, "PulseEdge", "PulseEdge");
    }
    void FillAndBind_cbS0_Input_ID()
    {
      cbS0_Input_ID.Items.Clear();
      // Choices come from the configured S0 inputs, so a pulse event can only pick an ID present
      // in Config.S0_Inputs.
      foreach (S0_INPUT S0I in Config.S0_Inputs)
      {
        cbS0_Input_ID.Items.Add(new S0_InputEntry(S0I.ID, S0I.Name));
      }
      FWTools.BindComboBox(cbS0_Input_ID, AktTimeEvent, "S0_Input_ID", "S0_Input_ID");
    }

    void SetTimeEventConfigTabsAndBinding()
    {
      // Shows the tab for the event's type; any other type leaves the current tab.
      switch (AktTimeEvent.Type)
      {
        case TimeEventType.Interval:
          tabEventConfig.SelectedItem = tiTimeEvent_Intervall;
          break;
        case TimeEventType.Pulse:
          tabEventConfig.SelectedItem = tiTimeEvent_Pulse;
          break;
        case TimeEventType.YearMonth:
          tabEventConfig.SelectedItem = tiTimeEvent_YearMonth;
          break;
        default:
          break;
      }
    }

    // GUI handler
    private void lbEvents_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Also fires when code sets the selection, for example after Add, Replace or Delete.
      CopyableObject.CopyObject(lbEvents.SelectedItem as TimeEvent, ref AktTimeEvent);
      AktTimeEventGeändert = false;
    }

    private void lbEvents_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
    }

    private void cbEventType_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // A type change switches to the matching tab and counts as an edit.
      SetTimeEventConfigTabsAndBinding();
      AktTimeEventGeändert = true;
    }

    private void dtStartDate_DateTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      AktTimeEventGeändert = true;
    }

    private void udIntervall_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      AktTimeEventGeändert = true;
    }

    private void cbMonth_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      AktTimeEventGeändert = true;
    }

    private void cbDayOfMonth_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Day 0 forces the month back to the entry at index 0 and locks the month box; any other day
      // unlocks it.
      if (e.AddedItems.Count > 0)
      {
        DayOfMonthEntry ADOME = e.AddedItems[0] as DayOfMonthEntry;
        if (ADOME.DayOfMonth == 0)
        {
          cbMonth.SelectedIndex = 0;
          cbMonth.IsEnabled = false;
        }
        else
        {
          cbMonth.IsEnabled = true;
        }
      }
      AktTimeEventGeändert = true;
    }

    private void dtTimeOfDay_DateTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      AktTimeEventGeändert = true;
    }
    private void cbPulseEdge_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      AktTimeEventGeändert = true;

    }

    private void cbS0_Input_ID_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      AktTimeEventGeändert = true;
    }

    private void udExpectedIntervall_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      AktTimeEventGeändert = true;
    }

    private void dtStartDate_TextChanged(object sender, TextChangedEventArgs e)
    {

    }

    /// <summary>
    /// This time picker and the date picker are both bound to Start, so either one changes the same
    /// value.
    /// </summary>
    private void dtStartTime_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      AktTimeEventGeändert = true; 
    }
  }
}
