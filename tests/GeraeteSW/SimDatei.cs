/*
 * Builds simulated bus connections for the Geräte_SW tests. Öffnen writes a device table to a new
 * temp file, points the FRAKOCOM_GERAETE environment variable at it, and opens a TCP connection to
 * 127.0.0.1.
 */
using System;
using System.IO;
using FRAKOCOM;
using Xunit;

namespace Tests.GeraeteSW
{
    public static class SimDatei
    {
        /// <summary>
        /// One entry per line: an address, two numbers, a type tag such as u8, s40 or f32, and a
        /// value. Callers may append lines, as the NaN test does.
        /// </summary>
        public const string Geräte =
            "127.0.0.1 0x0102 0 u8 3\n127.0.0.1 0x0102 1 s40 Halle 3\n127.0.0.1 0x0102 63 u8 1\n127.0.0.1 0x0102 64 s40 Halle 1\n127.0.0.1 0x0102 120 s6 V2\n" +
            "12 1 0 u16 550\n12 1 2 u16 313\n12 2 0 s40 EMAM Halle 3\n12 4 3 s19 EM-AM 2108 SN000042\n" +
            "12 7 0 zeit 2024-05-01 12:00:00\n12 0xA0 0 u32 900\n" +
            "12 0x11 0 s40 Druck\n12 0x12 0 s10 bar\n12 0x13 0 u8 1\n12 0x14 0 f32 0.000625\n12 0x14 4 f32 -2.5\n12 0x19 0 u8 2\n" +
            "12 0x10 0 i16 12000\n12 0x10 2 f32 5.0\n12 0x10 10 f32 4.8\n12 0x10 23 u8 2\n" +
            "20 1 0 u16 400\n20 1 2 u16 410\n20 4 3 s19 EMA 1100-A SN000007\n" +
            "30 1 0 u16 550\n30 1 2 u16 205\n30 4 3 s19 EM-AM 2108 SN000013\n";

        /// <summary>Writes the device file, points the setting at it and opens a connection to 127.0.0.1.</summary>
        public static Verbindung Öffnen(string Inhalt = Geräte)
        {
            string datei = Path.Combine(Path.GetTempPath(), "frakocom_" + Guid.NewGuid().ToString("N") + ".sim");
            File.WriteAllText(datei, Inhalt);
            // The variable is process-wide, so the most recent call decides which file later
            // connections see.
            Environment.SetEnvironmentVariable("FRAKOCOM_GERAETE", datei);
            Verbindung con = new Verbindung();
            // On failure, the assertion message shows the connection's LastErrorMsg.
            Assert.True(con.Open("EMIS_TCP:IPAdr=127.0.0.1"), con.LastErrorMsg);
            return con;
        }
    }
}
