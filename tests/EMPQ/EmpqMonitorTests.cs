/*
 * Covers the EMPQ control code in four groups: the curve, metering and version-text parsers,
 * EMPQ_ReadWrite on a simulated device, the alarm grid rows, and AMW_MonitorData.Update. EmpqGerät
 * gives all of them device 2 behind coupler 1, along with the load and read helpers. Loading a
 * device repoints a process-wide setting, so these tests run one at a time. The parser tests build
 * a valid file from text and, for the error cases, replace one fragment of it; GetCurveData
 * returns the exception instead of throwing it. The monitor tests serve only the data points a
 * case needs and check the properties that Update fills.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using EMPQ_Control;
using EMPQ_Control.Monitor;
using MesswertAnzeige;
using SWCOM;
using SWTOOLS;
using Xunit;

namespace Tests.EMPQ
{
    /// <summary>
    /// Shared by every class here: device 2 behind coupler 1, so every device line and SysID starts
    /// with 1 2.
    /// </summary>
    static class EmpqGerät
    {
        public static readonly Gerät_PNET GR = new Gerät_PNET { ID = 2, Name = "EMPQ 2", BK = new Buskoppler { ID = 1 } };

        public static SWCOM_Base Laden(string Inhalt) => Common.SimulatedSwcom.Laden(Inhalt);

        /// <summary>
        /// Runs a one-off read of data point DP of device 1/2 and returns its raw bytes, ignoring
        /// the status.
        /// </summary>
        public static byte[] Lesen(SWCOM_Base SWC, ushort DP)
        {
            SysAuftrag_Data a = new SysAuftrag_Data(new SysID(1, 2, DP), AuftragsTyp.Lesen, TimeSpan.Zero);
            SWC.DoAuftrag(a, out float f, out bool fertig);
            return a.Data;
        }
    }

    /// <summary>Measurement files (MeasuringHandler_CURVE, _METERING) and EMPQVersion.</summary>
    public class EmpqParserTests
    {
        /// <summary>
        /// Datei fills {0} with the file type. The trigger time is given as seconds since 1980 plus
        /// 250 microseconds.
        /// </summary>
        const string Kopf = "[HEADER_GENERAL]\nType={0}\nDevice_Type=1500\nDevice_SerNo=SN42\nDevice_Name=EMPQ 2\n" +
            "Event_Type=Limit\nTimestamp_TRIGGER_Sek=1388534400\nTimestamp_TRIGGER_us=250\n";

        /// <summary>
        /// Each MW line is a sample index followed by eight values, the first being U1 and the last
        /// In. Form samples lie 200 µs apart from 1388534390 s, and effective samples 10000 µs
        /// apart from 1388534380 s plus 500 µs.
        /// </summary>
        const string Kurve = "[HEADER_CURVE_FORM]\nIntervall_us=200\nTimestamp_Start_Sek=1388534390\nTimestamp_Start_us=0\n" +
            "Timestamp_End_Sek=1388534410\nTimestamp_End_us=0\n" +
            "[HEADER_CURVE_EFFECTIVE]\nIntervall_us=10000\nTimestamp_Start_Sek=1388534380\nTimestamp_Start_us=500\n" +
            "Timestamp_End_Sek=1388534420\nTimestamp_End_us=0\n" +
            "[DATA_CURVE_FORM]\nMW0=230.5;231;229;1;10;11;12;0.5\nMW5=-230.5;-231;-229;-1;-10;-11;-12;-0.5\n" +
            "[DATA_CURVE_EFFECTIVE]\nMW2=230;231;232;0;10;11;12;1\n";

        /// <summary>
        /// The sections list ID 7 before ID 2. Each T line holds seconds since 1980 and one column
        /// per recording in ascending ID order: in T1388534400=1;231.5, the 1 belongs to ID 2 and
        /// 231.5 to ID 7.
        /// </summary>
        const string Messung = "[DATARECORDING_ID_7]\nSource-ID=3007\nRecordType=Max\nName=U L1-N\nUnit=V\nValueType=FloatValue\n" +
            "[DATARECORDING_ID_2]\nSource-ID=2060\nRecordType=average\nName=Sammelstörung\nUnit=\nValueType=BoolValue\n" +
            "[DATARECORDING_DATA]\nT1388534400=1;231.5\nT1388535300=0;232\n";

        /// <summary>
        /// The header with the given Type, followed by the rest, as UTF-8 bytes.
        /// </summary>
        static byte[] Datei(string Typ, string Rest) { return Encoding.UTF8.GetBytes(string.Format(Kopf, Typ) + Rest); }

        /// <summary>
        /// Converts seconds since 1980 to local time, the form in which the handlers' timestamps
        /// are compared.
        /// </summary>
        static DateTime Zeit(uint Sek) { return swtools.Time1980ToTime(Sek).ToLocalTime(); }

        [Fact]
        public void Curve_file_gives_form_and_rms_points_each_timed_from_its_own_start()
        {
            MeasuringHandler_CURVE ME = new MeasuringHandler_CURVE();
            // Null means the file was parsed without error.
            Assert.Null(ME.GetCurveData(Datei("curve", Kurve)));

            Assert.Equal(MeasuringType.CURVE, ME.Type);
            // 250 µs are 2500 ticks, since one tick is 100 ns.
            Assert.Equal(Zeit(1388534400).AddTicks(2500), ME.Timestamp_TRIGGER);
            Assert.Equal(new[] { 230.5, -230.5 }, ME.U1.Select(p => p.Value));
            Assert.Equal(new[] { 0.5, -0.5 }, ME.In.Select(p => p.Value));
            // Index 5 of the form curve is 1388534390 s plus 5 × 200 µs, that is 5 × 2000 ticks.
            Assert.Equal(Zeit(1388534390).AddTicks(5 * 2000), ME.I3[1].TimeStamp);
            Assert.Equal(232, ME.Ueff3.Single().Value);
            // MW2 of the effective curve is its start plus 500 µs (5000 ticks) plus 2 × 10000 µs
            // (2 × 100000 ticks).
            Assert.Equal(Zeit(1388534380).AddTicks(5000 + 2 * 100000), ME.Ieffn.Single().TimeStamp);
        }

        /// <summary>
        /// Each case changes one fragment of the valid file. The cases are an unsupported type, the
        /// other file type, a non-numeric device type, a missing header key, a renamed section, a
        /// sample with too few values and a non-numeric index. Only the exception's class name is
        /// compared.
        /// </summary>
        [Theory]
        [InlineData("Type=curve", "Type=ANALYSE", "NotSupportedException")]
        [InlineData("Type=curve", "Type=METERING", "UnexpectedCurveTypeException")]
        [InlineData("Device_Type=1500", "Device_Type=EMPQ", "InvalidCastException")]
        [InlineData("Device_SerNo=SN42\n", "", "KeyNotFoundException")]
        [InlineData("[HEADER_CURVE_EFFECTIVE]", "[X]", "KeyNotFoundException")]
        [InlineData("MW5=-230.5;-231;-229;-1;-10;-11;-12;-0.5", "MW5=-230.5;-231", "InvalidCastException")]
        [InlineData("MW5=", "MWx=", "InvalidCastException")]
        public void Short_or_malformed_curve_file_returns_the_error(string Alt, string Neu, string Fehler)
        {
            byte[] Data = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(Datei("curve", Kurve)).Replace(Alt, Neu));
            Assert.Equal(Fehler, new MeasuringHandler_CURVE().GetCurveData(Data).GetType().Name);
        }

        [Fact]
        public void Metering_file_gives_the_recordings_in_ID_order_with_one_column_each()
        {
            MeasuringHandler_METERING ME = new MeasuringHandler_METERING();
            Assert.Null(ME.GetCurveData(Datei("METERING", Messung)));

            // Recordings come out sorted by ID, not in file order.
            Assert.Equal(new[] { 2, 7 }, ME.DRs.Select(d => d.ID));
            DataRecording Bool = ME.DRs[0], U = ME.DRs[1];
            Assert.Equal(new[] { 1.0, 0.0 }, Bool.MWs.Select(p => p.Value));
            Assert.Equal(new[] { 231.5, 232 }, U.MWs.Select(p => p.Value));
            Assert.Equal(Zeit(1388535300), U.MWs[1].TimeStamp);
            Assert.Equal(SWCOM.ValueType.bool_type, Bool.ValueType);
            Assert.Equal(3007, U.Source_ID);
            // Max and average come out as Maximum and Mittelwert, and BoolValue gives bool_type
            // with the values 1.0 and 0.0.
            Assert.Equal("Maximum", U.sRecordType);
            Assert.Equal("Mittelwert", Bool.sRecordType);
        }

        /// <summary>
        /// PunkteU counts the points kept in recording 7. Header errors leave none, while a broken
        /// first data line still leaves one, so what was read stays in DRs.
        /// </summary>
        [Theory]
        [InlineData("Type=METERING", "Type=CURVE", "UnexpectedCurveTypeException", 0)]
        [InlineData("[DATARECORDING_ID_2]", "[DATARECORDING_ID_zwei]", "InvalidCastException", 0)]
        [InlineData("RecordType=Max", "RecordType=Median", "InvalidCastException", 0)]
        [InlineData("T1388534400=", "Tx=", "FileFormatException", 1)]
        [InlineData("=1;231.5", "=1;abc", "FileFormatException", 1)]
        public void Malformed_metering_file_returns_the_error_keeping_what_was_read(string Alt, string Neu, string Fehler, int PunkteU)
        {
            MeasuringHandler_METERING ME = new MeasuringHandler_METERING();
            byte[] Data = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(Datei("METERING", Messung)).Replace(Alt, Neu));
            Assert.Equal(Fehler, ME.GetCurveData(Data).GetType().Name);
            Assert.Equal(PunkteU, ME.DRs.Where(d => d.ID == 7).Sum(d => d.MWs.Count));
        }

        [Theory]
        [InlineData("1.12.300", "1.12.300")]
        [InlineData("2.x.7", "2.0.7")]
        [InlineData("300.1.1", "0.1.1")]
        public void Version_text_is_parsed_part_by_part(string Text, string Ergebnis)
        {
            // Each part is parsed on its own and falls back to 0: "x" becomes 0, and 300 is kept
            // as the third part but not as the first.
            Assert.Equal(Ergebnis, new EMPQVersion(Text).ToString());
        }

        [Theory]
        [InlineData("1.2.3", "1.2.4", -1)]
        [InlineData("1.3.0", "1.2.9", 1)]
        [InlineData("2.0.0", "1.9.9", 1)]
        [InlineData("1.2.3", "1.2.3", 0)]
        public void Versions_compare_major_then_minor_then_revision(string A, string B, int Vorzeichen)
        {
            Assert.Equal(Vorzeichen, Math.Sign(new EMPQVersion(A).CompareTo(new EMPQVersion(B))));
            // Compared with anything but an EMPQVersion, here a string, CompareTo gives -1.
            Assert.Equal(-1, new EMPQVersion(A).CompareTo(A));
        }
    }

    /// <summary>EMPQ_ReadWrite (and through it the counter reset) against the simulated device.</summary>
    public class EmpqReadWriteTests
    {
        /// <summary>
        /// Data point 90 holds the short name, 60003 the device name and 450 the clock. 50100 holds
        /// config version 7 and its date in seconds since 1980. 50101 is read as 1.7.300 from
        /// offsets 0 to 2, 2.1.12 from 4 to 6 and 3.0.5 from 12 to 14, with the two hardware
        /// versions at 16 and 17. 50086 holds the jumper bytes.
        /// </summary>
        const string Gerät = "1 2 90 0 s16 EMPQ 2\n1 2 60003 0 s32 Einspeisung\n1 2 450 0 u32 0\n" +
            "1 2 50100 0 u32 7\n1 2 50100 4 u32 1388534400\n" +
            "1 2 50101 0 u8 1\n1 2 50101 1 u8 7\n1 2 50101 2 u16 300\n1 2 50101 4 u8 2\n1 2 50101 5 u8 1\n1 2 50101 6 u16 12\n" +
            "1 2 50101 12 u8 3\n1 2 50101 13 u8 0\n1 2 50101 14 u16 5\n1 2 50101 16 u8 4\n1 2 50101 17 u8 5\n" +
            "1 2 50086 0 u8 1\n1 2 50086 1 u8 2\n1 2 50130 0 u8 0\n1 2 50131 0 u8 0\n";

        [Fact]
        public void Reads_config_version_names_firmware_versions_and_jumpers()
        {
            EMPQ_ReadWrite RW = new EMPQ_ReadWrite(EmpqGerät.GR, EmpqGerät.Laden(Gerät), null);

            Assert.Equal(AuftragsStatus.OK, RW.ReadConfigData(out uint Version, out DateTime Datum));
            Assert.Equal(7u, Version);
            // 1388534400 seconds after the start of 1980 are expected as midnight on 1 January
            // 2024.
            Assert.Equal(new DateTime(2024, 1, 1), Datum);
            Assert.Equal(AuftragsStatus.OK, RW.ReadConfigVersion(out Version));
            Assert.Equal(7u, Version);
            RW.ReadKurzname(out string Kurzname);
            RW.CheckReadGerätename(out string Name);
            // The short name comes from 90 and the device name from 60003.
            Assert.Equal("EMPQ 2/Einspeisung", Kurzname + "/" + Name);

            Assert.Equal(AuftragsStatus.OK, RW.CheckReadEMPQVersionsInfo(out EMPQVersionsinfo V));
            Assert.Equal("1.7.300 2.1.12 3.0.5 4 5", string.Join(" ", V.Hauptprozessor_Version, V.DSP_Version, V.Linux_Version,
                V.Hardwareversion_Prozessorplatte, V.Hardwareversion_Netzteilplatte));

            Jumpers J = null;
            // J starts as null; the call supplies the object through ref.
            Assert.Equal(AuftragsStatus.OK, RW.CheckReadJumpers(ref J));
            Assert.Equal(1, J.RS485_Mode);
            Assert.True(J.DHCP_active && !J.DefaultIPAddress_active && !J.Invalid);
        }

        [Fact]
        public void Clock_sync_writes_the_PC_time_and_checks_it()
        {
            SWCOM_Base SWC = EmpqGerät.Laden(Gerät);
            Assert.Equal(EMPQ_ReadWrite.ResSyncClock.OK, new EMPQ_ReadWrite(EmpqGerät.GR, SWC, null).SyncClock(out AuftragsStatus Status));
            Assert.Equal(AuftragsStatus.OK, Status);
            // As for the EMMC, the device clock may trail the PC by 0 to 3 s.
            Assert.InRange(swtools.TimeToTime1980(DateTime.UtcNow) - BitConverter.ToUInt32(EmpqGerät.Lesen(SWC, 450), 0), 0u, 3u);
        }

        [Theory]
        [InlineData(ResetType.Workingcounter, 4)]
        [InlineData(ResetType.Hourmeter, 3)]
        public void Counter_reset_writes_the_chosen_counter(ResetType Typ, byte Zähler)
        {
            SWCOM_Base SWC = EmpqGerät.Laden(Gerät);
            // ResetType values double as data point numbers: the written counter byte is read back
            // at (ushort)Typ.
            Assert.True(new EMPQ_ReadWrite(EmpqGerät.GR, SWC, null).Reset(Typ, Zähler) >= AuftragsStatus.NichtGestartet);
            Assert.Equal(new[] { Zähler }, EmpqGerät.Lesen(SWC, (ushort)Typ));
        }

        [Fact]
        public void A_device_without_the_data_points_gives_failures_and_fallbacks()
        {
            // Only a data point of device 1/1 exists, so every request to device 2 fails.
            EMPQ_ReadWrite RW = new EMPQ_ReadWrite(EmpqGerät.GR, EmpqGerät.Laden("1 1 90 0 s16 EMMC 1\n"), null);

            Assert.True(RW.Reset(ResetType.Workingcounter, 1) < AuftragsStatus.NichtGestartet);
            Assert.True(RW.ReadConfigData(out uint Version, out DateTime Datum) < AuftragsStatus.Unbekannt);
            Assert.Equal(DateTime.MinValue, Datum);
            Assert.True(RW.CheckReadGerätename(out string Name) < AuftragsStatus.Unbekannt);
            // After the failed read, the name falls back to the device's own Name.
            Assert.Equal("EMPQ 2", Name);
            RW.CheckReadEMPQVersionsInfo(out EMPQVersionsinfo V);
            Assert.Null(V);
            Jumpers J = null;
            RW.CheckReadJumpers(ref J);
            // Even on failure a Jumpers object comes back, marked Invalid, while the version info
            // stays null.
            Assert.True(J.Invalid);
            Assert.Equal(EMPQ_ReadWrite.ResSyncClock.RW_ERROR, RW.SyncClock(out AuftragsStatus Status));
        }
    }

    /// <summary>The rows of Alarm_Monitor, refreshed from the shared read of data point 50110 as its timer does.</summary>
    public class EmpqAlarmTests
    {
        [Fact]
        public void Alarm_rows_take_their_state_from_the_limit_event_bits_active_first()
        {
            // All rows share this one request; each row only evaluates its answer.
            SysAuftrag_Data SD = new SysAuftrag_Data(new SysID(1, 2, 50110), AuftragsTyp.Read_ExtraWordTeil1, new TimeSpan(0, 0, 5));
            List<StateGridEntry> Zeilen = new ushort[] { 100, 101, 102, 115, 116 }.Select(ID =>
                new StateGridEntry(ID.ToString(), IOState.UNKNOWN, new E_LIMITEXCEEDING { ID = ID }) { SysAuftrag = SD }).ToList();

            // Byte 5 at offset 0 and 0 at offset 1 set bits 0 and 2. So limits 100 and 102 are
            // active, 101 and 115 inactive, and 116, beyond the 16 bits served, unknown.
            EmpqGerät.Laden("1 2 50110 0 u8 5\n1 2 50110 1 u8 0\n").DoAuftrag(SD, out float f, out bool fertig);
            Zeilen.ForEach(z => z.SetStateFromSysAuftrag());
            // OrderBy is stable, so rows of equal state keep their ID order, with active rows
            // first.
            Assert.Equal(new[] { "100 Aktiv", "102 Aktiv", "101 Inaktiv", "115 Inaktiv", "116 Unbekannt" },
                Zeilen.OrderBy(z => z.State).Select(z => z.Name + " " + z.State));

            // With an empty device the read fails, and the row shows ERROR.
            EmpqGerät.Laden("").DoAuftrag(SD, out f, out fertig);
            Zeilen[0].SetStateFromSysAuftrag();
            Assert.Equal(IOState.ERROR, Zeilen[0].State.IOState);
        }
    }

    /// <summary>AMW_MonitorData.Update against the simulated device (Visibility lent: tests/Common/SimulatedSwcom.cs).</summary>
    public class EmpqAktuelleMesswerteTests
    {
        static EmpqAktuelleMesswerteTests()
        {
            Common.SimulatedSwcom.LendVisibility();
        }

        static AMW_MonitorData Monitor(string Gerät, EMPQ_SETTINGS Config = null)
        {
            // Default settings are used unless a test passes its own.
            return new AMW_MonitorData(Config ?? new EMPQ_SETTINGS(), EmpqGerät.GR, EmpqGerät.Laden(Gerät));
        }

        /// <summary>
        /// One f32 line per value at Offset + 4·i, formatted with the invariant culture so the
        /// decimal point is a dot; Floats(51007, 40, 5) gives "1 2 51007 40 f32 5".
        /// </summary>
        static string Floats(ushort DP, int Offset, params float[] Werte)
        {
            return string.Concat(Werte.Select((w, i) => string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "1 2 {0} {1} f32 {2}\n", DP, Offset + 4 * i, w)));
        }

        [Fact]
        public void Update_reads_every_request_the_sample_device_serves()
        {
            string Datei = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(Datei, "stubs", "SWCOM", "Geraete.txt"))) Datei = Path.GetDirectoryName(Datei);
            EMPQ_SETTINGS Config = new EMPQ_SETTINGS();
            Config.S0_Inputs[0].IsUsedAsPulseInput = true;
            AMW_MonitorData AMW = Monitor(File.ReadAllText(Path.Combine(Datei, "stubs", "SWCOM", "Geraete.txt")), Config);
            // Every section is expanded before the update, as the asymmetry test does for the
            // current section.
            foreach (PropertyInfo p in typeof(AMW_MonitorData).GetProperties().Where(p => p.Name.EndsWith("_IsExpanded")))
                p.SetValue(AMW, true);

            // Null means Update reported no error. Every Status_SA_ flag must then be true, and
            // the assertion lists the names of any that are not.
            Assert.Null(AMW.Update());
            Assert.Empty(typeof(AMW_MonitorData).GetProperties().Where(p => p.Name.StartsWith("Status_SA_") && !(bool)p.GetValue(AMW)).Select(p => p.Name));
            Assert.Equal(230.1f, AMW.U_L1_N);
            Assert.Equal(50.01f, AMW.Frequenz);
        }

        [Theory]
        [InlineData(0, 3f, "%")]
        [InlineData(1, 5f, "%")]
        [InlineData(2, 10f, "V")]
        public void THD_follows_the_device_mode_and_is_scaled_to_volts_in_absolute_mode(byte Modus, float THD, string Einheit)
        {
            ushort Ueff = 51003, THD_UI = 51007;
            // The mode byte sits at 51001 and 200 is the first value of 51003. 51007 holds the THD
            // values 3 at offset 0, 5 at offset 40 and 0 at offset 76.
            AMW_MonitorData AMW = Monitor(string.Format("1 2 51001 0 u8 {0}\n", Modus) +
                Floats(Ueff, 0, 200, 0, 0, 0, 0, 0) + Floats(THD_UI, 0, 3) + Floats(THD_UI, 40, 5) + Floats(THD_UI, 76, 0));

            AMW.Update();
            // Mode 0 gives the 3 % from offset 0, and modes 1 and 2 use the 5 from offset 40. In
            // mode 2 that becomes 10 V, which is 5 % of the 200 V.
            Assert.Equal(THD, AMW.THD_U_L1_N, 4);
            Assert.Equal(Einheit, AMW.Einheit_THDundHarmU);
        }

        [Fact]
        public void A_failed_asymmetry_read_marks_the_asymmetry_not_the_PEN_values()
        {
            // Only 51006 is served (19 zero floats, 76 bytes), so the PEN values read while the
            // asymmetry read fails.
            AMW_MonitorData AMW = Monitor(Floats(51006, 0, new float[19]));
            AMW.ExpStrom_IsExpanded = true;

            AMW.Update();
            Assert.True(AMW.Status_SA_UI_PEN);
            Assert.False(AMW.Status_SA_Asymetrie);
        }

        [Theory]
        [InlineData("", 0, ValueDisplayMode.Yellow, "PC-Zeit ab")]
        [InlineData("ntp.example", 1, ValueDisplayMode.Red, "Zeitserver")]
        [InlineData("", 1, ValueDisplayMode.Yellow, "PC-Zeit ab")]
        public void Clock_drift_and_time_server_fault_mark_the_clock(string Zeitserver, byte Fehler, ValueDisplayMode Modus, string Text)
        {
            EMPQ_SETTINGS Config = new EMPQ_SETTINGS();
            Config.BasicSettings.TimeServer = Zeitserver;
            // The device clock is set 60 s behind the PC, and the byte at offset 1 of 51002 is 0
            // or 1.
            AMW_MonitorData AMW = Monitor(string.Format("1 2 450 0 u32 {0}\n1 2 51002 1 u8 {1}\n1 2 51002 5 u8 0\n",
                swtools.TimeToTime1980(DateTime.UtcNow) - 60, Fehler), Config);

            AMW.Update();
            // A 1 gives red with the time server text only when a time server is configured;
            // otherwise the 60 s drift gives yellow with the PC time text.
            Assert.Equal(Modus, AMW.St_TimeError);
            Assert.Contains(Text, AMW.Tooltip_TimeError);
        }
    }
}
