/*
 * Wraps device configuration records (time events, events, actions, event-to-action links,
 * metering points, recordings and diagrams) in editable objects that raise PropertyChanged, so an
 * editor can bind to them. Each wrapper is filled from its record through Übernehmen and turned
 * back through a Create or To method, which makes the record subclass for the current Type and
 * copies members with CopyableObject.CopyObject. Find helpers return the first match of a
 * sequence, or null if there is none. getNextID-style helpers use FreeID to pick the lowest unused
 * ID. Events, actions, metering points and recordings share their creator's MPSources list and
 * Config to build display texts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using SWCOM;
using TalriTra;

namespace EMPQ_Control
{
    /// <summary>Raises PropertyChanged for each property a setter changes, so bound editors follow.</summary>
    public abstract class NotifyableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns early when the value is unchanged, so repeated assignments raise no event and
        /// bindings do not loop. CallerMemberName fills Name with the calling property, so a setter
        /// such as Limit notifies "Limit" without passing it.
        /// </summary>
        protected void Set<T>(ref T Feld, T Wert, [CallerMemberName] string Name = null)
        {
            if (EqualityComparer<T>.Default.Equals(Feld, Wert)) return;
            Feld = Wert;
            OnPropertyChanged(Name);
        }

        protected virtual void OnPropertyChanged(string Name)
        {
            // Reads the delegate once into a local, so a handler removed between the null check
            // and the call cannot leave a null to invoke.
            PropertyChangedEventHandler H = PropertyChanged;
            if (H != null) H(this, new PropertyChangedEventArgs(Name));
        }

        /// <summary>Copies the same-named members of Quelle into this object (CopyableObject.CopyObject).</summary>
        protected void Übernehmen(object Quelle)
        {
            // The copy takes its target by ref, so this is first put into a local variable.
            object Ziel = this;
            CopyableObject.CopyObject(Quelle, ref Ziel);
        }

        /// <summary>Lowest ID from Start on that no entry of IDs uses.</summary>
        internal static ushort FreeID(IEnumerable<ushort> IDs, ushort Start)
        {
            // Duplicates collapse in the set and lookups stay fast. With IDs {1, 2, 4} and Start 1
            // the loop skips 1 and 2 and returns 3; with no IDs it returns Start.
            HashSet<ushort> Belegt = new HashSet<ushort>(IDs);
            ushort ID = Start;
            while (Belegt.Contains(ID)) ID++;
            return ID;
        }
    }

    /// <summary>
    /// Settings of an analog output that take their value from a source; every setter notifies
    /// through Set.
    /// </summary>
    public class ANALOGOUTPUT_Notifyable : NotifyableBase
    {
        private ushort source_ID;
        private AnalogOutputType outputType;
        private float sourceValueForOutputMin, sourceValueForOutputMax;

        public ushort Source_ID { get { return source_ID; } set { Set(ref source_ID, value); } }
        public AnalogOutputType OutputType { get { return outputType; } set { Set(ref outputType, value); } }
        public float SourceValueForOutputMin { get { return sourceValueForOutputMin; } set { Set(ref sourceValueForOutputMin, value); } }
        public float SourceValueForOutputMax { get { return sourceValueForOutputMax; } set { Set(ref sourceValueForOutputMax, value); } }
    }

    /// <summary>Editable time event of any kind; ToTIMEEVENT gives the settings class of its Type.</summary>
    public class TimeEvent : NotifyableBase
    {
        /// <summary>
        /// Field initializers give a new event its defaults (start 1 Jan 2000, both intervals 900,
        /// day 1, input 1, positive edge) without raising PropertyChanged.
        /// </summary>
        private ushort id, s0_Input_ID = 1;
        private TimeEventType type;
        private DateTime start = new DateTime(2000, 1, 1);
        private uint interval = 900, timeOfDay, expectedInterval = 900;
        private byte month, dayOfMonth = 1;
        private PulseEdge pulseEdge = PulseEdge.PositiveEdge;

        public ushort ID { get { return id; } set { Set(ref id, value); } }
        public TimeEventType Type { get { return type; } set { Set(ref type, value); } }
        public DateTime Start { get { return start; } set { Set(ref start, value); } }
        public uint Interval { get { return interval; } set { Set(ref interval, value); } }
        public byte Month { get { return month; } set { Set(ref month, value); } }
        public byte DayOfMonth { get { return dayOfMonth; } set { Set(ref dayOfMonth, value); } }
        public uint TimeOfDay { get { return timeOfDay; } set { Set(ref timeOfDay, value); } }
        public PulseEdge PulseEdge { get { return pulseEdge; } set { Set(ref pulseEdge, value); } }
        public ushort S0_Input_ID { get { return s0_Input_ID; } set { Set(ref s0_Input_ID, value); } }
        public uint ExpectedInterval { get { return expectedInterval; } set { Set(ref expectedInterval, value); } }

        public TimeEvent() { }

        public TimeEvent(TIMEEVENT TE)
        {
            // Overwrites the initializer defaults with the record's same-named members.
            Übernehmen(TE);
        }

        /// <summary>Gives this event the lowest ID from 1 on that no event of TimeEvents uses.</summary>
        public void GetNextID(IEnumerable<TimeEvent> TimeEvents)
        {
            // With events using IDs 1, 2 and 5, the new event gets 3; the ID setter then notifies.
            ID = FreeID(TimeEvents.Select(TE => TE.ID), 1);
        }

        public TIMEEVENT ToTIMEEVENT()
        {
            // Create picks the record class that matches Type, so the copy then fills only the
            // members that class has.
            TIMEEVENT TE = TIMEEVENT.Create(Type);
            CopyableObject.CopyObject(this, ref TE);
            return TE;
        }

        /// <summary>
        /// Builds a full record on every call, just to read its Name.
        /// </summary>
        public override string ToString() { return ToTIMEEVENT().Name; }
    }

    /// <summary>
    /// Editable event of any kind; the attributes of other kinds are kept but not stored (CreateEVENT).
    /// Name describes the event; it is null for a limit exceeding of a measuring point the device
    /// does not offer.
    /// </summary>
    public class Event_Notifyable : NotifyableBase
    {
        /// <summary>
        /// The measuring point list and settings are held as shared references, used only to build
        /// Name and records; this class never changes them.
        /// </summary>
        private readonly List<MPSOURCE> MPSources;
        private readonly EMPQ_SETTINGS Config;
        private ushort id, source_ID, timeEvent_ID, alarmFlag_Source_ID;
        private EventType type = EventType.E_LIMITEXCEEDING;
        private float limit, hysteresis, delay, integral, voltage_eff, tolerance_abs;
        private TriggerWhen triggerWhen;
        private RaiseEventWhen raiseEventWhen;
        private Counter counter;
        private ChangeSource source;
        private byte phase;

        public ushort ID { get { return id; } set { Set(ref id, value); } }
        public EventType Type { get { return type; } set { Set(ref type, value); } }
        public float Limit { get { return limit; } set { Set(ref limit, value); } }
        public float Hysteresis { get { return hysteresis; } set { Set(ref hysteresis, value); } }
        public float Delay { get { return delay; } set { Set(ref delay, value); } }
        public float Integral { get { return integral; } set { Set(ref integral, value); } }
        public ushort Source_ID { get { return source_ID; } set { Set(ref source_ID, value); } }
        public TriggerWhen TriggerWhen { get { return triggerWhen; } set { Set(ref triggerWhen, value); } }
        public RaiseEventWhen RaiseEventWhen { get { return raiseEventWhen; } set { Set(ref raiseEventWhen, value); } }
        public ushort TimeEvent_ID { get { return timeEvent_ID; } set { Set(ref timeEvent_ID, value); } }
        public Counter Counter { get { return counter; } set { Set(ref counter, value); } }
        public ChangeSource Source { get { return source; } set { Set(ref source, value); } }
        public ushort AlarmFlag_Source_ID { get { return alarmFlag_Source_ID; } set { Set(ref alarmFlag_Source_ID, value); } }
        public byte Phase { get { return phase; } set { Set(ref phase, value); } }
        public float Voltage_eff { get { return voltage_eff; } set { Set(ref voltage_eff, value); } }
        public float Tolerance_abs { get { return tolerance_abs; } set { Set(ref tolerance_abs, value); } }

        public Event_Notifyable(List<MPSOURCE> MPSources, EMPQ_SETTINGS Config)
        {
            this.MPSources = MPSources;
            this.Config = Config;
            // Runs through the setters; no handler can be attached yet, so nothing is notified.
            Init(true);
        }

        public Event_Notifyable(List<MPSOURCE> MPSources, EMPQ_SETTINGS Config, EVENT E) : this(MPSources, Config)
        {
            // The chained constructor has already run Init(true), so members the record lacks keep
            // their defaults.
            CopyFrom(E);
        }

        public string Name
        {
            get
            {
                string Typ = EMPQ_Tools.EnumText(Type);
                switch (Type)
                {
                    case EventType.E_LIMITEXCEEDING:
                        // Without a list, or with no point for Source_ID, there is nothing to name
                        // and null is returned.
                        MPSOURCE MP = MPSources == null ? null : MPSOURCE.Find(Source_ID, MPSources);
                        if (MP == null) return null;
                        string MPName, Einheit;
                        EMPQ_Tools.GetNameUndEinheit(MP, Config, out MPName, out Einheit);
                        // Any TriggerWhen other than Greater is shown as "<". Trim drops the
                        // trailing space when the unit is empty, so a point named U with limit 230
                        // and no unit gives "U > 230".
                        return String.Format("{0} {1} {2} {3}", MPName, TriggerWhen == TriggerWhen.Greater ? ">" : "<", Limit, Einheit).Trim();
                    case EventType.E_TIMEEVENT:
                        return String.Format("{0}: {1}", Typ, EMPQ_Tools.TimeEventName(TimeEvent_ID, Config));
                    case EventType.E_COUNTERSET:
                        return String.Format("{0}: {1}", Typ, EMPQ_Tools.EnumText(Counter));
                    case EventType.E_LIMITCHANGED:
                    case EventType.E_CONFIGCHANGED:
                        return String.Format("{0}: {1}", Typ, EMPQ_Tools.EnumText(Source));
                    case EventType.E_ENVELOPEVIOLATION:
                        // Shows the phase text, then the nominal voltage and its absolute
                        // tolerance in volts.
                        return String.Format("{0}: {1} {2} V ± {3} V", Typ, new PhaseEntry(Phase), Voltage_eff, Tolerance_abs);
                    default:
                        return Typ;
                }
            }
        }

        /// <summary>Name follows every attribute.</summary>
        protected override void OnPropertyChanged(string Name)
        {
            // Each change raises two notifications: first the changed property, then the computed
            // Name.
            base.OnPropertyChanged(Name);
            base.OnPropertyChanged("Name");
        }

        /// <summary>Back to the defaults; Alles = false keeps the type.</summary>
        public void Init(bool Alles)
        {
            if (Alles)
            {
                // Only a full reset clears the ID and type; with Alles = false an event being
                // edited keeps both.
                ID = 0;
                Type = EventType.E_LIMITEXCEEDING;
            }
            // Chained assignment runs right to left, so each setter gets 0 and raises its own
            // notification.
            Limit = Hysteresis = Delay = Integral = Voltage_eff = Tolerance_abs = 0;
            Source_ID = TimeEvent_ID = AlarmFlag_Source_ID = 0;
            TriggerWhen = TriggerWhen.Greater;
            RaiseEventWhen = RaiseEventWhen.ComingAndGoing;
            Counter = default(Counter);
            Source = default(ChangeSource);
            Phase = 0;
        }

        /// <summary>Takes the type first (the type selector resets the other attributes), then the rest.</summary>
        public void CopyFrom(EVENT E)
        {
            // Übernehmen copies Type again with the rest; Set sees an equal value then and raises
            // no second change.
            Type = E.Type;
            Übernehmen(E);
        }

        public void CopyFrom(Event_Notifyable E)
        {
            Type = E.Type;
            // Same order as the record overload; the Config and MPSources of this object are kept,
            // not taken from E.
            Übernehmen(E);
        }

        public EVENT CreateEVENT(EMPQ_SETTINGS Config)
        {
            // Create returns the EVENT subclass for Type, so only that kind's attributes reach the
            // record.
            EVENT E = EVENT.Create(Type);
            CopyableObject.CopyObject(this, ref E);
            return E;
        }

        /// <summary>An event of Events with this type and the same attributes of the type, whatever its ID.</summary>
        public Event_Notifyable FindEventWithSameAttributes(IEnumerable<Event_Notifyable> Events)
        {
            // Built once, so each candidate needs only its own record.
            EVENT Dieses = CreateEVENT(Config);
            // The type test comes first and short-circuits, so records are only built for
            // candidates of the same type. If this object is itself in Events, it matches itself.
            return Events.FirstOrDefault(E => E.Type == Type && EMPQ_Tools.SameAttributes(E.CreateEVENT(Config), Dieses));
        }

        /// <summary>Gives this event the lowest free ID: from 100 on for limit exceedings, else from 1 on.</summary>
        public int getNextID(IEnumerable<Event_Notifyable> Events)
        {
            // The ternary yields an int, hence the cast. With IDs {1, 100, 101} a limit exceeding
            // gets 102 and a time event gets 2.
            ID = FreeID(Events.Select(E => E.ID), (ushort)(Type == EventType.E_LIMITEXCEEDING ? 100 : 1));
            return ID;
        }

        public static Event_Notifyable Find(ushort ID, IEnumerable<Event_Notifyable> Events)
        {
            // First event with this ID, or null if none.
            return Events.FirstOrDefault(E => E.ID == ID);
        }

        public static Event_Notifyable FindEventLimitExceedingWithSameSourceID(IEnumerable<Event_Notifyable> Events, ushort Source_ID)
        {
            // First limit exceeding on this measuring point, whatever its limit or direction; null
            // if there is none.
            return Events.FirstOrDefault(E => E.Type == EventType.E_LIMITEXCEEDING && E.Source_ID == Source_ID);
        }

        public override string ToString() { return Name; }
    }

    /// <summary>Editable action of any kind; the attributes of other kinds are kept but not stored (CreateACTION).</summary>
    public class Action_Notifyable : NotifyableBase
    {
        /// <summary>
        /// Shared references passed on to every metering point this action creates.
        /// </summary>
        private readonly List<MPSOURCE> MPSources;
        private readonly EMPQ_SETTINGS Config;
        private ushort id, pretrigger, duration, timeEvent_ID, output_ID;
        /// <summary>
        /// Field initializers give a new action its defaults; unlike events, the constructors do
        /// not call Init.
        /// </summary>
        private ActionType type = ActionType.ACT_EMAIL;
        private string name = String.Empty, addr1 = String.Empty, addr2 = String.Empty, iPAddr = String.Empty;
        private Max_AttachmentSize maxAttachmentSize;
        private float integralTimeForExtrema;
        private uint maxDuration;
        private Curve_Data curveData;
        private Curve_Duration curveDuration;
        private Counter counter;
        private PrinterType printerType;
        private DisplayDuration displayDuration;

        public ushort ID { get { return id; } set { Set(ref id, value); } }
        public ActionType Type { get { return type; } set { Set(ref type, value); } }
        public string Name { get { return name; } set { Set(ref name, value); } }
        public string Addr1 { get { return addr1; } set { Set(ref addr1, value); } }
        public string Addr2 { get { return addr2; } set { Set(ref addr2, value); } }
        public string IPAddr { get { return iPAddr; } set { Set(ref iPAddr, value); } }
        public Max_AttachmentSize MaxAttachmentSize { get { return maxAttachmentSize; } set { Set(ref maxAttachmentSize, value); } }
        public ushort Pretrigger { get { return pretrigger; } set { Set(ref pretrigger, value); } }
        public float IntegralTimeForExtrema { get { return integralTimeForExtrema; } set { Set(ref integralTimeForExtrema, value); } }
        public uint MaxDuration { get { return maxDuration; } set { Set(ref maxDuration, value); } }
        public ushort Duration { get { return duration; } set { Set(ref duration, value); } }
        public ushort TimeEvent_ID { get { return timeEvent_ID; } set { Set(ref timeEvent_ID, value); } }
        /// <summary>
        /// Get-only, so bindings keep the same collection; it is only cleared and refilled, and
        /// each change raises CollectionChanged.
        /// </summary>
        public ObservableCollection<MeteringMP_Notifyable> MeteringMPs { get; } = new ObservableCollection<MeteringMP_Notifyable>();
        public Curve_Data CurveData { get { return curveData; } set { Set(ref curveData, value); } }
        public Curve_Duration CurveDuration { get { return curveDuration; } set { Set(ref curveDuration, value); } }
        public Counter Counter { get { return counter; } set { Set(ref counter, value); } }
        public ushort Output_ID { get { return output_ID; } set { Set(ref output_ID, value); } }
        public PrinterType PrinterType { get { return printerType; } set { Set(ref printerType, value); } }
        public DisplayDuration DisplayDuration { get { return displayDuration; } set { Set(ref displayDuration, value); } }

        /// <summary>Text of the type, the name a new action gets.</summary>
        public string DefaultName { get { return EMPQ_Tools.EnumText(Type); } }

        public Action_Notifyable(List<MPSOURCE> MPSources, EMPQ_SETTINGS Config)
        {
            this.MPSources = MPSources;
            this.Config = Config;
        }

        public Action_Notifyable(List<MPSOURCE> MPSources, EMPQ_SETTINGS Config, ACTION A) : this(MPSources, Config)
        {
            CopyFrom(A);
        }

        /// <summary>Back to the defaults; Alles = false keeps type and name.</summary>
        public void Init(bool Alles)
        {
            if (Alles)
            {
                ID = 0;
                // Type is reset before Name, so a full reset restores e-mail with an empty name.
                Type = ActionType.ACT_EMAIL;
                Name = String.Empty;
            }
            Addr1 = Addr2 = IPAddr = String.Empty;
            MaxAttachmentSize = default(Max_AttachmentSize);
            Pretrigger = Duration = TimeEvent_ID = Output_ID = 0;
            IntegralTimeForExtrema = 0;
            MaxDuration = 0;
            // Clearing applies to every type, since the list is only stored for start-metering
            // actions.
            MeteringMPs.Clear();
            CurveData = default(Curve_Data);
            CurveDuration = default(Curve_Duration);
            Counter = default(Counter);
            PrinterType = default(PrinterType);
            DisplayDuration = default(DisplayDuration);
        }

        /// <summary>Takes the type first (the type selector resets the other attributes), then the rest; MeteringMPs is refilled.</summary>
        public void CopyFrom(ACTION A)
        {
            // Übernehmen does not fill MeteringMPs here; the points are rebuilt below from the
            // record.
            Type = A.Type;
            Übernehmen(A);
            MeteringMPs.Clear();
            ACT_STARTMETERING SM = A as ACT_STARTMETERING;
            // Other action kinds leave the list empty after the clear.
            if (SM != null)
                foreach (METERINGMP MP in SM.MeteringMPs)
                    MeteringMPs.Add(new MeteringMP_Notifyable(MPSources, Config, MP.MP_Source_ID, MP.RecordType) { ID = MP.ID });
        }

        public void CopyFrom(Action_Notifyable A)
        {
            Type = A.Type;
            Übernehmen(A);
            MeteringMPs.Clear();
            // Builds new point objects, so the two actions share none and later edits stay apart.
            foreach (MeteringMP_Notifyable MP in A.MeteringMPs)
                MeteringMPs.Add(new MeteringMP_Notifyable(MPSources, Config, MP.MP_Source_ID, MP.RecordType) { ID = MP.ID });
        }

        public ACTION CreateACTION()
        {
            // Create returns the ACTION subclass for Type.
            ACTION A = ACTION.Create(Type);
            CopyableObject.CopyObject(this, ref A);
            ACT_STARTMETERING SM = A as ACT_STARTMETERING;
            // Only start-metering actions store points; for other types the list is left out of
            // the record.
            if (SM != null)
                foreach (MeteringMP_Notifyable MP in MeteringMPs)
                    SM.MeteringMPs.Add(new METERINGMP { ID = MP.ID, MP_Source_ID = MP.MP_Source_ID, RecordType = MP.RecordType });
            return A;
        }

        /// <summary>An action of Actions with this type and the same attributes of the type, whatever its ID and name.</summary>
        public Action_Notifyable FindActionWithSameAttributes(IEnumerable<Action_Notifyable> Actions)
        {
            ACTION Diese = CreateACTION();
            // Type is compared before records are built, as in the event search.
            return Actions.FirstOrDefault(A => A.Type == Type && EMPQ_Tools.SameAttributes(A.CreateACTION(), Diese));
        }

        /// <summary>Gives this action the lowest free ID from 1 on (0 is "no action").</summary>
        public int getNextID(IEnumerable<Action_Notifyable> Actions)
        {
            // With actions 1, 2 and 3 present, the next free ID is 4.
            ID = FreeID(Actions.Select(A => A.ID), 1);
            return ID;
        }

        public static Action_Notifyable Find(ushort ID, IEnumerable<Action_Notifyable> Actions)
        {
            // First action with this ID, or null if none.
            return Actions.FirstOrDefault(A => A.ID == ID);
        }

        /// <summary>The entry of MPs with the measuring point and processing of MP.</summary>
        public static MeteringMP_Notifyable FindMP(MeteringMP_Notifyable MP, IEnumerable<MeteringMP_Notifyable> MPs)
        {
            // The ID is not compared, so a point with another ID but the same source and
            // processing still matches.
            return MPs.FirstOrDefault(M => M.MP_Source_ID == MP.MP_Source_ID && M.RecordType == MP.RecordType);
        }

        public override string ToString() { return Name; }
    }

    /// <summary>
    /// Links an event to three action slots by ID; the setters notify through Set and the record is
    /// copied in and out as a whole.
    /// </summary>
    public class EventControlledAction_Notifyable : NotifyableBase
    {
        private ushort id, event_ID, action1_ID, action2_ID, action3_ID;

        public ushort ID { get { return id; } set { Set(ref id, value); } }
        public ushort Event_ID { get { return event_ID; } set { Set(ref event_ID, value); } }
        public ushort Action1_ID { get { return action1_ID; } set { Set(ref action1_ID, value); } }
        public ushort Action2_ID { get { return action2_ID; } set { Set(ref action2_ID, value); } }
        public ushort Action3_ID { get { return action3_ID; } set { Set(ref action3_ID, value); } }

        public EventControlledAction_Notifyable() { }

        public EventControlledAction_Notifyable(EVENTCONTROLLEDACTION ECA)
        {
            // Copies the four IDs and the link's own ID from the record.
            Übernehmen(ECA);
        }

        public int getNextID(IEnumerable<EventControlledAction_Notifyable> ECAs)
        {
            // With links using IDs 1 and 3, the next one gets 2.
            ID = FreeID(ECAs.Select(E => E.ID), 1);
            return ID;
        }

        /// <summary>A link of ECAs with the same event and actions, whatever its ID.</summary>
        public EventControlledAction_Notifyable FindEventControlledActionWithSameAttributes(IEnumerable<EventControlledAction_Notifyable> ECAs)
        {
            // Slots are compared in place, so the same actions in another slot order count as a
            // different link.
            return ECAs.FirstOrDefault(E => E.Event_ID == Event_ID && E.Action1_ID == Action1_ID
                                            && E.Action2_ID == Action2_ID && E.Action3_ID == Action3_ID);
        }

        public EVENTCONTROLLEDACTION Create_EVENTCONTROLLEDACTION()
        {
            // A fresh record, then the same-named members of this link are copied into it.
            EVENTCONTROLLEDACTION ECA = new EVENTCONTROLLEDACTION();
            CopyableObject.CopyObject(this, ref ECA);
            return ECA;
        }
    }

    /// <summary>A measuring point of an ACT_STARTMETERING action, named after its source and processing.</summary>
    public class MeteringMP_Notifyable : NotifyableBase
    {
        /// <summary>
        /// Shared references, used only to build Name.
        /// </summary>
        private readonly List<MPSOURCE> MPSources;
        private readonly EMPQ_SETTINGS Config;
        private ushort id;

        public ushort ID { get { return id; } set { Set(ref id, value); } }
        /// <summary>
        /// Private setters fix the source and processing once built, so Name needs no change
        /// notification; only ID is editable.
        /// </summary>
        public ushort MP_Source_ID { get; private set; }
        public MP_RecordType RecordType { get; private set; }

        public MeteringMP_Notifyable(List<MPSOURCE> MPSources, EMPQ_SETTINGS Config, MPSOURCE MP, MP_RecordType RecordType)
            : this(MPSources, Config, MP.ID, RecordType) { }

        internal MeteringMP_Notifyable(List<MPSOURCE> MPSources, EMPQ_SETTINGS Config, ushort MP_Source_ID, MP_RecordType RecordType)
        {
            this.MPSources = MPSources;
            this.Config = Config;
            this.MP_Source_ID = MP_Source_ID;
            this.RecordType = RecordType;
        }

        public string Name
        {
            // Computed on each read from the source name and the text of the processing.
            get { return String.Format("{0} ({1})", EMPQ_Tools.SourceName(MP_Source_ID, MPSources, Config), EMPQ_Tools.EnumText(RecordType)); }
        }

        /// <summary>The lowest ID from 1 on that no point of MPs uses.</summary>
        public ushort getNextID(IEnumerable<MeteringMP_Notifyable> MPs)
        {
            // Unlike the other ID helpers, this one only returns the free ID; the caller must
            // assign it.
            return FreeID(MPs.Select(M => M.ID), 1);
        }

        public override string ToString() { return Name; }
    }

    /// <summary>An editable recording; Source and TimeEvent are the texts of its measuring point and time event.</summary>
    public class DATARECORDING_Notifyable : NotifyableBase
    {
        /// <summary>Recordings the device takes (250 from firmware 157 on, else 100); set by ConfigMessung.</summary>
        public static int MaxMeterings = 100;

        private readonly List<MPSOURCE> MPSources;
        private readonly EMPQ_SETTINGS Config;
        private ushort id, source_ID, timeEvent_ID;
        private MP_RecordType recordType = MP_RecordType.Average;
        private bool isUserDefined;

        public ushort ID { get { return id; } set { Set(ref id, value); } }
        /// <summary>
        /// Source is raised after Set on every assignment, even when the value is unchanged and Set
        /// itself raised nothing.
        /// </summary>
        public ushort Source_ID { get { return source_ID; } set { Set(ref source_ID, value); OnPropertyChanged("Source"); } }
        /// <summary>
        /// Same pattern: the computed TimeEvent text is notified with the ID.
        /// </summary>
        public ushort TimeEvent_ID { get { return timeEvent_ID; } set { Set(ref timeEvent_ID, value); OnPropertyChanged("TimeEvent"); } }
        public MP_RecordType RecordType { get { return recordType; } set { Set(ref recordType, value); } }
        public bool IsUserDefined { get { return isUserDefined; } set { Set(ref isUserDefined, value); } }

        /// <summary>
        /// Computed on each read; Source_ID's setter keeps bindings current.
        /// </summary>
        public string Source { get { return EMPQ_Tools.SourceName(Source_ID, MPSources, Config); } }

        public string TimeEvent { get { return EMPQ_Tools.TimeEventName(TimeEvent_ID, Config); } }

        public DATARECORDING_Notifyable(List<MPSOURCE> MPSources, EMPQ_SETTINGS Config, DATARECORDING DR)
        {
            this.MPSources = MPSources;
            this.Config = Config;
            // Record members overwrite the initializer defaults, such as Average processing.
            Übernehmen(DR);
        }

        /// <summary>
        /// Chains with an empty record so the lists and settings are set first; CopyFrom then takes
        /// the values of DR, sharing its MPSources and Config.
        /// </summary>
        public DATARECORDING_Notifyable(DATARECORDING_Notifyable DR) : this(DR.MPSources, DR.Config, new DATARECORDING())
        {
            CopyFrom(DR);
        }

        public void CopyFrom(DATARECORDING_Notifyable DR)
        {
            // Copies values only; the shared list and settings references stay as they are.
            Übernehmen(DR);
        }

        public static DATARECORDING_Notifyable Find(ushort ID, IEnumerable<DATARECORDING_Notifyable> DRs)
        {
            // First recording with this ID, or null if none.
            return DRs.FirstOrDefault(D => D.ID == ID);
        }

        /// <summary>A recording of DRs of the same measuring point, time event and processing, whatever its ID.</summary>
        public static DATARECORDING_Notifyable Find(DATARECORDING_Notifyable DR, IEnumerable<DATARECORDING_Notifyable> DRs)
        {
            // All three keys must match; the ID is not compared.
            return DRs.FirstOrDefault(D => D.Source_ID == DR.Source_ID && D.TimeEvent_ID == DR.TimeEvent_ID && D.RecordType == DR.RecordType);
        }

        /// <summary>The highest ID of DRs plus 1 (1 for none); 0 when the highest ID is the last one there is.</summary>
        public static ushort getNextID_After_MaxID(IEnumerable<DATARECORDING_Notifyable> DRs)
        {
            // IDs are widened to int so the sum does not wrap early. IDs {3, 7} give 8; none gives
            // 0 + 1 = 1; 65535 gives 65536, which the unchecked cast turns to 0.
            return unchecked((ushort)(DRs.Select(D => (int)D.ID).DefaultIfEmpty(0).Max() + 1));
        }

        public override string ToString()
        {
            // Reads the computed Source and TimeEvent texts, with the processing text between.
            return String.Format("{0} ({1}, {2})", Source, EMPQ_Tools.EnumText(RecordType), TimeEvent);
        }
    }

    /// <summary>An editable diagram; DataRecordings holds the IDs of its recordings.</summary>
    public class MWS_Notifyable : NotifyableBase
    {
        /// <summary>
        /// The recordings collection passed in at construction; the copy constructor shares the
        /// same reference.
        /// </summary>
        private readonly ObservableCollection<DATARECORDING_Notifyable> DataRecordings_NA;
        private ushort id;
        private string name = String.Empty, description = String.Empty;
        private uint maxSize, maxAge;

        public ushort ID { get { return id; } set { Set(ref id, value); } }
        public string Name { get { return name; } set { Set(ref name, value); } }
        public string Description { get { return description; } set { Set(ref description, value); } }
        public uint MaxSize { get { return maxSize; } set { Set(ref maxSize, value); } }
        /// <summary>Seconds.</summary>
        public uint MaxAge { get { return maxAge; } set { Set(ref maxAge, value); } }
        /// <summary>
        /// Get-only plain list: CopyFrom clears and refills it in place, and its changes raise no
        /// notification.
        /// </summary>
        public List<ushort> DataRecordings { get; } = new List<ushort>();

        public MWS_Notifyable(ObservableCollection<DATARECORDING_Notifyable> DataRecordings_NA, MWS M)
        {
            this.DataRecordings_NA = DataRecordings_NA;
            // The collection must be stored before CopyFrom, which only copies values and IDs.
            CopyFrom(M);
        }

        public MWS_Notifyable(MWS_Notifyable M)
        {
            DataRecordings_NA = M.DataRecordings_NA;
            // Shares the recordings collection but gets its own ID list, so editing the copy
            // leaves M unchanged.
            CopyFrom(M);
        }

        /// <summary>Takes the values and a copy of the recording IDs.</summary>
        public void CopyFrom(MWS M)
        {
            Übernehmen(M);
            DataRecordings.Clear();
            // Only the IDs are copied; the list of M is not shared.
            DataRecordings.AddRange(M.DataRecordings);
        }

        public void CopyFrom(MWS_Notifyable M)
        {
            Übernehmen(M);
            DataRecordings.Clear();
            // Same copy as for the record, so the two diagrams never share one list.
            DataRecordings.AddRange(M.DataRecordings);
        }

        public void getNextID(IEnumerable<MWS_Notifyable> Diagramme)
        {
            // With diagrams 1 and 2 present, the new one gets 3; the ID setter then notifies.
            ID = FreeID(Diagramme.Select(M => M.ID), 1);
        }

        public override string ToString() { return Name; }
    }
}
