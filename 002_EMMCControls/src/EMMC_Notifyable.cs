/*
 * Defines change-notifying twins of the EMMC settings parts. Every setter goes through
 * NotifyableBase.Set, which stores the value and raises PropertyChanged only when the value
 * differs. ALARM_Notifyable keeps references to the page's lists and works out AlarmSource, Name
 * and Alarm_Path from its IDs on each read, so its ID setters also announce those properties. New
 * entries get their ID from EMLSETTINGS_LISTMEMBER.NextID over their list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using SWCOM;

namespace EMMC_Controls
{
    /// <summary>
    /// The pages bind their controls to these twins of the settings parts: the same members, each
    /// change raised by PropertyChanged. CopyObject copies between a part and its twin.
    /// </summary>
    public class NotifyableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills Name with the calling property's name, so a setter passes only
        /// the field and the value; an explicit Name overrides it.
        /// </summary>
        protected void Set<T>(ref T Feld, T Wert, [CallerMemberName] string Name = null)
        {
            // An equal value changes nothing and raises no event. EqualityComparer<T>.Default
            // compares strings by content and doubles with Equals, so NaN counts as equal to NaN.
            if (EqualityComparer<T>.Default.Equals(Feld, Wert))
                return;
            // The field is written before the event is raised, so handlers that read the property
            // already see the new value.
            Feld = Wert;
            Changed(Name);
        }

        protected void Changed(string Name)
        {
            // The null-conditional call does nothing while no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(Name));
        }
    }

    public class ANALOGOUTPUT_Notifyable : NotifyableBase
    {
        private ushort source_ID;
        private AnalogOutputType outputType;
        private double sourceValueForOutputMin, sourceValueForOutputMax;

        public ushort Source_ID { get { return source_ID; } set { Set(ref source_ID, value); } }
        public AnalogOutputType OutputType { get { return outputType; } set { Set(ref outputType, value); } }
        public double SourceValueForOutputMin { get { return sourceValueForOutputMin; } set { Set(ref sourceValueForOutputMin, value); } }
        public double SourceValueForOutputMax { get { return sourceValueForOutputMax; } set { Set(ref sourceValueForOutputMax, value); } }
    }

    /// <summary>
    /// ChangeRate starts at 0 here, while the settings part starts at 1, so the value must be
    /// copied in before the twin is used.
    /// </summary>
    public class ANALOGLOADCONTROLCHANNEL_Notifyable : NotifyableBase
    {
        private ushort id;
        private string name = string.Empty;
        private bool inverted;
        private double maxPower;
        private byte changeRate;

        public ushort ID { get { return id; } set { Set(ref id, value); } }
        public string Name { get { return name; } set { Set(ref name, value); } }
        public bool Inverted { get { return inverted; } set { Set(ref inverted, value); } }
        public double MaxPower { get { return maxPower; } set { Set(ref maxPower, value); } }
        public byte ChangeRate { get { return changeRate; } set { Set(ref changeRate, value); } }
    }

    /// <summary>Alarm target being edited; IsNone marks the "no alarming" entry (ID 0) of the page.</summary>
    public class ALARMPATH_Notifyable : NotifyableBase
    {
        private ushort id, outputChannel_ID, durationOutputChannelActive;
        private string name = string.Empty, msgAddr = string.Empty;
        private AlarmPathMsgType msgType;
        private AlarmPathMsgSendWhen msgSendWhen;
        private bool isNone;

        /// <summary>The lists of the page; a target needs neither of them itself.</summary>
        public ALARMPATH_Notifyable(ObservableCollection<ALARMPATH_Notifyable> Alarmpaths, List<OUTPUTCHANNEL> OutputChannels)
        {
        }

        public ushort ID { get { return id; } set { Set(ref id, value); } }
        public string Name { get { return name; } set { Set(ref name, value); } }
        public ushort OutputChannel_ID { get { return outputChannel_ID; } set { Set(ref outputChannel_ID, value); } }
        public AlarmPathMsgType MsgType { get { return msgType; } set { Set(ref msgType, value); } }
        public string MsgAddr { get { return msgAddr; } set { Set(ref msgAddr, value); } }
        public AlarmPathMsgSendWhen MsgSendWhen { get { return msgSendWhen; } set { Set(ref msgSendWhen, value); } }
        public ushort DurationOutputChannelActive { get { return durationOutputChannelActive; } set { Set(ref durationOutputChannelActive, value); } }
        public bool IsNone { get { return isNone; } set { Set(ref isNone, value); } }

        /// <summary>Takes one more than the highest ID in the list.</summary>
        public void getNextID(ObservableCollection<ALARMPATH_Notifyable> Alarmpaths)
        {
            // NextID takes the highest ID plus one, or 1 for an empty list. For example, IDs 0, 2
            // and 5 give 6.
            ID = EMLSETTINGS_LISTMEMBER.NextID(Alarmpaths.Select(AP => AP.ID));
        }
    }

    /// <summary>Alarm being edited; resolves its source and its target in the page's lists.</summary>
    public class ALARM_Notifyable : NotifyableBase
    {
        /// <summary>
        /// The page's target list, held by reference so that Alarm_Path sees entries added or
        /// renamed later.
        /// </summary>
        private readonly ObservableCollection<ALARMPATH_Notifyable> Alarmpaths;
        /// <summary>
        /// The source list that AlarmSource searches; when it is null, no source is found.
        /// </summary>
        private readonly List<MPSOURCE> Sources;
        private ushort id, source_ID, alarmPath_ID;
        private bool active;
        private AlarmTriggerWhen triggerWhen;
        private float limit;
        private string einheit = string.Empty;

        public ALARM_Notifyable(ObservableCollection<ALARM_Notifyable> Alarms, ObservableCollection<ALARMPATH_Notifyable> Alarmpaths, List<MPSOURCE> Sources)
        {
            this.Alarmpaths = Alarmpaths;
            this.Sources = Sources;
        }

        public ushort ID { get { return id; } set { Set(ref id, value); } }
        public bool Active { get { return active; } set { Set(ref active, value); } }
        public AlarmTriggerWhen TriggerWhen { get { return triggerWhen; } set { Set(ref triggerWhen, value); } }
        public float Limit { get { return limit; } set { Set(ref limit, value); } }
        public string Einheit { get { return einheit; } set { Set(ref einheit, value); } }

        public ushort Source_ID
        {
            get { return source_ID; }
            set
            {
                // Name and AlarmSource are computed from source_ID, so these calls tell bindings
                // to read them again. The two events fire even when Set found the value unchanged.
                Set(ref source_ID, value);
                Changed(nameof(AlarmSource));
                Changed(nameof(Name));
            }
        }

        public ushort AlarmPath_ID
        {
            get { return alarmPath_ID; }
            set
            {
                Set(ref alarmPath_ID, value);
                // Alarm_Path is looked up anew on each read, and this event lets bindings that
                // show the target refresh.
                Changed(nameof(Alarm_Path));
            }
        }

        /// <summary>The source with Source_ID, or null.</summary>
        public MPSOURCE AlarmSource
        {
            get { return Sources == null ? null : MPSOURCE.Find(source_ID, Sources); }
        }

        /// <summary>Text of the source: the alarm's name in lists and messages.</summary>
        public string Name
        {
            // A missing list or an unknown ID gives the empty string instead of null.
            get { return AlarmSource == null ? string.Empty : AlarmSource.Text; }
        }

        /// <summary>The target with AlarmPath_ID in the page's list (the list's own object), or null.</summary>
        public ALARMPATH_Notifyable Alarm_Path
        {
            // If IDs repeat, the first match wins. An alarmPath_ID of 0 finds the "no alarming"
            // entry only if the list holds an entry with ID 0.
            get { return Alarmpaths == null ? null : Alarmpaths.FirstOrDefault(AP => AP.ID == alarmPath_ID); }
        }

        /// <summary>Takes one more than the highest ID in the list.</summary>
        public void getNextID(ObservableCollection<ALARM_Notifyable> Alarms)
        {
            // Works like ALARMPATH_Notifyable.getNextID: IDs 1, 2 and 3 give 4, and an empty list
            // gives 1.
            ID = EMLSETTINGS_LISTMEMBER.NextID(Alarms.Select(AL => AL.ID));
        }
    }
}
