// Stand-in for the job classes of the FRAKOCOM device-communication library: a job carries a data
// buffer that Verbindung fills (read) or sends (write); numbers are little-endian, texts code page
// 1252, padded with zero bytes.
using System;
using System.Text;

namespace FRAKOCOM
{
    public abstract class Auftrag
    {
        internal static readonly Encoding Zeichensatz = Encoding.GetEncoding(1252);

        public byte[] Daten;
        public eStatus Status = eStatus.eB_NotYet;
        /// <summary>Free for the caller, e.g. a label of the job.</summary>
        public object Obj;

        public bool IsFertig { get { return Status != eStatus.eB_NotYet; } }

        public byte rByte(int Offset) { return Daten[Offset]; }
        public ushort rUInt16(int Offset) { return BitConverter.ToUInt16(Daten, Offset); }
        public uint rUInt32(int Offset) { return BitConverter.ToUInt32(Daten, Offset); }
        public float rSingle(int Offset) { return BitConverter.ToSingle(Daten, Offset); }
        public string rString() { return rString(0, Daten.Length, false); }

        /// <summary>Text up to the first zero byte; Trim also removes surrounding blanks.</summary>
        public string rString(int Offset, int Länge, bool Trim)
        {
            string s = Zeichensatz.GetString(Daten, Offset, Länge);
            int ende = s.IndexOf('\0');
            if (ende >= 0) s = s.Substring(0, ende);
            return Trim ? s.Trim() : s;
        }

        public void wByte(byte Wert, int Offset) { Daten[Offset] = Wert; }
        public void wUInt32(uint Wert, int Offset) { BitConverter.GetBytes(Wert).CopyTo(Daten, Offset); }
        public void wSingle(float Wert, int Offset) { BitConverter.GetBytes(Wert).CopyTo(Daten, Offset); }

        /// <summary>Writes at most Länge bytes of the text and fills the rest with zero bytes.</summary>
        public void wString(string Wert, int Offset, int Länge)
        {
            byte[] b = Zeichensatz.GetBytes(Wert ?? String.Empty);
            for (int i = 0; i < Länge; i++) Daten[Offset + i] = i < b.Length ? b[i] : (byte)0;
        }
    }

    /// <summary>Reads or writes Länge bytes of register SwNo from byte Offset on of the PNET device at BusAdr.</summary>
    public class Auftrag_PNET : Auftrag
    {
        public byte BusAdr;
        public ushort SwNo;
        public ushort Offset;
        public eRW RW;

        public Auftrag_PNET(byte BusAdr, ushort SwNo, ushort Offset, int Länge, eRW RW)
        {
            this.BusAdr = BusAdr;
            this.SwNo = SwNo;
            this.Offset = Offset;
            this.RW = RW;
            Daten = new byte[Länge];
        }
    }

    /// <summary>A numbered job for the EMIS device the connection is open to; the answer lands in Daten.</summary>
    public class Auftrag_EMIS : Auftrag
    {
        public ushort Auftragsnummer;

        public Auftrag_EMIS(ushort Auftragsnummer)
        {
            this.Auftragsnummer = Auftragsnummer;
            Daten = new byte[0];
        }
    }
}
