// Stand-in for the request classes of the host's SWCOM device-communication layer: a request names a
// data point (SysID) and carries the bytes SWCOM_Base reads into it or writes from it. Numbers are
// little-endian, texts code page 1252 ending at the first zero byte.
using System;
using System.Text;

namespace SWCOM
{
    public abstract class SysAuftrag
    {
        internal static readonly Encoding Zeichensatz = Encoding.GetEncoding(1252);

        public SysID ID { get; private set; }
        public AuftragsTyp Typ { get; private set; }
        public AuftragsStatus Status { get; set; } = AuftragsStatus.NichtGestartet;
        /// <summary>The host's pause between repeated requests; the simulated device answers at once.</summary>
        public TimeSpan MinReadWriteIntervall { get; set; }

        /// <summary>Timeout: the host's time limit; the simulated device answers at once, so it never runs out.</summary>
        protected SysAuftrag(SysID ID, AuftragsTyp Typ, TimeSpan Timeout)
        {
            this.ID = ID;
            this.Typ = Typ;
        }

        /// <summary>Takes the answer to a read from the data point's bytes.</summary>
        internal abstract void Lesen(byte[] Datenpunkt);

        /// <summary>The data point's bytes after this write.</summary>
        internal abstract byte[] Schreiben(byte[] Datenpunkt);

        /// <summary>Copies Bytes into Ziel from Pos on, lengthening Ziel where they reach past its end.</summary>
        internal static void Setzen(ref byte[] Ziel, byte[] Bytes, int Pos)
        {
            if (Ziel.Length < Pos + Bytes.Length) Array.Resize(ref Ziel, Pos + Bytes.Length);
            Bytes.CopyTo(Ziel, Pos);
        }
    }

    public class SysAuftrag_Data : SysAuftrag
    {
        /// <summary>Bytes to write, or the bytes read (from Offset on).</summary>
        public byte[] Data = new byte[0];
        /// <summary>First byte of the data point that is read or written.</summary>
        public int Offset { get; set; }
        /// <summary>Bytes to read; 0 reads up to the end of the data point.</summary>
        public int LengthToRead { get; set; }

        public SysAuftrag_Data(SysID ID, AuftragsTyp Typ, TimeSpan Timeout) : base(ID, Typ, Timeout) { }

        public byte rByte(int Pos) { return Data[Pos]; }
        public ushort rUInt16(int Pos) { return BitConverter.ToUInt16(Data, Pos); }
        public uint rUInt32(int Pos) { return BitConverter.ToUInt32(Data, Pos); }
        public float rSingle(int Pos) { return BitConverter.ToSingle(Data, Pos); }
        public double rDouble(int Pos) { return BitConverter.ToDouble(Data, Pos); }

        public void wByte(byte Wert, int Pos) { Setzen(ref Data, new[] { Wert }, Pos); }
        public void wUInt32(uint Wert, int Pos) { Setzen(ref Data, BitConverter.GetBytes(Wert), Pos); }

        internal override void Lesen(byte[] Datenpunkt)
        {
            int start = Math.Min(Offset, Datenpunkt.Length);
            int anzahl = Datenpunkt.Length - start;
            if (LengthToRead > 0) anzahl = Math.Min(LengthToRead, anzahl);
            Data = new byte[anzahl];
            Array.Copy(Datenpunkt, start, Data, 0, anzahl);
        }

        internal override byte[] Schreiben(byte[] Datenpunkt)
        {
            byte[] neu = (byte[])Datenpunkt.Clone();
            Setzen(ref neu, Data, Offset);
            return neu;
        }
    }

    public class SysAuftrag_String : SysAuftrag
    {
        public string Value { get; set; } = String.Empty;

        public SysAuftrag_String(SysID ID, AuftragsTyp Typ, TimeSpan Timeout) : base(ID, Typ, Timeout) { }

        internal override void Lesen(byte[] Datenpunkt)
        {
            Value = Zeichensatz.GetString(Datenpunkt).Split('\0')[0];
        }

        internal override byte[] Schreiben(byte[] Datenpunkt)
        {
            return Zeichensatz.GetBytes(Value);
        }
    }
}
