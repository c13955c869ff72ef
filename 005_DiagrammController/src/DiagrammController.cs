/*
 * A WPF control that edits the time window of a Diagram and the settings of its Y axes. The window
 * is held in two date pickers (Von, Bis) and five up-down fields that together form Range.
 * SetTimeVonBis keeps these three consistent according to UpdateRangeMode. The flags
 * NoSetTimeVonBis, NoUpdateRange and NoDateTimeChanged suppress the recalculations that the
 * controls' own change events would start while code writes to them. Edits in the up-down fields
 * pass through a DispatcherTimer before UpdateRange normalizes them. The X range reaches the
 * diagram only when the apply button calls SetDiagrammXRange and Redraw.
 */
using Diagramm;
using TELTATEC_WPF_Tools;
using SWTOOLS;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Xceed.Wpf;

namespace DiagrammController
{
  /// <summary>
  /// Interaction logic for DiagrammController.xaml
  /// </summary>
  public partial class DiagrammController : UserControl, INotifyPropertyChanged
  {
    /// <summary>
    /// Delays the handling of up-down edits. Each ValueChanged handler starts it, and its tick
    /// stops it and runs UpdateRange once.
    /// </summary>
    private DispatcherTimer TUpdateRange;
    private Diagram diagram;
    public Diagram Diagram
    {
      get { return diagram; }
      // Setting a diagram rebuilds the Y-axis tabs. It also subscribes to the X axis, so range
      // changes made on the diagram side are copied into Von, Bis and Range.
      set
      {
        diagram = value;
        RefreshBindings(diagram);
        diagram.XAxis.OnTimeRangeChanged += XAxis_OnTimeRangeChanged;
      }
    }

    /// <summary>
    /// Von and Bis are written through their setters, so the pickers' change handlers stay quiet.
    /// Range is then derived: Tmin 08:00 and Tmax 20:00 give 12 hours.
    /// </summary>
    private void XAxis_OnTimeRangeChanged(object Sender, DateTime Tmin, DateTime Tmax)
    {
      Von = Tmin;
      Bis = Tmax;
      Range = Bis.Subtract(Von);
    }

    private bool showMilliSeconds = false;

    /// <summary>
    /// Definieren, ob Millisekunden in die Datumseinstellungen aufgenommen werden sollen.<br></br>
    /// Default: alles bis Sekundengenau, hinter Komma wird 000 angenommen
    /// </summary>
    public bool ShowMilliSeconds
    {
      get { return showMilliSeconds; }
      set { showMilliSeconds = value; Changed("ShowMilliSeconds"); }
    }


    /// <summary>
    /// Built from the five up-down fields, so TimeSpan carries over oversized components: 0 days
    /// and 30 hours read as 1 day 6 hours. The setter splits a span back into the same fields, and
    /// each write fires that field's ValueChanged.
    /// </summary>
    public TimeSpan Range
    {
      get { return new TimeSpan((int)udTage.Value, (int)udStunden.Value, (int)udMinuten.Value, (int)udSekunden.Value, (int)udMs.Value); }
      set
      {
        udTage.Value = value.Days;
        udStunden.Value = value.Hours;
        udMinuten.Value = value.Minutes;
        udSekunden.Value = value.Seconds;
        udMs.Value = value.Milliseconds;
      }
    }

    public DateTime Von
    {
      get
      {
        // A picker whose Value is null fails the cast, and today at midnight is returned instead.
        try
        {
          return (DateTime)dtVonDate.Value;
        }
        catch
        {
          return DateTime.Today;
        }
      }
      set
      {
        // Raising NoDateTimeChanged keeps dtVonDate_ValueChanged from recalculating while code
        // sets the picker.
        NoDateTimeChanged = true;
        dtVonDate.Value = value;
        NoDateTimeChanged = false;
      }
    }
    public DateTime Bis
    {
      get
      {
        try
        {
          return (DateTime)dtBisDate.Value;
        }
        catch
        {
          // Falls back to tomorrow at midnight, one day after the Von fallback.
          return DateTime.Today.AddDays(1);
        }
      }
      set
      {
        NoDateTimeChanged = true;
        // Both flags are raised, so neither the Bis picker's handler nor SetTimeVonBis reacts to
        // this write.
        NoSetTimeVonBis = true;
        dtBisDate.Value = value;
        NoSetTimeVonBis = false;
        NoDateTimeChanged = false;
      }
    }

    /// <summary>
    /// Setzt die Sichtbarkeit des Tages-Settings-Tabs
    /// </summary>
    public bool XaxisSetupVisible
    {
      set
      {
        XaxisSetup.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        if (XaxisSetup.Visibility != Visibility.Visible)
          tcSettings.SelectedIndex = 1;
        else
          tcSettings.SelectedIndex = 0;
      }
    }



    public DiagrammController()
    {
      InitializeComponent();
      FillCbMonat();
      TUpdateRange = new DispatcherTimer();
      // 10,000 ticks of 100 ns make 1 ms. Value changes made in quick succession are therefore
      // handled together by one UpdateRange call.
      TUpdateRange.Interval = new TimeSpan(10000);
      TUpdateRange.Tick += TUpdateRange_Tick;

      // Gives the pickers a default window of today, midnight to midnight. The Range fields are
      // not set here.
      Von = DateTime.Today;
      Bis = DateTime.Today.AddDays(1);
    }

    public DiagrammController(Diagram Diagram)
      : this()
    {
      this.Diagram = Diagram;
      RefreshBindings(Diagram);
      ShowMilliSeconds = false;
    }

    /// <summary>
    /// Tabs tagged with (uint)1 are the ones this method created earlier. They are removed first,
    /// so repeated calls do not pile up tabs.
    /// </summary>
    private void RefreshBindings(Diagram Diagram)
    {
      // Alte Tabs entfernen
      List<TabItem> AlteTabs = new List<TabItem>();
      foreach (TabItem Item in tcSettings.Items)
      {
        if ((Item.Tag != null) && ((uint)Item.Tag == 1))
          AlteTabs.Add(Item);
      }
      foreach (TabItem Item in AlteTabs)
      {
        tcSettings.Items.Remove(Item);
      }

      // Neue Tabs zufügen
      foreach (YAxis YAxis in Diagram.YAxisList)
      {
        Binding Bind;
        Bind = new Binding("MaxCurvePoints");
        Bind.Mode = BindingMode.TwoWay;
        Bind.Source = Diagram;
        udMaxCurvePoints.SetBinding(SW_WPF_Controls.UpDown.ValueProperty, Bind);
        // UpdateSource pushes the up-down field's current value into Diagram.MaxCurvePoints right
        // after binding.
        udMaxCurvePoints.GetBindingExpression(SW_WPF_Controls.UpDown.ValueProperty).UpdateSource();

        // MinMax axes get no settings tab.
        if (YAxis.AxisType != YAxisType.MinMax)
        {
          TabItem Tab = new TabItem();
          Tab.Tag = (uint)1;
          Tab.Header = String.Format(Diagrammcontroller_Res.TabYHeaderText, YAxis.Unit);
          Grid Grid = new Grid();
          YAxisSettingsControl YaxisControl = new YAxisSettingsControl(YAxis);
          Bind = new Binding("AutoSize");
          Bind.Mode = BindingMode.TwoWay;
          Bind.Source = YAxis;
          YaxisControl.SetBinding(YAxisSettingsControl.AutorangeModeProperty, Bind);
          Bind = new Binding("Min");
          Bind.Mode = BindingMode.TwoWay;
          // PropertyChanged pushes each edit of the bound value to the axis immediately, without
          // waiting for focus loss.
          Bind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
          Bind.Source = YAxis;
          // Cosinus axes show Min and Max through AnzeigeCosPhiConverter. The field then holds the
          // distance from ±1 instead of the raw cos(phi).
          if (YAxis.AxisType == YAxisType.Cosinus)
            Bind.Converter = new AnzeigeCosPhiConverter();
          YaxisControl.SetBinding(YAxisSettingsControl.YminProperty, Bind);

          Bind = new Binding("Max");
          Bind.Mode = BindingMode.TwoWay;
          Bind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
          Bind.Source = YAxis;
          if (YAxis.AxisType == YAxisType.Cosinus)
            Bind.Converter = new AnzeigeCosPhiConverter();
          YaxisControl.SetBinding(YAxisSettingsControl.YmaxProperty, Bind);
          Bind = new Binding("Unit");
          Bind.Mode = BindingMode.OneWay;
          Bind.Source = YAxis;
          YaxisControl.SetBinding(YAxisSettingsControl.EinheitProperty, Bind);
          Grid.Children.Add(YaxisControl);
          Tab.Content = Grid;
          // Inserting at Count - 1 keeps the last existing tab at the end, after all Y-axis tabs.
          tcSettings.Items.Insert(tcSettings.Items.Count - 1, Tab);
        }
      }

    }

    UpdateRangeMode updateRangeMode;
    ///<summary>gibt an, ob man permanent die Sichtbaren Einstellungen aktualisieren will oder nur wenn die Range verändert wird</summary>
    public UpdateRangeMode UpdateRangeMode
    {
      get { return updateRangeMode; }
      set
      {
        updateRangeMode = value;
        Changed("UpdateRangeMode");        
      }
    }


    /// <summary>Aktualisiert Von oder Bis, wenn UpdateRange geändert wird</summary>        
    void SetTimeVonBis(TimeEditSource Source)
    {
      // Code that writes Von, Bis and Range together raises NoSetTimeVonBis, so this method does
      // not overwrite one of them.
      if (NoSetTimeVonBis) return;
      // In UpdateTimeVon mode, a Range edit moves Von back from Bis (Bis 12:00 and Range 2 h give
      // Von 10:00), while a date edit recomputes Range. In UpdateTimeBis mode, every call moves
      // Bis to Von plus Range. Other modes change nothing.
      switch (this.UpdateRangeMode)
      {
        case UpdateRangeMode.UpdateTimeVon:
          if (Source == TimeEditSource.dtRange)
          {
            Von = Bis.Add(-Range);
          }
          else
          {
            Range = Bis.Subtract(Von);
          }
          break;
        case UpdateRangeMode.UpdateTimeBis:
          {
            Bis = Von.Add(Range);
          }
          break;
      }
    }

    bool NoSetTimeVonBis = false;
    bool NoUpdateRange = false;
    bool NoDateTimeChanged = false;

    /// <summary>
    /// Normalizes the five fields; for example, 90 minutes are rebuilt as 1 hour 30 minutes.
    /// NoUpdateRange keeps the field writes below from re-entering this method. The result is then
    /// applied to Von or Bis.
    /// </summary>
    void UpdateRange()
    {
      if (NoUpdateRange) return;
      NoUpdateRange = true;
      TimeSpan ts = new TimeSpan((int)udTage.Value, (int)udStunden.Value, (int)udMinuten.Value, (int)udSekunden.Value, (int)udMs.Value);
      udTage.Value = ts.Days;
      udStunden.Value = ts.Hours;
      udMinuten.Value = ts.Minutes;
      udSekunden.Value = ts.Seconds;
      udMs.Value = ts.Milliseconds;
      SetTimeVonBis(TimeEditSource.dtRange);
      NoUpdateRange = false;
    }

    private void udTage_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // The null check covers ValueChanged events raised during InitializeComponent, before the
      // constructor creates the timer.
      if (TUpdateRange != null)
        TUpdateRange.Start();
    }

    private void udStunden_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (TUpdateRange != null)
        TUpdateRange.Start();
    }

    private void udMinuten_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (TUpdateRange != null)
        TUpdateRange.Start();
    }

    private void udSekunden_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (TUpdateRange != null)
        TUpdateRange.Start();
    }

    private void udMs_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (TUpdateRange != null)
        TUpdateRange.Start();
    }

    private void TUpdateRange_Tick(object sender, EventArgs e)
    {
      TUpdateRange.Stop();
      UpdateRange();
    }

    private void dtVonDate_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      if (NoDateTimeChanged) return;
      // dtBisDate can still be null while InitializeComponent creates the pickers. The check comes
      // before SetTimeVonBis reads Bis.
      if (dtBisDate == null) return;
      SetTimeVonBis(TimeEditSource.dtVon);
    }

    private void dtBisDate_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      if (NoDateTimeChanged) return;
      if (dtVonDate == null) return;
      // Unlike a Von edit, a Bis edit recomputes Range and leaves Von unchanged, whatever the
      // UpdateRangeMode.
      Range = Bis.Subtract(Von);
    }

    void SetDiagrammXRange()
    {
      // Every time-based axis type receives Von and Bis the same way. A Samples axis is left
      // unchanged.
      switch (diagram.XAxis.AxisType)
      {
        case XAxisType.Time:
          diagram.XAxis.SetXRangeTime(Von, Bis);
          break;
        case XAxisType.ExactUTCTime:
          diagram.XAxis.SetXRangeTime(Von, Bis);
          break;
        case XAxisType.Auto:
        case XAxisType.Hour:
        case XAxisType.Day:
        case XAxisType.Month:
          diagram.XAxis.SetXRangeTime(Von, Bis);
          break;
        case XAxisType.Samples:
          break;
        default:
          break;
      }
    }




    private void bBereichÜbernehmen_Click(object sender, RoutedEventArgs e)
    {
      // Reversed bounds are swapped first. The span is then widened to at least 1 ms when
      // milliseconds are shown, otherwise 1 s; for example, Von = Bis = 10:00:00 becomes 10:00:00
      // to 10:00:01.
      if (Von > Bis)
      {
        DateTime Dummy = Bis;
        Bis = Von;
        Von = Dummy;
        Range = Bis.Subtract(Von);
      }
      if (ShowMilliSeconds)
      {
        if (Bis.Subtract(Von).TotalMilliseconds < 1)
        {
          Bis = Von.AddMilliseconds(1);
          Range = Bis.Subtract(Von);
        }
      }
      else
      {
        if (Bis.Subtract(Von).TotalSeconds < 1)
        {
          Bis = Von.AddSeconds(1);
          Range = Bis.Subtract(Von);
        }
      }

      SetDiagrammXRange();      
      diagram.Redraw();

    }

    private void bHeute0Uhr_Click(object sender, RoutedEventArgs e)
    {
      // Quick buttons keep SetTimeVonBis off while they write Von, Bis and Range together. This
      // one moves only Von, to today at midnight.
      NoSetTimeVonBis = true;
      Von = DateTime.Today;
      Range = Bis.Subtract(Von);
      NoSetTimeVonBis = false;
    }

    private void bMorgen_Click(object sender, RoutedEventArgs e)
    {
      NoSetTimeVonBis = true;
      Bis = DateTime.Today.AddDays(1);
      Range = Bis.Subtract(Von);
      NoSetTimeVonBis = false;
    }

    private void bHeute_Click(object sender, RoutedEventArgs e)
    {
      NoSetTimeVonBis = true;
      Von = DateTime.Today;
      Bis = DateTime.Today.AddDays(1);
      Range = Bis.Subtract(Von);
      NoSetTimeVonBis = false;
      // Resetting the month list to its placeholder shows that no listed month is selected.
      // cbMonat_SelectionChanged ignores index 0, so the window is kept.
      cbMonat.SelectedIndex = 0;
    }

    private void bGestern_Click(object sender, RoutedEventArgs e)
    {
      NoSetTimeVonBis = true;
      Von = DateTime.Today.AddDays(-1);
      Bis = DateTime.Today;
      Range = Bis.Subtract(Von);
      NoSetTimeVonBis = false;
      cbMonat.SelectedIndex = 0;
    }

    private void bDieseWoche_Click(object sender, RoutedEventArgs e)
    {
      NoSetTimeVonBis = true;
      // Von is whatever swtools.GetLastWeekDay returns for Monday, and the window spans seven days
      // from there.
      Von = swtools.GetLastWeekDay(DayOfWeek.Monday);
      Bis = Von.AddDays(7);
      Range = Bis.Subtract(Von);
      NoSetTimeVonBis = false;
      cbMonat.SelectedIndex = 0;
    }

    private void bDiesenMonat_Click(object sender, RoutedEventArgs e)
    {
      NoSetTimeVonBis = true;
      DateTime Dummy = DateTime.Now;
      Von = new DateTime(Dummy.Year, Dummy.Month, 1);
      // Bis is set to today at midnight, but SelectMonth then selects the current month's entry.
      // If that changes the selection, cbMonat_SelectionChanged replaces the window with the whole
      // month.
      Bis = DateTime.Today;
      Range = Bis.Subtract(Von);
      NoSetTimeVonBis = false;
      SelectMonth(Von.Year, Von.Month);

    }

    private void bJetzt_Click(object sender, RoutedEventArgs e)
    {
      NoSetTimeVonBis = true;
      // Only Bis moves to the current moment; Von keeps its value.
      Bis = DateTime.Now;
      Range = Bis.Subtract(Von);
      NoSetTimeVonBis = false;
      cbMonat.SelectedIndex = 0;
    }

    private void bLetzteWoche_Click(object sender, RoutedEventArgs e)
    {
      NoSetTimeVonBis = true;
      Bis = swtools.GetLastWeekDay(DayOfWeek.Monday);
      Von = Bis.AddDays(-7);
      Range = Bis.Subtract(Von);
      NoSetTimeVonBis = false;
      cbMonat.SelectedIndex = 0;
      cbMonat.SelectedIndex = 0;
    }

    private void bLetztenMonat_Click(object sender, RoutedEventArgs e)
    {
      NoSetTimeVonBis = true;
      DateTime Dummy = DateTime.Now;
      // For month M, Von is the first of M-1 and Bis the first of M. In January, AddMonths goes
      // back to December of the previous year.
      Von = new DateTime(Dummy.Year, Dummy.Month, 1).AddMonths(-1);
      Bis = new DateTime(Dummy.Year, Dummy.Month, 1);
      Range = Bis.Subtract(Von);
      NoSetTimeVonBis = false;
      SelectMonth(Von.Year, Von.Month);
    }

    private void FillCbMonat()
    {
      DateTime Dummy = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
      // Index 0 is a placeholder with month and year 0. Indices 1 to 48 hold the current month and
      // the 47 before it, newest first.
      MonatEntry Me = new MonatEntry(0, 0);
      cbMonat.Items.Add(Me);
      for (int i = 0; i < 48; i++)
      {
        DateTime Month = Dummy.AddMonths(-i);
        Me = new MonatEntry(Month.Month, Month.Year);
        cbMonat.Items.Add(Me);
      }

      cbMonat.SelectedIndex = 0;
    }

    private void cbMonat_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // The placeholder at index 0 is skipped, so resetting the list never changes the window. A
      // month entry sets Von to its first day and Bis to the first of the next month.
      if (cbMonat.SelectedIndex > 0)
      {
        MonatEntry me = cbMonat.SelectedItem as MonatEntry;
        Von = me.Von;
        Bis = me.Bis;
        Range=Bis.Subtract(Von);
      }
    }

    private void SelectMonth(int Jahr, int Monat)
    {
      // Selects a matching entry if the list holds one. Months older than the 48 listed leave the
      // selection unchanged.
      foreach (MonatEntry me in cbMonat.Items)
      {
        if (me.Monat == Monat && me.Jahr == Jahr)
        {
          cbMonat.SelectedItem = me;
        }
      }


    }


    #region PropertyChanged - Handling

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raises PropertyChanged for the named property; ShowMilliSeconds and UpdateRangeMode call it.
    /// </summary>
    void Changed(string info)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(info));
    }

    #endregion

    private void Grid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // Any visibility change of the grid, showing or hiding, switches off the diagram's cursor
      // mode.
      if (Diagram != null)
        Diagram.CursorModeActive = false;
    }

    private void udTage_GotFocus(object sender, RoutedEventArgs e)
    {
      Diagram.AutoDate = false;
    }

    private void bEinstellungenÜbernehmen_Click(object sender, RoutedEventArgs e)
    {
      // MaxCurvePoints is clamped to the up-down field's limits. WpfApplication.DoEvents then runs
      // before Redraw.
      if (Diagram.MaxCurvePoints < udMaxCurvePoints.MinValue)
        Diagram.MaxCurvePoints = (int)udMaxCurvePoints.MinValue;
      if (Diagram.MaxCurvePoints > udMaxCurvePoints.MaxValue)
        Diagram.MaxCurvePoints = (int)udMaxCurvePoints.MaxValue;
      WpfApplication.DoEvents();
      Diagram.Redraw();
    }

  }
}
