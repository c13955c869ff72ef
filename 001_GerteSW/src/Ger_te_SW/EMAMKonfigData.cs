using System;

namespace Geräte_SW
{
    /// <summary>
    /// Input type of an EMAM channel. The order is the device's code (register 0x19 + channel block).
    /// </summary>
    public enum Eingangstyp { U0_10V, I0_20mA, I4_20mA, TNTC, UNDEFINED }

    /// <summary>
    /// Settings of one EMAM channel.
    /// </summary>
    public struct EMAMKanalData
    {
        public bool Aktiv;
        public string Kanalname;        // max. 40 Zeichen
        public string Einheit;          // max. 10 Zeichen
        public float Multiplikator;
        public float Summand;
        public Eingangstyp Typ;
        public byte Dezimalstellen;

        public string EingangstypStr
        {
            get
            {
                switch (Typ)
                {
                    case Eingangstyp.U0_10V: return "0 - 10 V";
                    case Eingangstyp.I0_20mA: return "0 - 20 mA";
                    case Eingangstyp.I4_20mA: return "4 - 20 mA";
                    case Eingangstyp.TNTC: return "NTC";
                    default: return "nicht definiert";
                }
            }
        }

        internal bool IsDifferent(EMAMKanalData K)
        {
            return Aktiv != K.Aktiv || Kanalname != K.Kanalname || Einheit != K.Einheit ||
                   !Multiplikator.Equals(K.Multiplikator) || !Summand.Equals(K.Summand) ||
                   Typ != K.Typ || Dezimalstellen != K.Dezimalstellen;
        }
    }

    /// <summary>
    /// Configuration of an EMAM device: general settings and 8 channels. Saved and loaded as XML.
    /// </summary>
    public class EMAMKonfigData
    {
        public const int AnzahlKanäle = 8;

        public string Geraetename;
        public uint Intervalldauer;         // Sekunden, 0 = aus
        public uint ErsterZeitstempel;      // Sekunden seit 1980
        public EMAMKanalData[] EMAMAllKanalData;

        public EMAMKonfigData()
        {
            Init();
        }

        /// <summary>
        /// Default values: device name from the settings, channels "Kanal n", inactive, 0-10 V, factor 1.
        /// </summary>
        public void Init()
        {
            Geraetename = Properties.Settings.Default.DefaultGerätename;
            Intervalldauer = 0;
            ErsterZeitstempel = 0;
            EMAMAllKanalData = new EMAMKanalData[AnzahlKanäle];
            for (int i = 0; i < AnzahlKanäle; i++)
            {
                EMAMAllKanalData[i].Kanalname = String.Format(EMAMcfg.KanalDefaultName, i + 1);
                EMAMAllKanalData[i].Einheit = String.Empty;
                EMAMAllKanalData[i].Multiplikator = 1.0f;
                EMAMAllKanalData[i].Typ = Eingangstyp.U0_10V;
            }
        }

        public void CopyFrom(EMAMKonfigData K)
        {
            Geraetename = K.Geraetename;
            Intervalldauer = K.Intervalldauer;
            ErsterZeitstempel = K.ErsterZeitstempel;
            EMAMAllKanalData = (EMAMKanalData[])K.EMAMAllKanalData.Clone();
        }

        public bool IsDifferent(EMAMKonfigData K)
        {
            if (Geraetename != K.Geraetename || Intervalldauer != K.Intervalldauer ||
                ErsterZeitstempel != K.ErsterZeitstempel || EMAMAllKanalData.Length != K.EMAMAllKanalData.Length)
                return true;
            for (int i = 0; i < EMAMAllKanalData.Length; i++)
            {
                if (EMAMAllKanalData[i].IsDifferent(K.EMAMAllKanalData[i]))
                    return true;
            }
            return false;
        }
    }
}
