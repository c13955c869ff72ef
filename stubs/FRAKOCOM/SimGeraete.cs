// Stand-in for the devices the FRAKOCOM library talks to: a simulated device set whose registers live
// in memory. It is loaded from the text file that the environment variable FRAKOCOM_GERAETE names,
// one value a line:   <address> <register> <offset> <type> <value>
//   address  a PNET bus address (12) or the IP address of an EMIS device (127.0.0.1)
//   register PNET register number, or the EMIS job number (0x0102); decimal or 0x hex
//   type     u8, u16, i16, u32, f32, s<length> (text, zero-padded), zeit (UTC date, stored as u32
//            seconds since 1980-01-01 like the device clock); the value is the rest of the line
// '#' starts a comment. Reads return what is there (zero bytes where nothing was set), writes change
// it in memory. PNET register 7 is the device clock: it keeps running from the time last written.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace FRAKOCOM
{
    internal class SimGeraete
    {
        public const string Einstellung = "FRAKOCOM_GERAETE";
        public const ushort SwNoUhr = 7;
        static readonly DateTime Basis1980 = new DateTime(1980, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        readonly Dictionary<string, Dictionary<ushort, byte[]>> Geräte = new Dictionary<string, Dictionary<ushort, byte[]>>();
        readonly Dictionary<string, DateTime> UhrGestellt = new Dictionary<string, DateTime>();

        /// <summary>Loads the file the setting names; null and a message when that fails.</summary>
        public static SimGeraete Laden(out string Fehler)
        {
            string datei = Environment.GetEnvironmentVariable(Einstellung);
            Fehler = String.Empty;
            if (String.IsNullOrEmpty(datei))
            {
                Fehler = "Keine Gerätedatei: Umgebungsvariable " + Einstellung + " ist nicht gesetzt.";
                return null;
            }
            SimGeraete sim = new SimGeraete();
            int nr = 0;
            try
            {
                foreach (string zeile in File.ReadAllLines(datei))
                {
                    nr++;
                    string z = zeile.Split('#')[0].Trim();
                    if (z.Length > 0) sim.ZeileLaden(z);
                }
            }
            catch (Exception ex)
            {
                Fehler = String.Format("Gerätedatei {0}, Zeile {1}: {2}", datei, nr, ex.Message);
                return null;
            }
            return sim;
        }

        void ZeileLaden(string z)
        {
            string[] t = z.Split(new[] { ' ', '\t' }, 5, StringSplitOptions.RemoveEmptyEntries);
            if (t.Length < 5) throw new FormatException("erwartet: Adresse Register Offset Typ Wert");
            string wert = t[4].Trim();
            byte[] b;
            switch (t[3].ToLowerInvariant())
            {
                case "u8": b = new[] { Byte.Parse(wert) }; break;
                case "u16": b = BitConverter.GetBytes(UInt16.Parse(wert)); break;
                case "i16": b = BitConverter.GetBytes(Int16.Parse(wert)); break;
                case "u32": b = BitConverter.GetBytes(UInt32.Parse(wert)); break;
                case "f32": b = BitConverter.GetBytes(Single.Parse(wert, CultureInfo.InvariantCulture)); break;
                case "zeit":
                    DateTime d = DateTime.Parse(wert, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                    b = BitConverter.GetBytes((uint)(d - Basis1980).TotalSeconds);
                    break;
                default:
                    if (!t[3].StartsWith("s", StringComparison.OrdinalIgnoreCase)) throw new FormatException("unbekannter Typ " + t[3]);
                    b = new byte[Int32.Parse(t[3].Substring(1))];
                    byte[] text = Auftrag.Zeichensatz.GetBytes(wert);
                    Array.Copy(text, b, Math.Min(text.Length, b.Length));
                    break;
            }
            Schreiben(t[0], (ushort)Zahl(t[1]), Zahl(t[2]), b);
        }

        static int Zahl(string s)
        {
            return s.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? Int32.Parse(s.Substring(2), NumberStyles.HexNumber) : Int32.Parse(s);
        }

        public bool Vorhanden(string Adresse) { return Geräte.ContainsKey(Adresse); }

        /// <summary>The whole content of a register (an EMIS job's answer); empty if nothing was set.</summary>
        public byte[] Register(string Adresse, ushort Nr)
        {
            byte[] r;
            return Geräte[Adresse].TryGetValue(Nr, out r) ? (byte[])r.Clone() : new byte[0];
        }

        public void Lesen(string Adresse, ushort Nr, int Offset, byte[] Ziel)
        {
            if (Nr == SwNoUhr) UhrWeiterstellen(Adresse);
            byte[] r = Reg(Adresse, Nr, Offset + Ziel.Length);
            Array.Copy(r, Offset, Ziel, 0, Ziel.Length);
        }

        public void Schreiben(string Adresse, ushort Nr, int Offset, byte[] Quelle)
        {
            if (!Geräte.ContainsKey(Adresse)) Geräte[Adresse] = new Dictionary<ushort, byte[]>();
            byte[] r = Reg(Adresse, Nr, Offset + Quelle.Length);
            Array.Copy(Quelle, 0, r, Offset, Quelle.Length);
            if (Nr == SwNoUhr) UhrGestellt[Adresse] = DateTime.UtcNow;
        }

        /// <summary>The register, grown with zero bytes to at least Länge.</summary>
        byte[] Reg(string Adresse, ushort Nr, int Länge)
        {
            Dictionary<ushort, byte[]> g = Geräte[Adresse];
            byte[] r;
            if (!g.TryGetValue(Nr, out r)) r = new byte[0];
            if (r.Length < Länge)
            {
                Array.Resize(ref r, Länge);
                g[Nr] = r;
            }
            return r;
        }

        /// <summary>Adds the whole seconds passed since the clock was last set or advanced.</summary>
        void UhrWeiterstellen(string Adresse)
        {
            DateTime gestellt;
            if (!UhrGestellt.TryGetValue(Adresse, out gestellt)) return;
            uint sek = (uint)(DateTime.UtcNow - gestellt).TotalSeconds;
            byte[] r = Reg(Adresse, SwNoUhr, 4);
            BitConverter.GetBytes(BitConverter.ToUInt32(r, 0) + sek).CopyTo(r, 0);
            UhrGestellt[Adresse] = gestellt.AddSeconds(sek);
        }
    }
}
