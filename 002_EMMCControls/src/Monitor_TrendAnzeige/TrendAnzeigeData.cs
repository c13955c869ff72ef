/*
 * Polls a device through SWCOM_Base for the state of its current measuring interval and draws that
 * state into a Diagramm.Diagram. It also exposes the scalar values as change-notifying properties
 * for binding. Each UpdateData call advances a two-step cycle. A fixed-layout basic read gives the
 * point count, the interval timing and the power values, and a following range read fetches only
 * the curve entries added since the previous cycle. The two read orders and the dashed trend curve
 * are created on the first call, so Config, GR, SWC, Diag, C_Kum and C_Soll must be set before it.
 * Remove_TrendAufträge withdraws both orders from SWC.
 */
namespace EMMC_Controls.Monitor_TrendAnzeige
{
    using Diagramm;
    using MesswertAnzeige;
    using SWCOM;
    using SWTOOLS;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows.Media;

    /// <summary>
    /// Progress is carried from one UpdateData call to the next in OldPos, RS and LastUpdateTime,
    /// so an instance serves the one device in GR and the one diagram in Diag.
    /// </summary>
    public class TrendAnzeigeData : INotifyPropertyChanged
    {
        public EMMC_SETTINGS Config;
        public SWCOM.Gerät GR;
        public SWCOM_Base SWC;
        public Diagramm.Diagram Diag;
        public Curve C_Kum;
        /// <summary>
        /// Receives one point per curve entry read and is cleared when the device's entry count
        /// drops, which UpdateData treats as a new interval.
        /// </summary>
        public Curve C_Soll;
        /// <summary>
        /// Created in UpdateData and null before its first call.
        /// </summary>
        public SysAuftrag_Data SA_Basic;
        public SysAuftrag_Data SA_Curve;
        /// <summary>
        /// Dashed line from the last C_Kum point to the end of the interval at Trendleistung; it is
        /// removed and rebuilt whenever the read orders are created.
        /// </summary>
        private Curve C_Trend;
        /// <summary>
        /// Count of curve entries already plotted; the next range read starts at byte 34 + 4 *
        /// OldPos.
        /// </summary>
        private ushort OldPos;
        /// <summary>
        /// Entry count reported by the latest basic read.
        /// </summary>
        private ushort AktPos;
        protected TraceSwitch TS = new TraceSwitch("DS_TrendAnzeige", "Debugschalter DS_TrendAnzeige");
        private bool status_Basic;
        private bool status_Curve;
        private string einheit;
        private double restzeit;
        private string restzeit_MinSek;
        private double psoll;
        private double pWirkGesamt;
        private double korrekturleistung;
        private double trendleistung;
        private double restleistung;
        private uint intervallbeginn;
        private uint intervalldauer;
        private double aktPkum;
        private ValueDisplayMode trendAnzeige_DisplayMode;
        private ValueDisplayMode pkumAnzeige_DisplayMode;
        /// <summary>
        /// Current step of the read cycle; it stays Reading across calls while the curve order is
        /// still pending.
        /// </summary>
        private CurveReadState RS;
        /// <summary>
        /// Start of the timeout window checked at the top of UpdateData. It is reset when the
        /// orders are created, when a curve read completes and when the window expires.
        /// </summary>
        private DateTime LastUpdateTime = DateTime.Now;
        /// <summary>
        /// Points per interval. UpdateData divides by it to space the curve points.
        /// </summary>
        private const int MaxPoints = 450;

        /// <summary>
        /// Both SA fields are dereferenced here, so UpdateData must have run at least once before
        /// this is called.
        /// </summary>
        public void Remove_TrendAufträge()
        {
            this.SWC.RemoveAuftrag(this.SA_Basic.ID, this.SA_Basic.Typ);
            this.SWC.RemoveAuftrag(this.SA_Curve.ID, this.SA_Curve.Typ);
        }

        /// <summary>
        /// Runs one step of the read cycle and returns an order status; Updated is true only when a
        /// curve read finished and the diagram was redrawn. The caller polls it repeatedly: one
        /// call issues the basic read and switches to Reading if the entry count changed, and later
        /// calls drive the curve read until it completes, then plot the new entries.
        /// </summary>
        public AuftragsStatus UpdateData(out bool Updated)
        {
            float ignoredValue;
            bool ignoredFlag;
            double maxReadTime = 15.0;
            // Without a time-pulse input found under 4, the limit stays at 15 s.
            INPUTDEF_TIMEPULSE inputdef = INPUTDEF_BASE.Find(4, this.Config.Inputs) as INPUTDEF_TIMEPULSE;
            if (inputdef != null)
            {
                // Allows one point spacing plus 10 %, plus 15 s. For example, a MeasuringPeriod of
                // 900 gives 900 / 450 = 2, times 1.1 = 2.2, plus 15 = 17.2 s.
                maxReadTime = (inputdef.MeasuringPeriod / (double)MaxPoints) * 1.1 + 15.0;
            }
            Updated = false;
            // When no curve read has completed within the limit, the window restarts and
            // Incomplete is returned without touching the orders. This return lies before the try
            // block, so the finally block does not run for it.
            if (DateTime.Now.Subtract(this.LastUpdateTime).TotalSeconds > maxReadTime)
            {
                this.LastUpdateTime = DateTime.Now;
                return AuftragsStatus.Incomplete;
            }
            // On the first call both orders are built, with timeouts of 10 s and 20 s. The trend
            // curve is also replaced so that it sits on the diagram's current Y axis.
            if ((this.SA_Basic == null) || (this.SA_Curve == null))
            {
                this.LastUpdateTime = DateTime.Now;
                this.SA_Basic = new SysAuftrag_Data(new SysID(this.GR.BK.ID, this.GR.ID, 0xd2be), AuftragsTyp.Lesen, new TimeSpan(0, 0, 10));
                this.SA_Curve = new SysAuftrag_Data(new SysID(this.GR.BK.ID, this.GR.ID, 0xd2bf), AuftragsTyp.LesenZR, new TimeSpan(0, 0, 20));
                this.Diag.Curves.Remove(this.C_Trend);
                this.C_Trend = new Curve(this.Diag, this.Diag.AktYAxis, 2.0, Colors.Lime, CurveStyle.Line, Monitor_TrendAnzeige_Res.TrendCurveName);
                this.C_Trend.DashStyle = DashStyles.DashDot;
                this.C_Trend.ShowInLegende = false;
                this.C_Trend.ShowInCursorWindow = false;
                this.Diag.AddCurve(this.C_Trend);
            }
            try
            {
                switch (this.RS)
                {
                    case CurveReadState.IdleOrReadComplete:
                        // The exception returned here only feeds this provisional Status_Basic;
                        // the finally block recomputes the flag from the status alone.
                        Exception ex = this.SWC.DoAuftrag(this.SA_Basic, out ignoredValue, out ignoredFlag);
                        this.Status_Basic = ((ex == null) && (this.SA_Basic.Status >= AuftragsStatus.Done)) && (this.SA_Basic.Status != AuftragsStatus.Busy);
                        // Statuses ordered below Unknown, and Busy, are copied to SA_Curve and
                        // returned, so the caller sees the basic read's outcome. Any other
                        // incomplete status breaks out, and the SA_Curve status is returned after
                        // the finally block.
                        if (this.SA_Basic.Status < AuftragsStatus.Done)
                        {
                            if (this.SA_Basic.Status < AuftragsStatus.Unknown)
                            {
                                this.SA_Curve.Status = this.SA_Basic.Status;
                                return this.SA_Basic.Status;
                            }
                            if (this.SA_Basic.Status == AuftragsStatus.Busy)
                            {
                                this.SA_Curve.Status = this.SA_Basic.Status;
                                return this.SA_Basic.Status;
                            }
                            break;
                        }
                        // Basic record layout in bytes: the entry count as UInt16 at 0; the
                        // interval start, the duration and the remaining time as UInt32 at 2, 6
                        // and 10; then Single values at 14, 18, 22, 26 and 30.
                        this.AktPos = this.SA_Basic.rUInt16(0);
                        // The start is converted to local time and back, so Intervallbeginn holds
                        // the local-time count from which the X axis is later built.
                        DateTime time = swtools.Time1980ToTime(this.SA_Basic.rUInt32(2)).ToLocalTime();
                        this.Intervallbeginn = swtools.TimeToTime1980(time);
                        this.Intervalldauer = this.SA_Basic.rUInt32(6);
                        // A zero duration returns FehlerBereich before the remaining values are
                        // stored, and RS stays idle.
                        if (this.Intervalldauer < 1)
                        {
                            return AuftragsStatus.FehlerBereich;
                        }
                        this.Restzeit = this.SA_Basic.rUInt32(10);
                        this.Trendleistung = this.SA_Basic.rSingle(14);
                        this.Restleistung = this.SA_Basic.rSingle(0x12);
                        this.Korrekturleistung = this.SA_Basic.rSingle(0x16);
                        this.Psoll = this.SA_Basic.rSingle(0x1a);
                        this.PWirkGesamt = this.SA_Basic.rSingle(30);
                        // Only entries past OldPos are requested, at 4 bytes each from byte 34.
                        // For example, OldPos 10 and AktPos 13 give offset 74 and length 12, which
                        // is three values.
                        if (this.AktPos > this.OldPos)
                        {
                            this.SA_Curve.Offset = (this.OldPos * 4) + 0x22;
                            this.SA_Curve.LengthToRead = (this.AktPos - this.OldPos) * 4;
                        }
                        else if (this.AktPos < this.OldPos)
                        {
                            // With a smaller count the plotted curve is cleared and reading
                            // restarts at entry 0, so the length becomes 4 * AktPos.
                            this.C_Kum.Points.Clear();
                            this.OldPos = 0;
                            this.SA_Curve.Offset = (this.OldPos * 4) + 0x22;
                            this.SA_Curve.LengthToRead = (this.AktPos - this.OldPos) * 4;
                        }
                        else
                        {
                            // With an unchanged count there is nothing new to read, so RS stays
                            // idle and the next call issues the basic read again.
                            break;
                        }
                        // The curve read itself is issued on the following calls.
                        this.RS = CurveReadState.Reading;
                        break;

                    case CurveReadState.Reading:
                        {
                            // The returned exception is not examined; only the order's status
                            // decides what happens next.
                            this.SWC.DoAuftrag(this.SA_Curve, out ignoredValue, out ignoredFlag);
                            // A failed read drops the order, returns to idle and reports Ready. A
                            // read that is still pending keeps RS at Reading, so the next call
                            // polls it again.
                            if (this.SA_Curve.Status < AuftragsStatus.Done)
                            {
                                if (this.SA_Curve.Status < AuftragsStatus.Unknown)
                                {
                                    this.SWC.RemoveAuftrag(this.SA_Curve.ID, this.SA_Curve.Typ);
                                    this.SA_Curve.Status = AuftragsStatus.Ready;
                                    this.RS = CurveReadState.IdleOrReadComplete;
                                    return this.SA_Curve.Status;
                                }
                                break;
                            }
                            this.LastUpdateTime = DateTime.Now;
                            Updated = true;
                            // Both curves turn OrangeRed once the trend exceeds Psoll.
                            if (this.Trendleistung <= this.Psoll)
                            {
                                this.C_Kum.Color = Colors.Lime;
                                this.C_Trend.Color = Colors.Lime;
                            }
                            else
                            {
                                this.C_Kum.Color = Colors.OrangeRed;
                                this.C_Trend.Color = Colors.OrangeRed;
                            }
                            ushort offset = 0;
                            // Spacing per point in the interval's own unit: a duration of 900
                            // gives 2 per point.
                            double step = this.Intervalldauer / (double)MaxPoints;
                            double lastValue = 0.0;
                            // Entry k of the read data is plotted at position k + 1, so point i
                            // lies at Intervallbeginn + i * step, scaled by 1,000,000 for the X
                            // value. For example, step 2 and i = 5 give (Intervallbeginn + 10) *
                            // 1,000,000.
                            int startPos = this.OldPos + 1;
                            for (int i = startPos; i <= this.AktPos; i++)
                            {
                                double x = (this.Intervallbeginn + (i * step)) * 1000000.0;
                                // If fewer bytes arrived than needed, the cycle ends with Timeout
                                // and OldPos is reset to 0, so the next cycle requests the
                                // interval from its first entry.
                                if (this.SA_Curve.Data.Length < (offset + 4))
                                {
                                    this.OldPos = 0;
                                    this.SWC.RemoveAuftrag(this.SA_Curve.ID, this.SA_Curve.Typ);
                                    this.RS = CurveReadState.IdleOrReadComplete;
                                    return AuftragsStatus.Timeout;
                                }
                                CurvePoint Point = new CurvePoint(x, this.SA_Curve.rSingle(offset), true);
                                this.C_Kum.AddPoint(Point);
                                lastValue = Point.UY;
                                offset = (ushort)(offset + 4);
                            }
                            // This is false only when a new interval reports no entries yet, in
                            // which case lastValue would still be 0.
                            if (this.AktPos > this.OldPos)
                            {
                                this.AktPkum = lastValue;
                            }
                            // A trend above Psoll is flagged as a limit violation; a cumulative
                            // value above Psoll only as an important warning.
                            if (this.Trendleistung > this.Psoll)
                            {
                                this.TrendAnzeige_DisplayMode = ValueDisplayMode.LimitViolation;
                            }
                            else
                            {
                                this.TrendAnzeige_DisplayMode = ValueDisplayMode.Normal;
                            }
                            if (this.AktPkum > this.Psoll)
                            {
                                this.PkumAnzeige_DisplayMode = ValueDisplayMode.ImportantWarning;
                            }
                            else
                            {
                                this.PkumAnzeige_DisplayMode = ValueDisplayMode.Normal;
                            }
                            // The X axis spans the whole interval from its start to start plus
                            // duration, not just the entries received so far.
                            this.Diag.XAxis.SetXRangeTime(swtools.Time1980ToTime(this.Intervallbeginn), swtools.Time1980ToTime(this.Intervallbeginn + this.intervalldauer));
                            // The Y range covers the curve, Psoll and Trendleistung, always
                            // includes 0 and adds 10 % headroom at the top. For example, curve
                            // values 20..80, Psoll 100 and trend 90 give a range of 0..110.
                            double yMin = 0.0;
                            double yMax = 0.0;
                            this.C_Kum.GetMinMax(out yMin, out yMax);
                            yMax = Math.Max(this.Psoll, yMax);
                            yMin = Math.Min(this.Psoll, yMin);
                            yMax = Math.Max(this.Trendleistung, yMax);
                            yMin = Math.Min(this.Trendleistung, yMin);
                            if (yMin > 0.0)
                            {
                                yMin = 0.0;
                            }
                            this.Diag.AktYAxis.SetYRange(yMin, yMax * 1.1);
                            // Redrawn as a horizontal line at Psoll across the full X range.
                            this.C_Soll.Points.Clear();
                            this.C_Soll.AddPoint(new CurvePoint(this.Diag.XAxis.Min, this.Psoll, true));
                            this.C_Soll.AddPoint(new CurvePoint(this.Diag.XAxis.Max, this.Psoll, true));
                            // The projection runs from the last entry of C_Kum's point collection
                            // to the axis end at Trendleistung; with no points it stays empty.
                            this.C_Trend.Points.Clear();
                            if (this.C_Kum.Points.Count > 0)
                            {
                                CurvePoint Point = this.C_Kum.Points.Last<KeyValuePair<double, CurvePoint>>().Value;
                                CurvePoint item = new CurvePoint(this.Diag.XAxis.Max, this.Trendleistung, true);
                                this.C_Trend.AddPoint(Point);
                                this.C_Trend.AddPoint(item);
                            }
                            this.Diag.Redraw();
                            // Marks the new entries as plotted and frees the curve order, so the
                            // next cycle starts with a fresh basic read.
                            this.OldPos = this.AktPos;
                            this.SWC.RemoveAuftrag(this.SA_Curve.ID, this.SA_Curve.Typ);
                            this.SA_Curve.Status = AuftragsStatus.Ready;
                            this.RS = CurveReadState.IdleOrReadComplete;
                            break;
                        }
                }
            }
            finally
            {
                // Runs on every return inside the try, including the error returns. A status
                // counts as good when it is ordered above Unknown and is not Busy.
                this.Status_Basic = (this.SA_Basic.Status > AuftragsStatus.Unknown) && (this.SA_Basic.Status != AuftragsStatus.Busy);
                this.Status_Curve = (this.SA_Curve.Status > AuftragsStatus.Unknown) && (this.SA_Curve.Status != AuftragsStatus.Busy);
                this.Einheit = this.Config.BasicSettings.UnitPower;
            }
            // Ready after a completed plot; otherwise the curve order's current status.
            return this.SA_Curve.Status;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every property setter calls this, even when the value is unchanged.
        /// </summary>
        protected void Changed(string PropertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }

        public bool Status_Basic
        {
            get
            {
                return this.status_Basic;
            }
            set
            {
                this.status_Basic = value;
                this.Changed("Status_Basic");
            }
        }

        public bool Status_Curve
        {
            get
            {
                return this.status_Curve;
            }
            set
            {
                this.status_Curve = value;
                this.Changed("Status_Curve");
            }
        }

        public string Einheit
        {
            get
            {
                return this.einheit;
            }
            set
            {
                this.einheit = value;
                this.Changed("Einheit");
            }
        }

        public double Restzeit
        {
            get
            {
                return this.restzeit;
            }
            set
            {
                this.restzeit = value;
                this.Changed("Restzeit");
                // Also refreshes the text form, dropping the fraction through the uint cast, so
                // each set raises two notifications.
                this.Restzeit_MinSek = swtools.SekToStdMinSek((uint) this.restzeit);
            }
        }

        public string Restzeit_MinSek
        {
            get
            {
                return this.restzeit_MinSek;
            }
            set
            {
                this.restzeit_MinSek = value;
                this.Changed("Restzeit_MinSek");
            }
        }

        public double Psoll
        {
            get
            {
                return this.psoll;
            }
            set
            {
                this.psoll = value;
                this.Changed("Psoll");
            }
        }

        public double PWirkGesamt
        {
            get
            {
                return this.pWirkGesamt;
            }
            set
            {
                this.pWirkGesamt = value;
                this.Changed("PWirkGesamt");
            }
        }

        public double Korrekturleistung
        {
            get
            {
                return this.korrekturleistung;
            }
            set
            {
                this.korrekturleistung = value;
                this.Changed("Korrekturleistung");
            }
        }

        public double Trendleistung
        {
            get
            {
                return this.trendleistung;
            }
            set
            {
                this.trendleistung = value;
                this.Changed("Trendleistung");
            }
        }

        public double Restleistung
        {
            get
            {
                return this.restleistung;
            }
            set
            {
                this.restleistung = value;
                this.Changed("Restleistung");
            }
        }

        /// <summary>
        /// Interval start in the 1980-based count used by swtools, shifted to local time;
        /// UpdateData adds Intervalldauer and the point spacing to it in the same unit.
        /// </summary>
        public uint Intervallbeginn
        {
            get
            {
                return this.intervallbeginn;
            }
            set
            {
                this.intervallbeginn = value;
                this.Changed("Intervallbeginn");
            }
        }

        public uint Intervalldauer
        {
            get
            {
                return this.intervalldauer;
            }
            set
            {
                this.intervalldauer = value;
                this.Changed("Intervalldauer");
            }
        }

        /// <summary>
        /// Last cumulative curve value; UpdateData compares it with Psoll to set
        /// PkumAnzeige_DisplayMode.
        /// </summary>
        public double AktPkum
        {
            get
            {
                return this.aktPkum;
            }
            set
            {
                this.aktPkum = value;
                this.Changed("AktPkum");
            }
        }

        public ValueDisplayMode TrendAnzeige_DisplayMode
        {
            get
            {
                return this.trendAnzeige_DisplayMode;
            }
            set
            {
                this.trendAnzeige_DisplayMode = value;
                this.Changed("TrendAnzeige_DisplayMode");
            }
        }

        public ValueDisplayMode PkumAnzeige_DisplayMode
        {
            get
            {
                return this.pkumAnzeige_DisplayMode;
            }
            set
            {
                this.pkumAnzeige_DisplayMode = value;
                this.Changed("PkumAnzeige_DisplayMode");
            }
        }

        /// <summary>
        /// IdleOrReadComplete issues the basic read, and Reading polls the curve read until it
        /// completes or fails.
        /// </summary>
        private enum CurveReadState
        {
            IdleOrReadComplete,
            Reading
        }
    }
}
