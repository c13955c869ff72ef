/*
 * Reads and writes device items over an SWCOM_Base connection, each addressed by a SysID built
 * from GR.BK.ID, GR.ID and a numeric item ID. Every method creates a job, drives it with
 * SWC.DoAuftrag and treats a status at or above AuftragsStatus.OK as success, then decodes the
 * received bytes at fixed offsets. Reset, ReadConfigData and ReadKurzname loop until the job
 * reports finished and call WpfApplication.DoEvents each round. The Check methods make one
 * DoAuftrag call per invocation and return the status as it stands, so callers poll them;
 * ReadConfigVersion does that polling itself. SyncClock writes the PC's UTC time and reads it back
 * to verify the device clock.
 */
using TELTATEC_WPF_Tools;
using System;
using System.Diagnostics;
using System.Threading;

using SWCOM;
using SWTOOLS;

using GARNENO_Settings;
using System.Windows;
using EMPQ_Control;

namespace EMPQ_Control
{
    class EMPQ_ReadWrite
    {
        #region | Var |

        private Gerät GR;
        private SWCOM_Base SWC;
        public EMPQ_SETTINGS Config;
        /// <summary>
        /// Upper bound in milliseconds for each of SyncClock's write and read loops; no other
        /// method here uses it.
        /// </summary>
        public int RW_Timeout_ms = 3000;

        #endregion

        #region | ctor |

        public EMPQ_ReadWrite(Gerät GR, SWCOM_Base SWC, EMPQ_SETTINGS Config)
        {
            this.GR = GR;
            this.SWC = SWC;
            this.Config = Config;
        }

        #endregion

        #region | Methods |

        /// <summary>
        /// Writes Auswahl as one byte at offset 0 of the item whose ID is the numeric ResetType
        /// value. The loop has no time limit of its own and ends only when DoAuftrag reports the
        /// job finished. The job is then removed from SWC.
        /// </summary>
        public AuftragsStatus Reset(ResetType Typ, byte Auswahl)
        {
            SysAuftrag_Data Auftrag = new SysAuftrag_Data(new SysID(GR.BK.ID, GR.ID, (ushort)Typ), AuftragsTyp.Schreiben, new TimeSpan(0, 0, 3));

            Auftrag.wByte(Auswahl, 0);

            float Progress;
            bool Fertig;
            do
            {
                SWC.DoAuftrag(Auftrag, out Progress, out Fertig);
                // DoEvents lets pending UI messages run during this busy wait.
                WpfApplication.DoEvents();
            } while (!Fertig);

            SWC.RemoveAuftrag(Auftrag.ID, AuftragsTyp.Schreiben);

            return Auftrag.Status;
        }

        /// <summary>
        /// Reads item 50100: a UInt32 config version at offset 0 and a UInt32 Time1980 stamp at
        /// offset 4, which swtools converts to a DateTime. When the read fails, the outputs are set
        /// to 0 and DateTime.MinValue.
        /// </summary>
        public AuftragsStatus ReadConfigData(out UInt32 ConfigVersion, out DateTime ConfigDate)
        {
            SysAuftrag_Data Auftrag = new SysAuftrag_Data(new SysID(GR.BK.ID, GR.ID, 50100), AuftragsTyp.Lesen, new TimeSpan(0, 0, 3));

            float Progress;
            bool Fertig;
            do
            {
                SWC.DoAuftrag(Auftrag, out Progress, out Fertig);
                WpfApplication.DoEvents();
            } while (!Fertig);

            if (Auftrag.Status >= AuftragsStatus.OK)
            {
                ConfigVersion = Auftrag.rUInt32(0);
                uint Tmp1980 = Auftrag.rUInt32(4);
                ConfigDate = swtools.Time1980ToTime(Tmp1980);
            }
            else
            {
                ConfigVersion = 0;
                ConfigDate = DateTime.MinValue;
            }


            return Auftrag.Status;
        }

        /// <summary>
        /// Reads the string item 90; an unsuccessful read yields string.Empty.
        /// </summary>
        public AuftragsStatus ReadKurzname(out string Kurzname)
        {
            SysAuftrag_String Auftrag = new SysAuftrag_String(new SysID(GR.BK.ID, GR.ID, 90), AuftragsTyp.Lesen, new TimeSpan(0, 0, 3));

            float Progress;
            bool Fertig;
            do
            {
                SWC.DoAuftrag(Auftrag, out Progress, out Fertig);
                WpfApplication.DoEvents();
            } while (!Fertig);

            if (Auftrag.Status >= AuftragsStatus.OK)
            {
                Kurzname = Auftrag.Value; ;
            }
            else
            {
                Kurzname = string.Empty;
            }


            return Auftrag.Status;
        }

        /// <summary>
        /// Makes one DoAuftrag step per call. While the job is still pending or has failed, GR.Name
        /// is returned in place of the device name together with the job's status, so the out value
        /// is never left unset.
        /// </summary>
        public AuftragsStatus CheckReadGerätename(out string Gerätename)
        {
            SysAuftrag_String Auftrag = new SysAuftrag_String(new SysID(GR.BK.ID, GR.ID, 60003), AuftragsTyp.Lesen, new TimeSpan(0, 0, 3));
            Auftrag.MinReadWriteIntervall = new TimeSpan(0, 0, 2);

            float Progress;
            bool Fertig;
            SWC.DoAuftrag(Auftrag, out Progress, out Fertig);

            if (Auftrag.Status >= AuftragsStatus.OK)
            {
                Gerätename = Auftrag.Value;
                return AuftragsStatus.OK;
            }
            else
            {
                Gerätename = GR.Name;
                return Auftrag.Status;
            }
        }

        /// <summary>
        /// Reads the same item 50100 as ReadConfigData but decodes only the version at offset 0.
        /// Any status at or above OK is reduced to OK, and anything else yields 0.
        /// </summary>
        public AuftragsStatus CheckReadConfigVersion(out UInt32 ConfigVersion)
        {
            SysAuftrag_Data Auftrag = new SysAuftrag_Data(new SysID(GR.BK.ID, GR.ID, 50100), AuftragsTyp.Lesen, new TimeSpan(0, 0, 3));
            Auftrag.MinReadWriteIntervall = new TimeSpan(0, 0, 2);

            float Progress;
            bool Fertig;
            SWC.DoAuftrag(Auftrag, out Progress, out Fertig);

            if (Auftrag.Status >= AuftragsStatus.OK)
            {
                ConfigVersion = Auftrag.rUInt32(0);
                return AuftragsStatus.OK;
            }
            else
            {
                ConfigVersion = 0;
                return Auftrag.Status;
            }
        }

        /// <summary>
        /// Polls CheckReadConfigVersion every 50 ms while the status lies strictly between
        /// Unbekannt and OK, which the loop treats as still in progress. After 5000 ms it returns
        /// the last status. At least two reads happen, and the thread sleeps between them without
        /// pumping UI events, so the caller is blocked for up to about 5 s.
        /// </summary>
        public AuftragsStatus ReadConfigVersion(out UInt32 ConfigVersion)
        {
            AuftragsStatus res = CheckReadConfigVersion(out ConfigVersion);

            Stopwatch sw = Stopwatch.StartNew();
            do
            {
                Thread.Sleep(50);
                res = CheckReadConfigVersion(out ConfigVersion);
                if (sw.ElapsedMilliseconds > 5000) return res;
            } while (res > AuftragsStatus.Unbekannt && res < AuftragsStatus.OK);
            return res;
        }

        /// <summary>
        /// Reads item 50101 as a Ringpuffer job with a 15 s timeout. Each version is a byte major,
        /// a byte minor and a UInt16 revision: Hauptprozessor at 0-3, DSP at 4-7 and Linux at
        /// 12-15. The two hardware bytes follow at 16 and 17, and bytes 8-11 are not read.
        /// VersionInfo stays null until the status reaches OK.
        /// </summary>
        public AuftragsStatus CheckReadEMPQVersionsInfo(out EMPQVersionsinfo VersionInfo)
        {
            SysAuftrag_Data Auftrag = new SysAuftrag_Data(new SysID(GR.BK.ID, GR.ID, 50101), AuftragsTyp.Ringpuffer, new TimeSpan(0, 0, 15));
            Auftrag.MinReadWriteIntervall = new TimeSpan(0, 0, 2);

            float Progress;
            bool Fertig;
            SWC.DoAuftrag(Auftrag, out Progress, out Fertig);

            if (Auftrag.Status >= AuftragsStatus.OK)
            {
                VersionInfo = new EMPQVersionsinfo();

                VersionInfo.Hauptprozessor_Version.MajorVersion = Auftrag.rByte(0);
                VersionInfo.Hauptprozessor_Version.MinorVersion = Auftrag.rByte(1);
                VersionInfo.Hauptprozessor_Version.Revision = Auftrag.rUInt16(2);

                VersionInfo.DSP_Version.MajorVersion = Auftrag.rByte(4);
                VersionInfo.DSP_Version.MinorVersion = Auftrag.rByte(5);
                VersionInfo.DSP_Version.Revision = Auftrag.rUInt16(6);

                VersionInfo.Linux_Version.MajorVersion = Auftrag.rByte(12);
                VersionInfo.Linux_Version.MinorVersion = Auftrag.rByte(13);
                VersionInfo.Linux_Version.Revision = Auftrag.rUInt16(14);

                VersionInfo.Hardwareversion_Prozessorplatte = Auftrag.rByte(16);
                VersionInfo.Hardwareversion_Netzteilplatte = Auftrag.rByte(17);

                return AuftragsStatus.OK;
            }
            else
            {
                VersionInfo = null;
                return Auftrag.Status;
            }
        }

        /// <summary>
        /// Jumpers is created if it is null and is filled only once a result arrives. Byte 1
        /// selects the address mode: 1 sets DefaultIPAddress_active, 2 sets DHCP_active, and any
        /// other value clears both.
        /// </summary>
        public AuftragsStatus CheckReadJumpers(ref Jumpers Jumpers)
        {
            SysAuftrag_Data Auftrag = new SysAuftrag_Data(new SysID(GR.BK.ID, GR.ID, 50086), AuftragsTyp.Ringpuffer, new TimeSpan(0, 0, 5));
            Auftrag.MinReadWriteIntervall = new TimeSpan(0, 0, 2);

            float Progress;
            bool Fertig;
            SWC.DoAuftrag(Auftrag, out Progress, out Fertig);

            if (Auftrag.Status >= AuftragsStatus.OK)
            {
                if (Jumpers == null) Jumpers = new Jumpers();

                Jumpers.RS485_Mode = Auftrag.rByte(0);
                Jumpers.DefaultIPAddress_active = Auftrag.rByte(1) == 1;
                Jumpers.DHCP_active = Auftrag.rByte(1) == 2;
                Jumpers.Invalid = false;

                // After a successful decode the job is removed from SWC and its status is set to
                // Wartet.
                SWC.RemoveAuftrag(Auftrag.ID, Auftrag.Typ);

                Auftrag.Status = AuftragsStatus.Wartet;
                return AuftragsStatus.OK;
            }
            else if (Auftrag.Status < AuftragsStatus.Unbekannt)
            {
                // Statuses below Unbekannt count as failure and mark the jumpers invalid. A status
                // between Unbekannt and OK takes the last branch and leaves Jumpers untouched, so
                // it can still be null on return.
                if (Jumpers == null) Jumpers = new Jumpers();
                Jumpers.Invalid = true;
                return Auftrag.Status;
            }
            else
                return Auftrag.Status;
        }

        /// <summary>
        /// OK means the clock read back within tolerance, RW_ERROR that the write or the read did
        /// not succeed, and TIMEDIFF that both succeeded but the clocks differ too much.
        /// </summary>
        public enum ResSyncClock {OK = 0, RW_ERROR = 1, TIMEDIFF = 2}
        /// <summary>
        /// Sets the device clock (item 450) to the current UTC time in Time1980 form, then reads it
        /// back to compare. Status receives the write job's status if the write failed, otherwise
        /// the read job's status.
        /// </summary>
        public ResSyncClock SyncClock(out AuftragsStatus Status)
        {
            SysAuftrag_Data WriteAuftrag = new SysAuftrag_Data(new SysID(GR.BK.ID, GR.ID, 450), AuftragsTyp.Schreiben, new TimeSpan(0, 0, 3));
            SysAuftrag_Data ReadAuftrag = new SysAuftrag_Data(new SysID(GR.BK.ID, GR.ID, 450), AuftragsTyp.Lesen, new TimeSpan(0, 0, 3));

            DateTime dt = DateTime.UtcNow;
            uint Value = swtools.TimeToTime1980(dt);

            WriteAuftrag.wUInt32(Value, 0);

            UInt32 readClock;
            float Progress;
            bool Fertig;
            Stopwatch sw = Stopwatch.StartNew();
            bool Timeout;
            do
            {
                SWC.DoAuftrag(WriteAuftrag, out Progress, out Fertig);
                WpfApplication.DoEvents();
                // Timeout is counted only while the job is unfinished, so a job that finishes
                // after the limit still ends the loop as finished.
                Timeout = !Fertig && sw.ElapsedMilliseconds > RW_Timeout_ms;
            } while (!Fertig && !Timeout);
            SWC.RemoveAuftrag(WriteAuftrag.ID, AuftragsTyp.Schreiben);

            // The read starts only after a successful write and a 1 s pause. The reference Value
            // is taken after that pause, so the pause is included on both sides of the comparison.
            if (WriteAuftrag.Status >= AuftragsStatus.OK)
            {
                swtools.delay(1000);
                sw = Stopwatch.StartNew();

                dt = DateTime.UtcNow;
                Value = swtools.TimeToTime1980(dt);

                do
                {
                    SWC.DoAuftrag(ReadAuftrag, out Progress, out Fertig);
                    System.Threading.Thread.Sleep(1);
                    WpfApplication.DoEvents();
                    Timeout = !Fertig && sw.ElapsedMilliseconds > RW_Timeout_ms;
                } while (!Fertig && !Timeout);
            }
            Status = WriteAuftrag.Status;
            if (Status >= AuftragsStatus.OK) Status = ReadAuftrag.Status;

            // Both statuses are checked because ReadAuftrag never ran when the write failed.
            if (WriteAuftrag.Status >= AuftragsStatus.OK && ReadAuftrag.Status >= AuftragsStatus.OK)
            {
                readClock = ReadAuftrag.rUInt32(0);

                // Both values are widened to Int64 so that a device clock behind the PC gives a
                // negative difference instead of wrapping. For example, readClock 996 against
                // Value 1000 gives -4 and TIMEDIFF, while 1002 gives 2 and OK.
                Int64 d = (Int64)readClock - (Int64)Value;

                //ping is max 3 secs, so difference of 3
                if (Math.Abs(d) <= 3) return ResSyncClock.OK;
                else return ResSyncClock.TIMEDIFF;
            }
            else
            {
                return ResSyncClock.RW_ERROR;
            }
        }

        #endregion
    }
}
