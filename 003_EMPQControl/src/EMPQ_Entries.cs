/*
 * Wraps option values in small item objects for WPF selection lists and converts stored second
 * counts for date and number editors. Each item keeps the raw value in a property that a list can
 * bind by path, while ToString supplies the shown text. That text comes mostly from
 * EMPQ_Tools.EnumText and partly from the Config*_Res texts for special values such as 0. The two
 * converters turn uint seconds into a DateTime or a day count for display, and back into seconds
 * on edit.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SWCOM;
using SWTOOLS;

namespace EMPQ_Control
{
    // Items of the selection lists: the value the list binds (SelectedValuePath) and its text (ToString).

    public class AnalogOutputTypeEntry
    {
        public AnalogOutputType OutputType { get; set; }
        /// <summary>
        /// Computed on each read rather than stored, so ToString and a binding to
        /// AnalogOutputTypeName always show the same text.
        /// </summary>
        public string AnalogOutputTypeName { get { return EMPQ_Tools.EnumText(OutputType); } }
        public AnalogOutputTypeEntry(AnalogOutputType OutputType) { this.OutputType = OutputType; }
        public override string ToString() { return AnalogOutputTypeName; }
    }

    public class TimeEventTypeEntry
    {
        public TimeEventType TimeEventType { get; set; }
        public TimeEventTypeEntry(TimeEventType TimeEventType) { this.TimeEventType = TimeEventType; }
        /// <summary>
        /// Unlike AnalogOutputTypeEntry this has no text property, so a list shows this item
        /// through ToString only.
        /// </summary>
        public override string ToString() { return EMPQ_Tools.EnumText(TimeEventType); }
    }

    /// <summary>Month 1..12, 0 = every month.</summary>
    public class MonthEntry
    {
        public byte Month { get; set; }
        public MonthEntry(byte Month) { this.Month = Month; }
        /// <summary>
        /// 0 means every month and shows JederMonat. Any other value, including ones above 12, is
        /// handed unchanged to swtools.GetMonth.
        /// </summary>
        public override string ToString() { return Month == 0 ? ConfigEreignisquellen_Res.JederMonat : swtools.GetMonth(Month); }
    }

    /// <summary>Day 1..31, 0 = every day.</summary>
    public class DayOfMonthEntry
    {
        public byte DayOfMonth { get; set; }
        public DayOfMonthEntry(byte DayOfMonth) { this.DayOfMonth = DayOfMonth; }
        /// <summary>
        /// Day 0 shows JederTag; day 5 shows "5.", the German ordinal form.
        /// </summary>
        public override string ToString() { return DayOfMonth == 0 ? ConfigEreignisquellen_Res.JederTag : DayOfMonth + "."; }
    }

    public class PulsEdgeEntry
    {
        public PulseEdge PulseEdge { get; set; }
        public PulsEdgeEntry(PulseEdge PulseEdge) { this.PulseEdge = PulseEdge; }
        public override string ToString() { return EMPQ_Tools.EnumText(PulseEdge); }
    }

    public class S0_InputEntry
    {
        /// <summary>
        /// The ID is the value a list binds. Name is shown as given, with no lookup.
        /// </summary>
        public ushort S0_Input_ID { get; set; }
        public string Name { get; set; }
        public S0_InputEntry(ushort S0_Input_ID, string Name) { this.S0_Input_ID = S0_Input_ID; this.Name = Name; }
        public override string ToString() { return Name; }
    }

    public class EventTypeEntry
    {
        public EventType Type { get; set; }
        /// <summary>
        /// A bindable text property alongside ToString, read fresh from EnumText on each access.
        /// </summary>
        public string Name { get { return EMPQ_Tools.EnumText(Type); } }
        public EventTypeEntry(EventType Type) { this.Type = Type; }
        public override string ToString() { return Name; }
    }

    public class ActionTypeEntry
    {
        public ActionType Type { get; set; }
        public ActionTypeEntry(ActionType Type) { this.Type = Type; }
        public override string ToString() { return EMPQ_Tools.EnumText(Type); }
    }

    public class CounterEntry
    {
        public Counter Counter { get; set; }
        public CounterEntry(Counter Counter) { this.Counter = Counter; }
        public override string ToString() { return EMPQ_Tools.EnumText(Counter); }
    }

    public class ChangeSourceEntry
    {
        public ChangeSource Source { get; set; }
        public ChangeSourceEntry(ChangeSource Source) { this.Source = Source; }
        public override string ToString() { return EMPQ_Tools.EnumText(Source); }
    }

    public class TriggerWhenEntry
    {
        /// <summary>
        /// TriggerWhen and RaiseEventWhen come from SWCOM, the same types that E_LIMITEXCEEDING
        /// uses for its matching properties.
        /// </summary>
        public TriggerWhen TriggerWhen { get; set; }
        public TriggerWhenEntry(TriggerWhen TriggerWhen) { this.TriggerWhen = TriggerWhen; }
        public override string ToString() { return EMPQ_Tools.EnumText(TriggerWhen); }
    }

    public class RaiseEventWhenEntry
    {
        public RaiseEventWhen RaiseEventWhen { get; set; }
        public RaiseEventWhenEntry(RaiseEventWhen RaiseEventWhen) { this.RaiseEventWhen = RaiseEventWhen; }
        public override string ToString() { return EMPQ_Tools.EnumText(RaiseEventWhen); }
    }

    /// <summary>Phase 1..3, 0 = any phase.</summary>
    public class PhaseEntry
    {
        public byte Phase { get; set; }
        public PhaseEntry(byte Phase) { this.Phase = Phase; }
        /// <summary>
        /// Phase 0 shows AllePhasen. Any other byte gives "L" plus the number, so phase 2 gives L2.
        /// </summary>
        public override string ToString() { return Phase == 0 ? ConfigEreignisse_Res.AllePhasen : "L" + Phase; }
    }

    public class MaxAttachmentSizeEntry
    {
        public Max_AttachmentSize MaxAttachmentSize { get; set; }
        public MaxAttachmentSizeEntry(Max_AttachmentSize MaxAttachmentSize) { this.MaxAttachmentSize = MaxAttachmentSize; }
        public override string ToString() { return EMPQ_Tools.EnumText(MaxAttachmentSize); }
    }

    public class DisplayDurationEntry
    {
        public DisplayDuration DisplayDuration { get; set; }
        public DisplayDurationEntry(DisplayDuration DisplayDuration) { this.DisplayDuration = DisplayDuration; }
        public override string ToString() { return EMPQ_Tools.EnumText(DisplayDuration); }
    }

    public class PrinterTypeEntry
    {
        public PrinterType PrinterType { get; set; }
        public PrinterTypeEntry(PrinterType PrinterType) { this.PrinterType = PrinterType; }
        public override string ToString() { return EMPQ_Tools.EnumText(PrinterType); }
    }

    public class CurveData_Entry
    {
        public Curve_Data CurveData { get; set; }
        public CurveData_Entry(Curve_Data CurveData) { this.CurveData = CurveData; }
        public override string ToString() { return EMPQ_Tools.EnumText(CurveData); }
    }

    public class CurveDuration_Entry
    {
        public Curve_Duration CurveDuration { get; set; }
        public CurveDuration_Entry(Curve_Duration CurveDuration) { this.CurveDuration = CurveDuration; }
        public override string ToString() { return EMPQ_Tools.EnumText(CurveDuration); }
    }

    public class MP_RecordTypeEntry
    {
        public MP_RecordType MP_RecordType { get; set; }
        public MP_RecordTypeEntry(MP_RecordType MP_RecordType) { this.MP_RecordType = MP_RecordType; }
        public override string ToString() { return EMPQ_Tools.EnumText(MP_RecordType); }
    }

    public class RecordTypeEntry
    {
        /// <summary>
        /// Wraps the same MP_RecordType as MP_RecordTypeEntry but under the property name
        /// RecordType, so a list bound with SelectedValuePath RecordType uses this class.
        /// </summary>
        public MP_RecordType RecordType { get; set; }
        public RecordTypeEntry(MP_RecordType RecordType) { this.RecordType = RecordType; }
        public override string ToString() { return EMPQ_Tools.EnumText(RecordType); }
    }

    /// <summary>A measuring point that can be recorded, with its name from EMPQ_Tools.GetNameUndEinheit.</summary>
    public class MeteringSourceEntry
    {
        public MPSOURCE MP { get; private set; }
        /// <summary>
        /// ID and GroupName are read through MP on every access, so MP must not be null once a list
        /// touches them.
        /// </summary>
        public ushort ID { get { return MP.ID; } }
        public string Name { get; private set; }
        public string GroupName { get { return MP.GroupName; } }

        public MeteringSourceEntry(MPSOURCE MP, EMPQ_SETTINGS Config)
        {
            this.MP = MP;
            string Name, Einheit;
            // GetNameUndEinheit also returns the unit, which this class drops while
            // AlarmSourceEntry keeps it in Einheit. The local Name shadows the property, which is
            // why this.Name is used below.
            EMPQ_Tools.GetNameUndEinheit(MP, Config, out Name, out Einheit);
            this.Name = Name;
        }

        public override string ToString() { return Name; }
    }

    /// <summary>A measuring point that can trigger a limit exceeding, with its name and unit.</summary>
    public class AlarmSourceEntry
    {
        public MPSOURCE AL { get; private set; }
        public ushort ID { get { return AL.ID; } }
        public string Name { get; private set; }
        public string GroupName { get { return AL.GroupName; } }
        public string Einheit { get; private set; }

        public AlarmSourceEntry(MPSOURCE AL, EMPQ_SETTINGS Config)
        {
            this.AL = AL;
            string Name, Einheit;
            EMPQ_Tools.GetNameUndEinheit(AL, Config, out Name, out Einheit);
            this.Name = Name;
            this.Einheit = Einheit;
        }

        public override string ToString() { return Name; }
    }

    /// <summary>Seconds since midnight (uint) to a time of today and back.</summary>
    public class DateTimeToSekOfDayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DateTime.Today.AddSeconds(System.Convert.ToDouble(value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the time of day is kept, and the fraction of a second is dropped: 13:30:15.7
            // gives 48615. A value that is not a DateTime, such as null, gives 0.
            return value is DateTime ? (uint)((DateTime)value).TimeOfDay.TotalSeconds : 0u;
        }
    }

    /// <summary>Seconds (uint) to days and back.</summary>
    public class TagSekConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting to double first avoids integer division: 129600 seconds gives 1.5 days,
            // and 43200 gives 0.5.
            return System.Convert.ToDouble(value) / 86400;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // 1.5 days gives 129600. Math.Round rounds to the nearest second, and by default a
            // midpoint goes to the even number. Null gives 0.
            return value == null ? 0u : (uint)Math.Round(System.Convert.ToDouble(value) * 86400);
        }
    }
}
