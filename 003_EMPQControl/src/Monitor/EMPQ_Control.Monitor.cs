/*
 * Parses measurement exports in an INI-like text format, given as raw bytes, into header fields
 * and time-stamped value series. MeasuringHandler_Base splits the bytes into lines, keeps them in
 * the shared Lines field and reads the [HEADER_GENERAL] keys. Each subclass calls it first, checks
 * the parsed Type against its own kind and then reads its own sections from the same Lines.
 * MeasuringHandler_CURVE turns MW rows into eight per-channel CPoint lists for waveform and RMS
 * data, while MeasuringHandler_METERING builds one DataRecording per recording section and spreads
 * T rows across them. Parse problems the code detects are returned as Exception objects, with null
 * meaning success.
 */
using SWCOM;
using SWTOOLS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace EMPQ_Control.Monitor
{
    // Hier werden die in einer Textdatei gespeicherten Messwerte bearbeitet 


    public class MeasuringHandler_Base
    {
        /// <summary>
        /// Raw text lines of the last parsed input, filled by the base GetCurveData and then read
        /// by the subclass overrides; each call replaces it.
        /// </summary>
        protected List<string> Lines;

        /// <summary>
        /// Header values from [HEADER_GENERAL]. Each one is assigned as soon as its key parses, so
        /// after a failed parse the values read before the failing key already hold new data while
        /// later ones keep their old values.
        /// </summary>
        public MeasuringType Type { get; set; }
        public int Device_Type { get; set; }
        public string Device_SerNo { get; set; }
        public string Device_Name { get; set; }
        public string Event_Type { get; set; }
        public DateTime Timestamp_TRIGGER { get; set; }


        /// <summary>
        /// Returns null on success or an exception describing the first problem. Keys are checked
        /// in a fixed order and the first missing or unparsable one stops the parse. Overrides must
        /// call this before touching Lines, since this is what fills that list.
        /// </summary>
        public virtual Exception GetCurveData(byte[] Data)
        {
            // With no bytes supplied, a fixed file on disk is read instead; File.ReadAllBytes
            // throws if that file is absent rather than returning an exception.
            if (Data == null)
                Data = File.ReadAllBytes(@"d:\Projekte\VisualStudio\_GARNENO\Geraete-Manager\EMPQ-Control\Dokumentation\Metering.ini");

            // Splitting into lines can fail, and that exception is handed straight back to the
            // caller.
            Exception Ex = swtools.GetLinesFromByteArray(Data, out Lines);
            if (Ex != null)
                return Ex;

            string s = swtools.INI_GetString(Lines, "HEADER_GENERAL", "Type");
            // Trimming and upper-casing make the match ignore surrounding blanks and case, so "
            // curve " is accepted as CURVE; any other text is rejected with NotSupportedException.
            s = s.Trim().ToUpper();
            if (s == "CURVE")
                this.Type = MeasuringType.CURVE;
            else if (s == "METERING")
                this.Type = MeasuringType.METERING;
            else if (s == "ANALYSIS_EN50160")
                this.Type = MeasuringType.ANALYSIS_EN50160;
            else if (s == "ANALYSIS_IEC61000_2_2")
                this.Type = MeasuringType.ANALYSIS_IEC61000_2_2;
            else
                return new NotSupportedException(String.Format(">{0}< is not a valid Metering type", s));

            s = swtools.INI_GetString(Lines, "HEADER_GENERAL", "Device_Type");
            if (s == null) return new KeyNotFoundException("Key >DeviceType< not found in section [HEADER_GENERAL]!");
            int iTmp;
            // Device_Type must be an integer in int range: "12" parses, while "12.0" or "0x0C"
            // yields InvalidCastException.
            if (int.TryParse(s, out iTmp))
                this.Device_Type = iTmp;
            else
                return new InvalidCastException(String.Format("{0} is not a valid Device_Type", s));


            s = swtools.INI_GetString(Lines, "HEADER_GENERAL", "Device_SerNo");
            // Device_SerNo, Device_Name and Event_Type are stored as raw strings without trimming;
            // only a null result counts as an error.
            if (s != null) this.Device_SerNo = s;
            else return new KeyNotFoundException("Key >Device_SerNo< not found in section [HEADER_GENERAL]!");

            s = swtools.INI_GetString(Lines, "HEADER_GENERAL", "Device_Name");
            if (s != null) this.Device_Name = s;
            else return new KeyNotFoundException("Key >Device_Name< not found in section [HEADER_GENERAL]!");

            s = swtools.INI_GetString(Lines, "HEADER_GENERAL", "Event_Type");
            if (s != null) this.Event_Type = s;
            else return new KeyNotFoundException("Key >Event_Type< not found in section [HEADER_GENERAL]!");

            s = swtools.INI_GetString(Lines, "HEADER_GENERAL", "Timestamp_TRIGGER_Sek");
            if (s == null) return new KeyNotFoundException("Key >Timestamp_TRIGGER_Sek< not found in section [HEADER_GENERAL]!");
            uint Tmp;
            // The trigger time arrives split into whole seconds and a microsecond part. Both must
            // be unsigned integers, so a negative value such as -1 or a decimal point is rejected.
            if (!uint.TryParse(s, out Tmp)) return new InvalidCastException(String.Format(">{0}< is not valid for Timestamp_TRIGGER_Sek", s));
            // The seconds go through swtools.Time1980ToTime and are shifted to local time before
            // the microseconds are added.
            this.Timestamp_TRIGGER = swtools.Time1980ToTime(Tmp).ToLocalTime();

            s = swtools.INI_GetString(Lines, "HEADER_GENERAL", "Timestamp_TRIGGER_us");
            if (s == null) return new KeyNotFoundException("Key >Timestamp_TRIGGER_us< not found in section [HEADER_GENERAL]!");
            if (!uint.TryParse(s, out Tmp)) return new InvalidCastException(String.Format(">{0}< is not valid for Timestamp_TRIGGER_us", s));
            // One tick is 100 ns, so microseconds times 10 gives ticks: a Timestamp_TRIGGER_us of
            // 250 adds 2500 ticks, i.e. 0.25 ms.
            this.Timestamp_TRIGGER = this.Timestamp_TRIGGER.AddTicks(Tmp * 10);

            return null;
        }
    }

    /// <summary>
    /// Reads waveform (HEADER/DATA_CURVE_FORM) and RMS (HEADER/DATA_CURVE_EFFECTIVE) recordings.
    /// Each of the sixteen lists holds one CPoint per data row, and all eight channels of a section
    /// share the timestamp of that row.
    /// </summary>
    public class MeasuringHandler_CURVE : MeasuringHandler_Base
    {
        /// <summary>
        /// The end times are stored for callers; point timestamps are derived only from the start
        /// time and the interval.
        /// </summary>
        public DateTime CurveTimeStart { get; set; }
        public DateTime CurveTimeEnd { get; set; }
        public TimeSpan CurveIntervall { get; set; }
        public DateTime CurveEffTimeStart { get; set; }
        public DateTime CurveEffTimeEnd { get; set; }
        public TimeSpan CurveEffIntervall { get; set; }

        /// <summary>
        /// Waveform channels in the column order of each data row: U1 to U4, then I1, I2, I3 and
        /// In.
        /// </summary>
        public List<CPoint> U1 { get; set; }
        public List<CPoint> U2 { get; set; }
        public List<CPoint> U3 { get; set; }
        public List<CPoint> U4 { get; set; }
        public List<CPoint> I1 { get; set; }
        public List<CPoint> I2 { get; set; }
        public List<CPoint> I3 { get; set; }
        public List<CPoint> In { get; set; }

        /// <summary>
        /// RMS counterparts, filled from the same column order of DATA_CURVE_EFFECTIVE rows.
        /// </summary>
        public List<CPoint> Ueff1 { get; set; }
        public List<CPoint> Ueff2 { get; set; }
        public List<CPoint> Ueff3 { get; set; }
        public List<CPoint> Ueff4 { get; set; }
        public List<CPoint> Ieff1 { get; set; }
        public List<CPoint> Ieff2 { get; set; }
        public List<CPoint> Ieff3 { get; set; }
        public List<CPoint> Ieffn { get; set; }

        /// <summary>
        /// All sixteen lists are created here so they are non-null right after construction, even
        /// before any data is parsed.
        /// </summary>
        public MeasuringHandler_CURVE()
            : base()
        {
            U1 = new List<CPoint>();
            U2 = new List<CPoint>();
            U3 = new List<CPoint>();
            U4 = new List<CPoint>();
            I1 = new List<CPoint>();
            I2 = new List<CPoint>();
            I3 = new List<CPoint>();
            In = new List<CPoint>();
            Ueff1 = new List<CPoint>();
            Ueff2 = new List<CPoint>();
            Ueff3 = new List<CPoint>();
            Ueff4 = new List<CPoint>();
            Ieff1 = new List<CPoint>();
            Ieff2 = new List<CPoint>();
            Ieff3 = new List<CPoint>();
            Ieffn = new List<CPoint>();
        }

        /// <summary>
        /// Runs the general header parse first, then refuses any Type other than CURVE before
        /// reading its own sections. Header keys are read in order, and the first missing or
        /// non-numeric one ends the parse with its exception.
        /// </summary>
        public override Exception GetCurveData(byte[] Data)
        {
            Exception Ex = base.GetCurveData(Data);
            if (Ex != null)
                return Ex;

            // A valid METERING or analysis file is refused here with UnexpectedCurveTypeException,
            // even though the base header fields are already set.
            if (this.Type != MeasuringType.CURVE)
                return new UnexpectedCurveTypeException("Invalid data for expected curve type CURVE!");

            string s = swtools.INI_GetString(Lines, "HEADER_CURVE_FORM", "Intervall_us");
            if (s == null) return new KeyNotFoundException("Key >Intervall_us< not found in section [HEADER_GENERAL]!");
            uint Tmp;

            if (!uint.TryParse(s, out Tmp)) return new InvalidCastException(String.Format(">{0}< is not valid for Intervall_us", s));
            // The interval is given in microseconds: 1000 becomes 10000 ticks, i.e. 1 ms between
            // successive MW indices.
            this.CurveIntervall = new TimeSpan(Tmp * 10);

            s = swtools.INI_GetString(Lines, "HEADER_CURVE_FORM", "Timestamp_Start_Sek");
            if (s == null) return new KeyNotFoundException("Key >Timestamp_Start_Sek< not found in section [HEADER_GENERAL]!");
            if (!uint.TryParse(s, out Tmp)) return new InvalidCastException(String.Format(">{0}< is not valid for Timestamp_Start_Sek", s));
            // The start time has to be set before the data lines are read, because
            // GetCurvePointsFromLine offsets every form sample from CurveTimeStart.
            this.CurveTimeStart = swtools.Time1980ToTime(Tmp).ToLocalTime();
            s = swtools.INI_GetString(Lines, "HEADER_CURVE_FORM", "Timestamp_Start_us");
            if (s == null) return new KeyNotFoundException("Key >Timestamp_Start_us< not found in section [HEADER_GENERAL]!");
            if (!uint.TryParse(s, out Tmp)) return new InvalidCastException(String.Format(">{0}< is not valid for Timestamp_Start_us", s));
            this.CurveTimeStart = this.CurveTimeStart.AddTicks(Tmp * 10);

            s = swtools.INI_GetString(Lines, "HEADER_CURVE_FORM", "Timestamp_End_Sek");
            if (s == null) return new KeyNotFoundException("Key >Timestamp_End_Sek< not found in section [HEADER_GENERAL]!");
            if (!uint.TryParse(s, out Tmp)) return new InvalidCastException(String.Format(">{0}< is not valid for Timestamp_End_Sek", s));
            this.CurveTimeEnd = swtools.Time1980ToTime(Tmp).ToLocalTime();
            s = swtools.INI_GetString(Lines, "HEADER_CURVE_FORM", "Timestamp_End_us");
            if (s == null) return new KeyNotFoundException("Key >Timestamp_End_us< not found in section [HEADER_GENERAL]!");
            if (!uint.TryParse(s, out Tmp)) return new InvalidCastException(String.Format(">{0}< is not valid for Timestamp_End_us", s));
            // The end time uses the same seconds-plus-microseconds scheme as the start and trigger
            // times.
            this.CurveTimeEnd = this.CurveTimeEnd.AddTicks(Tmp * 10);

            // The RMS header has its own interval and time range, read exactly like the waveform
            // ones.
            s = swtools.INI_GetString(Lines, "HEADER_CURVE_EFFECTIVE", "Intervall_us");
            if (s == null) return new KeyNotFoundException("Key >Intervall_us< not found in section [HEADER_GENERAL]!");
            if (!uint.TryParse(s, out Tmp)) return new InvalidCastException(String.Format(">{0}< is not valid for Intervall_us", s));
            this.CurveEffIntervall = new TimeSpan(Tmp * 10);

            s = swtools.INI_GetString(Lines, "HEADER_CURVE_EFFECTIVE", "Timestamp_Start_Sek");
            if (s == null) return new KeyNotFoundException("Key >Timestamp_Start_Sek< not found in section [HEADER_GENERAL]!");
            if (!uint.TryParse(s, out Tmp)) return new InvalidCastException(String.Format(">{0}< is not valid for Timestamp_Start_Sek", s));
            this.CurveEffTimeStart = swtools.Time1980ToTime(Tmp).ToLocalTime();
            s = swtools.INI_GetString(Lines, "HEADER_CURVE_EFFECTIVE", "Timestamp_Start_us");
            if (s == null) return new KeyNotFoundException("Key >Timestamp_Start_us< not found in section [HEADER_GENERAL]!");
            if (!uint.TryParse(s, out Tmp)) return new InvalidCastException(String.Format(">{0}< is not valid for Timestamp_Start_us", s));
            this.CurveEffTimeStart = this.CurveEffTimeStart.AddTicks(Tmp * 10);

            s = swtools.INI_GetString(Lines, "HEADER_CURVE_EFFECTIVE", "Timestamp_End_Sek");
            if (s == null) return new KeyNotFoundException("Key >Timestamp_End_Sek< not found in section [HEADER_GENERAL]!");
            if (!uint.TryParse(s, out Tmp)) return new InvalidCastException(String.Format(">{0}< is not valid for Timestamp_End_Sek", s));
            this.CurveEffTimeEnd = swtools.Time1980ToTime(Tmp).ToLocalTime();
            s = swtools.INI_GetString(Lines, "HEADER_CURVE_EFFECTIVE", "Timestamp_End_us");
            if (s == null) return new KeyNotFoundException("Key >Timestamp_End_us< not found in section [HEADER_GENERAL]!");
            if (!uint.TryParse(s, out Tmp)) return new InvalidCastException(String.Format(">{0}< is not valid for Timestamp_End_us", s));
            this.CurveEffTimeEnd = this.CurveEffTimeEnd.AddTicks(Tmp * 10);

            // Only lines of DATA_CURVE_FORM whose key starts with MW are taken. List order follows
            // the order swtools returns them in, not the value of N.
            List<string> ls = swtools.INI_GetLinesInSections_Where_KeyBeginsWith(this.Lines, "DATA_CURVE_FORM", "MW"); // Grundmesswerte
            // Clearing before filling keeps a repeated call from appending to earlier results; if
            // a row then fails, the lists keep the rows read before it.
            this.U1.Clear(); U2.Clear(); U3.Clear(); U4.Clear(); I1.Clear(); I2.Clear(); I3.Clear(); In.Clear();
            CurvePointsAtTimestamp CP;
            foreach (string sr in ls)
            {
                // A single bad row aborts the whole parse. The RMS lists are then not touched, so
                // they still hold whatever they held before this call.
                if (!this.GetCurvePointsFromLine(sr, this.CurveTimeStart, this.CurveIntervall, out CP)) return new InvalidCastException(String.Format("At least one value in Line >{0}< couldn't be converted to double!", sr));
                // Each row is split into eight CPoints sharing CP.Timestamp, one per channel list,
                // so index k of every form list refers to the same row.
                this.U1.Add(CP.GetPoint(CP.U1));
                this.U2.Add(CP.GetPoint(CP.U2));
                this.U3.Add(CP.GetPoint(CP.U3));
                this.U4.Add(CP.GetPoint(CP.U4));
                this.I1.Add(CP.GetPoint(CP.I1));
                this.I2.Add(CP.GetPoint(CP.I2));
                this.I3.Add(CP.GetPoint(CP.I3));
                this.In.Add(CP.GetPoint(CP.In));
            }

            ls = swtools.INI_GetLinesInSections_Where_KeyBeginsWith(this.Lines, "DATA_CURVE_EFFECTIVE", "MW");
            this.Ueff1.Clear(); Ueff2.Clear(); Ueff3.Clear(); Ueff4.Clear(); Ieff1.Clear(); Ieff2.Clear(); Ieff3.Clear(); Ieffn.Clear();
            foreach (string sr in ls)
            {
                // The RMS section uses its own interval and start time.
                if (!this.GetCurvePointsFromLine(sr, this.CurveEffTimeStart, this.CurveEffIntervall, out CP)) return new InvalidCastException(String.Format("At least one value in Line >{0}< couldn't be converted to double!", sr));
                // The RMS lists reuse the same CurvePointsAtTimestamp fields, so Ueff1 takes
                // column U1, Ieffn takes column In, and so on.
                this.Ueff1.Add(CP.GetPoint(CP.U1));
                this.Ueff2.Add(CP.GetPoint(CP.U2));
                this.Ueff3.Add(CP.GetPoint(CP.U3));
                this.Ueff4.Add(CP.GetPoint(CP.U4));
                this.Ieff1.Add(CP.GetPoint(CP.I1));
                this.Ieff2.Add(CP.GetPoint(CP.I2));
                this.Ieff3.Add(CP.GetPoint(CP.I3));
                this.Ieffn.Add(CP.GetPoint(CP.In));
            }

            return null;
        }

        /// <summary>
        /// Parses one MW row into CP and returns false at the first unreadable part. CP is always
        /// assigned, but after false it may be only partly filled.
        /// </summary>
        private bool GetCurvePointsFromLine(string Line, DateTime TimeStart, TimeSpan Intervall, out CurvePointsAtTimestamp CP)
        {
            CP = new CurvePointsAtTimestamp();
            int N;
            double dValue;
            string s = swtools.GetEintrag(Line, 0, "MW", "=", false);
            // int.TryParse accepts a leading minus, so an index of -2 would place the sample two
            // intervals before TimeStart.
            if (!int.TryParse(s, out N))
                return false;
            // The sample time is the section's start plus N intervals, where N comes from the "MW<N>"
            // key. For example, with Intervall_us = 200 the interval is 2000 ticks, so MW5 lands
            // 10000 ticks (1 ms) after TimeStart. N * Ticks is computed as a long.
            CP.Timestamp = TimeStart.AddTicks(N * Intervall.Ticks);
            // The text after '=' is the semicolon-separated value list that GetValue consumes.
            s = swtools.GetEintrag(Line, 0, "=", String.Empty, false);

            // Values are taken in the fixed order U1, U2, U3, U4, I1, I2, I3, In, each call
            // removing the next field from the front of s; any value after the eighth is ignored.
            if (this.GetValue(ref s, out dValue)) CP.U1 = dValue; else return false;
            if (this.GetValue(ref s, out dValue)) CP.U2 = dValue; else return false;
            if (this.GetValue(ref s, out dValue)) CP.U3 = dValue; else return false;
            if (this.GetValue(ref s, out dValue)) CP.U4 = dValue; else return false;
            if (this.GetValue(ref s, out dValue)) CP.I1 = dValue; else return false;
            if (this.GetValue(ref s, out dValue)) CP.I2 = dValue; else return false;
            if (this.GetValue(ref s, out dValue)) CP.I3 = dValue; else return false;
            if (this.GetValue(ref s, out dValue)) CP.In = dValue; else return false;

            return true;
        }

        /// <summary>
        /// Takes the next ';'-separated field off the front of sValues and parses it as double,
        /// leaving the rest in sValues for the following call.
        /// </summary>
        private bool GetValue(ref string sValues, out double Value)
        {
            string sLocalValue = swtools.MoveEintrag(ref sValues, ";");
            // The data uses '.' as the decimal point. Swapping it for swtools.GetDecimalTrenner()
            // lets double.TryParse, which follows the current culture, read "230.5" the same way
            // on a system that uses a decimal comma.
            sLocalValue = sLocalValue.Replace('.', swtools.GetDecimalTrenner());
            return double.TryParse(sLocalValue, out Value);
        }
    }

    /// <summary>
    /// A single value with its timestamp; this is the element type of every series built here.
    /// </summary>
    public class CPoint
    {
        public CPoint(DateTime TimeStamp, double Value)
        {
            this.TimeStamp = TimeStamp;
            this.Value = Value;
        }

        /// <summary>
        /// Builds the time from a microsecond count via swtools.Time1980µsToTime.
        /// </summary>
        public CPoint(Int64 TimeStamp_µs, double Value)
        {
            this.TimeStamp = swtools.Time1980µsToTime(TimeStamp_µs);
            this.Value = Value;
        }

        public DateTime TimeStamp { get; set; }
        public double Value { get; set; }
    }

    /// <summary>
    /// One data row: a shared timestamp plus the eight channel values, later split into separate
    /// CPoints with GetPoint.
    /// </summary>
    public class CurvePointsAtTimestamp
    {
        public CurvePointsAtTimestamp() { }

        public CurvePointsAtTimestamp(DateTime Timestamp, double U1, double U2, double U3, double U4, double I1, double I2, double I3, double IN)
        {
            this.Timestamp = Timestamp;
            this.U1 = U1;
            this.U2 = U2;
            this.U3 = U3;
            this.U4 = U4;
            this.I1 = I1;
            this.I2 = I2;
            this.I3 = I3;
            this.In = IN;
        }

        /// <summary>
        /// Microsecond overload that converts the count and forwards to the DateTime constructor.
        /// </summary>
        public CurvePointsAtTimestamp(Int64 Timestamp_µs, double U1, double U2, double U3, double U4, double I1, double I2, double I3, double IN)
            : this(swtools.Time1980µsToTime(Timestamp_µs), U1, U2, U3, U4, I1, I2, I3, IN)
        { }

        public DateTime Timestamp { get; set; }
        public double U1 { get; set; }
        public double U2 { get; set; }
        public double U3 { get; set; }
        public double U4 { get; set; }
        public double I1 { get; set; }
        public double I2 { get; set; }
        public double I3 { get; set; }
        public double In { get; set; }

        /// <summary>
        /// Pairs this row's Timestamp with any one value, normally one of this object's channel
        /// fields.
        /// </summary>
        public CPoint GetPoint(double Value)
        {
            return new CPoint(Timestamp, Value);
        }
    }

    /// <summary>
    /// Reads metering files. DATARECORDING_ID_ sections describe the recorded quantities, and
    /// DATARECORDING_DATA holds T rows with one value per recording.
    /// </summary>
    public class MeasuringHandler_METERING : MeasuringHandler_Base
    {
        /// <summary>
        /// Recordings, sorted by ID after parsing; a recording's position in this list decides
        /// which column of a data row it receives.
        /// </summary>
        public List<DataRecording> DRs;

        public MeasuringHandler_METERING() : base() { DRs = new List<DataRecording>(); }

        public override Exception GetCurveData(byte[] Data)
        {
            Exception Ex = base.GetCurveData(Data);
            if (Ex != null)
                return Ex;

            if (this.Type != MeasuringType.METERING)
                return new UnexpectedCurveTypeException("Invalid data for expected curve type METERING!");

            // Each section name returned for the DATARECORDING_ID_ prefix becomes one
            // DataRecording; its keys are then looked up in that section's content with
            // String.Empty as the section name.
            List<string> ls = swtools.INI_GetSectionNames(Lines, "DATARECORDING_ID_");
            int iTmp;
            uint Tmp;
            double dTmp;
            string sTmp;

            foreach (string sn in ls)
            {
                List<string> lsl = swtools.INI_GetSectionContent(Lines, sn);

                DataRecording DR = new DataRecording();

                // The ID is the text following "DATARECORDING_ID_" in the section name, so
                // DATARECORDING_ID_12 gets ID 12; a non-numeric suffix aborts the whole parse.
                sTmp = swtools.GetEintrag(sn, 0, "DATARECORDING_ID_", String.Empty, false);
                if (int.TryParse(sTmp, out iTmp)) DR.ID = iTmp; else return new InvalidCastException(String.Format("{0} is an invalid ID", sTmp));
                if (swtools.INI_GetInteger(lsl, String.Empty, "Source-ID", out iTmp)) DR.Source_ID = iTmp; else return new InvalidCastException("Source_ID couldn't be read");

                sTmp = swtools.INI_GetString(lsl, String.Empty, "RecordType");
                // RecordType is matched case-insensitively against AVERAGE, MIN and MAX; any other
                // text ends the parse with InvalidCastException.
                if (sTmp.ToUpper() == "AVERAGE") DR.RecordType = GR_MWS_Info.RecordType.Average;
                else if (sTmp.ToUpper() == "MIN") DR.RecordType = GR_MWS_Info.RecordType.Min;
                else if (sTmp.ToUpper() == "MAX") DR.RecordType = GR_MWS_Info.RecordType.Max;
                else return new InvalidCastException("RecordType couldn't be read");

                DR.Name = swtools.INI_GetString(lsl, String.Empty, "Name");
                DR.Unit = swtools.INI_GetString(lsl, String.Empty, "Unit");

                sTmp = swtools.INI_GetString(lsl, String.Empty, "ValueType");
                // An unrecognised ValueType is not treated as an error; DR.ValueType then keeps
                // its default value.
                if (sTmp.ToUpper() == "BOOLVALUE") DR.ValueType = SWCOM.ValueType.BoolValue;
                else if (sTmp.ToUpper() == "FLOATVALUE") DR.ValueType = SWCOM.ValueType.FloatValue;
                else if (sTmp.ToUpper() == "COSPHI") DR.ValueType = SWCOM.ValueType.COSPHI;

                DRs.Add(DR);
            }
            // Sorting by ID fixes the column mapping. With recordings 7, 3 and 5, the row
            // T100=1.0;2.0;3.0 gives 1.0 to ID 3, 2.0 to ID 5 and 3.0 to ID 7.
            DRs.Sort();

            List<string> ld = swtools.INI_GetLinesInSections_Where_KeyBeginsWith(this.Lines, "DATARECORDING_DATA", "T");

            // Data errors do not stop the loop: every readable value is still stored, and only the
            // first offending line is kept for the final message.
            bool bErrorInData = false;
            string sErrorLine = String.Empty;
            foreach (string sline in ld)
            {
                sTmp = swtools.GetEintrag(sline, 0, "T", "=", false);
                DateTime Timestamp;
                // The T key holds whole seconds only; unlike the header timestamps, no microsecond
                // part is added.
                if (uint.TryParse(sTmp, out Tmp))
                    Timestamp = swtools.Time1980ToTime(Tmp).ToLocalTime();
                else
                {
                    // A bad timestamp skips the entire row, so no recording gets a point for that
                    // row.
                    bErrorInData = true;
                    if (sErrorLine == String.Empty)
                        sErrorLine = sline;
                    continue;
                }
                string sValue = sline;
                // The returned key is discarded; the call only advances sValue past the text
                // before '='.
                swtools.MoveEintrag(ref sValue, "=");
                foreach (DataRecording DR in DRs)
                {
                    // Columns are consumed in the sorted DRs order, one per recording.
                    sTmp = swtools.MoveEintrag(ref sValue, ";");
                    sTmp = sTmp.Replace('.', swtools.GetDecimalTrenner());
                    if (double.TryParse(sTmp, out dTmp))
                        DR.MWs.Add(new CPoint(Timestamp, dTmp));
                    else
                    {
                        // An unparsable value drops only this recording's point while the other
                        // recordings still get theirs, so the MWs lists can end up with different
                        // lengths.
                        bErrorInData = true;
                        if (sErrorLine == String.Empty)
                            sErrorLine = sline;
                    }
                }

            }

            // Errors are reported only after all rows are read, as a single FileFormatException
            // naming the first bad line.
            if (bErrorInData)
                return new FileFormatException(String.Format("Data format Error in Line >{0}<", sErrorLine));
            else
                return null;
        }
    }

    /// <summary>
    /// One recorded quantity with its points in MWs. CompareTo orders recordings by ID, which the
    /// METERING parse relies on for column mapping.
    /// </summary>
    public class DataRecording : IComparable
    {
        public DataRecording()
        {
            this.MWs = new List<CPoint>();
        }
        public int ID { get; set; }
        public int Source_ID { get; set; }
        public int TimeEvent_ID { get; set; }
        public string Name { get; set; }
        public string Unit { get; set; }
        public SWCOM.ValueType ValueType { get; set; }
        public GR_MWS_Info.RecordType RecordType { get; set; }
        /// <summary>
        /// Localized label for RecordType taken from CurveHandler_Res; any value other than Min,
        /// Average and Max yields an empty string.
        /// </summary>
        public string sRecordType
        {
            get
            {
                switch (RecordType)
                {
                    case GR_MWS_Info.RecordType.Min: return CurveHandler_Res.Min;
                    case GR_MWS_Info.RecordType.Average: return CurveHandler_Res.Avg;
                    case GR_MWS_Info.RecordType.Max: return CurveHandler_Res.Max;
                    default: return String.Empty;
                }
            }
        }
        public object Tag { get; set; }
        public List<CPoint> MWs;

        /// <summary>
        /// Casts obj directly, so comparing with anything that is not a DataRecording throws
        /// InvalidCastException, and null throws NullReferenceException.
        /// </summary>
        public int CompareTo(object obj) { return this.ID.CompareTo(((DataRecording)obj).ID); }
    }

    /// <summary>
    /// Returned by a subclass parse when the header Type is not the one that subclass reads.
    /// </summary>
    public class UnexpectedCurveTypeException : ApplicationException
    {
        public UnexpectedCurveTypeException(string Message) : base(Message) { }
    }
    /// <summary>
    /// Carries only a message, like the other ApplicationException types here.
    /// </summary>
    public class DataLengthToShortException : ApplicationException
    {
        public DataLengthToShortException(string Message) : base(Message) { }
    }

    public class CurveReadErrorException : ApplicationException
    {
        public CurveReadErrorException(string Message) : base(Message) { }
    }

}
