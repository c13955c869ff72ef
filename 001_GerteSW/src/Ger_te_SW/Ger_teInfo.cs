/*
 * Holds one bus device's address, name, type number, serial number and version, and renders them
 * as a device-list line. PNETGeraete fills these instances from values read off the device, and
 * CopyFrom overwrites an instance's fields in place.
 */
using System;

namespace Geräte_SW{
    public class GeräteInfo{
        public byte BusAdr;
        public string Gerätename;
        public UInt32 Gerätetyp;
        public UInt32 SerNr;
        public UInt32 Version;

        public GeräteInfo(byte BusAdr,
                          string Gerätename,
                          UInt32 Gerätetyp,
                          UInt32 SerNr,
                          UInt32 Version){
            this.BusAdr = BusAdr;
            this.Gerätename = Gerätename;
            this.Gerätetyp = Gerätetyp;
            this.SerNr = SerNr;
            this.Version = Version;
        }

        /// <summary>
        /// The version picks the text. A version from 1 to 99998 gives the full line, so address 9,
        /// serial 42 and version 123 become "  9: " followed by the name padded to 25 and
        /// "(SN000042, V1.23)". A version of 0 gives the default list entry for the address, and
        /// 99999 or more gives the address with the no-device status text.
        /// </summary>
        public override string ToString(){
            if (Version > 0 && Version < 99999){
                return String.Format("{0,3}: {1,-25} (SN{2:D6}, V{3})", 
                                        BusAdr,
                                        Gerätename,
                                        SerNr,
                                        PNETGeraete.GetVersionStr(Version));
            }
            else if (Version == 0){
                return String.Format(PNET_Geraete.DefaultGerätelistenEintrag, BusAdr);
            }
            else{
                return String.Format("{0,3}: {1,-25}", BusAdr, String.Format(Geräte_SW.Properties.Resources.StatusTextKeinEMAManDieserAdresse, Geräte_SW.Properties.Settings.Default.DefaultGerätename));
            }
        }
        public void CopyFrom(GeräteInfo GI) {
            this.BusAdr = GI.BusAdr;
            this.Gerätename = GI.Gerätename;
            this.Gerätetyp = GI.Gerätetyp;
            this.SerNr = GI.SerNr;
            this.Version = GI.Version;
        }
    }
}
