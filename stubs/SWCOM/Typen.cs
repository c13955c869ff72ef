// Stand-in for the types of the host's SWCOM device-communication layer (devices, request kinds and
// states, measuring-point sources, history entries): only the members EMMC_Controls and EMPQ_Control use.
using System;
using System.Collections.Generic;

namespace SWCOM
{
    /// <summary>
    /// Ordered: failures are negative, then Unknown, then the states of a request still running,
    /// then success. Several names of the host stand for one state.
    /// </summary>
    public enum AuftragsStatus
    {
        Timeout = -3,
        FehlerBereich = -2,
        Incomplete = -1,
        Unknown = 0,
        Unbekannt = Unknown,
        Idle,
        Ready,
        NichtGestartet,
        Wartet,
        Angesendet,
        LaeuftInit,
        Ausführung_läuft,
        Busy,
        OK,
        Done = OK,
        Fertig = OK,
        Erfolgreich = OK,
        OK_solange_vorrat = OK,
        Daten_gesendet = OK
    }

    /// <summary>Schreiben writes the data point, every other kind reads it.</summary>
    public enum AuftragsTyp { Schreiben, Lesen, LesenZR, DataRequest, Status, Parameter_Lesen, Ringpuffer, Read_ExtraWordTeil1 }

    /// <summary>The data point a counter reset is written to (one byte: which counter).</summary>
    public enum ResetType : ushort { Workingcounter = 50130, Hourmeter = 50131 }

    /// <summary>One kind of value under the spellings of the different callers.</summary>
    public enum ValueType
    {
        BOOL,
        FloatValue,
        COSPHI,
        Binary = BOOL,
        BoolValue = BOOL,
        bool_type = BOOL,
        measure_type = FloatValue,
        str_type = COSPHI
    }

    public enum TriggerWhen { Lower, Greater }

    public enum RaiseEventWhen { Coming, Going, ComingAndGoing }

    public class IPR_Response
    {
        /// <summary>Counter selection written by a counter reset.</summary>
        public enum Zählertyp : byte
        {
            Gesamt = 85,
            Eingang1 = 129,
            Eingang2,
            Eingang3,
            Wirkarbeit_Summe,
            Wirkarbeit_Rück,
            Blindarbeit
        }
    }

    /// <summary>Address of a data point: bus coupler, device, data point number.</summary>
    public struct SysID
    {
        internal readonly byte BK, GR;
        internal readonly ushort DP;

        public SysID(byte BK, byte GR, ushort DP)
        {
            this.BK = BK;
            this.GR = GR;
            this.DP = DP;
        }

        public override string ToString() { return String.Format("{0}/{1}/{2}", BK, GR, DP); }
    }

    public class Buskoppler
    {
        public byte ID { get; set; }
    }

    public class Gerät
    {
        public Buskoppler BK { get; set; } = new Buskoppler();
        public byte ID { get; set; }
        public string Name { get; set; } = String.Empty;
        public ushort Version { get; set; }
        public uint TypNr { get; set; }
        public bool ServiceModeActive { get; set; }
    }

    public class Gerät_PNET : Gerät
    {
        public DateTime TimeUntilNewPasswordCheck { get; set; }
    }

    /// <summary>A measuring point a device offers as source of values, alarms and recordings.</summary>
    public class MPSOURCE
    {
        public ushort ID { get; set; }
        public string Text { get; set; } = String.Empty;
        public string Group { get; set; } = String.Empty;
        public string GroupName { get; set; } = String.Empty;
        /// <summary>"*" stands for the configured power unit.</summary>
        public string Einheit { get; set; } = String.Empty;
        public bool isAnalog { get; set; }
        public bool isMeter { get; set; }
        public bool isAlarm { get; set; }
        public bool Available { get; set; }
        public double Analog_Min { get; set; }
        public double Analog_Max { get; set; }
        public ValueType Type { get; set; }

        public static MPSOURCE Find(ushort ID, List<MPSOURCE> Sources)
        {
            return Sources.Find(s => s.ID == ID);
        }

        public override string ToString() { return Text; }
    }

    /// <summary>Key of a history entry, ordered by ID, then time (UTC).</summary>
    public class MWSKey : IComparable<MWSKey>
    {
        public ushort ID { get; set; }
        public DateTime TimeStamp { get; set; }

        public int CompareTo(MWSKey other)
        {
            int c = ID.CompareTo(other.ID);
            return c != 0 ? c : TimeStamp.CompareTo(other.TimeStamp);
        }
    }

    /// <summary>One value of the device's history; Status 0, 2, 3 valid, 1 invalid.</summary>
    public class MWSEntry
    {
        public MWSKey Key { get; private set; }
        public double Value { get; set; }
        public byte Status { get; set; }
        public double? Offset { get; set; }

        internal MWSEntry(MWSKey Key, double Value, byte Status)
        {
            this.Key = Key;
            this.Value = Value;
            this.Status = Status;
        }

        /// <summary>A copy with its own key, so the copy's time can change while the original stays keyed.</summary>
        public MWSEntry(MWSEntry Quelle)
            : this(new MWSKey { ID = Quelle.Key.ID, TimeStamp = Quelle.Key.TimeStamp }, Quelle.Value, Quelle.Status)
        {
            Offset = Quelle.Offset;
        }
    }
}
