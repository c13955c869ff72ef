/*
 * Tests the Geräte_SW device tools against a simulated bus. Covered are: command-line parsing, run
 * as a separate example program under mono; device discovery, identification and renaming through
 * PNETGeraete; reading, saving, loading and writing EMAM configuration through EMAMKonfig;
 * scaling; printing into a bitmap; and cyclic monitoring through PNETEMAM. Connections come from
 * SimDatei.Öffnen, whose table defines devices at bus addresses 12, 20 and 30. Device access is
 * queued: calls first report nothing or eB_NotYet, and return data only after con.DoAufträge has
 * run the jobs.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using FRAKOCOM;
using Geräte_SW;
using Xunit;

namespace Tests.GeraeteSW
{
    public class GeraeteSWTests
    {
        /// <summary>Runs the example (which parses its command line first) and returns its first line.</summary>
        static string Beispiel(string args, out int rc)
        {
            // The example program must lie next to the test assembly.
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GeraeteSWExample.exe");
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + args)
            { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = Path.GetTempPath() };
            using (Process p = Process.Start(psi))
            {
                string zeile = p.StandardOutput.ReadLine();
                // The rest of the output is read before WaitForExit so a child that writes more
                // than the pipe buffer cannot block while the test waits.
                p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                rc = p.ExitCode;
                return zeile;
            }
        }

        [Fact]
        public void GetParameters_reads_every_option()
        {
            int rc;
            // The summary prints names and file names in upper case, for example nirgends as
            // NIRGENDS and k.xml as K.XML.
            string zeile = Beispiel("/CONNECTION:NAME=nirgends,BUSADR=12,READ /LOAD:FILE=k.xml,WRITE /SETTIME:NOW /RESULTFILE:R.PNG " +
                                    "/DEFAULT:DIRECTORY=. /LANGUAGE:de /SHOWMONITOR:MONITORTOSHOW=3", out rc);
            Assert.Equal("Verbindung NIRGENDS, Busadresse 12, Datei K.XML (laden True, schreiben True), Uhr stellen True, " +
                         "Ergebnis R.PNG, Verzeichnis ., Monitor 3", zeile);
            Assert.Equal(3, rc); // parsed, then no connection file NIRGENDS.CON
        }

        [Theory]
        [InlineData("/XYZ", "/XYZ")]
        [InlineData("/CONNECTION:BUSADR=300", "/CONNECTION: BUSADR=300")]
        [InlineData("/LOAD:FILE=K.XML,SERNO=X", "/LOAD: SERNO=X")]
        [InlineData("/SETTIME:GESTERN", "/SETTIME: GESTERN")]
        [InlineData("/SHOWMONITOR:MONITORTOSHOW=8", "/SHOWMONITOR: MONITORTOSHOW=8")]
        public void GetParameters_reports_wrong_options(string args, string fehler)
        {
            int rc;
            // The message repeats the bad option. Where the switch itself is known, it shows the
            // switch, a space, and the part at fault. Parse errors end with exit code 2.
            Assert.Equal("Fehler in der Befehlszeile: " + fehler, Beispiel(args, out rc));
            Assert.Equal(2, rc);
        }

        [Theory]
        [InlineData(0u, 65535u, 0u, new byte[] { 12, 20, 30 })]
        [InlineData(550u, 550u, 313u, new byte[] { 12 })]
        [InlineData(550u, 550u, 0u, new byte[] { 12, 30 })]
        [InlineData(400u, 400u, 0u, new byte[] { 20 })]
        public void Find_filters_type_and_version(uint typMin, uint typMax, uint minVer, byte[] adressen)
        {
            eStatus res;
            var liste = new PNETGeraete(SimDatei.Öffnen()).Find(typMin, typMax, minVer, out res);
            Assert.Equal(adressen, liste.Select(g => g.BusAdr).ToArray());
            // The status stays eB_NotYet in every case, even when devices are found.
            Assert.Equal(eStatus.eB_NotYet, res);
        }

        [Fact]
        public void Find_stops_when_the_port_is_not_open()
        {
            eStatus res;
            // A connection that was never opened yields an empty list and eE_PortNotOpen.
            Assert.Empty(new PNETGeraete(new Verbindung()).Find(0, 65535, 0, out res));
            Assert.Equal(eStatus.eE_PortNotOpen, res);
        }

        [Fact]
        public void Identify_queued_and_rename()
        {
            Verbindung con = SimDatei.Öffnen();
            PNETGeraete pg = new PNETGeraete(con);
            GeräteInfo gi = PNETGeraete.Init(12, 12)[0];
            // Before any job is queued there is nothing to report.
            Assert.False(pg.GetGeräteInfoFromInfoAufträge(ref gi, 0));
            pg.AddInfoAufträge(12, 0);
            Assert.False(pg.GetGeräteInfoFromInfoAufträge(ref gi, 0)); // queued, not run yet
            con.DoAufträge();
            Assert.True(pg.GetGeräteInfoFromInfoAufträge(ref gi, 0));
            // The address is padded to three characters and the name to a fixed width. The serial
            // number and version 313, shown as V3.13, follow in parentheses.
            Assert.Equal(" 12: EMAM Halle 3              (SN000042, V3.13)", gi.ToString());

            Assert.Equal(eStatus.ok, pg.WriteGerätename(12, "Kesselhaus"));
            // The simulator keeps what is written, so reading device 12 back returns the new name.
            Assert.Equal("Kesselhaus", pg.GetGeräteInfo(12, 550, 550, 313).Gerätename);
        }

        [Fact]
        public void Configuration_read_save_load_write_read()
        {
            Verbindung con = SimDatei.Öffnen();
            EMAMKonfigData data = new EMAMKonfigData();
            EMAMKonfig k = new EMAMKonfig(ref data, ref con);
            Assert.Equal(eStatus.ok, k.ReadFromDevice(12));
            Assert.Equal("EMAM Halle 3", data.Geraetename);
            Assert.Equal(Eingangstyp.I4_20mA, data.EMAMAllKanalData[0].Typ);
            string xml = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            // SaveToFile returns null on success and clears Changed.
            Assert.Null(k.SaveToFile(xml));
            Assert.False(k.Changed);

            data.EMAMAllKanalData[0].Kanalname = "geändert";
            // k holds data by reference, so editing a channel directly sets Changed.
            Assert.True(k.Changed);
            // Loading restores the saved channel name and clears Changed again.
            Assert.Null(k.LoadFromFile(xml));
            Assert.Equal("Druck", data.EMAMAllKanalData[0].Kanalname);
            Assert.False(k.Changed);

            data.EMAMAllKanalData[4].Aktiv = true;
            data.EMAMAllKanalData[4].Einheit = "m3/h";
            Assert.Equal(eStatus.ok, k.WriteToDevice(12));
            EMAMKonfigData neu = new EMAMKonfigData();
            Assert.Equal(eStatus.ok, new EMAMKonfig(ref neu, ref con).ReadFromDevice(12));
            // Writing and then reading into fresh data gives a copy equal to what was written.
            Assert.False(neu.IsDifferent(data));
            File.Delete(xml);
        }

        [Fact]
        public void Failed_load_resets_and_invalid_float_leaves_data()
        {
            // Adds a NaN float for device 12 on top of the normal table. Reading then fails with
            // GeraetInternerFehler, and data stays equal to fresh defaults.
            Verbindung con = SimDatei.Öffnen(SimDatei.Geräte + "12 0x24 0 f32 NaN\n");
            EMAMKonfigData data = new EMAMKonfigData();
            EMAMKonfig k = new EMAMKonfig(ref data, ref con);
            Assert.Equal(eStatus.GeraetInternerFehler, k.ReadFromDevice(12));
            Assert.False(data.IsDifferent(new EMAMKonfigData()));

            data.Geraetename = "x";
            // Loading a missing file returns an error text and resets data to its defaults, whose
            // device name is "EM-AM 2108".
            Assert.NotNull(k.LoadFromFile(Path.Combine(Path.GetTempPath(), "fehlt.xml")));
            Assert.Equal("EM-AM 2108", data.Geraetename);
        }

        [Theory]
        [InlineData(0, 0f, 10000f)]
        [InlineData(1, 0f, 20000f)]
        [InlineData(2, 4000f, 20000f)]
        [InlineData(3, -5000f, 15000f)]
        [InlineData(4, 0f, 1f)]
        public void Scaling_ranges_and_inverse(int typ, float rohMin, float rohMax)
        {
            Eingangstyp e = (Eingangstyp)typ; // Mono can't decode a Geräte_SW type in an attribute
            float min, max, mul, add;
            // With mul 1 and add 0 the display range equals the raw range, so this call yields the
            // raw limits of the input type.
            EMAMKonfig.GetMinMaxAnzeigewert(e, 1, 0, out min, out max);
            Assert.Equal(new[] { rohMin, rohMax }, new[] { min, max });

            // For UNDEFINED, GetMulAdd returns false and the range check below is skipped. For
            // every other type, its factors must map the raw limits onto -20 to 80 to three
            // decimal places.
            Assert.Equal(e != Eingangstyp.UNDEFINED, EMAMKonfig.GetMulAdd(e, -20, 80, out mul, out add));
            EMAMKonfig.GetMinMaxAnzeigewert(e, mul, add, out min, out max);
            if (e != Eingangstyp.UNDEFINED)
            {
                Assert.Equal(-20, min, 3);
                Assert.Equal(80, max, 3);
            }
        }

        [Fact]
        public void Print_draws_the_page()
        {
            EMAMKonfigData data = new EMAMKonfigData();
            Verbindung con = new Verbindung();
            data.EMAMAllKanalData[0].Aktiv = true;
            using (Bitmap bmp = new Bitmap(400, 560))
            {
                Graphics g = Graphics.FromImage(bmp);
                g.Clear(Color.White);
                new EMAMKonfig(ref data, ref con).Print("k.xml",
                    new PrintPageEventArgs(g, new Rectangle(20, 20, 360, 520), new Rectangle(0, 0, 400, 560), new PageSettings()));
                int blau = 0;
                for (int x = 0; x < bmp.Width; x++)
                    for (int y = 0; y < bmp.Height; y++)
                    {
                        Color c = bmp.GetPixel(x, y);
                        // Counts pixels with a strong blue and little red.
                        if (c.B > 200 && c.R < 100) blau++;
                    }
                Assert.True(blau > 50); // values of the active channel are printed in blue
            }
        }

        [Fact]
        public void Monitor_reads_cyclically_and_sets_the_clock()
        {
            Verbindung con = SimDatei.Öffnen();
            EMAMKonfigData data = new EMAMKonfigData();
            data.EMAMAllKanalData[0].Aktiv = true;
            // Describes simulated device 12, whose channel 0 is read below.
            GeräteInfo gi = new GeräteInfo(12, "", 550, 42, 313);
            PNETEMAM mon = new PNETEMAM(con, gi, ref data);
            KanalInfo ki = new KanalInfo();
            ki.Init();
            DateTime uhr = DateTime.MinValue;

            // The first cyclic read only queues its job.
            Assert.Equal(eStatus.eB_NotYet, mon.ReadAktKanalInfoZyklisch(ref ki, 1));
            Assert.Equal(eStatus.eB_NotYet, mon.ReadDatetimeZyklisch(ref uhr));
            con.DoAufträge();
            Assert.Equal(eStatus.ok, mon.ReadAktKanalInfoZyklisch(ref ki, 1));
            Assert.Equal(eStatus.ok, mon.ReadDatetimeZyklisch(ref uhr));
            // The value 5.0 and the type come from the device 12 entries of the table.
            Assert.Equal(5.0f, ki.Wert);
            Assert.Equal(Eingangstyp.I4_20mA, ki.Eingangstyp);
            // The simulated clock starts at the table's time; the test allows it up to 5 seconds
            // to run on.
            Assert.InRange(uhr, new DateTime(2024, 5, 1, 12, 0, 0), new DateTime(2024, 5, 1, 12, 0, 5));

            DateTime neu = new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            // Setting the clock is queued too; it takes effect only after DoAufträge, and the next
            // read shows the new time.
            Assert.Equal(eStatus.ok, mon.WriteZeitDatum(12, neu));
            con.DoAufträge();
            mon.ReadDatetimeZyklisch(ref uhr);
            Assert.InRange(uhr, neu, neu.AddSeconds(5));

            // A bus address with no device: the monitor of all channels returns the error it read.
            PNETEMAM stumm = new PNETEMAM(con, new GeräteInfo(50, "", 550, 1, 313), ref data);
            KanalInfo[] alle = { ki };
            // The first call only queues the reads; the second, after the jobs ran, reports the
            // timeout.
            stumm.ReadAllKanalInfoZyklisch(ref alle);
            con.DoAufträge();
            Assert.Equal(eStatus.eE_Timeout, stumm.ReadAllKanalInfoZyklisch(ref alle));
        }
    }
}
