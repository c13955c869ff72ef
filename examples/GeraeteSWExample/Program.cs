/*
 * Runs a device workflow end to end from the command line: it parses the switches, opens the bus
 * connection described by a .CON file, scans the bus, reads and renames one device, then reads its
 * configuration into an EMAMKonfigData that both EMAMKonfig and the later PNETEMAM monitor work on
 * by reference. That data is edited, optionally reloaded from file and written back, then printed
 * as a page image before four cycles of live reads. The exit code is 2 for a command-line error, 3
 * when the connection does not open, and 0 otherwise.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Threading;
using FRAKOCOM;
using Geräte_SW;

namespace GeraeteSWExample
{
    /// <summary>
    /// Runs the jobs of Geräte_SW against the simulated devices of the FRAKOCOM stand-in (see README).
    /// Example: /CONNECTION:NAME=HALLE3,BUSADR=12,READ /LOAD:FILE=KONFIG.XML,WRITE /SETTIME:NOW
    ///          /RESULTFILE:KONFIG.PNG /DEFAULT:DIRECTORY=. /SHOWMONITOR:MONITORTOSHOW=0
    /// </summary>
    static class Program
    {
        static int Main()
        {
            // 1. Command line
            StartParameter sp = new StartParameter();
            // A true result means errors were collected in sp.Errors, so the program stops before
            // any connection is opened.
            if (sp.GetParameters())
            {
                Console.WriteLine("Fehler in der Befehlszeile: " + String.Join(" ", sp.Errors.ToArray()));
                return 2;
            }
            Console.WriteLine("Verbindung {0}, Busadresse {1}, Datei {2} (laden {3}, schreiben {4}), Uhr stellen {5}, Ergebnis {6}, Verzeichnis {7}, Monitor {8}",
                sp.Connection_Name, sp.Connection_BusAdr, sp.Configfile_Name, sp.Configfile_Load, sp.Configfile_Write,
                sp.Time_Write, sp.Result_Filename, sp.Default_Directory, sp.MonitorToShow);

            Verbindung con = new Verbindung();
            // With NAME=HALLE3 and DIRECTORY=. this names the file HALLE3.CON in the current
            // directory.
            string conFile = Path.Combine(sp.Default_Directory, sp.Connection_Name + ".CON");
            if (!con.Open(ConnectionFile.Read(conFile)))
            {
                Console.WriteLine("Verbindung {0} nicht zu öffnen: {1}", conFile, con.LastErrorMsg);
                return 3;
            }

            // 2. Scan the bus, identify one address, rename it
            PNETGeraete pg = new PNETGeraete(con);
            eStatus res;
            Console.WriteLine("Alle Geräte:");
            // A type range of 0 to UInt16.MaxValue with minimum version 0 lists every device type
            // found on the bus.
            foreach (GeräteInfo gi in pg.Find(0, UInt16.MaxValue, 0, out res))
                Console.WriteLine("  {0}  {1}", gi, PNETGeraete.GetTypStr(gi.Gerätetyp));
            List<GeräteInfo> emams = pg.Find(PNETEMAM.EMAMTypMin, PNETEMAM.EMAMTypMax, PNETEMAM.EMAMMinVersion, out res);
            Console.WriteLine("EMAM ab Version 3.13: {0}", emams.Count);
            byte adr = sp.Connection_BusAdr;
            // Init builds the entry for the single address adr; AddInfoAufträge queues the info
            // jobs and DoAufträge runs them, so only the second GetGeräteInfoFromInfoAufträge
            // call, which fills GI by ref, is printed.
            GeräteInfo GI = PNETGeraete.Init(adr, adr)[0];
            pg.GetGeräteInfoFromInfoAufträge(ref GI, 0);
            pg.AddInfoAufträge(adr, 0);
            con.DoAufträge();
            Console.WriteLine("Adresse {0}: gelesen {1}: {2}", adr, pg.GetGeräteInfoFromInfoAufträge(ref GI, 0), GI);
            Console.WriteLine("Umbenennen: {0}, neu: {1}", pg.WriteGerätename(adr, "EMAM Kesselhaus"),
                pg.GetGeräteInfo(adr, PNETEMAM.EMAMTypMin, PNETEMAM.EMAMTypMax, PNETEMAM.EMAMMinVersion));

            // 3. Configuration: read, save, load, change, write, read again
            EMAMKonfigData data = new EMAMKonfigData();
            EMAMKonfig konfig = new EMAMKonfig(ref data, ref con);
            Console.WriteLine("Lesen: {0}, Name {1}, Intervall {2} s", konfig.ReadFromDevice(adr), data.Geraetename, data.Intervalldauer);
            Zeige(data);
            string xml = Path.Combine(sp.Default_Directory, sp.Configfile_Name);
            // A null result from SaveToFile or LoadFromFile is printed as "ok".
            Console.WriteLine("Speichern {0}: {1}, geändert {2}", xml, (object)konfig.SaveToFile(xml) ?? "ok", konfig.Changed);
            data.EMAMAllKanalData[2].Aktiv = true;
            Console.WriteLine("Kanal 3 aktiviert, geändert {0}", konfig.Changed);
            if (sp.Configfile_Load)
                Console.WriteLine("Laden: {0}, geändert {1}, Kanal 3 aktiv {2}", (object)konfig.LoadFromFile(xml) ?? "ok", konfig.Changed, data.EMAMAllKanalData[2].Aktiv);
            // The file was saved before channel 3 was activated, so loading it can bring back the
            // earlier state; the flag is set again before the other channel fields.
            data.EMAMAllKanalData[2].Aktiv = true;
            data.EMAMAllKanalData[2].Kanalname = "Durchfluss";
            data.EMAMAllKanalData[2].Einheit = "m3/h";
            data.EMAMAllKanalData[2].Typ = Eingangstyp.I0_20mA;
            // Index 2 is channel 3. The multiplier and summand for a 0–20 mA input shown as 0..50
            // are written straight into the channel's fields.
            EMAMKonfig.GetMulAdd(Eingangstyp.I0_20mA, 0, 50, out data.EMAMAllKanalData[2].Multiplikator, out data.EMAMAllKanalData[2].Summand);
            if (sp.Configfile_Write)
            {
                Console.WriteLine("Schreiben: {0}", konfig.WriteToDevice(adr));
                // A fresh data object and EMAMKonfig show what the device now holds, independent
                // of the edited data.
                EMAMKonfigData neu = new EMAMKonfigData();
                Console.WriteLine("Neu lesen: {0}", new EMAMKonfig(ref neu, ref con).ReadFromDevice(adr));
                Zeige(neu);
            }

            // 4. Scaling for each input type: display range 0..100
            foreach (Eingangstyp e in Enum.GetValues(typeof(Eingangstyp)))
            {
                float mul, add, min, max;
                bool ok = EMAMKonfig.GetMulAdd(e, 0, 100, out mul, out add);
                // The display range is derived back from the multiplier and summand that GetMulAdd
                // just computed.
                EMAMKonfig.GetMinMaxAnzeigewert(e, mul, add, out min, out max);
                Console.WriteLine("Skalierung {0,-9}: {1,-5} Mul {2} Add {3} -> {4} .. {5}", e, ok, mul, add, min, max);
            }

            // 5. Print the configuration page onto an image
            if (sp.Result_Filename != String.Empty)
            {
                // The printable area leaves a 60-pixel margin on every side: 827 − 2·60 = 707
                // wide, 1169 − 2·60 = 1049 high.
                using (Bitmap bmp = new Bitmap(827, 1169))
                {
                    Graphics g = Graphics.FromImage(bmp);
                    g.Clear(Color.White);
                    konfig.Print(xml, new PrintPageEventArgs(g, new Rectangle(60, 60, 707, 1049), new Rectangle(0, 0, 827, 1169), new PageSettings()));
                    bmp.Save(Path.Combine(sp.Default_Directory, sp.Result_Filename), System.Drawing.Imaging.ImageFormat.Png);
                }
                Console.WriteLine("Druckseite: {0}", sp.Result_Filename);
            }

            // 6. Monitor: cyclic reads (each returns the job queued by the call before), set the clock
            PNETEMAM mon = new PNETEMAM(con, GI, ref data);
            KanalInfo ki = new KanalInfo();
            ki.Init();
            // One entry per channel; alle[1] is printed as channel 2.
            KanalInfo[] alle = new KanalInfo[EMAMKonfigData.AnzahlKanäle];
            DateTime uhr = DateTime.MinValue;
            // Four cycles one second apart, so the reads of later cycles can return jobs queued
            // earlier.
            for (int zyklus = 1; zyklus <= 4; zyklus++)
            {
                // The clock is set in cycle 3 only; without a given time the current UTC time is
                // used, otherwise the given time is converted to UTC.
                if (zyklus == 3 && sp.Time_Write)
                    Console.WriteLine("Uhr stellen: {0}", mon.WriteZeitDatum(adr, sp.Time_Value == DateTime.MinValue ? DateTime.UtcNow : sp.Time_Value.ToUniversalTime()));
                // MonitorToShow counts from zero, so MONITORTOSHOW=0 reads channel 1.
                eStatus sk = mon.ReadAktKanalInfoZyklisch(ref ki, sp.MonitorToShow + 1);
                eStatus sa = mon.ReadAllKanalInfoZyklisch(ref alle);
                eStatus su = mon.ReadDatetimeZyklisch(ref uhr);
                Console.WriteLine("Zyklus {0}: Kanal {1} {2} {3} (Mittel {4}, Min {5}, Max {6}, {7}); alle {8}, Kanal 2 {9}; Uhr {10} {11:u}",
                    zyklus, sp.MonitorToShow + 1, sk, ki.Wert, ki.MittelWert, ki.MinWert, ki.MaxWert, ki.Eingangstyp, sa, alle[1].Wert, su, uhr);
                // Runs the jobs queued in this cycle, whose results the next cycle's reads return.
                con.DoAufträge();
                Thread.Sleep(1000);
            }
            con.Close();
            return 0;
        }

        /// <summary>
        /// Lists only active channels, numbered from 1, each with the display range derived from
        /// its input type, multiplier and summand.
        /// </summary>
        static void Zeige(EMAMKonfigData data)
        {
            for (int i = 0; i < data.EMAMAllKanalData.Length; i++)
            {
                EMAMKanalData k = data.EMAMAllKanalData[i];
                float min, max;
                EMAMKonfig.GetMinMaxAnzeigewert(k.Typ, k.Multiplikator, k.Summand, out min, out max);
                if (k.Aktiv) Console.WriteLine("  Kanal {0}: {1} [{2}] {3}, {4} .. {5}", i + 1, k.Kanalname, k.Einheit, k.EingangstypStr, min, max);
            }
        }
    }
}
