using System;
using System.Diagnostics;
using SWCOM;
using SWTOOLS;
using TELTATEC_WPF_Tools;

namespace EMMC_Controls
{
    /// <summary>
    /// Wraps the device requests of the EMMC monitors for one device: each method builds a request by
    /// system ID, drives it through SWC and maps the result to out values. Data points (the table of
    /// stubs/SWCOM/Geraete.txt): 100 device clock (u32, seconds since 1980 UTC), 54003 current and
    /// 54004 minimum target power of profiles 1 to 4 (four f64 each), 54005 forced interval sync
    /// (one byte), 54006 profile selection (one byte, 0 = terminals), 50130 counter reset (one byte,
    /// IPR_Response.Zählertyp), 54020 manual switching (ActionType byte, u16 ID).
    /// </summary>
    class EMMC_ReadWrite
    {
        private Gerät GR;
        private SWCOM_Base SWC;
        public EMMC_SETTINGS Config;
        public int RW_Timeout_ms = 3000;

        public EMMC_ReadWrite(Gerät GR, SWCOM_Base SWC, EMMC_SETTINGS Config)
        {
            this.GR = GR;
            this.SWC = SWC;
            this.Config = Config;
        }

        /// <summary>
        /// Drives the request until SWC reports it finished or RW_Timeout_ms has passed, pumping the
        /// dispatcher meanwhile, and removes it from SWC.
        /// </summary>
        private AuftragsStatus Ausführen(SysAuftrag Auftrag)
        {
            float Progress;
            bool Fertig;
            Stopwatch sw = Stopwatch.StartNew();
            do
            {
                SWC.DoAuftrag(Auftrag, out Progress, out Fertig);
                WpfApplication.DoEvents();
            } while (!Fertig && sw.ElapsedMilliseconds <= RW_Timeout_ms);
            SWC.RemoveAuftrag(Auftrag.ID, Auftrag.Typ);
            return Auftrag.Status;
        }

        /// <summary>A request of Typ for data point DP of this device.</summary>
        private SysAuftrag_Data NeuerAuftrag(ushort DP, AuftragsTyp Typ)
        {
            return new SysAuftrag_Data(new SysID(GR.BK.ID, GR.ID, DP), Typ, new TimeSpan(0, 0, 3));
        }

        private AuftragsStatus WriteByte(ushort DP, byte Wert)
        {
            SysAuftrag_Data Auftrag = NeuerAuftrag(DP, AuftragsTyp.Schreiben);
            Auftrag.wByte(Wert, 0);
            return Ausführen(Auftrag);
        }

        /// <summary>
        /// Reads the four f64 of one profile data point; the entry of a profile not in use stays null.
        /// </summary>
        private AuftragsStatus ReadProfilwerte(ushort DP, out double?[] Werte)
        {
            SysAuftrag_Data Auftrag = NeuerAuftrag(DP, AuftragsTyp.Lesen);
            Werte = new double?[4];
            AuftragsStatus Status = Ausführen(Auftrag);
            if (Status >= AuftragsStatus.OK)
                for (int i = 0; i < 4; i++)
                    if (EMMC_Tools.ProfileUsed(Config, i))
                        Werte[i] = Auftrag.rDouble(i * 8);
            return Status;
        }

        /// <summary>
        /// Writes the current UTC time to the device clock, reads it back and compares; TIMEDIFF
        /// means the read-back differs by more than 3 s. Status is the write's status if the write
        /// failed, else the read's.
        /// </summary>
        public ResSyncClock SyncClock(out AuftragsStatus Status)
        {
            SysAuftrag_Data WriteAuftrag = NeuerAuftrag(100, AuftragsTyp.Schreiben);
            SysAuftrag_Data ReadAuftrag = NeuerAuftrag(100, AuftragsTyp.Lesen);
            WriteAuftrag.wUInt32(swtools.TimeToTime1980(DateTime.UtcNow), 0);

            Status = Ausführen(WriteAuftrag);
            if (Status < AuftragsStatus.OK)
                return ResSyncClock.RW_ERROR;

            // A second passes before the read-back, which is compared with a fresh reference time.
            swtools.delay(1000);
            uint Value = swtools.TimeToTime1980(DateTime.UtcNow);
            Status = Ausführen(ReadAuftrag);
            if (Status < AuftragsStatus.OK)
                return ResSyncClock.RW_ERROR;

            Int64 d = (Int64)ReadAuftrag.rUInt32(0) - (Int64)Value;
            return Math.Abs(d) <= 3 ? ResSyncClock.OK : ResSyncClock.TIMEDIFF;
        }

        /// <summary>Ends the running interval and starts a new one at once.</summary>
        public AuftragsStatus WriteZwangsSync()
        {
            return WriteByte(54005, 1);
        }

        /// <summary>Switches to profile 1 to 4, or with 0 back to the profile the terminals select.</summary>
        public AuftragsStatus SetProfil(byte Profil)
        {
            return WriteByte(54006, Profil);
        }

        /// <summary>Resets the counter Zählertyp names (IPR_Response.Zählertyp; Gesamt = all).</summary>
        public AuftragsStatus ResetArbeitszähler(byte Zählertyp)
        {
            return WriteByte((ushort)ResetType.Workingcounter, Zählertyp);
        }

        public AuftragsStatus ReadAktuelleSollleistungen(out double?[] Sollleistungen)
        {
            return ReadProfilwerte(54003, out Sollleistungen);
        }

        public AuftragsStatus ReadMinSollleistungen(out double?[] MinSollleistungen)
        {
            return ReadProfilwerte(54004, out MinSollleistungen);
        }

        /// <summary>Switches a switching channel or an output by hand (Aktion), ID names it.</summary>
        public AuftragsStatus SchaltenManuell(ActionType Aktion, ushort ID)
        {
            SysAuftrag_Data Auftrag = NeuerAuftrag(54020, AuftragsTyp.Schreiben);
            Auftrag.Data = new byte[] { (byte)Aktion, (byte)ID, (byte)(ID >> 8) };
            return Ausführen(Auftrag);
        }

        /// <summary>Writes the target power of profiles 1 to 4 (four values).</summary>
        public AuftragsStatus WriteAktuelleSollleistungen(double[] Sollleistungen)
        {
            SysAuftrag_Data Auftrag = NeuerAuftrag(54003, AuftragsTyp.Schreiben);
            Auftrag.Data = new byte[32];
            for (int i = 0; i < 4; i++)
                BitConverter.GetBytes(Sollleistungen[i]).CopyTo(Auftrag.Data, i * 8);
            return Ausführen(Auftrag);
        }
    }
}
