namespace EMPQ_Control
{
    /// <summary>
    /// Kinds of events; each has a settings class of the same name (E_LIMITEXCEEDING ...), see EVENT.Create.
    /// Limit exceedings get IDs from 100 on, all other events from 1 on.
    /// </summary>
    public enum EventType
    {
        E_POWERON,
        E_POWEROFF,
        E_COUNTERSET,
        E_EXTREMARESET,
        E_LIMITCHANGED,
        E_CONFIGCHANGED,
        E_TIMECHANGED,
        E_MEASURINGFINISHED,
        E_TIMEEVENT,
        E_LIMITEXCEEDING,
        E_ENVELOPEVIOLATION
    }

    /// <summary>Kinds of actions; each has a settings class of the same name (ACT_EMAIL ...), see ACTION.Create.</summary>
    public enum ActionType
    {
        ACT_NONE,
        ACT_EMAIL,
        ACT_SMS,
        ACT_FAX,
        ACT_STARTMETERING,
        ACT_AQUIRECURVE,
        ACT_AQUIREANALYSIS_EN50160,
        ACT_AQUIREANALYSIS_IEC61000_2_2,
        ACT_RESETCOUNTER,
        ACT_RESETEXTREMVALUES,
        ACT_S0OUTPUT,
        ACT_ALARMREL,
        ACT_PRINTER,
        ACT_DISPLAY
    }

    public enum AnalogOutputType { Deactivated, U0_10V, I0_20mA, I4_20mA }

    /// <summary>State of an alarm; the order is the sort order ("active first").</summary>
    public enum IOState { AKTIV, INAKTIV, ERROR, UNKNOWN }

    public enum TimeEventType { Interval, YearMonth, Pulse }

    /// <summary>Reference of the THD values; the device sends it as one byte.</summary>
    public enum THD_AquireMode : byte { Fundamental, Effective, Absolute }

    public enum StorageMode { Circular, Linear }

    public enum VoltageHarmonics_Source { Ph_Ph, Ph_N }

    public enum PowerMaximumSource { FloatingAquiredEnergy, CyclicAquiredEnergy }

    public enum EMPQ_Culture { de_DE, en_US }

    public enum MeasuringType { CURVE, METERING, ANALYSIS_EN50160, ANALYSIS_IEC61000_2_2 }

    /// <summary>Processing of a recorded measuring point.</summary>
    public enum MP_RecordType { Min, Average, Max }

    public enum SMSProtocol { UNDEFINED, TAP01, TAP02, UCP01 }

    public enum PulseEdge { NegativeEdge, PositiveEdge }

    public enum Counter { WorkingCounter, HourMeter, S0Counter }

    /// <summary>Where a limit or configuration change came from.</summary>
    public enum ChangeSource { Any, Display, Interface }

    public enum Max_AttachmentSize { Size_100kB, Size_500kB, Size_1MB, Size_2MB }

    public enum DisplayDuration { Sec_10, Sec_30, Min_1, Min_5, UntilAcknowledged }

    public enum PrinterType { PCL, PostScript, Text }

    public enum Curve_Data { Voltages, Currents, VoltagesAndCurrents }

    public enum Curve_Duration { Cycles_1, Cycles_10, Cycles_50 }

    public enum SelectedOutputType { Output1, Output2 }

    public class GR_MWS_Info
    {
        public enum RecordType { Average, Min, Max }
    }
}
