/*
 * Plots one metering recording in a WPF user control. Each data recording of the measuring handler
 * becomes a curve in a time-based diagram, and recordings that share a unit and value type share
 * one Y axis. The constructor runs InitializeComponent through this() and stores ME, MPSources and
 * Config before building the axes and curves, because the build reads all three. Each recording
 * and its curve point to each other through their Tag fields, and the tick-label handler depends
 * on that link. The control swaps itself into a parent panel and puts the previous child back when
 * closed, and an Export command writes the diagram to a text file and opens it in Notepad.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FRAKOCOM;
using TalriTra;
using FRAKO_Interfaces;
using FRAKO_Settings;
using SWCOM;
using SWTOOLS;
using System.Diagnostics;
using Diagramm;

namespace EMPQ_Control.Monitor
{
    public partial class Messung_Monitor : UserControl, IMonitorControl
    {
        protected TraceSwitch TS = new TraceSwitch("DS", "Debugschalter DS");
        SortedList<ushort, Curve> Curves = new SortedList<ushort, Curve>();
        /// <summary>
        /// Length of the longest tick label seen so far, used to widen the discrete axis. It is
        /// never reset, so it only grows across redraws.
        /// </summary>
        double MaxNameLength = 0;
        public Messung_Monitor()
        {
            InitializeComponent();
        }

        public Messung_Monitor(MeasuringHandler_METERING ME, List<MPSOURCE> MPSources, EMPQ_SETTINGS Config)
            : this()
        {
            this.ME = ME;
            this.MPSources = MPSources;
            this.Config = Config;

            // Achsen definieren
            Diag.HeaderTextSize = 10;
            Diag.XAxis.AxisType = XAxisType.Time;
            DateTime TMin;
            DateTime TMax;
            // If no recording has any point, the range falls back to midnight today through
            // midnight tomorrow.
            GetTimeRange(ME.DRs, out TMin, out TMax);
            // The X range is first widened by one millisecond on each side. It is set to the exact
            // range again after the diagram is assigned to DiagCtrl.
            Diag.XAxis.SetXRangeTime(TMin.AddMilliseconds(-1), TMax.AddMilliseconds(1));
            Create_All_YAxis_And_Curves();
            Diag.Header = string.Format(Messung_Monitor_Res.DiagHeader, ME.Device_Name, ME.Timestamp_TRIGGER);
            DiagCtrl.Diagram = Diag;
            Diag.XAxis.SetXRangeTime(TMin, TMax);
        }

        /// <summary>
        /// Scans every point of every recording for the earliest and latest timestamp. For example,
        /// points at 10:00:00 and 10:00:05 give TMin 10:00:00 and TMax 10:00:05.
        /// </summary>
        private void GetTimeRange(List<DataRecording> DRs, out DateTime TMin, out DateTime TMax)
        {
            TMin = DateTime.MaxValue;
            TMax = DateTime.MinValue;
            foreach (DataRecording DR in DRs)
            {
                foreach (CPoint P in DR.MWs)
                {
                    if (P.TimeStamp < TMin) TMin = P.TimeStamp;
                    if (P.TimeStamp > TMax) TMax = P.TimeStamp;
                }
            }

            // The sentinels stay untouched only when there are no points at all. A single point
            // gives TMin equal to TMax and is kept.
            if (TMin == DateTime.MaxValue || TMax == DateTime.MinValue)
            {
                TMin = DateTime.Today;
                TMax = DateTime.Today.AddDays(1);
            }

        }

        /// <summary>
        /// Only three pairs match. Any other value type never matches an existing axis, so each
        /// such recording gets a new DoubleValue axis.
        /// </summary>
        private bool TypeIsEqual(SWCOM.ValueType VT, YAxisType YT)
        {
            if (VT == SWCOM.ValueType.bool_type && YT == YAxisType.Discrete) return true;
            else if (VT == SWCOM.ValueType.measure_type && YT == YAxisType.DoubleValue) return true;
            else if (VT == SWCOM.ValueType.str_type && YT == YAxisType.Ind_Cap) return true;
            else return false;
        }

        /// <summary>
        /// Units are compared trimmed and case-insensitively, and the first axis matching both unit
        /// and type wins. A null result tells the caller to create a new axis.
        /// </summary>
        private YAxis GetYAxisWithThisUnitAndYAxisType(DataRecording DR)
        {
            string Unit = DR.Unit.Trim().ToUpper();
            foreach (YAxis YA in Diag.YAxisList)
            {
                if (YA.Unit.Trim().ToUpper() == Unit)
                    if (TypeIsEqual(DR.ValueType, YA.AxisType))
                        return YA;
            }
            return null;
        }

        MarkerLine mlTrigger;
        /// <summary>
        /// Removes the previous trigger marker before adding a new one, so the per-recording calls
        /// in the build loop leave a single marker.
        /// </summary>
        private void AddMarkerLines()
        {
            string MarkerText = string.Format(Messung_Monitor_Res.TriggerLineText, ME.Timestamp_TRIGGER);
            Diag.RemoveMarkerLine(mlTrigger);
            Diag.AddMarkerLine(mlTrigger = new MarkerLine(Diag, ME.Timestamp_TRIGGER, MarkerText));
        }
        /// <summary>
        /// Counts recordings whose source is a bool-type measuring point and skips IDs with no
        /// matching source. With three such points the discrete axis spans 0 to 4, so the state
        /// offsets 1 to 3 fall inside it.
        /// </summary>
        private int GetAnzahlBoolMPs()
        {
            int Anz = 0;
            foreach (DataRecording DR in ME.DRs)
            {
                MPSOURCE MP = MPSOURCE.Find((ushort)DR.Source_ID, MPSources);
                if (MP == null)
                {
                    continue;
                }
                else if (MP.Type == SWCOM.ValueType.bool_type) Anz++;
            }
            return Anz;
        }

        private void Create_All_YAxis_And_Curves()
        {
            Curve C;
            // Starts at Left so the first new axis goes Right, and later new axes alternate sides.
            YAxisPos LastAxisPos = YAxisPos.Left;
            CurveStyle Style;
            int StateCurveCounter = 0;
            Diag.YAxisList.Clear();
            foreach (DataRecording DR in ME.DRs)
            {
                if (MPSources != null)
                {
                    MPSOURCE MP = MPSOURCE.Find((ushort)DR.Source_ID, MPSources);
                    if (MP != null)
                    {
                        string FoundName;
                        string FoundUnit;
                        EMPQ_Tools.GetNameUndEinheit(MP, Config, out FoundName, out FoundUnit);
                        // Source names and units only fill blanks in the recording.
                        if (DR.Name == string.Empty && FoundName.Trim() != string.Empty)
                            DR.Name = FoundName;
                        if (DR.Unit == string.Empty && FoundUnit.Trim() != string.Empty)
                            DR.Unit = FoundUnit;
                        // String and bool types overwrite the unit with fixed labels. All
                        // recordings of such a type therefore find the same axis in the lookup
                        // below.
                        if (MP.Type == SWCOM.ValueType.str_type)
                            DR.Unit = "ind/cap";
                        else if (MP.Type == SWCOM.ValueType.bool_type)
                            DR.Unit = "0/1";
                    }
                }

                // The lookup uses the unit as updated above.
                YAxis YA = GetYAxisWithThisUnitAndYAxisType(DR);
                YAxisType YT;
                switch (DR.ValueType)
                {
                    case SWCOM.ValueType.bool_type:
                        YT = YAxisType.Discrete;
                        Style = CurveStyle.StateCurve;
                        break;
                    case SWCOM.ValueType.measure_type:
                        YT = YAxisType.DoubleValue;
                        Style = CurveStyle.Default;
                        break;
                    case SWCOM.ValueType.str_type:
                        YT = YAxisType.Ind_Cap;
                        Style = CurveStyle.Default;
                        break;
                    default:
                        YT = YAxisType.DoubleValue;
                        Style = CurveStyle.Default;
                        break;
                }
                if (YA == null)
                {
                    // The side only flips when a new axis is created, not for recordings that
                    // reuse one.
                    if (LastAxisPos == YAxisPos.Left) LastAxisPos = YAxisPos.Right;
                    else LastAxisPos = YAxisPos.Left;
                    if (YT == YAxisType.Discrete)
                    {
                        int Anz = GetAnzahlBoolMPs();
                        // Only the discrete axis gets the tick-text handler, which replaces
                        // numeric ticks with curve names.
                        YA = Diag.AddYAxis(0, Anz + 1, Colors.Black, LastAxisPos, YT, DR.Unit);
                        YA.OnTickTextDraw += new YTickTextDrawingEventhandler(YA_OnTickTextDraw);
                    }
                    else YA = Diag.AddYAxis(0, 100, Colors.Black, LastAxisPos, YT, DR.Unit);
                }
                string Title = DR.Name;
                // Non-bool curves get the record type appended to the name, for example
                // "Name-Type"; state curves keep the bare name.
                if (DR.ValueType != SWCOM.ValueType.bool_type) 
                     Title = DR.Name + "-" + DR.sRecordType;

                C = new Diagramm.Curve(Diag, YA, 1, Diag.GetNextCurveColor(), Style, Title);

                // State curves get offsets 1, 2, 3 in creation order. The tick handler compares
                // these offsets with tick positions to place each name.
                if ((C.Style == CurveStyle.StateCurve) || (C.Style == CurveStyle.StateCurve2))
                {
                    StateCurveCounter++;
                    C.StateCurveOffset = StateCurveCounter;
                }
                foreach (CPoint P in DR.MWs)
                {
                    // NaN values are not plotted as-is. They become a point at 0, passed with
                    // false in place of true.
                    if (!double.IsNaN(P.Value)) C.AddPoint(new Diagramm.CurvePoint(P.TimeStamp, P.Value, true));
                    else C.AddPoint(new Diagramm.CurvePoint(P.TimeStamp, 0, false));
                }
                // The two-way link lets the tick handler find each recording's curve. It casts
                // every DR.Tag to Curve, so every recording must pass through this loop first.
                DR.Tag = C;
                C.Tag = DR;
                Diag.AddCurve(C);
                // After each curve, the current axis is reset to the first one and the trigger
                // marker is re-added.
                Diag.AktYAxis = Diag.YAxisList.First();
                AddMarkerLines();
            }
            foreach (YAxis YA in Diag.YAxisList) // falls 1 Y-Achse pro Messung vorhanden , z.B. A_GES zu I_GES, U_Netz1Mitsystem zu U_Netz1System1
            {
                List<Curve> curves = Diag.GetCurvesOfYAxis(YA);
                if (curves.Count == 1)
                {
                    // An axis with exactly one curve takes that curve's colour; shared axes stay
                    // black.
                    YA.Color = curves.First().Color;
                }
            }
        }

        /// <summary>
        /// Splits a label into two lines. The first line holds the first 20 characters, and the
        /// rest goes through KürzeString with a limit of 20. A 26-character name gives 20 and 6
        /// characters, and a short name gives itself and an empty second line.
        /// </summary>
        private string[] FormatYAchsenBeschriftung(string Text)
        {
            int MaxChars = 20;
            string[] Erg = new string[2];
            int len = Text.Length;
            if (len > MaxChars)
            {
                Erg[0] = Text.Substring(0, MaxChars);
                Erg[1] = swtools.KürzeString(Text.Substring(MaxChars), MaxChars);
            }
            else
            {
                Erg[0] = Text;
                Erg[1] = string.Empty;
            }
            return Erg;
        }

        /// <summary>
        /// Walks all recordings for each tick. A tick whose position equals a state curve's offset
        /// gets that curve's name as a two-line label.
        /// </summary>
        void YA_OnTickTextDraw(YAxis YA, double TickPos, ref string[] TickText)
        {
            if (YA.AxisType == YAxisType.Discrete)
            {
                foreach (DataRecording DR in ME.DRs)
                {
                    Curve C = (Curve)DR.Tag;
                    if ((C.YAxis.AxisType == YAxisType.Discrete) && (TickPos == C.StateCurveOffset))
                    {
                        TickText = FormatYAchsenBeschriftung(C.Name);
                    }
                    else
                    {
                        // Labels of two characters or fewer are blanked, so only name ticks show
                        // text.
                        if (TickText[0].Length <= 2) // HACK, um Ticks anzuzeigen
                            TickText[0] = string.Empty;
                    }
                    if (TickText[0].Length > MaxNameLength) MaxNameLength = TickText[0].Length;
                    if (TickText[1].Length > MaxNameLength) MaxNameLength = TickText[1].Length;

                }
                // Axis distance grows with the longest label: 10 characters give 55.
                YA.Distance = MaxNameLength * 5.5;
            }

        }

        private void cbOK_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            HideControl();
        }

        private void cbOK_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        public static RoutedCommand OK_Zurück = new RoutedCommand();

        public static RoutedCommand Export = new RoutedCommand();

        /// <summary>
        /// Writes the whole diagram to a text file under DataDir, creating the EXPORT folder when
        /// absent.
        /// </summary>
        private void cbExport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GM_Tools.Export Export;

            Export = new GM_Tools.Export(Diag);

            string ExportPath = swtools.DataDir + "EMPQ-SW\\EXPORT";
            System.IO.Directory.CreateDirectory(ExportPath);

            string FileName;
            // With a device object the name starts with its ID; otherwise it starts with the
            // device name, made valid for a file name. Measurement type and trigger time follow.
            if (GR != null)
                FileName = swtools.ibksl(ExportPath) + string.Format("GR{0} Export_{1}_{2}.txt", GR.ID, ME.Type.ToString(), ME.Timestamp_TRIGGER.ToString("yyyy-MM-dd_HH-mm-ss"));
            else FileName = swtools.ibksl(ExportPath) + string.Format("{0} Export_{1}_{2}.txt", swtools.MakeValidFilename(ME.Device_Name,'_'), ME.Type.ToString(), ME.Timestamp_TRIGGER.ToString("yyyy-MM-dd_HH-mm-ss"));

            Exception ex;
            // WriteTo reports failure by returning the exception, not by throwing; null means the
            // file was written.
            if ((ex = Export.WriteTo(FileName, false, false)) != null)
            {
                MessageBox.Show(string.Format(Messung_Monitor_Res.ErrorMsgExport, FileName, swtools.GetCompleteExceptionMessage(ex)), Messung_Monitor_Res.ErrorMsgHeader, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                try
                {
                    // A failure to start Notepad is shown in a message box rather than propagated.
                    Process.Start("Notepad.exe", FileName);
                }
                catch (Exception ex1)
                {
                    MessageBox.Show(swtools.GetCompleteExceptionMessage(ex1), Messung_Monitor_Res.ErrorMsgHeader, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void cbExport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (ME == null)
            {
                e.CanExecute = false;
                return;
            }
            // The cutoff is relative to the current time, so any trigger timestamp older than
            // twenty years disables export.
            e.CanExecute = ME.Timestamp_TRIGGER > DateTime.Now.AddYears(-20); // sonst stehen hier 1-1-2001
        }


        /// <summary>
        /// The parent's first child must be a Panel. It is saved so HideControl can put it back
        /// after this control replaces all children.
        /// </summary>
        public UserControl ShowControl(Panel ParentContainer)
        {
            this.ParentContainer = ParentContainer;
            ContainerToGoBack = (Panel)ParentContainer.Children[0];
            ParentContainer.Children.Clear();
            ParentContainer.Children.Add(this);
            VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            return this;
        }

        /// <summary>
        /// Restores the saved child only if the control was shown. Subscribers are notified either
        /// way.
        /// </summary>
        public void HideControl()
        {
            if (ParentContainer != null)
            {
                ParentContainer.Children.Clear();
                ParentContainer.Children.Add(ContainerToGoBack);
            }
            if (UserControlClosed != null) UserControlClosed(this);
        }

        public event UserControlClosedEventHandler UserControlClosed;

        //Implementation of IMonitorControl
        public Panel ParentContainer
        {
            get;
            set;
        }

        public Panel ContainerToGoBack
        {
            get; set;
        }

        /// <summary>
        /// When set, the export file name is built from this device's ID instead of the device
        /// name.
        /// </summary>
        public Gerät GR
        {
            get;
            set;
        }

        public SWCOM_Base SWC
        {
            get;
            set;
        }

        /// <summary>
        /// Set once by the full constructor before the diagram is built. Export and the tick
        /// handler read them later.
        /// </summary>
        private List<MPSOURCE> MPSources;
        private MeasuringHandler_METERING ME;
        private EMPQ_SETTINGS Config;
    }
}
