/*
 * Wraps device types and connection kinds so list controls can show a readable German label. Each
 * list item holds its enum value, and ToString maps that value to the text the list displays.
 */
using FRAKOCOM;

namespace AlriRex
{
    /// <summary>
    /// Entry of the device type list in FormKonfigVerbindung.
    /// </summary>
    internal class eGerät
    {
        public Gerätetyp Typ;

        public eGerät(Gerätetyp Typ) { this.Typ = Typ; }

        public override string ToString()
        {
            // Any device type not named below shows as "nicht definiert".
            switch (Typ)
            {
                case Gerätetyp.EBP: return "EBP";
                case Gerätetyp.PROTOTYP: return "Prototyp";
                case Gerätetyp.CLASSIC_BM: return "Classic Busmaster";
                case Gerätetyp.DEZENTRALE_PERIPHERIE: return "Dezentrale Peripherie";
                case Gerätetyp.CLASSIC_BK: return "Classic Buskoppler";
                case Gerätetyp.EMIS_BK: return "EMIS-Buskoppler";
                default: return "nicht definiert";
            }
        }
    }

    /// <summary>
    /// Entry of the connection kind list in FormKonfigVerbindung.
    /// </summary>
    internal class eVerbindung
    {
        public Verbindungsart Art;

        public eVerbindung(Verbindungsart Art) { this.Art = Art; }

        public override string ToString()
        {
            // Any connection kind not named below, such as a Verbindungsart without an EMIS_ case
            // here, shows as "nicht definiert".
            switch (Art)
            {
                case Verbindungsart.EMIS_RS232: return "RS232";
                case Verbindungsart.EMIS_TAPI: return "Modem (TAPI)";
                case Verbindungsart.EMIS_COMSERVER: return "COM-Server";
                case Verbindungsart.EMIS_ETHER: return "Ethernet";
                case Verbindungsart.EMIS_RAS: return "DFÜ (RAS)";
                default: return "nicht definiert";
            }
        }
    }
}
