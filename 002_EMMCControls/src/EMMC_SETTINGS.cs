using System.Collections.Generic;
using System.Linq;
using GARNENO_Settings;
using SWCOM;

namespace EMMC_Controls
{
    /// <summary>
    /// Settings of an EMMC as the config pages and monitors edit them; the host loads and stores
    /// them. A new object holds what the pages index: four profiles, the pulse inputs 1 to 3 and the
    /// time pulse input 4, two analog outputs and load control channels, the "no output" entry
    /// (ID 0) and the fault contact output (301).
    /// </summary>
    public class EMMC_SETTINGS : GARNENO_SETTINGS_BASE
    {
        /// <summary>Output of the fault contact; a target switching it without a message is the fault contact target.</summary>
        public const ushort ID_Störmeldekontakt = 301;

        private List<OUTPUTCHANNEL> outputChannels = new List<OUTPUTCHANNEL>
        {
            new OUTPUTCHANNEL { ID = 0, Name = "----" },
            new OUTPUTCHANNEL { ID = ID_Störmeldekontakt, Name = EMMC_ConfigRes.Störmeldekontakt }
        };
        private ANALOGLOADCONTROLCHANNEL[] analogLoadControlChannels = { new ANALOGLOADCONTROLCHANNEL { ID = 1 }, new ANALOGLOADCONTROLCHANNEL { ID = 2 } };

        public BASICSETTINGS BasicSettings { get; set; } = new BASICSETTINGS();
        public PROFILE[] Profiles { get; set; } = { new PROFILE(), new PROFILE(), new PROFILE(), new PROFILE() };
        public List<INPUTDEF_BASE> Inputs { get; set; } = new List<INPUTDEF_BASE>
        {
            new INPUTDEF_POWERPULSE { ID = 1 }, new INPUTDEF_POWERPULSE { ID = 2 }, new INPUTDEF_POWERPULSE { ID = 3 },
            new INPUTDEF_TIMEPULSE { ID = 4 }
        };
        public List<SWITCHINGCHANNEL> SwitchingChannels { get; set; } = new List<SWITCHINGCHANNEL>();
        public ANALOGOUTPUT[] AnalogOutputs { get; set; } = { new ANALOGOUTPUT(), new ANALOGOUTPUT() };
        public ALARM_SETTINGS AlarmSettings { get; set; } = new ALARM_SETTINGS();
        public RS485_BASE RS485_Settings { get; set; } = new RS485_PNET();

        // Fields, because the pages hand them on by ref.
        public LOADSTATESIGNALING_SETTINGS LoadStateSignalingSettings = new LOADSTATESIGNALING_SETTINGS();
        public EMAIL_SETTINGS EMAIL_Settings = new EMAIL_SETTINGS();
        public SMS_SETTINGS SMS_Settings = new SMS_SETTINGS();
        public TCP_SETTINGS TCP_Settings = new TCP_SETTINGS();

        /// <summary>Outputs; reading the list makes this object their owner, so IsUsedBy() can search it.</summary>
        public List<OUTPUTCHANNEL> OutputChannels
        {
            get { return Verbinden(outputChannels); }
            set { outputChannels = value; }
        }

        public ANALOGLOADCONTROLCHANNEL[] AnalogLoadControlChannels
        {
            get { return Verbinden(analogLoadControlChannels); }
            set { analogLoadControlChannels = value; }
        }

        private T Verbinden<T>(T Members) where T : IEnumerable<EMLSETTINGS_MEMBER>
        {
            foreach (EMLSETTINGS_MEMBER M in Members)
                if (M != null)
                    M.Owner = this;
            return Members;
        }

        private static ALARMPATH Get_AP_Störmeldekontakt(List<ALARMPATH> Alarmpaths)
        {
            return Alarmpaths.Find(AP => AP.OutputChannel_ID == ID_Störmeldekontakt && AP.MsgType == AlarmPathMsgType.None);
        }

        /// <summary>Adds the fault contact target (switches output 301, sends nothing) unless there is one.</summary>
        public static void Add_AP_Störmeldekontakt(ALARM_SETTINGS AS)
        {
            if (Get_AP_Störmeldekontakt(AS.Alarmpaths) != null)
                return;
            AS.Alarmpaths.Add(new ALARMPATH
            {
                ID = EMLSETTINGS_LISTMEMBER.GetNextID(AS.Alarmpaths),
                Name = EMMC_ConfigRes.Störmeldekontakt,
                OutputChannel_ID = ID_Störmeldekontakt,
                MsgType = AlarmPathMsgType.None
            });
        }

        /// <summary>
        /// Adds an alarm for every binary alarm source (ID above 0) that has none yet: active, raised
        /// above 0.5 and sent to the fault contact target, or to 0 ("no alarming") without one.
        /// </summary>
        public static void CreateDefaultAlarms(List<MPSOURCE> Sources, ALARM_SETTINGS AS)
        {
            ALARMPATH Störmeldepfad = Get_AP_Störmeldekontakt(AS.Alarmpaths);

            foreach (MPSOURCE Q in Sources)
            {
                if (!Q.isAlarm || Q.ID == 0 || Q.Type != ValueType.Binary || AS.Alarms.Exists(AL => AL.Source_ID == Q.ID))
                    continue;
                AS.Alarms.Add(new ALARM
                {
                    ID = EMLSETTINGS_LISTMEMBER.NextID(AS.Alarms.Select(AL => AL.ID)),
                    Active = true,
                    Source_ID = Q.ID,
                    AlarmPath_ID = Störmeldepfad == null ? (ushort)0 : Störmeldepfad.ID,
                    TriggerWhen = AlarmTriggerWhen.Greater,
                    Limit = 0.5f,
                    Einheit = Q.Einheit
                });
            }
        }

        /// <summary>The FRAKOBUS (PNET) bus coupler of the list, or null.</summary>
        public static BUSCOUPLER_EMLPNET Get_BUSCOUPLER_EMLPNET(List<BUSCOUPLER> BCs)
        {
            return BCs.OfType<BUSCOUPLER_EMLPNET>().FirstOrDefault();
        }
    }

    public class BASICSETTINGS
    {
        public string UnitPower { get; set; } = "kW";
        public string UnitCounter { get; set; } = "kWh";
        public string UnitReactiveCounter { get; set; } = "kvarh";
        public bool Profile1Used { get; set; } = true;
        public bool Profile2Used { get; set; }
        public bool Profile3Used { get; set; }
        public bool Profile4Used { get; set; }
        public bool AllowEMTAccess { get; set; }
    }

    public class PROFILE
    {
        public double TargetDemand { get; set; }
        public double PeakPower { get; set; }
        public double TargetDemandMin { get; set; }
        public double TargetDemandMax { get; set; }
    }

    /// <summary>A part of the settings that may use another part (see IsUsedBy).</summary>
    public class EMLSETTINGS_MEMBER
    {
        /// <summary>The settings this part belongs to; set when EMMC_SETTINGS hands out its list.</summary>
        internal EMMC_SETTINGS Owner;
    }

    /// <summary>A part of a list, known by its ID (0 stands for "none").</summary>
    public class EMLSETTINGS_LISTMEMBER : EMLSETTINGS_MEMBER
    {
        public ushort ID { get; set; }
        public string Name { get; set; } = string.Empty;

        internal static ushort NextID(IEnumerable<ushort> IDs)
        {
            return (ushort)(IDs.DefaultIfEmpty().Max() + 1);
        }

        /// <summary>One more than the highest ID of the list, at least 1.</summary>
        public static ushort GetNextID<T>(List<T> Liste) where T : EMLSETTINGS_LISTMEMBER
        {
            return NextID(Liste.Select(M => M.ID));
        }

        public static T Find<T>(int ID, List<T> Liste) where T : EMLSETTINGS_LISTMEMBER
        {
            return Liste.Find(M => M.ID == ID);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class INPUTDEF_BASE : EMLSETTINGS_LISTMEMBER
    {
    }

    public class INPUTDEF_POWERPULSE : INPUTDEF_BASE
    {
        public PowerPulseType PowerPulseType { get; set; }
    }

    public class INPUTDEF_TIMEPULSE : INPUTDEF_BASE
    {
        /// <summary>Measuring period in seconds.</summary>
        public int MeasuringPeriod { get; set; } = 900;
    }

    public class OUTPUTCHANNEL : EMLSETTINGS_LISTMEMBER
    {
        public List<EMLSETTINGS_MEMBER> IsUsedBy()
        {
            return IsUsedByEx(Owner, true);
        }

        /// <summary>
        /// The switching channels, the load state signaling and (with MitAlarmpfaden) the alarm targets
        /// of Config that switch this output; nothing uses the entry ID 0.
        /// </summary>
        public List<EMLSETTINGS_MEMBER> IsUsedByEx(EMMC_SETTINGS Config, bool MitAlarmpfaden)
        {
            var Verwender = new List<EMLSETTINGS_MEMBER>();
            if (Config == null || ID == 0)
                return Verwender;

            Verwender.AddRange(Config.SwitchingChannels.Where(SC => SC.OutputChannel_ID == ID));
            LOADSTATESIGNALING_SETTINGS LS = Config.LoadStateSignalingSettings;
            if (LS != null && (LS.ChannelGreen_ID == ID || LS.ChannelYellow_ID == ID || LS.ChannelRed_ID == ID))
                Verwender.Add(LS);
            if (MitAlarmpfaden)
                Verwender.AddRange(Config.AlarmSettings.Alarmpaths.Where(AP => AP.OutputChannel_ID == ID));
            return Verwender;
        }
    }

    public class SWITCHINGCHANNEL : EMLSETTINGS_LISTMEMBER
    {
        public SwitchingChannelState State { get; set; }
        public bool IsGenerator { get; set; }
        /// <summary>Output switched by this channel, 0 = none.</summary>
        public ushort OutputChannel_ID { get; set; }
        /// <summary>Analog load control channel driven by this channel, 0 = none.</summary>
        public ushort AnalogLoadControlChannel_ID { get; set; }
    }

    public class ANALOGOUTPUT
    {
        /// <summary>Measuring point put out; 0 = the output serves its load control channel.</summary>
        public ushort Source_ID { get; set; }
        public AnalogOutputType OutputType { get; set; }
        public double SourceValueForOutputMin { get; set; }
        public double SourceValueForOutputMax { get; set; }
    }

    public class ANALOGLOADCONTROLCHANNEL : EMLSETTINGS_LISTMEMBER
    {
        public bool Inverted { get; set; }
        public double MaxPower { get; set; }
        /// <summary>Seconds, 1 to 100.</summary>
        public byte ChangeRate { get; set; } = 1;

        /// <summary>The switching channels that drive this channel.</summary>
        public List<EMLSETTINGS_MEMBER> IsUsedBy()
        {
            if (Owner == null)
                return new List<EMLSETTINGS_MEMBER>();
            return Owner.SwitchingChannels.Where(SC => SC.AnalogLoadControlChannel_ID == ID).ToList<EMLSETTINGS_MEMBER>();
        }
    }

    /// <summary>Traffic light outputs (0 = none) and the thresholds for yellow and red.</summary>
    public class LOADSTATESIGNALING_SETTINGS : EMLSETTINGS_MEMBER
    {
        public ushort ChannelGreen_ID { get; set; }
        public ushort ChannelYellow_ID { get; set; }
        public ushort ChannelRed_ID { get; set; }
        public double ThreshholdYellow { get; set; }
        public double ThreshholdRed { get; set; }
    }

    public class ALARM_SETTINGS
    {
        public List<ALARMPATH> Alarmpaths { get; set; } = new List<ALARMPATH>();
        public List<ALARM> Alarms { get; set; } = new List<ALARM>();
    }

    /// <summary>Alarm target: a message (e-mail or SMS) and/or an output switched for a time.</summary>
    public class ALARMPATH : EMLSETTINGS_LISTMEMBER
    {
        public ushort OutputChannel_ID { get; set; }
        public AlarmPathMsgType MsgType { get; set; }
        public string MsgAddr { get; set; } = string.Empty;
        public AlarmPathMsgSendWhen MsgSendWhen { get; set; }
        /// <summary>Seconds the output stays switched.</summary>
        public ushort DurationOutputChannelActive { get; set; }
    }

    public class ALARM
    {
        public ushort ID { get; set; }
        public bool Active { get; set; }
        public ushort Source_ID { get; set; }
        /// <summary>Target, 0 = no alarming.</summary>
        public ushort AlarmPath_ID { get; set; }
        public AlarmTriggerWhen TriggerWhen { get; set; }
        public float Limit { get; set; }
        public string Einheit { get; set; } = string.Empty;
    }

    public class EMAIL_SETTINGS
    {
        public string Smtp { get; set; } = string.Empty;
        /// <summary>Empty: the device's default port.</summary>
        public string Port { get; set; } = string.Empty;
        public string Pop3 { get; set; } = string.Empty;
        public string Username { get; set; } = string.Empty;
        public string SenderAddress { get; set; } = string.Empty;
        /// <summary>Coded (CodeDecode, hex), never plain text.</summary>
        public string Password { get; set; } = string.Empty;
        public bool AuthenticationRequired { get; set; }
        public bool UseTLS { get; set; }
        public bool UseSTARTTLS { get; set; }
    }

    public class SMS_SETTINGS
    {
        public string ServiceNo { get; set; } = string.Empty;
        public SMSProtocol Protocol { get; set; }
        public string OutsideLineNo { get; set; } = string.Empty;
        public byte Retries { get; set; }
    }

    public class TCP_SETTINGS
    {
        public string DNS1 { get; set; } = string.Empty;
        public string DNS2 { get; set; } = string.Empty;
    }

    public class BUSCOUPLER : EMLSETTINGS_LISTMEMBER
    {
        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    public class BUSCOUPLER_EMLINTERN : BUSCOUPLER { }
    public class BUSCOUPLER_EMLEWB : BUSCOUPLER { }
    public class BUSCOUPLER_EMLPNET : BUSCOUPLER { }

    public class BUSCOUPLER_EMG : BUSCOUPLER
    {
        public string IPAddr { get; set; } = string.Empty;
    }

    public class BUSCOUPLER_EIBNK1 : BUSCOUPLER
    {
        public string IPAddr { get; set; } = string.Empty;
    }

    public class BUSCOUPLER_MODBUSTCP : BUSCOUPLER
    {
        public string IPAddr { get; set; } = string.Empty;
        public ushort Port { get; set; } = 502;
    }

    /// <summary>Protocol of the RS485 port: FRAKOBUS (PNET) or modem (SMS).</summary>
    public class RS485_BASE { }
    public class RS485_PNET : RS485_BASE { }
    public class RS485_MODEM : RS485_BASE { }
}
