// Stand-in for the connection-parameter part of the FRAKOCOM device-communication library: the
// parameters of a connection, its open string, the connection (.CON) files, the device x connection
// kind table, and the TAPI/RAS lists (Windows-only: this stand-in lists none).
// Open string: <kind>:<key>=<value>;...  e.g. EMIS_TCP:IPAdr=127.0.0.1;BkId=3
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FRAKOCOM
{
    public struct ComParam
    {
        public string IPAdr;
        public COMPort ComPort;
        /// <summary>Bus coupler ID; negative = none (decentral periphery).</summary>
        public sbyte BkId;
        /// <summary>Dial-up (RAS) entry.</summary>
        public string ConnectionName;
        public string ModemName;
        public string TelNr;

        public void Init()
        {
            IPAdr = String.Empty;
            ComPort = COMPort.COM1;
            BkId = -1;
            ConnectionName = String.Empty;
            ModemName = String.Empty;
            TelNr = String.Empty;
        }
    }

    public static class ConnectionTools
    {
        /// <summary>Kind word of EMIS_ETHER in the open string; every other kind is written as its name.</summary>
        const string EMIS_TCP = "EMIS_TCP";

        /// <summary>The keys a connection kind stores, null for none.</summary>
        static string[] Schlüssel(FRAKOConnectionType CT)
        {
            switch (CT)
            {
                case FRAKOConnectionType.EMIS_RS232:
                case FRAKOConnectionType.EBP_ETHER:
                case FRAKOConnectionType.PROTOTYP_ETHER:
                    return new[] { "Port" };
                case FRAKOConnectionType.EMIS_TAPI:
                case FRAKOConnectionType.EBP_RAS:
                case FRAKOConnectionType.PROTOTYP_RAS:
                    return new[] { "Modem", "TelNr" };
                case FRAKOConnectionType.EMIS_COMSERVER:
                case FRAKOConnectionType.EBP_COMSERVER:
                case FRAKOConnectionType.PROTOTYP_COMSERVER:
                    return new[] { "IPAdr", "Port" };
                case FRAKOConnectionType.EMIS_ETHER: return new[] { "IPAdr", "BkId" };
                case FRAKOConnectionType.EMIS_RAS: return new[] { "Verbindung", "IPAdr", "BkId" };
                case FRAKOConnectionType.PORTFORWARDING: return new[] { "IPAdr" };
                default: return null;
            }
        }

        static string Wert(ComParam CP, string Schlüssel)
        {
            switch (Schlüssel)
            {
                case "IPAdr": return CP.IPAdr;
                case "Port": return CP.ComPort.ToString();
                case "BkId": return CP.BkId.ToString();
                case "Verbindung": return CP.ConnectionName;
                case "Modem": return CP.ModemName;
                default: return CP.TelNr;
            }
        }

        public static string GetOpenParamStrFromConnectionParams(FRAKOConnectionType CT, ComParam CP)
        {
            string[] keys = Schlüssel(CT);
            if (keys == null) return String.Empty;
            StringBuilder sb = new StringBuilder(CT == FRAKOConnectionType.EMIS_ETHER ? EMIS_TCP : CT.ToString());
            for (int i = 0; i < keys.Length; i++)
                sb.Append(i == 0 ? ":" : ";").Append(keys[i]).Append('=').Append(Wert(CP, keys[i]));
            return sb.ToString();
        }

        /// <summary>False for an unknown kind, a key the kind does not store or a value that does not parse.</summary>
        public static bool GetConnectionParamsFromOpenParamStr(string OpenParam, out FRAKOConnectionType CT, out ComParam CP)
        {
            CP = new ComParam();
            CP.Init();
            CT = FRAKOConnectionType.KEINE;
            if (String.IsNullOrEmpty(OpenParam)) return false;
            int doppelpunkt = OpenParam.IndexOf(':');
            string art = (doppelpunkt < 0 ? OpenParam : OpenParam.Substring(0, doppelpunkt)).Trim();
            if (art == EMIS_TCP) CT = FRAKOConnectionType.EMIS_ETHER;
            else if (art == FRAKOConnectionType.EMIS_ETHER.ToString() || !Enum.IsDefined(typeof(FRAKOConnectionType), art)) return false;
            else CT = (FRAKOConnectionType)Enum.Parse(typeof(FRAKOConnectionType), art);
            string[] keys = Schlüssel(CT);
            if (keys == null) return false;
            if (doppelpunkt < 0) return true;
            foreach (string teil in OpenParam.Substring(doppelpunkt + 1).Split(';'))
            {
                int gleich = teil.IndexOf('=');
                if (gleich < 0) return false;
                string k = teil.Substring(0, gleich).Trim();
                if (Array.IndexOf(keys, k) < 0) return false;
                string w = teil.Substring(gleich + 1).Trim();
                switch (k)
                {
                    case "IPAdr": CP.IPAdr = w; break;
                    case "Port":
                        if (!Enum.IsDefined(typeof(COMPort), w)) return false;
                        CP.ComPort = (COMPort)Enum.Parse(typeof(COMPort), w);
                        break;
                    case "BkId": if (!SByte.TryParse(w, out CP.BkId)) return false; break;
                    case "Verbindung": CP.ConnectionName = w; break;
                    case "Modem": CP.ModemName = w; break;
                    default: CP.TelNr = w; break;
                }
            }
            return true;
        }

        /// <summary>Whether one of the allowed device types is reached by this connection kind.</summary>
        public static bool FRAKOConnectionTypeErlaubt(Gerätetyp[] ErlaubteGeräte, FRAKOConnectionType CT, ComParam CP)
        {
            foreach (Gerätetyp gt in ErlaubteGeräte)
            {
                switch (gt)
                {
                    case Gerätetyp.CLASSIC_BM:
                        if (CT == FRAKOConnectionType.EMIS_RS232 || CT == FRAKOConnectionType.EMIS_TAPI || CT == FRAKOConnectionType.EMIS_COMSERVER) return true;
                        break;
                    case Gerätetyp.DEZENTRALE_PERIPHERIE:
                        // without a bus coupler ID: a coupler ID belongs to a classic bus coupler
                        if ((CT == FRAKOConnectionType.EMIS_ETHER || CT == FRAKOConnectionType.EMIS_RAS) && CP.BkId < 0) return true;
                        break;
                    case Gerätetyp.CLASSIC_BK:
                        // the coupler ID may still be unset (negative) while the connection is made
                        if (CT == FRAKOConnectionType.EMIS_ETHER || CT == FRAKOConnectionType.EMIS_RAS) return true;
                        break;
                    case Gerätetyp.EMIS_BK:
                        if (CT == FRAKOConnectionType.PORTFORWARDING) return true;
                        break;
                    case Gerätetyp.EBP:
                        if (CT == FRAKOConnectionType.EBP_ETHER || CT == FRAKOConnectionType.EBP_RAS || CT == FRAKOConnectionType.EBP_COMSERVER) return true;
                        break;
                    case Gerätetyp.PROTOTYP:
                        if (CT == FRAKOConnectionType.PROTOTYP_ETHER || CT == FRAKOConnectionType.PROTOTYP_RAS || CT == FRAKOConnectionType.PROTOTYP_COMSERVER) return true;
                        break;
                }
            }
            return false;
        }

        /// <summary>The connection's kind and parameters, one a line; empty for an unreadable open string.</summary>
        public static string GetInfoStr(string OpenParam)
        {
            FRAKOConnectionType ct;
            ComParam cp;
            if (!GetConnectionParamsFromOpenParamStr(OpenParam, out ct, out cp)) return String.Empty;
            StringBuilder sb = new StringBuilder("Verbindungsart: " + ct);
            foreach (string k in Schlüssel(ct))
            {
                string text;
                switch (k)
                {
                    case "IPAdr": text = "IP-Adresse"; break;
                    case "Port": text = "Schnittstelle"; break;
                    case "BkId": text = "Buskoppler-ID"; break;
                    case "Verbindung": text = "DFÜ-Verbindung"; break;
                    case "Modem": text = "Modem"; break;
                    default: text = "Telefonnummer"; break;
                }
                sb.Append(Environment.NewLine).Append(text).Append(": ").Append(Wert(cp, k));
            }
            return sb.ToString();
        }
    }

    /// <summary>A connection file (.CON) holds one open string as text.</summary>
    public static class ConnectionFile
    {
        /// <summary>The file's open string; empty if it can't be read.</summary>
        public static string Read(string Filename)
        {
            try
            {
                using (StreamReader r = new StreamReader(Filename, Auftrag.Zeichensatz, true))
                    return r.ReadToEnd().Trim();
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }

        public static void Save(string Filename, string OpenParam, ConFileFormat Format)
        {
            File.WriteAllText(Filename, OpenParam, Format == ConFileFormat.UTF8 ? new UTF8Encoding(true) : Auftrag.Zeichensatz);
        }
    }

    /// <summary>TAPI modems and dial-up entries exist on Windows only: this stand-in lists none.</summary>
    public static class Modem
    {
        public static List<string> GetModems() { return new List<string>(); }
        public static List<string> GetDFÜ_Verbindungen() { return new List<string>(); }
    }

    /// <summary>One route record of a bus coupler (63 bytes in the answer to EMIS job 0x0102).</summary>
    public class Verbindungsweg
    {
        public byte ID;
        public string Name;
        public string Text12;
        public ushort Wert53;
        public ushort Wert55;
        public string Text6;

        public Verbindungsweg(byte ID, string Name, string Text12, ushort Wert53, ushort Wert55, string Text6)
        {
            this.ID = ID;
            this.Name = Name;
            this.Text12 = Text12;
            this.Wert53 = Wert53;
            this.Wert55 = Wert55;
            this.Text6 = Text6;
        }

        /// <summary>List text; the two-digit ID keeps a sorted list in ID order.</summary>
        public override string ToString() { return String.Format("{0:D2}: {1}", ID, Name.Trim()); }
    }
}
