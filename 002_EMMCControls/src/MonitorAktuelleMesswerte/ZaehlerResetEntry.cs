/*
 * Wraps a counter reset code and turns it into a localized label through ToString, for display
 * wherever the entry is shown as text.
 */
using System.Windows;

namespace EMMC_Controls.MonitorAktuelleMesswerte
{
    class ZählerResetEntry
    {
        /// <summary>
        /// Compared against byte-cast Zählertyp values, so it must use the same numbering as that
        /// enum.
        /// </summary>
        public byte ResetValue { get; set; }
        public ZählerResetEntry(byte ResetValue) { this.ResetValue = ResetValue; }

        /// <summary>
        /// Any code outside the seven listed cases yields an empty string.
        /// </summary>
        public override string ToString() 
        {
            switch (ResetValue)
            {
                case (byte)SWCOM.IPR_Response.Zählertyp.Gesamt: return WinArbeitszaehler_Res.AlleZähler;
                case (byte)SWCOM.IPR_Response.Zählertyp.Eingang1: return WinArbeitszaehler_Res.Arbeitszähler_E1;
                case (byte)SWCOM.IPR_Response.Zählertyp.Eingang2: return WinArbeitszaehler_Res.Arbeitszähler_E2;
                case (byte)SWCOM.IPR_Response.Zählertyp.Eingang3: return WinArbeitszaehler_Res.Arbeitszähler_E3;
                case (byte)SWCOM.IPR_Response.Zählertyp.Wirkarbeit_Summe: return WinArbeitszaehler_Res.Wirkarbeitszähler_gesamt;
                case (byte)SWCOM.IPR_Response.Zählertyp.Wirkarbeit_Rück: return WinArbeitszaehler_Res.Wirkarbietszähler_rück;
                case (byte)SWCOM.IPR_Response.Zählertyp.Blindarbeit: return WinArbeitszaehler_Res.Blindarbeitszähler;
                default: return string.Empty;
            }
        }
    }
}
