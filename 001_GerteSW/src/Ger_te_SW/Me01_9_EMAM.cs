/*
 * Reads and writes date/time and per-channel measurement records on a bus device by reusing read
 * jobs on a shared connection. Each cyclic read method first decodes whatever the previously
 * queued job returned, keeps that job's status, and then queues the same job again for the current
 * bus address. The caller therefore always gets the result from the previous cycle. When the
 * device's bus address differs from OldBusAdr, the job status is reset and that cycle yields no
 * data. Writing the clock uses a separate job that is run synchronously.
 */
using System;
using FRAKOCOM;
using SWTOOLS;

namespace Geräte_SW
{
    public class PNETEMAM
    {
        public const ushort cSWNo_Kanal1Info = 0x10;
        public const ushort cOffs_Kanal1Info = 0;
        public const ushort cSWNo_DateTime = 7;
        public const ushort cOffs_DateTime = 0;
        /// <summary>
        /// Minimum and maximum are equal, so isEMAM is true only for type number 550.
        /// </summary>
        public const uint EMAMTypMin = 550;
        public const uint EMAMTypMax = 550;
        public const uint EMAMMinVersion = 313;
        public const int LängeKanalnamen = 40;

        #region KlassenVariable
        private Verbindung CON;
        private GeräteInfo AktGI;
        private EMAMKonfigData KonfData;
        private Auftrag_PNET A_DateTimeUTC;
        private Auftrag_PNET A_AktKanalInfo;
        private Auftrag_PNET[] A_MonitorKanalData;
        /// <summary>
        /// Bus address seen at the last channel-info decode. It starts at 0 and is updated only in
        /// GetKanalInfoFromAuftrag.
        /// </summary>
        private byte OldBusAdr;
        #endregion

        public void Reset_AktKanalinfoauftrag()
        {
            // Marks the job as not finished, so the next decode in ReadAktKanalInfoZyklisch
            // returns no values.
            A_AktKanalInfo.Status = eStatus.PNETEMAM_UhrzeitLesen_NochNichtFertig_IN_PN_2;
        }
        public PNETEMAM(Verbindung CON, GeräteInfo AktGI, ref EMAMKonfigData KonfData)
        {
            this.CON = CON;
            this.AktGI = AktGI;
            this.KonfData = KonfData;
            // Initialisierung der Aufträge
            A_DateTimeUTC = new Auftrag_PNET(0, cSWNo_DateTime, cOffs_DateTime, 4, eRW.Read);
            A_DateTimeUTC.Obj = "DateTime";
            // The 24 bytes cover the record that GetKanalInfoFromAuftrag decodes, offsets 0
            // through 23.
            A_AktKanalInfo = new Auftrag_PNET(0, cSWNo_Kanal1Info, cOffs_Kanal1Info, 24, eRW.Read);
            A_AktKanalInfo.Obj = "AktKanalInfo";
            A_MonitorKanalData = new Auftrag_PNET[EMAMKonfigData.AnzahlKanäle];
            for (int i = 0; i < EMAMKonfigData.AnzahlKanäle; i++)
            {
                // Channel blocks are 16 apart, for example i = 2 gives 0x10 + 32 = 0x30. This is
                // the same SwNo that AddKanalInfoAuftrag computes for Kanal = i + 1.
                ushort SwNo = (ushort)(cSWNo_Kanal1Info + 16 * i);
                A_MonitorKanalData[i] = new Auftrag_PNET(0, SwNo, cOffs_Kanal1Info, 24, eRW.Read);
                A_MonitorKanalData[i].Obj = "MonitorKanalData " + i.ToString();
            }

        }
        public static bool isEMAM(uint TypNr)
        {
            return (TypNr >= EMAMTypMin) && (TypNr <= EMAMTypMax);
        }
        private void AddDateTimeAuftrag(byte BusAdr)
        {
            A_DateTimeUTC.BusAdr = BusAdr;
            CON.AddAuftrag(A_DateTimeUTC);
        }
        private bool FehlerBeiDateTimeAuftrag
        {
            // Negative status values count as errors.
            get { return ((int)A_DateTimeUTC.Status < 0); }
        }
        private bool GetDateTimeFromAuftrag(ref System.DateTime DateTimeUTC)
        {
            // falls der BusAdr sich ändert, neuen Auftrag erzeugen
            if (AktGI.BusAdr != OldBusAdr)
            {
                A_DateTimeUTC.Status = eStatus.PNETEMAM_UhrzeitLesen_NochNichtFertig_IN_PN_2;
                return false;
            }
            if (A_DateTimeUTC.Status == eStatus.FertigOhneFehler)
            {
                UInt32 Time1980 = A_DateTimeUTC.rUInt32(0);
                DateTimeUTC = swtools.Time1980ToTime(Time1980);
                return true;
            }
            return false;
        }
        public eStatus ReadDatetimeZyklisch(ref System.DateTime DateTimeUTC)
        {
            // The bool result is ignored. The caller sees success through the returned status and
            // the updated DateTimeUTC.
            GetDateTimeFromAuftrag(ref DateTimeUTC);
            eStatus Status = A_DateTimeUTC.Status;
            // Re-queued after the status is read, so the status returned belongs to the previous
            // cycle's job.
            AddDateTimeAuftrag(AktGI.BusAdr); // Neuer Bus-Auftrag
            return Status;
        }
        /// <param name="Kanal">erster Kanal=1</param>
        private void AddKanalInfoAuftrag(byte BusAdr, ref Auftrag_PNET AP, int Kanal)
        {
            AP.BusAdr = BusAdr;
            ushort SwNo = cSWNo_Kanal1Info;
            // Kanal 1 maps to 0x10 and Kanal 3 to 0x10 + 2 * 0x10 = 0x30.
            SwNo += (ushort)((Kanal - 1) * 0x10);
            AP.SwNo = SwNo;
            CON.AddAuftrag(AP);
        }
        private bool FehlerBeiKanalInfoAuftrag
        {
            get { return ((int)A_AktKanalInfo.Status < 0); }
        }
        /// <summary>
        /// Returns the value unchanged unless it is NaN. On NaN it clears WertGültig and never sets
        /// it back to true, so a flag shared across several calls ends up false if any of them was
        /// NaN.
        /// </summary>
        private float CheckSingleWert(float si, ref bool WertGültig)
        {
            if (!float.IsNaN(si))
            {
                return si;
            }
            WertGültig = false;
            return float.NaN;
        }
        private bool GetKanalInfoFromAuftrag(Auftrag_PNET AP, ref KanalInfo KI)
        {
            // falls der BusAdr sich ändert, neuen Auftrag erzeugen
            if (AktGI.BusAdr != OldBusAdr)
            {
                AP.Status = eStatus.PNETEMAM_UhrzeitLesen_NochNichtFertig_IN_PN_2;
                KI.Status = AP.Status;
                OldBusAdr = AktGI.BusAdr;
                return false;
            }
                                                                
            // Status is copied only once the job is finished, so KI keeps its earlier status while
            // the job is pending.
            if (AP.IsFertig)
            {
                KI.Status = AP.Status;
            }
            if (AP.Status == eStatus.FertigOhneFehler)
            {
                // Starts as true and is cleared by a NaN in the mean, minimum or maximum. A NaN in
                // Wert uses a local flag and does not affect it.
                KI.WerteGültig = true;
                // Bytes 0 to 1 are read unsigned and reinterpreted as signed, so 0xFFFF becomes
                // -1.
                KI.iWert = (Int16)AP.rUInt16(0);
                bool WertGültig = false;
                KI.Wert = CheckSingleWert(AP.rSingle(2), ref WertGültig);
                UInt32 Time1980 = AP.rUInt32(6);
                KI.ZeitStempelUTC = swtools.Time1980ToTime(Time1980);
                KI.MittelWert = CheckSingleWert(AP.rSingle(10), ref KI.WerteGültig);
                KI.MinWert = CheckSingleWert(AP.rSingle(14), ref KI.WerteGültig);
                KI.MaxWert = CheckSingleWert(AP.rSingle(18), ref KI.WerteGültig);
                KI.FühlerStatus = AP.rByte(22);
                // alle Bit zu 1 ist ein undefinierter Zustand
                try
                {
                    KI.Eingangstyp = (Eingangstyp)AP.rByte(23);
                    // Any byte above 4, including 255, is mapped to UNDEFINED.
                    if ((int)KI.Eingangstyp > 4)
                    {
                        KI.Eingangstyp = Eingangstyp.UNDEFINED;
                    }
                }
                catch (Exception)
                {
                    KI.Eingangstyp = Eingangstyp.UNDEFINED;
                }
                return true;
            }
            return false;
        }
        public eStatus ReadAktKanalInfoZyklisch(ref KanalInfo KI, int Kanal)
        {
            GetKanalInfoFromAuftrag(A_AktKanalInfo, ref KI);
            eStatus Status = A_AktKanalInfo.Status;
            AddKanalInfoAuftrag(AktGI.BusAdr, ref A_AktKanalInfo, Kanal); // Neuer Bus-Auftrag
            return Status;
        }
        public eStatus ReadAllKanalInfoZyklisch(ref KanalInfo[] AllKI)
        {
            // Stays 0 if AllKI is empty or no channel is active. AllKI must be no longer than
            // KonfData.EMAMAllKanalData and A_MonitorKanalData.
            eStatus Status = 0;
            for (int i = 0; i < AllKI.Length; i++)
            {
                // nur die Kanäle abfragen, die auch aktiv sind
                if (KonfData.EMAMAllKanalData[i].Aktiv)
                {
                    GetKanalInfoFromAuftrag(A_MonitorKanalData[i], ref AllKI[i]);
                    Status = A_MonitorKanalData[i].Status;
                    AddKanalInfoAuftrag(AktGI.BusAdr, ref A_MonitorKanalData[i], i + 1); // Neuer Bus-Auftrag
                    // Returns at the first negative status, so later channels are neither decoded
                    // nor re-queued in this cycle.
                    if ((int)Status < 0)
                    {
                        return Status;
                    }
                }
            }
            return Status;
        }
        public eStatus WriteZeitDatum(byte BusAdr, System.DateTime UTCZeit)
        {
            // A new write job run directly with DoAuftrag, independent of the cyclic read jobs and
            // their bus-address tracking.
            Auftrag_PNET A = new Auftrag_PNET(BusAdr, cSWNo_DateTime, cOffs_DateTime, 4, eRW.Write);
            UInt32 t = swtools.TimeToTime1980(UTCZeit);
            A.wUInt32(t, 0);
            return CON.DoAuftrag(A);
        }
    }

    /// <summary>
    /// Holds one decoded channel record: raw value, value, timestamp, mean, minimum, maximum,
    /// sensor status byte and input type.
    /// </summary>
    public struct KanalInfo
    {
        public eStatus Status;
        public Int16 iWert;
        public float Wert;
        public System.DateTime ZeitStempelUTC;
        public float MittelWert;
        public float MinWert;
        public float MaxWert;
        public byte FühlerStatus;
        public Eingangstyp Eingangstyp;
        public bool WerteGültig;
        /// <summary>
        /// Sets defaults so the values read as not valid until the first successful decode. Float
        /// values start as NaN and the timestamp is the Time1980 origin.
        /// </summary>
        public void Init()
        {
            Status = eStatus.I_NICHT_FERTIG;
            iWert = 0;
            Wert = float.NaN;
            ZeitStempelUTC = swtools.Time1980ToTime(0);
            MittelWert = float.NaN;
            MinWert = float.NaN;
            MaxWert = float.NaN;
            WerteGültig = false;
            Eingangstyp = Eingangstyp.TNTC;
        }

    }
}
