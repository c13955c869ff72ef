using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using SWCOM;
using SWTOOLS;

namespace EMPQ_Control
{
    public static class EMPQ_Tools
    {
        /// <summary>Name of the file in the data folder (swtools.DataDir) that lists the SMS services.</summary>
        public const string SMSServicesFile = "SMSSERVICES.TXT";

        /// <summary>Name and unit of a measuring point as the device lists them (never null).</summary>
        public static void GetNameUndEinheit(MPSOURCE MP, EMPQ_SETTINGS Config, out string Name, out string Einheit)
        {
            Name = MP.Text ?? String.Empty;
            Einheit = MP.Einheit ?? String.Empty;
        }

        /// <summary>Name of the measuring point ID, or the ID when the device does not offer it.</summary>
        internal static string SourceName(ushort ID, List<MPSOURCE> MPSources, EMPQ_SETTINGS Config)
        {
            MPSOURCE MP = MPSources == null ? null : MPSOURCE.Find(ID, MPSources);
            if (MP == null) return ID.ToString();
            string Name, Einheit;
            GetNameUndEinheit(MP, Config, out Name, out Einheit);
            return Name;
        }

        /// <summary>Name of the time event ID of Config, or the ID when Config has none of it.</summary>
        internal static string TimeEventName(ushort ID, EMPQ_SETTINGS Config)
        {
            TIMEEVENT TE = Config == null ? null : Config.TimeEvents.Find(T => T.ID == ID);
            return TE == null ? ID.ToString() : TE.Name;
        }

        /// <summary>
        /// The SMS services of the UI language: the lines of SMSSERVICES.TXT in the data folder, each
        /// "language;name;service number;protocol" (language "*" = all, protocol a SMSProtocol name;
        /// '#' starts a comment). Without the file the list is empty.
        /// </summary>
        public static List<SMSEntry> ReadSMSServices(CultureInfo Culture)
        {
            List<SMSEntry> Liste = new List<SMSEntry>();
            string Datei = swtools.DataDir + SMSServicesFile;
            if (!File.Exists(Datei)) return Liste;
            foreach (string Zeile in File.ReadAllLines(Datei))
            {
                string[] Teile = Zeile.Split('#')[0].Split(';');
                if (Teile.Length < 4) continue;
                string Sprache = Teile[0].Trim();
                if (Sprache != "*" && !String.Equals(Sprache, Culture.TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase)) continue;
                SMSProtocol Protokoll;
                Enum.TryParse(Teile[3].Trim(), true, out Protokoll);
                Liste.Add(new SMSEntry(Teile[1].Trim(), Teile[2].Trim(), Protokoll));
            }
            return Liste;
        }

        /// <summary>Text of an enum value: resource "Type_&lt;value&gt;" for event and action types, else "&lt;enum&gt;_&lt;value&gt;".</summary>
        public static string EnumText(Enum Wert)
        {
            string Schlüssel = (Wert is EventType || Wert is ActionType ? "Type" : Wert.GetType().Name) + "_" + Wert;
            return ConfigEreignisse_Res.ResourceManager.GetString(Schlüssel, ConfigEreignisse_Res.Culture) ?? Wert.ToString();
        }

        /// <summary>Seconds as whole days, hours, minutes or else seconds ("15 min").</summary>
        public static string IntervalText(uint Sekunden)
        {
            if (Sekunden > 0 && Sekunden % 86400 == 0) return (Sekunden / 86400) + " d";
            if (Sekunden > 0 && Sekunden % 3600 == 0) return (Sekunden / 3600) + " h";
            if (Sekunden > 0 && Sekunden % 60 == 0) return (Sekunden / 60) + " min";
            return Sekunden + " s";
        }

        /// <summary>
        /// True when A and B are of one type and all their public properties but ID and Name are equal;
        /// lists count as equal when their entries are, in order.
        /// </summary>
        internal static bool SameAttributes(object A, object B)
        {
            if (A.GetType() != B.GetType()) return false;
            foreach (PropertyInfo P in A.GetType().GetProperties())
            {
                if (P.Name == "ID" || P.Name == "Name") continue;
                object WA = P.GetValue(A, null), WB = P.GetValue(B, null);
                IList LA = WA as IList, LB = WB as IList;
                if (LA != null && LB != null)
                {
                    if (LA.Count != LB.Count) return false;
                    for (int i = 0; i < LA.Count; i++)
                        if (!SameAttributes(LA[i], LB[i])) return false;
                }
                else if (!Equals(WA, WB)) return false;
            }
            return true;
        }
    }

    /// <summary>An SMS service: the service number and protocol taken over when it is chosen.</summary>
    public class SMSEntry
    {
        public string Name { get; private set; }
        public string ServiceNo { get; private set; }
        public SMSProtocol SMSProtokol { get; private set; }

        public SMSEntry(string Name, string ServiceNo, SMSProtocol SMSProtokol)
        {
            this.Name = Name;
            this.ServiceNo = ServiceNo;
            this.SMSProtokol = SMSProtokol;
        }

        public override string ToString() { return Name; }
    }

    /// <summary>Jumper settings read from the device (data point 50086).</summary>
    public class Jumpers
    {
        public byte RS485_Mode { get; set; }
        public bool DefaultIPAddress_active { get; set; }
        public bool DHCP_active { get; set; }
        /// <summary>Set when the jumpers could not be read.</summary>
        public bool Invalid { get; set; }
    }
}
