/*
 * Checks the EMMC monitor data objects and the EMMC_ReadWrite commands against a simulated device
 * built from text lines. Each test loads its own device through Laden, which writes the lines to a
 * new temp file and points the process-wide SWCOM setting at that file. The test then runs
 * requests or commands, and checks either the data objects' properties or the bytes it reads back
 * with Lesen. Monitor mirrors the monitor's tick: the three requests run in one batch, and only
 * then does UpdateData turn their answers into properties.
 */
using System;
using System.Collections.Generic;
using EMMC_Controls;
using EMMC_Controls.MonitorAktuelleMesswerte;
using MesswertAnzeige;
using SWCOM;
using SWTOOLS;
using Xunit;

namespace Tests.EMMC
{
    /// <summary>
    /// The EMMC monitors' data objects and device requests against the simulated device (the WPF
    /// views themselves can't run under Mono). CounterMonitordata and EditData hold
    /// System.Windows.Visibility values: the EMPQ monitor tests lend the process that enum. The tests
    /// share the EMPQ tests' device loader and their collection, as all point SWCOM_GERAETE at a file.
    /// </summary>
    public class EmmcMonitorTests
    {
        /// <summary>
        /// ID 1 behind coupler ID 1; every Gerät line and every SysID built here likewise starts
        /// with 1 1.
        /// </summary>
        static readonly Gerät_PNET GR = new Gerät_PNET { ID = 1, Name = "EMMC 1", BK = new Buskoppler { ID = 1 } };

        /// <summary>
        /// Each line gives the two leading SysID numbers, the data point, a byte offset, a type and
        /// a value. 54000 holds the five analog values, and 54003 and 54004 hold the current and
        /// minimum set powers per profile at offsets 0, 8, 16 and 24. Offset 8 of 54003 is absent
        /// until a write fills it. 54001 is the counter block, 54002 the fault bytes and 100 the
        /// clock. 54005, 54006 and 50130 are single bytes that the command tests overwrite.
        /// </summary>
        const string Gerät = "1 1 100 0 u32 0\n" +
            "1 1 54000 0 f64 80\n1 1 54000 8 f64 100\n1 1 54000 16 f64 95\n1 1 54000 24 f64 5\n1 1 54000 32 f64 2\n" +
            "1 1 54001 0 f64 1234.5\n1 1 54001 176 f64 7.5\n1 1 54001 232 f64 0\n" +
            "1 1 54002 0 u8 1\n1 1 54002 2 u8 0\n" +
            "1 1 54003 0 f64 100\n1 1 54003 16 f64 30\n1 1 54003 24 f64 0\n" +
            "1 1 54004 0 f64 50\n1 1 54004 8 f64 60\n1 1 54004 16 f64 70\n1 1 54004 24 f64 0\n" +
            "1 1 54005 0 u8 0\n1 1 54006 0 u8 0\n1 1 50130 0 u8 0\n";

        /// <summary>
        /// A static constructor runs before the first instance exists, so the resolver is
        /// registered before any test here; a second call to LendVisibility returns at once and
        /// adds no second handler.
        /// </summary>
        static EmmcMonitorTests()
        {
            Common.SimulatedSwcom.LendVisibility();
        }

        static SWCOM_Base Laden(string Inhalt)
        {
            return Common.SimulatedSwcom.Laden(Inhalt);
        }

        /// <summary>
        /// Runs a one-off Lesen request for data point DP of device 1/1 and returns its raw bytes;
        /// the status is ignored, so callers check the bytes themselves.
        /// </summary>
        static byte[] Lesen(SWCOM_Base SWC, ushort DP)
        {
            SysAuftrag_Data a = new SysAuftrag_Data(new SysID(1, 1, DP), AuftragsTyp.Lesen, TimeSpan.Zero);
            SWC.DoAuftrag(a, out float f, out bool fertig);
            return a.Data;
        }

        /// <summary>Profiles 1 and 3 in use, input 1 counts reactive energy.</summary>
        static EMMC_SETTINGS Config()
        {
            EMMC_SETTINGS C = new EMMC_SETTINGS();
            C.BasicSettings.Profile3Used = true;
            // This reactive pulse input is why the counter monitor reports Einheit1 as kvarh while
            // Einheit2 stays kWh.
            C.Inputs[0] = new INPUTDEF_POWERPULSE { ID = 1, PowerPulseType = PowerPulseType.Reactive };
            return C;
        }

        /// <summary>The three requests and the one-second tick of Monitor_AktuelleMesswerte.</summary>
        static Monitordata Monitor(SWCOM_Base SWC)
        {
            Monitordata MD = new Monitordata
            {
                Config = Config(),
                MA_Analog = new SysAuftrag_Data(new SysID(1, 1, 54000), AuftragsTyp.DataRequest, new TimeSpan(0, 0, 10)),
                MA_Alarm = new SysAuftrag_Data(new SysID(1, 1, 54002), AuftragsTyp.DataRequest, new TimeSpan(0, 0, 10)),
                MA_Uhrzeit = new SysAuftrag_Data(new SysID(1, 1, 100), AuftragsTyp.DataRequest, new TimeSpan(0, 0, 10))
            };
            // UpdateData comes only after the batch, as on the monitor's tick, so the properties
            // are filled from answered requests.
            SWC.DoAufträge(new List<SysAuftrag> { MD.MA_Analog, MD.MA_Alarm, MD.MA_Uhrzeit }, out float f, out bool r);
            MD.UpdateData();
            return MD;
        }

        [Fact]
        public void Aktuelle_Messwerte_zeigen_die_Werte_und_Störungen_des_Geräts()
        {
            Monitordata MD = Monitor(Laden(Gerät));
            // Offsets 0 to 32 of 54000 map in order to these five properties: 80, 100, 95, 5 and
            // 2.
            Assert.Equal(new[] { 80, 100, 95, 5, 2.0 }, new[] { MD.PkumAkt, MD.Psoll, MD.Trendleistung, MD.Korrekturleistung, MD.Auslastung });
            Assert.Equal("kW", MD.Einheit);
            Assert.Equal(new DateTime(1980, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime(), MD.Uhrzeit);
            // The 1 at offset 0 and the 0 at offset 2 of 54002 give red bus fault text and the
            // normal EWB text.
            Assert.Equal(("Kein Zugriff auf externe Buskoppler", ValueDisplayMode.Red), (MD.GarnenoBusFehler, MD.GarnenoBusFehler_DisplayMode));
            Assert.Equal(("Keine Störung", ValueDisplayMode.Normal), (MD.EwbFehler, MD.EwbFehler_DisplayMode));
        }

        [Fact]
        public void Uhrzeit_stellen_schreibt_die_PC_Zeit_und_prüft_sie()
        {
            SWCOM_Base SWC = Laden(Gerät);
            Assert.Equal(ResSyncClock.OK, new EMMC_ReadWrite(GR, SWC, Config()).SyncClock(out AuftragsStatus Status));
            Assert.Equal(AuftragsStatus.OK, Status);
            // The written seconds since 1980 must trail the PC time by 0 to 3 s; the subtraction
            // is unsigned, so a device time ahead of the PC would wrap to a huge value and leave
            // the range.
            Assert.InRange(swtools.TimeToTime1980(DateTime.UtcNow) - BitConverter.ToUInt32(Lesen(SWC, 100), 0), 0u, 3u);
        }

        // Monitor_AktuelleMesswerte: forced interval and profile; Win_Arbeitszaehler: counter reset.
        [Theory]
        [InlineData("WriteZwangsSync", 54005, 1)]
        [InlineData("SetProfil", 54006, 3)]
        [InlineData("ResetArbeitszähler", 50130, (byte)IPR_Response.Zählertyp.Blindarbeit)]
        public void Befehle_schreiben_ihren_Datenpunkt(string Befehl, ushort DP, byte Wert)
        {
            SWCOM_Base SWC = Laden(Gerät);
            EMMC_ReadWrite RW = new EMMC_ReadWrite(GR, SWC, Config());
            // SetProfil gets the profile number and ResetArbeitszähler the counter type byte;
            // WriteZwangsSync takes no argument and writes the 1 that the first case expects.
            AuftragsStatus Status = Befehl == "SetProfil" ? RW.SetProfil(Wert)
                : Befehl == "WriteZwangsSync" ? RW.WriteZwangsSync() : RW.ResetArbeitszähler(Wert);
            Assert.True(Status >= AuftragsStatus.Done);
            Assert.Equal(new[] { Wert }, Lesen(SWC, DP));
        }

        // Win_Sollwertnachführung: read, write (unused profiles as 0), reset to the minima.
        [Fact]
        public void Sollleistungen_lesen_schreiben_und_auf_die_Minima_zurücksetzen()
        {
            SWCOM_Base SWC = Laden(Gerät);
            EMMC_ReadWrite RW = new EMMC_ReadWrite(GR, SWC, Config());
            EditData ED = new EditData { RW = RW };
            Assert.Equal(AuftragsStatus.OK, ED.Read());
            Assert.Equal((100.0, 30.0), (ED.PSoll1, ED.PSoll3));

            ED.PSoll1 = 120;
            // Profile 2 is unused, so the 999 does not reach the device: offset 8 of 54003 reads
            // back 0.
            ED.PSoll2 = 999;
            Assert.Equal(AuftragsStatus.OK, ED.Write());
            // The unused profiles 2 and 4 read back as null.
            Assert.Equal(new double?[] { 120, null, 30, null }, RW.ReadAktuelleSollleistungen(out double?[] P) == AuftragsStatus.OK ? P : null);
            Assert.Equal(0, BitConverter.ToDouble(Lesen(SWC, 54003), 8));

            Assert.Equal(AuftragsStatus.OK, RW.ReadMinSollleistungen(out double?[] Min));
            Assert.Equal(new double?[] { 50, null, 70, null }, Min);
            RW.WriteAktuelleSollleistungen(new[] { Min[0].Value, 0, Min[2].Value, 0 });
            ED.Read();
            Assert.Equal((50.0, 70.0), (ED.PSoll1, ED.PSoll3));
        }

        // Win_Arbeitszaehler: the counter block of 54001 and the units of the inputs.
        [Fact]
        public void Zählerstände_kommen_aus_dem_Zählerblock()
        {
            SWCOM_Base SWC = Laden(Gerät);
            // Offsets 0 and 176 of the counter block hold 1234.5 and 7.5, which are read as the
            // total active energy and the second counter of profile 3.
            CounterMonitordata MD = new CounterMonitordata(Config(), new SysAuftrag_Data(new SysID(1, 1, 54001), AuftragsTyp.Status, new TimeSpan(0, 0, 10)));
            SWC.DoAuftrag(MD.MA_Counter, out float f, out bool e);
            MD.UpdateData();
            Assert.True(MD.Status_Counter);
            Assert.Equal((1234.5, 7.5), (MD.WwirkGesamtBezugAlleProfile, MD.W2Profil3));
            Assert.Equal(("kWh", "kvarh", "kWh"), (MD.EinheitWirk, MD.Einheit1, MD.Einheit2));
        }

        [Fact]
        public void Ohne_die_Datenpunkte_melden_die_Aufträge_Fehler_und_die_Anzeigen_bleiben()
        {
            // Only data point 90 exists, so every EMMC request fails.
            SWCOM_Base SWC = Laden("1 1 90 0 s16 EMMC 1\n");
            EMMC_ReadWrite RW = new EMMC_ReadWrite(GR, SWC, Config());
            Assert.Equal(ResSyncClock.RW_ERROR, RW.SyncClock(out AuftragsStatus Status));
            Assert.True(Status < AuftragsStatus.Unknown);
            Assert.True(RW.ReadMinSollleistungen(out double?[] Min) < AuftragsStatus.Unknown);
            Assert.Equal(new double?[4], Min);

            EditData ED = new EditData { RW = RW, PSoll1 = 42 };
            Assert.True(ED.Read() < AuftragsStatus.Unknown);
            // A failed Read leaves the edited 42 in place.
            Assert.Equal(42, ED.PSoll1);
            Monitordata MD = Monitor(SWC);
            Assert.False(MD.Status_Analog);
            // The analog value stays at its default 0 and the bus fault text at null.
            Assert.Equal((0.0, null), (MD.PkumAkt, MD.GarnenoBusFehler));
        }
    }
}
