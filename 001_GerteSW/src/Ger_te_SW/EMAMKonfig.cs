/*
 * Holds an EMAM device configuration and moves it between a file, the device on a bus connection,
 * and a printed page. The write methods build one write request per setting from the shared DATA
 * object and send the requests in turn through CON, stopping at the first status that is not ok.
 * The read methods mirror this and fill a fresh object, which is copied into DATA only after every
 * read succeeded. SavedDATA is a snapshot taken by ResetChanged, so Changed reports edits made
 * since then. Two static helpers convert between a channel's scale pair and its displayed minimum
 * and maximum, and printing uses one of them.
 */
using System;
using FRAKOCOM;
using System.Drawing.Printing;
using System.Drawing;

namespace Geräte_SW
{
    public class EMAMKonfig
    {
        #region Konfigurationsdaten des Gerätes

        /// <summary>
        /// Each setting is addressed by a number (cSWNo_) and a byte offset inside it (cOffs_); the
        /// length noted beside each pair is the byte count used when requests are built.
        /// </summary>
        public const UInt16 cSWNo_Gerätename = 0x02;
        public const UInt16 cOffs_Gerätename = 0;                      // Länge = 40

        public const UInt16 cSWNo_IntervallDauer = 0xA0;                // Einzelwert in Sekunden, 0=aus
        public const UInt16 cOffs_IntervallDauer = 0;                  // Länge = 4

        /// <summary>
        /// Shares number 0xA0 with the interval duration and sits right after its four bytes, at
        /// offset 4.
        /// </summary>
        public const UInt16 cSWNo_ErsterZeitstempel = 0xA0;             // ein ErsterZeitstempel (globale Zeit
        public const UInt16 cOffs_ErsterZeitstempel = 4;              // Länge = 4


        /// <summary>
        /// The channel-1 numbers below are bases: the per-channel methods add (Kanal-1)*16, so for
        /// channel 3 the active flag is 0x13 + 2*16 = 0x33.
        /// </summary>
        public const UInt16 cSWNo_Kanal1Aktiv = 0x13;                  // Einzelwert, Kanal Aktiv
        public const UInt16 cOffs_KanalAktiv = 0;                     // Länge = 1
        public const UInt16 cSWNo_Kanal1Name = 0x11;                    // Einzelwert, Kanalname
        public const UInt16 cOffs_KanalName = 0;                       // Länge = 40
        public const UInt16 cSWNo_Kanal1Einheit = 0x12;                    // Einzelwert, Kanaleinheit
        public const UInt16 cOffs_KanalEinheit = 0;                      // Länge = 10

        public const UInt16 cSWNo_Kanal1Multiplikator = 0x14;   // Einzelwert, Kanalmultiplikator
        public const UInt16 cOffs_KanalMultiplikator = 0;               // Länge = 4
        /// <summary>
        /// Multiplier and summand share number 0x14, with the summand four bytes after the
        /// multiplier.
        /// </summary>
        public const UInt16 cSWNo_Kanal1Summand = 0x14;        // Einzelwert, Kanalsummand
        public const UInt16 cOffs_KanalSummand = 0x04;               // Länge = 4

        public const UInt16 cSWNo_Kanal1Typ = 0x19;                 // Einzelwert, Kanaltyp
        public const UInt16 cOffs_KanalTyp = 0;                       // Länge = 1

        public const UInt16 cSWNo_Kanal1Dezimalstellen = 0x1D;                 // Einzelwert, Kanaldezimalstellen
        public const UInt16 cOffs_KanalDezimalstellen = 0;                       // Länge = 1
        #endregion Konfigurationsdaten des Gerätes

        #region Properties

        /// <summary>
        /// DATA is the working configuration, SavedDATA the snapshot that Changed compares against,
        /// and CON the connection that every request goes through.
        /// </summary>
        private EMAMKonfigData DATA;
        private EMAMKonfigData SavedDATA;
        private Verbindung CON;

        #endregion Properties

        #region Initialisierung
        /// <summary>
        /// Stores the given DATA and CON; every later save, write, print and change check works on
        /// this stored DATA. SavedDATA starts as a freshly constructed object until ResetChanged is
        /// first called.
        /// </summary>
        public EMAMKonfig(ref EMAMKonfigData DATA, ref Verbindung CON)
	    {
            this.DATA = DATA;
            this.CON  = CON;

            SavedDATA = new EMAMKonfigData();
	    }

        #endregion Initialisierung

        #region SaveToFile / LoadFromFile etc.

        /// <summary>
        /// Returns the exception instead of throwing it. Only a successful save updates the
        /// snapshot, so after a failed save Changed still reports any earlier edits.
        /// </summary>
        public Exception SaveToFile(string Filename)
        {
            Exception ex = GeräteKonfiguration.Konfiguration.SaveToFile(Filename, DATA);
            if (ex == null)
            {
                ResetChanged();
            }
            return ex;
        }
        /// <summary>
        /// Returns the exception instead of throwing it. On failure DATA is reset with Init rather
        /// than left partly loaded, and either way the snapshot is taken afterwards, so the loaded
        /// or reset state becomes the new baseline for Changed.
        /// </summary>
        public Exception LoadFromFile(string Filename)
        {
            object Config = null;
            Exception ex = GeräteKonfiguration.Konfiguration.LoadFromFile(Filename, typeof(EMAMKonfigData), out Config);

            if (ex == null)
            {
                // Copies into the existing DATA instead of replacing the field.
                this.DATA.CopyFrom((EMAMKonfigData)Config);
            }
            else
            {
                this.DATA.Init();
            }
            ResetChanged();
            return ex;
        }

        #endregion SaveToFile / LoadFromFile etc.

        #region Read / Write

        /// <summary>
        /// Sends the device name (40 bytes), the interval duration and the first timestamp (4 bytes
        /// each) as three separate write requests in that order. A failing request stops the
        /// sequence: settings before it are already on the device, and those after it are not sent.
        /// </summary>
        public eStatus WriteAllgemeineEinstellungen(Byte BusAdr)
        {
            // Auftrag_PNET
            Auftrag_PNET Auftrag1 = new Auftrag_PNET(BusAdr, cSWNo_Gerätename, cOffs_Gerätename, 40, eRW.SchreibeSW);
            Auftrag_PNET Auftrag2 = new Auftrag_PNET(BusAdr, cSWNo_IntervallDauer, cOffs_IntervallDauer, 4, eRW.SchreibeSW);
            Auftrag_PNET Auftrag5 = new Auftrag_PNET(BusAdr, cSWNo_ErsterZeitstempel, cOffs_ErsterZeitstempel, 4, eRW.SchreibeSW);
            
            // All buffers are filled before anything is sent, so the values written are those in
            // DATA at the time of the call.
            Auftrag1.wString(this.DATA.Geraetename, cOffs_Gerätename, 40);
            Auftrag2.wUInt32(this.DATA.Intervalldauer, cOffs_IntervallDauer);
            Auftrag5.wUInt32(this.DATA.ErsterZeitstempel, 0);

            eStatus ret = this.CON.DoAuftrag(Auftrag1);
            if (ret != eStatus.ok)
                return ret;

            ret = this.CON.DoAuftrag(Auftrag2);
            if (ret != eStatus.ok)
                return ret;

            ret = this.CON.DoAuftrag(Auftrag5);
            if (ret != eStatus.ok)
                return ret;


            return ret;

        }
        /// <summary>
        /// Kanal is 1-based: it selects array element Kanal-1 and shifts each base number by
        /// (Kanal-1)*16. It must lie between 1 and the length of the channel array.
        /// </summary>
        public eStatus WriteKanaleinstellungen(Byte BusAdr, Byte Kanal)
        {
            // Example for Kanal 2: the shift is 16, so the name moves from 0x11 to 0x21 and
            // multiplier/summand from 0x14 to 0x24.
            UInt16 SWNoKanalAktiv = (UInt16)(cSWNo_Kanal1Aktiv+(Kanal-1)*16);
            UInt16 SWNoKanalName = (UInt16)(cSWNo_Kanal1Name+(Kanal-1)*16);
            UInt16 SWNoKanalEinheit = (UInt16)(cSWNo_Kanal1Einheit+(Kanal-1)*16);
            UInt16 SWNoKanalMultiplikator = (UInt16)(cSWNo_Kanal1Multiplikator+(Kanal-1)*16);
            UInt16 SWNoKanalSummand = (UInt16)(cSWNo_Kanal1Summand+(Kanal-1)*16);
            UInt16 SWNoKanalTyp = (UInt16)(cSWNo_Kanal1Typ+(Kanal-1)*16);
            UInt16 SWNoKanalDezimalstellen = (UInt16)(cSWNo_Kanal1Dezimalstellen+(Kanal-1)*16);
            // Auftrag_PNET
            Auftrag_PNET Auftrag1 = new Auftrag_PNET(BusAdr, SWNoKanalAktiv, cOffs_KanalAktiv, 1, eRW.SchreibeSW);
            // The name length comes from PNETEMAM.LängeKanalnamen, while the unit is fixed at 10
            // bytes.
            Auftrag_PNET Auftrag2 = new Auftrag_PNET(BusAdr, SWNoKanalName, cOffs_KanalName, PNETEMAM.LängeKanalnamen, eRW.SchreibeSW);
            Auftrag_PNET Auftrag3 = new Auftrag_PNET(BusAdr, SWNoKanalEinheit, cOffs_KanalEinheit, 10, eRW.SchreibeSW);
            Auftrag_PNET Auftrag4 = new Auftrag_PNET(BusAdr, SWNoKanalMultiplikator, cOffs_KanalMultiplikator, 4, eRW.SchreibeSW);
            Auftrag_PNET Auftrag5 = new Auftrag_PNET(BusAdr, SWNoKanalSummand, cOffs_KanalSummand, 4, eRW.SchreibeSW);
            Auftrag_PNET Auftrag6 = new Auftrag_PNET(BusAdr, SWNoKanalTyp, cOffs_KanalTyp, 1, eRW.SchreibeSW);
            Auftrag_PNET Auftrag7 = new Auftrag_PNET(BusAdr, SWNoKanalDezimalstellen, cOffs_KanalDezimalstellen, 1, eRW.SchreibeSW);

            EMAMKanalData EMAM = this.DATA.EMAMAllKanalData[Kanal-1];

            // The active flag is sent as one byte, 1 for active and 0 for inactive; the type enum
            // is narrowed to its byte value.
            Auftrag1.wByte((Byte)(EMAM.Aktiv ? 1 : 0), cOffs_KanalAktiv);
            Auftrag2.wString(EMAM.Kanalname, cOffs_KanalName, PNETEMAM.LängeKanalnamen);
            Auftrag3.wString(EMAM.Einheit, cOffs_KanalEinheit, 10);
            Auftrag4.wSingle(EMAM.Multiplikator, cOffs_KanalMultiplikator);
            Auftrag5.wSingle(EMAM.Summand, 0);
            Auftrag6.wByte((Byte)EMAM.Typ, cOffs_KanalTyp);
            Auftrag7.wByte(EMAM.Dezimalstellen, cOffs_KanalDezimalstellen);

            // The seven requests go out in the order they were built. The first non-ok status is
            // returned at once, and the remaining settings of this channel are not written.
            eStatus ret = this.CON.DoAuftrag(Auftrag1);
            if (ret != eStatus.ok)
                return ret;
            ret = this.CON.DoAuftrag(Auftrag2);
            if (ret != eStatus.ok)
                return ret;
            ret = this.CON.DoAuftrag(Auftrag3);
            if (ret != eStatus.ok)
                return ret;
            ret = this.CON.DoAuftrag(Auftrag4);
            if (ret != eStatus.ok)
                return ret;
            ret = this.CON.DoAuftrag(Auftrag5);
            if (ret != eStatus.ok)
                return ret;

            ret = this.CON.DoAuftrag(Auftrag6);
            if (ret != eStatus.ok)
                return ret;
            ret = this.CON.DoAuftrag(Auftrag7);
            if (ret != eStatus.ok)
                return ret;

            return ret;

        }
        /// <summary>
        /// General settings go first, then channels 1 to AnzahlKanäle in ascending order. Any
        /// failure aborts, so the device may then hold a mix of new and old values.
        /// </summary>
        public eStatus WriteToDevice(Byte BusAdr)
        {
            eStatus ret = WriteAllgemeineEinstellungen(BusAdr);
            if (ret != eStatus.ok)
                return ret;

            for (Byte Kanal = 1; Kanal <= EMAMKonfigData.AnzahlKanäle; Kanal++)
            {
                ret = this.WriteKanaleinstellungen(BusAdr, Kanal);
                if (ret != eStatus.ok)
                    return ret;
            }
                
            return eStatus.ok;
        }

        /// <summary>
        /// Sends three read requests and copies their results into K only after all three succeed;
        /// an early return leaves K unchanged.
        /// </summary>
        public eStatus ReadAllgemeineEinstellungen(Byte BusAdr, ref EMAMKonfigData K)
        {
            // Auftrag_PNET
            Auftrag_PNET Auftrag1 = new Auftrag_PNET(BusAdr, cSWNo_Gerätename, cOffs_Gerätename, 40, eRW.LießSW);
            Auftrag_PNET Auftrag2 = new Auftrag_PNET(BusAdr, cSWNo_IntervallDauer, cOffs_IntervallDauer, 4, eRW.LießSW);
            Auftrag_PNET Auftrag5 = new Auftrag_PNET(BusAdr, cSWNo_ErsterZeitstempel, cOffs_ErsterZeitstempel, 4, eRW.LießSW);

            eStatus ret = this.CON.DoAuftrag(Auftrag1);
            if (ret != eStatus.ok)
                return ret;

            ret = this.CON.DoAuftrag(Auftrag2);
            if (ret != eStatus.ok)
                return ret;

            ret = this.CON.DoAuftrag(Auftrag5);
            if (ret != eStatus.ok)
                return ret;

            // Surrounding whitespace and padding spaces are trimmed from the text fields.
            K.Geraetename = Auftrag1.rString().Trim();
            K.Intervalldauer = Auftrag2.rUInt32(cOffs_IntervallDauer);
            K.ErsterZeitstempel = Auftrag5.rUInt32(0);

            return ret; 
        }

        /// <summary>
        /// Reads the seven settings of one channel into KD. Unlike the general read, invalid values
        /// do not abort it: a bad multiplier or summand becomes 1 or 0 and a bad type becomes
        /// UNDEFINED. The status reports the problem, and all other fields are still filled.
        /// </summary>
        public eStatus ReadKanaleinstellungen(Byte BusAdr, Byte Kanal, ref EMAMKanalData KD)
        {
            UInt16 SWNoKanalAktiv = (UInt16)(cSWNo_Kanal1Aktiv + (Kanal - 1) * 16);
            UInt16 SWNoKanalName = (UInt16)(cSWNo_Kanal1Name + (Kanal - 1) * 16);
            UInt16 SWNoKanalEinheit = (UInt16)(cSWNo_Kanal1Einheit + (Kanal - 1) * 16);
            UInt16 SWNoKanalMultiplikator = (UInt16)(cSWNo_Kanal1Multiplikator + (Kanal - 1) * 16);
            UInt16 SWNoKanalSummand = (UInt16)(cSWNo_Kanal1Summand + (Kanal - 1) * 16);
            UInt16 SWNoKanalTyp = (UInt16)(cSWNo_Kanal1Typ + (Kanal - 1) * 16);
            UInt16 SWNoKanalDezimalstellen = (UInt16)(cSWNo_Kanal1Dezimalstellen + (Kanal - 1) * 16);

            // Auftrag_PNET
            Auftrag_PNET Auftrag1 = new Auftrag_PNET(BusAdr, SWNoKanalAktiv, cOffs_KanalAktiv, 1, eRW.LießSW);
            Auftrag_PNET Auftrag2 = new Auftrag_PNET(BusAdr, SWNoKanalName, cOffs_KanalName, PNETEMAM.LängeKanalnamen, eRW.LießSW);
            Auftrag_PNET Auftrag3 = new Auftrag_PNET(BusAdr, SWNoKanalEinheit, cOffs_KanalEinheit, 10, eRW.LießSW);
            Auftrag_PNET Auftrag4 = new Auftrag_PNET(BusAdr, SWNoKanalMultiplikator, cOffs_KanalMultiplikator, 4, eRW.LießSW);
            Auftrag_PNET Auftrag5 = new Auftrag_PNET(BusAdr, SWNoKanalSummand, cOffs_KanalSummand, 4, eRW.LießSW);
            Auftrag_PNET Auftrag6 = new Auftrag_PNET(BusAdr, SWNoKanalTyp, cOffs_KanalTyp, 1, eRW.LießSW);
            Auftrag_PNET Auftrag7 = new Auftrag_PNET(BusAdr, SWNoKanalDezimalstellen, cOffs_KanalDezimalstellen, 1, eRW.LießSW);

            eStatus ret = this.CON.DoAuftrag(Auftrag1);
            if (ret != eStatus.ok) return ret;
            ret = this.CON.DoAuftrag(Auftrag2);
            if (ret != eStatus.ok) return ret;
            ret = this.CON.DoAuftrag(Auftrag3);
            if (ret != eStatus.ok) return ret;
            ret = this.CON.DoAuftrag(Auftrag4);
            if (ret != eStatus.ok) return ret;
            ret = this.CON.DoAuftrag(Auftrag5);
            if (ret != eStatus.ok) return ret;
            ret = this.CON.DoAuftrag(Auftrag6);
            if (ret != eStatus.ok) return ret;
            ret = this.CON.DoAuftrag(Auftrag7);
            if (ret != eStatus.ok) return ret;

            // Any nonzero byte counts as active.
            KD.Aktiv = (Auftrag1.rByte(cOffs_KanalAktiv) > 0) ? true : false;
            KD.Kanalname = Auftrag2.rString().Trim();
            KD.Einheit = Auftrag3.rString().Trim();

            Single SingleWert = Auftrag4.rSingle(cOffs_KanalMultiplikator);
            // CheckSingle decides whether the raw float is usable. If it is not, the neutral
            // multiplier 1.0 is stored, so scaling with it and a summand of 0 leaves values
            // unchanged.
            if (SWTOOLS.swtools.CheckSingle(SingleWert))
            {
                KD.Multiplikator = Auftrag4.rSingle(cOffs_KanalMultiplikator);
            }
            else
            {
                KD.Multiplikator = 1.0f;
                // ret is overwritten rather than returned here, so a later check can replace this
                // status; the caller sees the last failure found.
                ret = eStatus.GeraetInternerFehler;
            }
            SingleWert = Auftrag5.rSingle(0);
            if (SWTOOLS.swtools.CheckSingle(SingleWert))
            {
                KD.Summand = Auftrag5.rSingle(0);
            }
            else
            {
                KD.Summand = 0.0f;
                ret = eStatus.GeraetInternerFehler;
            }
            // A failed conversion of the type byte yields UNDEFINED and the status ConfigDatenCRC.
            try
            {
                KD.Typ = ((Eingangstyp)(Auftrag6.rByte(cOffs_KanalTyp)));
            }
            catch
            {
                KD.Typ = Eingangstyp.UNDEFINED;
                ret = eStatus.ConfigDatenCRC;
            }
            // Decimal places are taken as read, without any check.
            KD.Dezimalstellen = Auftrag7.rByte(cOffs_KanalDezimalstellen);

            return ret;
        }
        /// <summary>
        /// Reads into a temporary object and copies it into DATA only when every read returns ok,
        /// so a non-ok status leaves DATA as it was. A channel with replaced invalid values also
        /// returns a non-ok status, so it stops the read as well.
        /// </summary>
        public eStatus ReadFromDevice(Byte BusAdr)
        {
            EMAMKonfigData K = new EMAMKonfigData();
            eStatus ret = this.ReadAllgemeineEinstellungen(BusAdr, ref K);
            if (ret != eStatus.ok)
                return ret;
            for (Byte Kanal = 1; Kanal <= EMAMKonfigData.AnzahlKanäle; Kanal++)
            {
                // The array element is passed by ref, so each channel is filled directly inside K.
                ret = this.ReadKanaleinstellungen(BusAdr, Kanal, ref K.EMAMAllKanalData[Kanal - 1]);
                if (ret != eStatus.ok)
                    return ret;
            }

            // The snapshot is not reset here, so device values that differ from the last saved or
            // loaded state make Changed true.
            DATA.CopyFrom(K);

            return eStatus.ok;
        }
        #endregion Read / Write

        /// <summary>
        /// True when DATA differs from the snapshot taken at the last save, load or ResetChanged.
        /// </summary>
        public bool Changed
        {
            get
            {
                return this.DATA.IsDifferent(SavedDATA); ;
            }
        }
        /// <summary>
        /// Copies DATA into the snapshot, making the current state the new baseline.
        /// </summary>
        public void ResetChanged()
        {
            this.SavedDATA.CopyFrom(this.DATA);
        }


        /// <summary>
        /// Maps a channel type's raw input range through value = raw * Mul + Add. Raw limits:
        /// 0..10000 for U0_10V, 0..20000 for I0_20mA, -5000..15000 for TNTC, 4000..20000 for
        /// I4_20mA; any other type gives the fixed range 0..1. Example: I4_20mA with Mul 0.01 and
        /// Add -40 gives 0 to 160.
        /// </summary>
        public static void GetMinMaxAnzeigewert(Eingangstyp E, float Mul, float Add,
                                        out float AnzeigewertMin, out float AnzeigewertMax)
        {
            switch (E)
            {
                case Eingangstyp.U0_10V:
                    AnzeigewertMin = 0.0f * Mul + Add;
                    AnzeigewertMax = 10000.0f * Mul + Add;
                    break;
                case Eingangstyp.I0_20mA:
                    AnzeigewertMin = 0.0f * Mul + Add;
                    AnzeigewertMax = 20000.0f * Mul + Add;
                    break;
                case Eingangstyp.TNTC:
                    AnzeigewertMin = -5000.0f * Mul + Add;
                    AnzeigewertMax = 15000.0f * Mul + Add;
                    break;
                case Eingangstyp.I4_20mA:
                    AnzeigewertMin = 4000.0f * Mul + Add;
                    AnzeigewertMax = 20000.0f * Mul + Add;
                    break;
                default:
                    AnzeigewertMin = 0.0f;
                    AnzeigewertMax = 1.0f;
                    break;
            }
        }
        /// <summary>
        /// Inverse of GetMinMaxAnzeigewert: it uses the same raw limits and solves for the line
        /// through (MinValue, AnzeigeWertMin) and (MaxValue, AnzeigeWertMax). For types without a
        /// range it returns false with Mul 1 and Add 0.
        /// </summary>
        public static bool GetMulAdd(Eingangstyp E,
                                        float AnzeigeWertMin, float AnzeigeWertMax,
                                        out float Mul, out float  Add)
        {
            int MinValue;
            int MaxValue;

            switch (E)
            {
                case Eingangstyp.U0_10V:
                    MinValue = 0000;
                    MaxValue = 10000;
                    break;
                case Eingangstyp.I0_20mA:
                    MinValue = 0000;
                    MaxValue = 20000;
                    break;
                case Eingangstyp.TNTC:
                    MinValue = -5000;
                    MaxValue = 15000;
                    break;
                case Eingangstyp.I4_20mA:
                    MinValue = 4000;
                    MaxValue = 20000;
                    break;
                default:
                    Mul = 1.0f;
                    Add = 0.0f;
                    return false;
            }
            try
            {
                // Example for I4_20mA with display 0..160: Mul = 160/16000 = 0.01 and Add =
                // (0*20000 - 160*4000)/16000 = -40, which matches the example of
                // GetMinMaxAnzeigewert.
                Mul = (AnzeigeWertMax - AnzeigeWertMin) / (float)(MaxValue - MinValue);
                Add = (AnzeigeWertMin * (float)MaxValue - AnzeigeWertMax * (float)MinValue) / (float)(MaxValue - MinValue);
                return true;
            }
            catch (Exception)
            {
                Mul = 0.0f; Add = 0.0f;
                return false;
            }
        }

        #region Print stuff

        /// <summary>
        /// Converts a position given in thousandths of the printable width into a page x
        /// coordinate, so 500 is the middle of the margin area. The product is divided as integers,
        /// which drops the fraction before the margin offset is added. It reads e, which Print sets
        /// first.
        /// </summary>
        private float pWdith(int prom)
        {
            Rectangle Rect = this.e.MarginBounds;
            return (Rect.Width * prom) / 1000 + e.MarginBounds.X;
        }
       
        /// <summary>
        /// Same as pWdith for the vertical direction, relative to the top margin.
        /// </summary>
        private float pHeigth(int prom)
        {
            Rectangle Rect = this.e.MarginBounds;
            return (Rect.Height * prom) / 1000 + e.MarginBounds.Y;
        }

        /// <summary>
        /// Page arguments of the current Print call, kept so the coordinate helpers can reach the
        /// margins.
        /// </summary>
        private PrintPageEventArgs e;

        /// <summary>
        /// Draws one page: a frame at the margins, a header with device name, optional file name
        /// and current date, the general settings, and then each channel's name, unit, display
        /// range and input type. Vertical positions are tracked in Zeile as thousandths of the
        /// margin height. HasMorePages is not set here, so everything goes on this one page.
        /// </summary>
        public void Print(string Filename, PrintPageEventArgs e)
        {
            this.e = e;
            Graphics g = e.Graphics;

            Pen P1 = new Pen(Brushes.Black, 1.0f);
            Pen P2 = new Pen(Brushes.Black, 2.0f);
            Pen P3 = new Pen(Brushes.Black, 3.0f);

            Font FontH = new Font("Arial", 16, FontStyle.Bold);
            Font Font1 = new Font("Arial", 12, FontStyle.Regular);
            Font Font2 = new Font("Arial", 8, FontStyle.Regular);

            // Rahmen am Rand
            g.DrawRectangle(P2, e.MarginBounds.X, e.MarginBounds.Y, e.MarginBounds.Width, e.MarginBounds.Height);

            // Linien

            // Linie über Kopfspalten
            g.DrawLine(P1, pWdith(0), pHeigth(62), pWdith(1000), pHeigth(62));
            // Linie Datum/Version
            g.DrawLine(P1, pWdith(700), pHeigth(0), pWdith(700), pHeigth(62));

            // Spalteneinträge

            // Kopf
            int Zeile = 10;
            // The heading uses the default device name from the application settings, not
            // DATA.Geraetename, which is printed further down.
            g.DrawString(String.Format(EMAMcfg.PrintHeader, Properties.Settings.Default.DefaultGerätename), FontH, Brushes.Black, pWdith(20), pHeigth(Zeile));
            Zeile += 25;
            // The file name line and its extra spacing appear only when Filename is not empty.
            if (Filename != String.Empty)
            {
                g.DrawString(String.Format(EMAMcfg.PrintFilename, System.IO.Path.GetFileName(Filename)), Font1, Brushes.Black, pWdith(20), pHeigth(Zeile));
                Zeile += 37;
            }
            // The date is drawn at a fixed height, right of the vertical line at 700, independent
            // of Zeile.
            g.DrawString(String.Format(EMAMcfg.PrintDatum, DateTime.Now), Font2, Brushes.Black, pWdith(720), pHeigth(25));

            // Reset to 72, just below the header line at 62, whether or not the file name was
            // printed.
            Zeile = 72;
            g.DrawString(EMAMcfg.PrintAllgemeineEinstellungen, FontH, Brushes.Black, pWdith(20), pHeigth(Zeile));
            Zeile += 37;
            g.DrawString(EMAMcfg.PrintAllgemGeraeteName, Font1, Brushes.Black, pWdith(20), pHeigth(Zeile));
            g.DrawString(DATA.Geraetename, Font1, Brushes.Blue, pWdith(250), pHeigth(Zeile));
            Zeile += 20; 
            g.DrawString(EMAMcfg.PrintAllgemIntervalldauer, Font1, Brushes.Black, pWdith(20), pHeigth(Zeile));
            g.DrawString(DATA.Intervalldauer + EMAMcfg.PrintAllgemSekunden, Font1, Brushes.Blue, pWdith(250), pHeigth(Zeile));
            Zeile += 20; 
            g.DrawString(EMAMcfg.PrintAllgemErsterZeitstempel, Font1, Brushes.Black, pWdith(20), pHeigth(Zeile));
            // The stored first timestamp is converted by Time1980ToTime and shown in local time.
            g.DrawString(SWTOOLS.swtools.Time1980ToTime(DATA.ErsterZeitstempel).ToLocalTime().ToString(), Font1, Brushes.Blue, pWdith(250), pHeigth(Zeile));
            Zeile += 20;

            // Linie vor Kanaldaten
            g.DrawLine(P1, pWdith(0), pHeigth(Zeile), pWdith(1000), pHeigth(Zeile));
            Zeile += 10;

            g.DrawString(EMAMcfg.PrintKanaleinstellungen, FontH, Brushes.Black, pWdith(20), pHeigth(Zeile));
            
            // Iterates the whole channel array, so the printout follows its length rather than
            // AnzahlKanäle.
            for (int i = 0; i < DATA.EMAMAllKanalData.Length; i++)
            {
                EMAMKanalData EMAM = DATA.EMAMAllKanalData[i];

                Brush BS, BE;
                // Inactive channels are printed in light gray for both labels and values.
                if (EMAM.Aktiv)
                {
                    BS = Brushes.Black;
                    BE = Brushes.Blue;
                }
                else
                {
                    BS = Brushes.LightGray;
                    BE = Brushes.LightGray;
                }

                // Each channel block starts 37 thousandths lower, and its heading stays black
                // whether or not the channel is active.
                Zeile += 37; g.DrawString(String.Format(EMAMcfg.KanalDefaultName + ":", i + 1), Font1, Brushes.Black, pWdith(20), pHeigth(Zeile));
                g.DrawString(EMAMcfg.PrintKanalName, Font1, BS, pWdith(250), pHeigth(Zeile));
                g.DrawString(EMAM.Kanalname, Font1, BE, pWdith(500), pHeigth(Zeile));

                Zeile += 20; g.DrawString(EMAMcfg.PrintKanalEinheit, Font1, BS, pWdith(250), pHeigth(Zeile));
                g.DrawString(EMAM.Einheit, Font1, BE, pWdith(500), pHeigth(Zeile));

                float MinValue, MaxValue;
                // The displayed range is derived from the stored multiplier and summand, not
                // stored on its own.
                EMAMKonfig.GetMinMaxAnzeigewert(EMAM.Typ, EMAM.Multiplikator, EMAM.Summand, out MinValue, out MaxValue);
                
                // Only the three listed types print a range line. For TNTC and any other type
                // Zeile is not advanced, and the input type line follows the unit directly.
                switch (EMAM.Typ)
                {
                    case Eingangstyp.U0_10V:
                        Zeile += 20; g.DrawString(EMAMcfg.PrintKanalAnzeigwertMin_U0_10, Font1, BS, pWdith(250), pHeigth(Zeile));
                        g.DrawString(MinValue.ToString(), Font1, BE, pWdith(500), pHeigth(Zeile));
                        break;
                    case Eingangstyp.I0_20mA:
                        Zeile += 20; g.DrawString(EMAMcfg.PrintKanalAnzeigwertMin_I0_20, Font1, BS, pWdith(250), pHeigth(Zeile));
                        g.DrawString(MinValue.ToString(), Font1, BE, pWdith(500), pHeigth(Zeile));
                        break;
                    case Eingangstyp.I4_20mA:
                        Zeile += 20; g.DrawString(EMAMcfg.PrintKanalAnzeigwertMin_I4_20, Font1, BS, pWdith(250), pHeigth(Zeile));
                        g.DrawString(MinValue.ToString(), Font1, BE, pWdith(500), pHeigth(Zeile));
                        break;
                }
                // The maximum goes on the same line as the minimum, in the right-hand columns.
                switch (EMAM.Typ)
                {
                    case Eingangstyp.U0_10V:
                        g.DrawString(EMAMcfg.PrintKanalAnzeigwertMax_U0_10, Font1, BS, pWdith(700), pHeigth(Zeile));
                        g.DrawString(MaxValue.ToString(), Font1, BE, pWdith(820), pHeigth(Zeile));
                        break;
                    case Eingangstyp.I0_20mA:
                        g.DrawString(EMAMcfg.PrintKanalAnzeigwertMax_I0_20, Font1, BS, pWdith(700), pHeigth(Zeile));
                        g.DrawString(MaxValue.ToString(), Font1, BE, pWdith(820), pHeigth(Zeile));
                        break;
                    case Eingangstyp.I4_20mA:
                        g.DrawString(EMAMcfg.PrintKanalAnzeigwertMax_I4_20, Font1, BS, pWdith(700), pHeigth(Zeile));
                        g.DrawString(MaxValue.ToString(), Font1, BE, pWdith(820), pHeigth(Zeile));
                        break;
                }

                Zeile += 20;
                g.DrawString(EMAMcfg.PrintKanalArtDesEingangs, Font1, BS, pWdith(250), pHeigth(Zeile));
                g.DrawString(EMAM.EingangstypStr, Font1, BE, pWdith(500), pHeigth(Zeile));

            }
            // The fonts and pens created above are released once the page is drawn.
            FontH.Dispose();
            Font1.Dispose();
            Font2.Dispose();
            P1.Dispose();
            P2.Dispose();
            P3.Dispose();
            g.Dispose();
        }

        #endregion Print Stuff

    }
}
