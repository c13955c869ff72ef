/*
 * Binding source for the current measured values. It unpacks the three request buffers into
 * properties that raise PropertyChanged. Whoever owns it sets Config and the three requests, then
 * calls UpdateData for each refresh. Each setter raises the event even when the value is
 * unchanged, so every update refreshes all bound elements. Values from a request that did not
 * succeed stay as last read.
 */
using System;
using System.ComponentModel;
using EMMC_Controls.MonitorAktuelleMesswerte;
using MesswertAnzeige;
using SWCOM;
using SWTOOLS;

namespace EMMC_Controls
{
    /// <summary>
    /// Enthält die aktuell verwendeten Datenblöcke MA_Analog (DP 54000: f64 PkumAkt, Psoll,
    /// Trendleistung, Korrekturleistung, Auslastung at 0, 8, 16, 24, 32), MA_Alarm (DP 54002: one
    /// byte each, non-zero = no access to the external bus couplers, the external devices, the EWB)
    /// and MA_Uhrzeit (DP 100: u32 device time, seconds since 1980 UTC). Config and the three
    /// requests must be set before UpdateData.
    /// </summary>
    class Monitordata : INotifyPropertyChanged
    {
        /// <summary>
        /// A public field instead of a property, so a WPF binding cannot target it.
        /// </summary>
        public EMMC_SETTINGS Config;
        public SysAuftrag_Data MA_Alarm { get; set; }
        public SysAuftrag_Data MA_Analog { get; set; }
        public SysAuftrag_Data MA_Uhrzeit { get; set; }

        private string einheit;
        public string Einheit { get { return einheit; } set { einheit = value; Changed("Einheit"); } }

        private bool status_Analog;
        public bool Status_Analog { get { return status_Analog; } set { status_Analog = value; Changed("Status_Analog"); } }

        private double pkumAkt;
        public double PkumAkt { get { return pkumAkt; } set { pkumAkt = value; Changed("PkumAkt"); } }

        private double psoll;
        public double Psoll { get { return psoll; } set { psoll = value; Changed("Psoll"); } }

        private double trendleistung;
        public double Trendleistung { get { return trendleistung; } set { trendleistung = value; Changed("Trendleistung"); } }

        private double korrekturleistung;
        public double Korrekturleistung { get { return korrekturleistung; } set { korrekturleistung = value; Changed("Korrekturleistung"); } }

        private double auslastung;
        public double Auslastung { get { return auslastung; } set { auslastung = value; Changed("Auslastung"); } }

        private DateTime uhrzeit;
        public DateTime Uhrzeit { get { return uhrzeit; } set { uhrzeit = value; Changed("Uhrzeit"); } }

        private string garnenoBusFehler;
        public string GarnenoBusFehler { get { return garnenoBusFehler; } set { garnenoBusFehler = value; Changed("GarnenoBusFehler"); } }

        private ValueDisplayMode garnenoBusFehler_DisplayMode;
        public ValueDisplayMode GarnenoBusFehler_DisplayMode { get { return garnenoBusFehler_DisplayMode; } set { garnenoBusFehler_DisplayMode = value; Changed("GarnenoBusFehler_DisplayMode"); } }

        private string ewbFehler;
        public string EwbFehler { get { return ewbFehler; } set { ewbFehler = value; Changed("EwbFehler"); } }

        private ValueDisplayMode ewbFehler_DisplayMode;
        public ValueDisplayMode EwbFehler_DisplayMode { get { return ewbFehler_DisplayMode; } set { ewbFehler_DisplayMode = value; Changed("EwbFehler_DisplayMode"); } }

        /// <summary>
        /// Copies the unit and the latest blocks into the bound properties; a block whose request
        /// did not succeed leaves its values as they were.
        /// </summary>
        public void UpdateData()
        {
            Einheit = Config.BasicSettings.UnitPower;
            // Any status at or above OK counts as success, so this relies on the order of the
            // AuftragsStatus values.
            Status_Analog = MA_Analog.Status >= AuftragsStatus.OK;
            if (Status_Analog)
            {
                // The five doubles lie 8 bytes apart, from 0 to 32, so the block must hold at
                // least 40 bytes.
                PkumAkt = MA_Analog.rDouble(0);
                Psoll = MA_Analog.rDouble(8);
                Trendleistung = MA_Analog.rDouble(16);
                Korrekturleistung = MA_Analog.rDouble(24);
                Auslastung = MA_Analog.rDouble(32);
            }
            if (MA_Uhrzeit.Status >= AuftragsStatus.OK)
                Uhrzeit = swtools.Time1980ToTime(MA_Uhrzeit.rUInt32(0)).ToLocalTime();
            if (MA_Alarm.Status >= AuftragsStatus.OK)
            {
                // Byte 0 wins over byte 1: with bytes 1,1 only the bus-coupler text shows, with
                // 0,1 the external-device text, and with 0,0 the no-fault text.
                GarnenoBusFehler = MA_Alarm.rByte(0) != 0 ? Monitor_AktuelleMesswerte_Res.ErrTxtKeinZugriffAufExtBK
                    : MA_Alarm.rByte(1) != 0 ? Monitor_AktuelleMesswerte_Res.ErrTxtKeinZugriffAufExtGeräte
                    : Monitor_AktuelleMesswerte_Res.StatusText_Störung_False;
                // Red when either of the first two bytes is set, matching the text chosen above.
                GarnenoBusFehler_DisplayMode = MA_Alarm.rByte(0) != 0 || MA_Alarm.rByte(1) != 0 ? ValueDisplayMode.Red : ValueDisplayMode.Normal;
                EwbFehler = MA_Alarm.rByte(2) != 0 ? Monitor_AktuelleMesswerte_Res.ErrTxtKeinZugriffAufEWB
                    : Monitor_AktuelleMesswerte_Res.StatusText_Störung_False;
                EwbFehler_DisplayMode = MA_Alarm.rByte(2) != 0 ? ValueDisplayMode.Red : ValueDisplayMode.Normal;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void Changed(string PropertyName)
        {
            // With no subscriber the call does nothing.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
        }
    }
}
