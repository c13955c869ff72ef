using System;
using System.Collections.Generic;

namespace EMPQ_Control
{
    /// <summary>
    /// A time event (trigger for recordings, averaging and events). Each kind has its own class;
    /// Name describes it. Find searches the time events of the settings created (or set) last.
    /// </summary>
    public abstract class TIMEEVENT
    {
        internal static List<TIMEEVENT> ActiveTimeEvents;

        public ushort ID { get; set; }
        public abstract TimeEventType Type { get; }
        public abstract string Name { get; }

        public override string ToString() { return Name; }

        public static TIMEEVENT Find(ushort ID)
        {
            return ActiveTimeEvents == null ? null : ActiveTimeEvents.Find(TE => TE.ID == ID);
        }

        public static TIMEEVENT Create(TimeEventType Type)
        {
            switch (Type)
            {
                case TimeEventType.YearMonth: return new TIMEEVENT_YEARMONTH();
                case TimeEventType.Pulse: return new TIMEEVENT_PULSE();
                default: return new TIMEEVENT_INTERVAL();
            }
        }

        /// <summary>The events, actions, recordings and the averaging that use the time event ID.</summary>
        public static List<EMPQSETTINGS_MEMBER> IsUsedBy(ushort ID, EMPQ_SETTINGS Config)
        {
            List<EMPQSETTINGS_MEMBER> Liste = new List<EMPQSETTINGS_MEMBER>();
            foreach (EVENT E in Config.EventSettings.Events)
                if (E is E_TIMEEVENT && ((E_TIMEEVENT)E).TimeEvent_ID == ID)
                    Liste.Add(new EMPQSETTINGS_MEMBER(ConfigEreignisquellen_Res.UsedBy_Event, E.ID.ToString()));
            foreach (ACTION A in Config.EventSettings.Actions)
                if (A is ACT_STARTMETERING && ((ACT_STARTMETERING)A).TimeEvent_ID == ID)
                    Liste.Add(new EMPQSETTINGS_MEMBER(ConfigEreignisquellen_Res.UsedBy_Action, A.Name));
            foreach (DATARECORDING DR in Config.DataRecordingSettings)
                if (DR.TimeEvent_ID == ID)
                    Liste.Add(new EMPQSETTINGS_MEMBER(ConfigEreignisquellen_Res.UsedBy_DataRecording, DR.ID.ToString()));
            if (Config.BasicSettings.Averaging_TimeEvent_ID == ID)
                Liste.Add(new EMPQSETTINGS_MEMBER(ConfigEreignisquellen_Res.UsedBy_Averaging, ID.ToString()));
            return Liste;
        }
    }

    /// <summary>Every Interval seconds from Start on.</summary>
    public class TIMEEVENT_INTERVAL : TIMEEVENT
    {
        public override TimeEventType Type { get { return TimeEventType.Interval; } }
        public DateTime Start { get; set; } = new DateTime(2000, 1, 1);
        public uint Interval { get; set; } = 900;

        public override string Name
        {
            get { return String.Format(ConfigEreignisquellen_Res.TimeEvent_Interval, EMPQ_Tools.IntervalText(Interval), Start); }
        }
    }

    /// <summary>On a day of a month at a time of day (seconds); 0 = every month, every day.</summary>
    public class TIMEEVENT_YEARMONTH : TIMEEVENT
    {
        public override TimeEventType Type { get { return TimeEventType.YearMonth; } }
        public byte Month { get; set; }
        public byte DayOfMonth { get; set; } = 1;
        public uint TimeOfDay { get; set; }

        public override string Name
        {
            get
            {
                return String.Format(ConfigEreignisquellen_Res.TimeEvent_YearMonth, new DayOfMonthEntry(DayOfMonth),
                                     new MonthEntry(Month), DateTime.Today.AddSeconds(TimeOfDay));
            }
        }
    }

    /// <summary>On each pulse edge at an S0 input, expected every ExpectedInterval seconds.</summary>
    public class TIMEEVENT_PULSE : TIMEEVENT
    {
        public override TimeEventType Type { get { return TimeEventType.Pulse; } }
        public PulseEdge PulseEdge { get; set; } = PulseEdge.PositiveEdge;
        public ushort S0_Input_ID { get; set; } = 1;
        public uint ExpectedInterval { get; set; } = 900;

        public override string Name
        {
            get
            {
                return String.Format(ConfigEreignisquellen_Res.TimeEvent_Pulse, S0_Input_ID, EMPQ_Tools.EnumText(PulseEdge),
                                     EMPQ_Tools.IntervalText(ExpectedInterval));
            }
        }
    }

    /// <summary>An event of the device; each EventType has a class of its name holding its attributes.</summary>
    public abstract class EVENT
    {
        public ushort ID { get; set; }
        /// <summary>The EventType of the class's name.</summary>
        public EventType Type { get { return (EventType)Enum.Parse(typeof(EventType), GetType().Name); } }

        public static EVENT Create(EventType Type)
        {
            return (EVENT)Activator.CreateInstance(typeof(EVENT).Assembly.GetType(typeof(EVENT).Namespace + "." + Type));
        }
    }

    public class E_POWERON : EVENT { }
    public class E_POWEROFF : EVENT { }
    public class E_EXTREMARESET : EVENT { }
    public class E_TIMECHANGED : EVENT { }
    public class E_MEASURINGFINISHED : EVENT { }

    public class E_COUNTERSET : EVENT
    {
        public Counter Counter { get; set; }
    }

    /// <summary>A change of limits or configuration, made from Source.</summary>
    public abstract class E_CHANGED : EVENT
    {
        public ChangeSource Source { get; set; }
    }

    public class E_LIMITCHANGED : E_CHANGED { }
    public class E_CONFIGCHANGED : E_CHANGED { }

    public class E_TIMEEVENT : EVENT
    {
        public ushort TimeEvent_ID { get; set; }
    }

    /// <summary>A measuring point passing Limit (with Hysteresis) for Delay seconds or by Integral.</summary>
    public class E_LIMITEXCEEDING : EVENT
    {
        public ushort Source_ID { get; set; }
        public float Limit { get; set; }
        public float Hysteresis { get; set; }
        public float Delay { get; set; }
        public float Integral { get; set; }
        public SWCOM.TriggerWhen TriggerWhen { get; set; } = SWCOM.TriggerWhen.Greater;
        public SWCOM.RaiseEventWhen RaiseEventWhen { get; set; } = SWCOM.RaiseEventWhen.ComingAndGoing;
    }

    /// <summary>The voltage of a phase (0 = any) leaving Voltage_eff ± Tolerance_abs.</summary>
    public class E_ENVELOPEVIOLATION : EVENT
    {
        public byte Phase { get; set; }
        public float Voltage_eff { get; set; }
        public float Tolerance_abs { get; set; }
    }

    /// <summary>An action of the device; each ActionType has a class of its name holding its attributes.</summary>
    public abstract class ACTION
    {
        public ushort ID { get; set; }
        public string Name { get; set; } = String.Empty;
        /// <summary>The ActionType of the class's name.</summary>
        public ActionType Type { get { return (ActionType)Enum.Parse(typeof(ActionType), GetType().Name); } }

        public static ACTION Create(ActionType Type)
        {
            return (ACTION)Activator.CreateInstance(typeof(ACTION).Assembly.GetType(typeof(ACTION).Namespace + "." + Type));
        }
    }

    public class ACT_NONE : ACTION { }
    public class ACT_AQUIREANALYSIS_EN50160 : ACTION { }
    public class ACT_AQUIREANALYSIS_IEC61000_2_2 : ACTION { }
    public class ACT_RESETEXTREMVALUES : ACTION { }

    /// <summary>A message to one or two addresses (e-mail address or phone number).</summary>
    public abstract class ACT_MESSAGE : ACTION
    {
        public string Addr1 { get; set; } = String.Empty;
        public string Addr2 { get; set; } = String.Empty;
    }

    public class ACT_EMAIL : ACT_MESSAGE
    {
        public Max_AttachmentSize MaxAttachmentSize { get; set; }
    }

    public class ACT_SMS : ACT_MESSAGE { }
    public class ACT_FAX : ACT_MESSAGE { }

    /// <summary>Records MeteringMPs at each time event for at most MaxDuration seconds.</summary>
    public class ACT_STARTMETERING : ACTION
    {
        public ushort Pretrigger { get; set; }
        public float IntegralTimeForExtrema { get; set; }
        public uint MaxDuration { get; set; }
        public ushort TimeEvent_ID { get; set; }
        public List<METERINGMP> MeteringMPs { get; set; } = new List<METERINGMP>();
    }

    public class ACT_AQUIRECURVE : ACTION
    {
        public ushort Pretrigger { get; set; }
        public Curve_Data CurveData { get; set; }
        public Curve_Duration CurveDuration { get; set; }
    }

    public class ACT_RESETCOUNTER : ACTION
    {
        public Counter Counter { get; set; }
    }

    public class ACT_S0OUTPUT : ACTION
    {
        public ushort Output_ID { get; set; }
        public ushort Duration { get; set; }
    }

    public class ACT_ALARMREL : ACTION
    {
        public ushort Duration { get; set; }
    }

    public class ACT_PRINTER : ACTION
    {
        public string IPAddr { get; set; } = String.Empty;
        public PrinterType PrinterType { get; set; }
    }

    public class ACT_DISPLAY : ACTION
    {
        public DisplayDuration DisplayDuration { get; set; }
    }

    /// <summary>A measuring point recorded by ACT_STARTMETERING.</summary>
    public class METERINGMP
    {
        public ushort ID { get; set; }
        public ushort MP_Source_ID { get; set; }
        public MP_RecordType RecordType { get; set; }
    }

    /// <summary>Links an event to up to three actions (action ID 0 = none).</summary>
    public class EVENTCONTROLLEDACTION
    {
        public ushort ID { get; set; }
        public ushort Event_ID { get; set; }
        public ushort Action1_ID { get; set; }
        public ushort Action2_ID { get; set; }
        public ushort Action3_ID { get; set; }
    }
}
