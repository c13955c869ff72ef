// Stand-in for the host's SWCOM device-communication layer and the devices behind it: a simulated
// device set held in memory, loaded from the text file the environment variable SWCOM_GERAETE names.
// Requests are answered at once: reads return the data points, writes change them (in memory only).
// File, one entry a line, '#' starts a comment, numbers decimal or 0x hex:
//   <BK> <GR> <DP> <offset> <type> <value>      data point bytes; type u8, u16, u32, f32, f64 or
//                                               s<length> (text, code page 1252, zero-padded)
//   MP <TypNr> <ID> <ValueType> <flags> <min> <max> | <Einheit> | <Group> | <GroupName> | <Text>
//                                               measuring-point source of a device type; flags a
//                                               comma list of analog, meter, alarm, available, or -
//   MWS <BK> <GR> <storage> <group> <ID> <UTC yyyy-MM-ddTHH:mm:ss> <value> <status>
//                                               history entry, read with FTP_MWS_StartGetData
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SWCOM
{
    public class SWCOM_Base
    {
        public const string Einstellung = "SWCOM_GERAETE";

        readonly Dictionary<SysID, byte[]> Datenpunkte = new Dictionary<SysID, byte[]>();
        readonly List<(uint TypNr, MPSOURCE MP)> Quellen = new List<(uint, MPSOURCE)>();
        readonly List<(byte BK, byte GR, ushort Speicher, ushort Gruppe, MWSEntry Eintrag)> Historie =
            new List<(byte, byte, ushort, ushort, MWSEntry)>();
        readonly Dictionary<int, List<MWSEntry>> FTP_Aufträge = new Dictionary<int, List<MWSEntry>>();
        int LetztesHandle;

        /// <summary>Loads the file the setting names; without the setting no device answers.</summary>
        public SWCOM_Base()
        {
            string datei = Environment.GetEnvironmentVariable(Einstellung);
            if (String.IsNullOrEmpty(datei)) return;
            int nr = 0;
            try
            {
                foreach (string zeile in File.ReadAllLines(datei))
                {
                    nr++;
                    string z = zeile.Split('#')[0].Trim();
                    if (z.Length > 0) ZeileLaden(z);
                }
            }
            catch (Exception ex) when (!(ex is IOException))
            {
                throw new FormatException(String.Format("{0}, Zeile {1}: {2}", datei, nr, ex.Message), ex);
            }
        }

        void ZeileLaden(string z)
        {
            string[] t = z.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (t[0] == "MP")
            {
                string[] texte = z.Split('|').Select(s => s.Trim()).ToArray();
                string[] flags = t[4].Split(',');
                Quellen.Add((Zahl(t[1]), new MPSOURCE
                {
                    ID = (ushort)Zahl(t[2]),
                    Type = (ValueType)Enum.Parse(typeof(ValueType), t[3]),
                    isAnalog = flags.Contains("analog"),
                    isMeter = flags.Contains("meter"),
                    isAlarm = flags.Contains("alarm"),
                    Available = flags.Contains("available"),
                    Analog_Min = Double.Parse(t[5], CultureInfo.InvariantCulture),
                    Analog_Max = Double.Parse(t[6], CultureInfo.InvariantCulture),
                    Einheit = texte[1],
                    Group = texte[2],
                    GroupName = texte[3],
                    Text = texte[4]
                }));
            }
            else if (t[0] == "MWS")
            {
                MWSKey key = new MWSKey
                {
                    ID = (ushort)Zahl(t[5]),
                    TimeStamp = DateTime.ParseExact(t[6], "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture,
                        DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal)
                };
                Historie.Add(((byte)Zahl(t[1]), (byte)Zahl(t[2]), (ushort)Zahl(t[3]), (ushort)Zahl(t[4]),
                    new MWSEntry(key, Double.Parse(t[7], CultureInfo.InvariantCulture), (byte)Zahl(t[8]))));
            }
            else
            {
                SysID id = new SysID((byte)Zahl(t[0]), (byte)Zahl(t[1]), (ushort)Zahl(t[2]));
                int offset = (int)Zahl(t[3]);
                string wert = z.Split(new[] { ' ', '\t' }, 6, StringSplitOptions.RemoveEmptyEntries)[5].Trim();
                byte[] b;
                switch (t[4])
                {
                    case "u8": b = new[] { (byte)Zahl(wert) }; break;
                    case "u16": b = BitConverter.GetBytes((ushort)Zahl(wert)); break;
                    case "u32": b = BitConverter.GetBytes(Zahl(wert)); break;
                    case "f32": b = BitConverter.GetBytes(Single.Parse(wert, CultureInfo.InvariantCulture)); break;
                    case "f64": b = BitConverter.GetBytes(Double.Parse(wert, CultureInfo.InvariantCulture)); break;
                    default:
                        if (!t[4].StartsWith("s")) throw new FormatException("unbekannter Typ " + t[4]);
                        b = new byte[Int32.Parse(t[4].Substring(1))];
                        byte[] text = SysAuftrag.Zeichensatz.GetBytes(wert);
                        Array.Copy(text, b, Math.Min(text.Length, b.Length));
                        break;
                }
                byte[] dp;
                if (!Datenpunkte.TryGetValue(id, out dp)) dp = new byte[0];
                SysAuftrag.Setzen(ref dp, b, offset);
                Datenpunkte[id] = dp;
            }
        }

        static uint Zahl(string s)
        {
            return s.StartsWith("0x") ? UInt32.Parse(s.Substring(2), NumberStyles.HexNumber) : UInt32.Parse(s);
        }

        /// <summary>
        /// Answers at once (Fertig true): null and Status OK, or the error and a negative Status when
        /// the device has no such data point.
        /// </summary>
        public Exception DoAuftrag(SysAuftrag Auftrag, out float Fortschritt, out bool Fertig)
        {
            Fortschritt = 100;
            Fertig = true;
            byte[] dp;
            if (!Datenpunkte.TryGetValue(Auftrag.ID, out dp))
            {
                Auftrag.Status = AuftragsStatus.FehlerBereich;
                return new Exception("Datenpunkt " + Auftrag.ID + " ist im Gerät nicht vorhanden.");
            }
            if (Auftrag.Typ == AuftragsTyp.Schreiben) Datenpunkte[Auftrag.ID] = Auftrag.Schreiben(dp);
            else Auftrag.Lesen(dp);
            Auftrag.Status = AuftragsStatus.OK;
            return null;
        }

        /// <summary>All requests in turn; the first error, if any.</summary>
        public Exception DoAufträge(List<SysAuftrag> Aufträge, out float Fortschritt, out bool Fertig)
        {
            Exception erster = null;
            Fortschritt = 100;
            Fertig = true;
            foreach (SysAuftrag a in Aufträge)
            {
                Exception e = DoAuftrag(a, out Fortschritt, out Fertig);
                if (erster == null) erster = e;
            }
            return erster;
        }

        /// <summary>Requests finish at once, so none stays queued to be removed.</summary>
        public void RemoveAuftrag(SysID ID, AuftragsTyp Typ) { }

        /// <summary>A bus coupler counts as connected when the file holds a data point behind it.</summary>
        public bool IsConnected(byte BK)
        {
            return Datenpunkte.Keys.Any(id => id.BK == BK);
        }

        public Exception GetMPSources(uint TypNr, string Sprache, out List<MPSOURCE> Sources)
        {
            Sources = Quellen.Where(q => q.TypNr == TypNr).Select(q => q.MP).ToList();
            return null;
        }

        /// <summary>
        /// Collects the history entries of one storage whose group is in Gruppen and whose time lies
        /// in Von..Bis; Handle names the result for FTP_GetProgress and FTP_GetData.
        /// </summary>
        public AuftragsStatus FTP_MWS_StartGetData(byte BK, byte GR, ushort Speicher, DateTime Von, DateTime Bis,
            List<ushort> Gruppen, out int Handle)
        {
            Handle = ++LetztesHandle;
            FTP_Aufträge[Handle] = Historie
                .Where(h => h.BK == BK && h.GR == GR && h.Speicher == Speicher && Gruppen.Contains(h.Gruppe)
                    && h.Eintrag.Key.TimeStamp >= Von && h.Eintrag.Key.TimeStamp <= Bis)
                .Select(h => new MWSEntry(h.Eintrag)).ToList();
            return AuftragsStatus.OK;
        }

        /// <summary>The collection is done at once; Abbruch has nothing left to stop.</summary>
        public AuftragsStatus FTP_GetProgress(int Handle, out float Fortschritt, bool Abbruch)
        {
            Fortschritt = 100;
            return FTP_Aufträge.ContainsKey(Handle) ? AuftragsStatus.OK : AuftragsStatus.FehlerBereich;
        }

        /// <summary>
        /// Hands the collected entries over in a new dictionary of type Typ (e.g.
        /// SortedDictionary&lt;MWSKey, MWSEntry&gt;) and forgets the handle.
        /// </summary>
        public AuftragsStatus FTP_GetData(int Handle, Type Typ, out object Daten)
        {
            List<MWSEntry> einträge;
            Daten = null;
            if (!FTP_Aufträge.TryGetValue(Handle, out einträge)) return AuftragsStatus.FehlerBereich;
            FTP_Aufträge.Remove(Handle);
            IDictionary<MWSKey, MWSEntry> d = Activator.CreateInstance(Typ) as IDictionary<MWSKey, MWSEntry>;
            if (d == null) return AuftragsStatus.FehlerBereich;
            foreach (MWSEntry e in einträge) d[e.Key] = e;
            Daten = d;
            return AuftragsStatus.OK;
        }
    }
}
