/*
 * Reads a device's type, version, ident string (which holds the serial number) and name over a bus
 * connection. It can do this one address at a time synchronously, or by queueing requests and
 * polling their results. The four read requests built in the constructor are shared by
 * AddInfoAufträge, FehlerBeiInfoAufträgen, GetGeräteInfoFromInfoAufträge and GetGeräteInfo, so
 * their bus address and status reflect whichever method set them last. Find scans an address range
 * with GetGeräteInfo and reports progress and matches through two events whose handlers can stop
 * the scan. Static helpers build placeholder lists and turn type and version numbers into text.
 */
using System;
using System.Collections.Generic;
using FRAKOCOM;

namespace Geräte_SW{
    /// <summary>
    /// A handler sets Abort to true to make Find stop its loop right after raising the event.
    /// </summary>
    public delegate void GerätFoundEventHandler(GeräteInfo GI, out bool Abort);
    public delegate void NewBusAdrEventHandler(byte BusAdr, out bool Abort);

    public class PNETGeraete{
        /// <summary>
        /// Find scans addresses 9 to 124 when the connection is not a direct connection to a
        /// device.
        /// </summary>
        public const byte cMinBusAdr = 9;
        public const byte cMaxBusAdr = 124;

        public const UInt16 cSWNo_Typ = 1;
        public const UInt16 cOffs_Typ = 0;

        public const UInt16 cSWNo_Version = 1;
        public const UInt16 cOffs_Version = 2;

        public const UInt16 cSWNo_IdenStr = 4;
        public const UInt16 cOffs_IdenStr = 3;

        public const UInt16 cSWNo_Gerätename = 2;
        public const UInt16 cOffs_Gerätename = 0;

        Verbindung CON;

        Auftrag_PNET A_Typ;
        Auftrag_PNET A_Version;
        Auftrag_PNET A_IdentStr;
        Auftrag_PNET A_Name;

        public event GerätFoundEventHandler GerätFound;
        public event NewBusAdrEventHandler NewBusAdr;

        public PNETGeraete(Verbindung CON){
            this.CON = CON;

            // Each request is a read built from the block number and offset constants above with
            // its own length. Its bus address stays 0 until a caller sets one.
            A_Typ = new Auftrag_PNET(0, cSWNo_Typ, cOffs_Typ, 2, eRW.eRead);
            A_Typ.Obj = "Typ";

            A_Version = new Auftrag_PNET(0, cSWNo_Version, cOffs_Version, 2, eRW.eRead);
            A_Version.Obj = "Version";

            A_IdentStr = new Auftrag_PNET(0, cSWNo_IdenStr, cOffs_IdenStr, 19, eRW.eRead);
            A_IdentStr.Obj = "IdenStr";

            A_Name = new Auftrag_PNET(0, cSWNo_Gerätename, cOffs_Gerätename, 25, eRW.eRead);
            A_Name.Obj = "Name";
        }

        /// <summary>
        /// Infoaufträge Typ, Version, IdentStr und Name eines EMAM_Geräts hinzufügen (zuvor in DoAufträge Busadresse und Kanal setzen)
        /// </summary>
        /// <param name="BusAdr"></param>
        /// <param name="Kanal"></param>
        public void AddInfoAufträge(byte BusAdr, int Kanal){
            // Only the shared requests are retargeted and queued here. They run when the
            // connection processes its queue, and GetGeräteInfoFromInfoAufträge then collects the
            // results.
            A_Typ.BusAdr = BusAdr;
            A_Version.BusAdr = BusAdr;
            A_IdentStr.BusAdr = BusAdr;
            A_Name.BusAdr = BusAdr;

            CON.AddAuftrag(A_Typ);
            CON.AddAuftrag(A_Version);
            CON.AddAuftrag(A_IdentStr);
            CON.AddAuftrag(A_Name);
        }

        /// <summary>
        /// Es muss vorher AddInfoAufträge aufgerufen werden und Verbindung.DoAufträge aufgerufen werden.
        /// Dann liefert GetGeräteInfoFromInfoAufträge die Daten.
        /// </summary>
        public bool FehlerBeiInfoAufträgen{
            // Any negative status among the four requests counts as an error.
            get { return A_Typ.Status < 0 ||
                        A_Version.Status < 0 ||
                        A_IdentStr.Status < 0 ||
                        A_Name.Status < 0; }
        }

        /// <summary>
        /// Address seen by the previous polling call. Its initial value is 0, so a first call for
        /// address 0 skips the reset step.
        /// </summary>
        byte OldBusAdr = 0;

        /// <summary>
        /// Meant to be polled. A call whose address differs from the last one resets all four
        /// statuses and returns false. Later calls return true only once all four requests ended OK
        /// and a serial number could be parsed.
        /// </summary>
        public bool GetGeräteInfoFromInfoAufträge(ref GeräteInfo GI, int Kanal){
            // BusAdr hat sich geändert: alle Aufträge zurücksetzen und auf neues Gerät warten ...
            if (GI.BusAdr != OldBusAdr){
                A_Typ.Status = eStatus.eE_NotValid;
                A_Version.Status = eStatus.eE_NotValid;
                A_IdentStr.Status = eStatus.eE_NotValid;
                A_Name.Status = eStatus.eE_NotValid;

                OldBusAdr = GI.BusAdr;

                return false;
            }

            // Wenn alle Aufträge erfolgreich beendet sind, Ergebnisse bearbeiten:
            if (A_Typ.Status == eStatus.eX_EndOK &&
                A_Version.Status == eStatus.eX_EndOK &&
                A_IdentStr.Status == eStatus.eX_EndOK &&
                A_Name.Status == eStatus.eX_EndOK){

                GI.Gerätetyp = A_Typ.rUInt16(0);
                // Each status goes back to eB_NotYet after its result is read, so one completed
                // round is not evaluated twice.
                A_Typ.Status = eStatus.eB_NotYet;

                GI.Version = A_Version.rUInt16(0);
                A_Version.Status = eStatus.eB_NotYet;

                string IdentStr = A_IdentStr.rString().Trim();
                A_IdentStr.Status = eStatus.eB_NotYet;

                try{
                    // The serial number is everything from index 13 of the trimmed ident string. A
                    // string shorter than 13 characters makes Substring throw, and non-numeric
                    // text fails TryParse; both end in false.
                    if (!UInt32.TryParse(IdentStr.Substring(13), out GI.SerNr)){
                        return false;
                    }
                }
                catch{
                    return false;
                }

                GI.Gerätename = A_Name.rString().Trim();
                A_Name.Status = eStatus.eB_NotYet;
            }
            else{
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds one placeholder per address from BusAdrMin to BusAdrMax inclusive, with type,
        /// serial and version all 0, so ToString shows the default list entry for each.
        /// </summary>
        static public List<GeräteInfo> Init(byte BusAdrMin, byte BusAdrMax){
            List<GeräteInfo> GeräteInfos = new List<GeräteInfo>();
            for (byte adr = BusAdrMin; adr <= BusAdrMax; adr++){
                GeräteInfo GerätAmInfo = new GeräteInfo(adr,
                                                        String.Format(PNET_Geraete.DefaultGerätelistenEintrag, adr),
                                                        0,
                                                        0,
                                                        0);
                GeräteInfos.Add(GerätAmInfo);
            }
            return GeräteInfos;
        }

        /// <summary>
        /// Infos zum Gerät abfragen. Ist es nicht vorhanden, wird null zurückgegeben, ansonsten Geräteinfos
        /// </summary>
        /// <param name="BusAdr"></param>
        /// <param name="TypMin"></param>
        /// <param name="TypMax"></param>
        /// <param name="MinVersion"></param>
        /// <returns></returns>
        public GeräteInfo GetGeräteInfo(byte BusAdr, UInt32 TypMin, UInt32 TypMax, UInt32 MinVersion){
            string Gerätename = "";
            UInt32 Gerätetyp = 0;
            UInt32 SerNr = 0;
            UInt32 Version = 0;

            eStatus Status = eStatus.eB_NotYet;
            
            // The shared requests are retargeted to this address, then run one after another. The
            // method returns null at the first failed read, at a type outside TypMin to TypMax
            // inclusive (TypMin 400 and TypMax 402 accept only 400, 401 and 402), or at a version
            // below MinVersion.
            A_Typ.BusAdr = BusAdr;
            A_Version.BusAdr = BusAdr;
            A_IdentStr.BusAdr = BusAdr;
            A_Name.BusAdr = BusAdr;

            // Gerätetyp prüfen:
            Status = CON.DoAuftrag(A_Typ);
            if (Status != eStatus.eX_EndOK){
               return null;
            }
            Gerätetyp = A_Typ.rUInt16(0);
            if (Gerätetyp < TypMin || Gerätetyp > TypMax){
                return null;
            }

            // Version prüfen:
            Status = CON.DoAuftrag(A_Version);
            if (Status != eStatus.eX_EndOK){
               return null;
            }
            Version = A_Version.rUInt16(0);
            if (Version < MinVersion){
                return null;
            }

            // IdentStr lesen und auswerten
            Status = CON.DoAuftrag(A_IdentStr);
            if (Status != eStatus.eX_EndOK){
                return null;
            }
            string IdStr = A_IdentStr.rString();
            try{
                // Only the six characters from index 13 are parsed. A non-numeric value returns
                // null, while a string too short for Substring is caught and the device is kept
                // with serial 0.
                string srNr = IdStr.Substring(13, 6);
                if (!UInt32.TryParse(srNr, out SerNr)){
                    return null;
                }
            }
            catch (Exception){
                SerNr = 0;
            }

            // Name lesen
            Status = CON.DoAuftrag(A_Name);
            if (Status != eStatus.eX_EndOK){
                return null;
            }
            Gerätename = A_Name.rString().Trim();

            return new GeräteInfo(BusAdr, Gerätename, Gerätetyp, SerNr, Version);
        }

        /// <summary>
        /// Durchsucht die Busadressen nach Geräten und liefert die Liste der gefundenen Geräte
        /// </summary>
        public List<GeräteInfo> Find(UInt32 TypMin, UInt32 TypMax, UInt32 MinVersion, out eStatus Res){
            GeräteInfo GI;
            bool Abort = false;
            Res = eStatus.eB_NotYet;
            List<GeräteInfo> GeräteListe = new List<GeräteInfo>();
            byte MinBusAdr;
            byte MaxBusAdr;

            // A direct connection reaches a single device, so only address 0 is queried.
            if (CON.AktConnectionIsDirectConnectionToDevice){
                MinBusAdr = 0;
                MaxBusAdr = 0;
            }
            else{
                MinBusAdr = cMinBusAdr;
                MaxBusAdr = cMaxBusAdr;
            }

            for (byte adr = MinBusAdr; adr <= MaxBusAdr; adr++){
                // NewBusAdr fires before each query, so a handler can show progress or abort
                // before the address is read.
                if (NewBusAdr != null){
                    NewBusAdr(adr, out Abort);
                    if (Abort){
                        break;
                    }
                }

                GI = GetGeräteInfo(adr, TypMin, TypMax, MinVersion);
                // After each query, the connection's last error decides whether to continue. A
                // missing, lost or unopened connection ends the scan and returns the devices found
                // so far, with Res holding that error.
                Res = (eStatus)CON.LastError;
                if (Res == eStatus.eE_NoConnection ||
                    Res == eStatus.eE_ConnectionLost ||
                    Res == eStatus.eE_PortNotOpen){
                    return GeräteListe;
                }

                if (GI != null){
                    GeräteListe.Add(GI);
                    if (GerätFound != null){
                        GerätFound(GI, out Abort);
                        if (Abort){
                            break;
                        }
                    }
                }
            }

            // A scan that runs to the end or is aborted through an event reports eB_NotYet in Res.
            Res = eStatus.eB_NotYet;
            return GeräteListe;
        }

        /// <summary>
        /// Liefert einen String mit der Gerätebezeichnung zu einer Gerätetypnummer
        /// </summary>
        /// <param name="TypNr"></param>
        /// <returns></returns>
        public static string GetTypStr(UInt32 TypNr){
            // Unlisted numbers give the unknown-type text, and 550 returns the configured default
            // device name.
            switch (TypNr){
                case 100: return "EML 1101";
                case 200: return "EMD 1101";
                case 300: return "EMR 1101";
                case 400: return "EMA 1100";
                case 401: return "EMA 1101-A";
                case 402: return "EMA 1101-B";
                case 450: return "EMPQ 1101";
                case 500: return "EMF 1100";
                case 501: return "EMF 1101-A";
                case 502: return "EMF 1101-B";
                case 510: return "EMF 1102";
                case 550: return Geräte_SW.Properties.Settings.Default.DefaultGerätename;
                case 700: return "EMT 1101";
                default: return PNET_Geraete.UnbekannterGeräteTyp;
            }
        }

        /// <summary>
        /// Liefert einen String mit der Versionsnummer
        /// </summary>
        /// <param name="Version"></param>
        /// <returns></returns>
        public static string GetVersionStr(UInt32 Version){
            // The quotient by 100 goes before the dot and the remainder after it, so 123 gives
            // "1.23"; zero gives "?.??".
            if (Version > 0){
                UInt32 VersHaupt = Version / 100;
                UInt32 VersSub = Version % 100;
                return VersHaupt.ToString() + '.' + VersSub.ToString();
            }
            else{
                return "?.??";
            }
        }
        /// <summary>
        /// Schreibt den Gerätenamen für eine Gerätenummer
        /// </summary>
        public eStatus WriteGerätename(byte BusAdr, string Name){
            // This local write request of length 40 hides the A_Name field, so the shared read
            // request keeps its settings. It is sent synchronously and its status returned.
            Auftrag_PNET A_Name = new Auftrag_PNET(BusAdr, cSWNo_Gerätename, cOffs_Gerätename, 40, eRW.eWrite);
            A_Name.wString(Name, 0, 40);
            return CON.DoAuftrag(A_Name);
        }
    }
}
