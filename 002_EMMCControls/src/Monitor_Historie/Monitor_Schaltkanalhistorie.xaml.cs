/*
 * Shows the on/off history of a device's switching channels as stacked state curves in one
 * diagram, with a status line and a progress bar. UpdateCurves builds a single tick-text Y axis
 * and one curve per channel that passes the registered-only checkbox filter. It keys each curve by
 * channel ID plus 300. When the diagram's time range changes, a data transfer is started through
 * SWC, and MWS_Timer polls it every 200 ms. When the transfer ends, the received entries become
 * curve points and the diagram is redrawn. ShowControl swaps this control into a parent panel, and
 * HideControl puts back the child it replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using GARNENO_Interfaces;
using GARNENO_Settings;
using TalriTra;
using System.Windows.Threading;
using SWCOM;
using Diagramm;
using DiagrammController;
using System.Diagnostics;

using SWTOOLS;
using System.IO;

namespace EMMC_Controls.Monitor_Historie
{
   /// <summary>
   /// Interaktionslogik für Monitor_Schaltkanalhistorie.xaml
   /// </summary>
   public partial class Monitor_Schaltkanalhistorie : UserControl, IMonitorControl_WithConfig, IUpdateableMonitorControl
   {
      protected TraceSwitch TS = new TraceSwitch("DS_HistorieValues", "Debugschalter DS_HistorieValues");
      protected TraceSwitch TS1 = new TraceSwitch("DS_Special", "Debugschalter DS_Special");
      private SysAuftrag_Data MA_Uhrzeit;
      /// <summary>
      /// Last known status of the data transfer; while it equals Ausführung_läuft, time range
      /// changes start no new request.
      /// </summary>
      private AuftragsStatus MWS_Status = AuftragsStatus.Angesendet;
      private int MWS_Handle = -1;
      private DispatcherTimer MWS_Timer, StatusTimer;
      private bool MWS_Abbruch;
      /// <summary>
      /// Set by the AutoUpdate command and consumed by the next finished transfer, which switches
      /// AutoDate on instead of calling Redraw.
      /// </summary>
      private bool enableAutoDateRequested;
      /// <summary>
      /// Maps curve tag (channel ID + 300) to its curve, so transfer entries, whose key IDs use the
      /// same numbering, can be matched directly.
      /// </summary>
      SortedList<ushort, Curve> Curves = new SortedList<ushort, Curve>();
      private YAxis Y_State;

      /// <summary>
      /// Konstruktor speziell für XAML-Designer bestimmt.
      /// </summary>
      public Monitor_Schaltkanalhistorie()
      {
         InitializeComponent();
         Diag.YAxisList.Clear(); // Verhindert einen Aufbau der YAchse im Designer
      }

      /// <summary>
      /// Die aktuelle Anzahl der darzustellenden Schaltkanäle lesen
      /// </summary>
      /// <returns></returns>
      private int GetCurveCount()
      {
         int Result = 0;
         foreach (SWITCHINGCHANNEL SwCh in Config.SwitchingChannels)
         {
            // IsChecked != false also treats an indeterminate (null) checkbox as checked, so only
            // Reg channels count then; the same filter in GetMaxChannelNameLength and UpdateCurves
            // keeps count, label width and curves consistent.
            if (SwCh.State != SwitchingChannelState.Reg && cbNurRegChannels.IsChecked != false)
               continue;
            Result++;
         }
         return Result;
      }

      public new event UserControlClosedEventHandler UserControlClosed;

      public EMMC_SETTINGS Config { get; set; }
      public Panel ParentContainer { get; set; }
      public Panel ContainerToGoBack { get; set; }
      public Gerät GR{get;set;}
      public SWCOM_Base SWC{get;set;}

      /// <summary>
      /// this() runs InitializeComponent first, so Diag exists here. The time range is set only
      /// after OnTimeRangeChanged is attached, so if SetXRangeTime raises that event, today's data
      /// is requested at once. StatusTimer gets its interval only in ShowStatusText.
      /// </summary>
      public Monitor_Schaltkanalhistorie(EMMC_SETTINGS Config, Gerät_PNET GR,SWCOM_Base SWC ) : this()
      {
         this.Config = Config;
         this.GR = GR;
         this.SWC = SWC;

         // Aktuellsten MW und Uhrzeit vom GR lesen
         MA_Uhrzeit = new SysAuftrag_Data(new SysID(GR.BK.ID, GR.ID, 100), AuftragsTyp.Parameter_Lesen, new TimeSpan(0, 0, 10));

         MWS_Timer = new DispatcherTimer();
         // Transfer progress is polled every 200 ms while a request runs.
         MWS_Timer.Interval = new TimeSpan(0, 0, 0, 0, 200);
         MWS_Timer.Tick += new EventHandler(MWS_Timer_Tick);
         StatusTimer = new DispatcherTimer();
         StatusTimer.Tick += new EventHandler(StatusTimer_Tick);

         UpdateCurves();

         Diag.OnRedraw += new RedrawEventHandler(Diag_OnRedraw);
         Diag.XAxis.OnTimeRangeChanged += new TimeRangeChangedEventHandler(XAxis_OnTimeRangeChanged);
         DiagCtrl.Diagram = Diag;
         Diag.XAxis.SetXRangeTime(DateTime.Today, DateTime.Today.AddDays(1));

         Diag.HeaderTextSize = 12;
         Diag.LegendeVisible = false;
         Diag.MenuItem_MinMaxAnzeigen_Visible = false;
         Diag.Redraw();
      }

      /// <summary>
      /// Länge des längsten Ansteuerkanalsnamens zurückgeben
      /// </summary>
      private int GetMaxChannelNameLength()
      {
         int Result = 0;
         foreach (SWITCHINGCHANNEL SwCh in Config.SwitchingChannels)
         {
            if (SwCh.State != SwitchingChannelState.Reg && cbNurRegChannels.IsChecked != false)
               continue;
            if(SwCh.Name.Length>Result)
               Result = SwCh.Name.Length;
         }
         return Result;
      }

      /// <summary>
      /// Neu zu lesende Ansteuerkanäle bestimmen
      /// </summary>
      private void UpdateCurves()
      {
         // The handler is detached from the old axis before that axis is dropped, so it is not
         // left subscribed.
         if (Y_State != null)
            Y_State.OnTickTextDraw -= Y_State_OnTickTextDraw;
         int ChannelCount = GetCurveCount();
         // The axis spans 0 to the channel count, one unit per channel.
         Diag.YAxisList.Clear();
         Y_State = Diag.AddYAxis(0, ChannelCount, Colors.Black, YAxisPos.Left, YAxisType.TickText, Monitor_Schalkanalhistorie_Res.Kanal);
         // Label width scales with the longest name: 20 characters give 110, while 8 characters
         // give 44, which is raised to the minimum of 60.
         Y_State.Distance = GetMaxChannelNameLength() * 5.5;
         if (Y_State.Distance < 60) // Mindestabstand
            Y_State.Distance = 60;
         Y_State.OnTickTextDraw += new YTickTextDrawingEventhandler(Y_State_OnTickTextDraw);
         Diag.AktYAxis = Y_State;
         int i = 0;
         // Both lists are cleared so curves from an earlier configuration or filter setting do not
         // remain; any loaded points are discarded with them.
         Curves.Clear();
         Diag.Curves.Clear();
         foreach (SWITCHINGCHANNEL SwCh in Config.SwitchingChannels)
         {
            if (SwCh.State != SwitchingChannelState.Reg && cbNurRegChannels.IsChecked != false)
               continue;
            i++;
            Curve Cur = new Curve(Diag, Y_State, 2.0, Colors.Green, CurveStyle.StateCurve, SwCh.Name);
            // The first listed channel gets the highest offset and is drawn at the top: with 3
            // channels the offsets are 2, 1, 0.
            Cur.StateCurveOffset = ChannelCount - i;
            // Channel 5 gets tag 305; MWS_Timer_Tick subtracts 300 again to find the channel.
            Cur.Tag = (ushort)(SwCh.ID + 300);
            Diag.AddCurve(Cur);
            Curves.Add((ushort)Cur.Tag, Cur);
         }
         Diag.Refresh();
      }

      #region Textanzeige ob und wann Werte geladen wurden

      /// <summary>
      /// One-shot: stops itself and resets the status line to its neutral colour after the interval
      /// set in ShowStatusText.
      /// </summary>
      private void StatusTimer_Tick(object sender, EventArgs e)
      {
         StatusTimer.Stop();
         StatusText.Text = string.Empty;
         StatusText.Background = Brushes.Beige;
         Statusbar.Background = StatusText.Background;
      }
      #endregion

      #region Zeitbereich geändert
      void XAxis_OnTimeRangeChanged(object Sender, DateTime Tmin, DateTime Tmax)
      {
         // A range change made while a transfer runs is dropped and is not requested again once
         // the transfer ends.
         if(MWS_Status == AuftragsStatus.Ausführung_läuft)
            return; // letzten Auftrag noch nicht abgeschlossen
         pbProgress.Visibility = Visibility.Visible;
         pbProgress.Value = 0;
         List<ushort> MKs = new List<ushort>() { 300 }; // 300 = "Eingänge" 
         // The request covers five days before Tmin to five days after Tmax; MWS_Handle receives
         // the transfer handle used by the polling timer.
         MWS_Status = SWC.FTP_MWS_StartGetData(GR.BK.ID, GR.ID, 300, Tmin.AddDays(-5), Tmax.AddDays(5), MKs, out MWS_Handle);
         ShowStatusText(Monitor_Schalkanalhistorie_Res.MWSReadData, 3000, AnzeigeMode.Meldung);
         MWS_Timer.Start();
      }

      private void MWS_Timer_Tick(object sender, EventArgs e)
      {
         float Progress;
         MWS_Status = SWC.FTP_GetProgress(MWS_Handle, out Progress, MWS_Abbruch);
         // Statuses at or above Daten_gesendet mean finished, and negative ones mean failure; the
         // colour of the status text follows that.
         if (MWS_Status >= AuftragsStatus.Daten_gesendet)
            ShowStatusText(Monitor_Schalkanalhistorie_Res.MWSReadDataOK, 3000, AnzeigeMode.Info);
         else
            if (MWS_Status < 0)
               ShowStatusText(String.Format(Monitor_Schalkanalhistorie_Res.MWSReadDataError, MWS_Status), 3000, AnzeigeMode.Fehler);
         if (MWS_Status == AuftragsStatus.Ausführung_läuft) // noch nicht fertig
            pbProgress.Value = Progress;
         else if (MWS_Status >= AuftragsStatus.Daten_gesendet || MWS_Status < 0)
         {
            try
            {
               MWS_Timer.Stop();
               // Daten konnten erfolgreich gelesen werden
               object Data;
               // Points are cleared before fetching, so a failed read leaves the curves empty.
               foreach (Curve C in Diag.Curves)
                  C.Points.Clear();
               MWS_Status = SWC.FTP_GetData(MWS_Handle, typeof(SortedDictionary<MWSKey, MWSEntry>), out Data);
               SortedDictionary<MWSKey, MWSEntry> MEs = (SortedDictionary<MWSKey, MWSEntry>)Data;
               // On a negative status with data present, the data is still plotted; with null data
               // the method returns, but the finally block still sets the header and redraws.
               if (MWS_Status < 0 || MEs == null)
               {
                  ShowStatusText(String.Format(Monitor_Schalkanalhistorie_Res.MWSReadDataError, MWS_Status), 3000, AnzeigeMode.Fehler);
                  if(MEs == null)
                     return; // Abbruch
               }
               // Appends a current-time entry per ID, so each curve extends its last state up to
               // now.
               AddLastMEWithDateTimeNow(MEs);
               foreach (MWSEntry Me in MEs.Values)
               {
                  // Entries for channels without a curve, for example ones excluded by the filter,
                  // are skipped.
                  if (Curves.ContainsKey(Me.Key.ID))
                  {
                     Curve Curve = Curves[Me.Key.ID];
                     SWITCHINGCHANNEL SwCh = SWITCHINGCHANNEL.Find((ushort)(Me.Key.ID - 300), Config.SwitchingChannels);
                     double Value;
                     // Generator-driven channels are inverted: a value of 0.7 is drawn as 0 and
                     // 0.2 as 1.
                     if (SwCh != null && SwCh.IsGenerator)
                        Value = (Me.Value >= 0.5) ? 0 : 1; // Wird der Kanal von einem GS angesteuert (gilt auch für GSHV), dies im Diagramm wie bei einem Verbraucher darstellen (extra invertieren)
                     else
                        Value = Me.Value;
                     bool Valid = Me.Status switch
                                    {
                                       0 => true, // Unverändert
                                       1 => false, // Fehler
                                       2 => true, // Unverändert
                                       3 => true, // Reserve bzw. Manuell
                                       _ => false,
                                    };
                     // Timestamps are converted to local time for the axis; status 200 marks the
                     // entries added by AddLastMEWithDateTimeNow and is shown as valid.
                     Curve.AddPoint(new CurvePoint(Me.Key.TimeStamp.ToLocalTime(), Value, Valid || Me.Status == 200, Me));
                  }
               }
            }
            finally
            {
               Diag.Header = string.Format(Monitor_Schalkanalhistorie_Res.DiagramHeader, Diag.XAxis.Tmin, Diag.XAxis.Tmax);
               pbProgress.Visibility = Visibility.Hidden;
               if (enableAutoDateRequested)
               {
                  // AutoDate vor "Diag.Redraw()" einschalten, ansonsten wird irgendwie der Parameter "Force" von
                  // "Diagram.Redraw(bool Force)" im Diagramm
                  // "PlotArea_MouseMove_Handler(object sender, MouseEventArgs e)" in der Diagramm-Eigenschaft
                  // "AutoDate" auf "FALSE" gesetzt und damit wird "AutoDate" im Diagramm immer ausgeschaltet.
                  Diag.AutoDate = true;
                  enableAutoDateRequested = false;
               }
               else
               {
                  Diag.Redraw();
               }
            }
         }
      }

      /// <summary>
      /// Dem letzten Me einen gültigen Zeitstempel und ein gültigen Status (200) geben
      /// (Der letzte Me wird im GR nur bei ME-Änderung auch der zugehörige Zeitstempel übertragen)
      /// </summary>
      /// <param name="MEs"></param>
      private void AddLastMEWithDateTimeNow(SortedDictionary<MWSKey, MWSEntry> MEs)
      {
         if (MEs == null)
            return;
         // Now is taken in UTC because entry timestamps are converted with ToLocalTime when
         // plotted.
         DateTime Now = DateTime.Now.ToUniversalTime();
         // Alle MKs und MNs ermitteln
         List<ushort> MKs = new List<ushort>();
         foreach (MWSKey Key in MEs.Keys)
         {
            if (!MKs.Contains(Key.ID))
               MKs.Add(Key.ID);
         }
         List<MWSEntry> NewMEs = new List<MWSEntry>();
         foreach (ushort ID in MKs)
         {
            // Takes the last entry with this ID in the dictionary's sort order and clones it with
            // time now and status 200.
            KeyValuePair<MWSKey, MWSEntry> KVP = MEs.Last((KVP) => KVP.Key.ID == ID);
            MWSEntry NewME = new MWSEntry(KVP.Value);
            NewME.Key.TimeStamp = Now;
            NewME.Status = 200;
            NewMEs.Add(NewME);
         }
         foreach (MWSEntry Me in NewMEs)
         {
            // Add throws on an existing key, so entries whose key is already present are skipped.
            if(!MEs.Keys.Contains(Me.Key))
               MEs.Add(Me.Key, Me);
         }
      }
      #endregion

      /// <summary>
      /// Labels each tick with the name of the curve drawn at that position, shortened to 30
      /// characters; ticks without a curve get empty text.
      /// </summary>
      private void Y_State_OnTickTextDraw(YAxis YA, double TickPos, ref string[] TickText)
      {
         Curve Curve = GetCurveFromStateCurveOffset(TickPos);
         if (Curve != null)
         {
            TickText[0] = swtools.KürzeString(Curve.Name, 30);
            TickText[1] = string.Empty;
         }
         else
         {
            TickText[0] = string.Empty;
            TickText[1] = string.Empty;
         }
      }

      private Curve GetCurveFromStateCurveOffset(double Offset)
      {
         foreach (Curve Curve in Diag.Curves)
         {
            // Offsets are whole numbers compared with double tick positions, so a tolerance of 0.1
            // counts as a match.
            if (Math.Abs(Offset - Curve.StateCurveOffset) < 0.1)
               return Curve;
         }
         return null;
      }

      void Diag_OnRedraw(DrawingContext DC)
      {
      }

      private void cbOK_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         HideControl();
      }

      private void cbOK_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         e.CanExecute = true;
      }

      #region IMonitorControl Members

      /// <summary>
      /// The parent's first child is stored as the view to restore, so the parent must have at
      /// least one child. Config becomes null if the settings are not EMMC_SETTINGS.
      /// </summary>
      public UserControl ShowControl(Panel ParentContainer, GARNENO_SETTINGS_BASE Config_Base)
      {
         this.ParentContainer = ParentContainer;
         ContainerToGoBack = (Panel)ParentContainer.Children[0];
         Config = Config_Base as EMMC_SETTINGS;
         ParentContainer.Children.Clear();
         ParentContainer.Children.Add(this);
         VerticalAlignment = VerticalAlignment.Stretch;
         HorizontalAlignment = HorizontalAlignment.Stretch;

         return this;
      }

      /// <summary>
      /// UserControlClosed is raised even when no parent was set.
      /// </summary>
      public void HideControl()
      {
         if (ParentContainer != null)
         {
            ParentContainer.Children.Clear();
            ParentContainer.Children.Add(ContainerToGoBack);
         }
         if (UserControlClosed != null)
            UserControlClosed(this);
      }

      #endregion

      private void cbExport_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         GM_Tools.Export Exp = new GM_Tools.Export(Diag);
         // DataDir is concatenated without a separator, so it must already end with one.
         string _ExportPath = swtools.DataDir + @"EMMC-SW\EXPORT";
         Directory.CreateDirectory(_ExportPath);
         string file = swtools.ibksl(_ExportPath) + string.Format("GR{0} Export_Statecurve.txt", GR.ID);
         Exception Ex;
         // WriteTo returns an exception instead of throwing; null means the file was written, and
         // it is then opened in Notepad.
         if ((Ex = Exp.WriteTo(file, true, false)) != null)
         {
            MessageBox.Show(string.Format(Monitor_Historie_Res.ErrorMsgExport, file, swtools.GetCompleteExceptionMessage(Ex)),
               Monitor_Historie_Res.ErrorMsgHeader, MessageBoxButton.OK, MessageBoxImage.Hand);
            return;
         }
         else
         {
            try
            {
               Process.Start("Notepad.exe", "\"" + file + "\"");
            }
            catch (Exception ex)
            {
               MessageBox.Show(swtools.GetCompleteExceptionMessage(ex), Monitor_Historie_Res.ErrorMsgHeader, 
                  MessageBoxButton.OK, MessageBoxImage.Hand);
            }
         }
      }

      private void cbExport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         e.CanExecute = true;
      }

      /// <summary>
      /// Text in der Statuszeile anzeigen
      /// </summary>
      /// <param name="Text"></param>
      /// <param name="Interval"></param>
      private void ShowStatusText(string Text, int Interval, AnzeigeMode Mode)
      {
         StatusText.Text = Text;
         Brush Col = Mode switch
                     {
                        AnzeigeMode.Fehler => Brushes.Red,
                        AnzeigeMode.Meldung => Brushes.Beige,
                        AnzeigeMode.Info => Brushes.Lime,
                        _ => Brushes.Beige
                     };
         StatusText.Background = Col;
         Statusbar.Background = Col;
         // Interval is in milliseconds: 3000 keeps the message for 3 seconds. Stop before Start
         // restarts the countdown, so a new message gets its full time.
         StatusTimer.Interval = new TimeSpan(0, 0, 0, 0, Interval);
         StatusTimer.Stop();
         StatusTimer.Start();
      }

      private void UserControl_Loaded(object sender, RoutedEventArgs e)
      {

      }

      private void UserControl_Unloaded(object sender, RoutedEventArgs e)
      {
      }

      private void cbAktualisieren_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         Diag.Refresh();
      }

      private void cbAktualisieren_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         e.CanExecute = true;
      }

      private void cbAutoUpdate_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         // Sets the range to the last hour; the load starts through OnTimeRangeChanged, and the
         // flag stays set until a transfer finishes.
         Diag.XAxis.SetXRangeTime(DateTime.Now.Subtract(new TimeSpan(1, 0, 0)), DateTime.Now);
         enableAutoDateRequested = true;
      }

      private void cbAutoUpdate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         e.CanExecute = true;
      }

      #region IUpdateableMonitorControl Members

      public bool UpdateMonitorControl(GARNENO_SETTINGS_BASE Config)
      {
         // Only the curves are rebuilt; their points stay empty until the next time range change
         // loads data.
         this.Config = Config as EMMC_SETTINGS;
         UpdateCurves();
         return true;
      }

      #endregion

      private void cbNurRegChannels_Checked(object sender, RoutedEventArgs e)
      {
         // Rebuilding applies the new filter but drops the loaded points.
         UpdateCurves();
      }

      public static RoutedCommand OK_Zurück = new RoutedCommand();
      public static RoutedCommand Export = new RoutedCommand();
      public static RoutedCommand Aktualisieren = new RoutedCommand();
      public static RoutedCommand AutoUpdate = new RoutedCommand();
   }
}
