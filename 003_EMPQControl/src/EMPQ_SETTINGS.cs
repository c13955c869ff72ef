using System;
using System.Collections.Generic;
using FRAKO_Settings;

namespace EMPQ_Control
{
    /// <summary>
    /// Settings of one EMPQ device as the host program keeps them. The config pages edit copies and
    /// write them back on OK (MarkChanged). A new object holds the defaults: two analog outputs, three
    /// S0 inputs, two S0 outputs and the time event 1 (15-minute interval) that averaging and new
    /// recordings use.
    /// </summary>
    public class EMPQ_SETTINGS : FRAKO_SETTINGS_BASE
    {
        public EMAIL_SETTINGS EMAIL_Settings = new EMAIL_SETTINGS();
        public SMS_SETTINGS SMS_Settings = new SMS_SETTINGS();
        public TCP_SETTINGS TCP_Settings = new TCP_SETTINGS();
        public ANALOGOUTPUT[] AnalogOutputs = { new ANALOGOUTPUT(), new ANALOGOUTPUT() };
        public S0_INPUT[] S0_Inputs = { new S0_INPUT(1, "E1"), new S0_INPUT(2, "E2"), new S0_INPUT(3, "E3") };
        public S0_OUTPUT[] S0_Outputs = { new S0_OUTPUT(1, "A1"), new S0_OUTPUT(2, "A2") };
        public EVENTSETTINGS EventSettings = new EVENTSETTINGS();
        public BASICSETTINGS BasicSettings = new BASICSETTINGS();
        public TEMPSENSORSETTINGS TempSensorSettings = new TEMPSENSORSETTINGS();
        public List<DATARECORDING> DataRecordingSettings = new List<DATARECORDING>();
        public List<MWS> MWSSettings = new List<MWS>();

        private List<TIMEEVENT> timeEvents;

        /// <summary>The time events; the list last set is the one TIMEEVENT.Find searches.</summary>
        public List<TIMEEVENT> TimeEvents
        {
            get { return timeEvents; }
            set { timeEvents = value; TIMEEVENT.ActiveTimeEvents = value; }
        }

        public EMPQ_SETTINGS()
        {
            TimeEvents = new List<TIMEEVENT> { new TIMEEVENT_INTERVAL { ID = 1 } };
        }
    }

    public class EMAIL_SETTINGS
    {
        public string Smtp { get; set; } = String.Empty;
        public string Pop3 { get; set; } = String.Empty;
        public string Username { get; set; } = String.Empty;
        public string SenderAddress { get; set; } = String.Empty;
        /// <summary>Coded with CodeDecode (hex), never held in plain text.</summary>
        public string Password { get; set; } = String.Empty;
        public bool AuthenticationRequired { get; set; }
        /// <summary>Firmware 172 and later.</summary>
        public bool UseSTARTTLS { get; set; }
    }

    public class SMS_SETTINGS
    {
        public string ServiceNo { get; set; } = String.Empty;
        public string OutsideLineNo { get; set; } = String.Empty;
        public SMSProtocol Protocol { get; set; }
        public byte Retries { get; set; } = 3;
    }

    /// <summary>DNS servers the device asks for server names (SMTP, printer).</summary>
    public class TCP_SETTINGS
    {
        public string DNS1 { get; set; } = String.Empty;
        public string DNS2 { get; set; } = String.Empty;
    }

    /// <summary>An analog output: the measuring point it follows and the values for 0 and 100 %.</summary>
    public class ANALOGOUTPUT
    {
        public ushort Source_ID { get; set; }
        public AnalogOutputType OutputType { get; set; }
        public float SourceValueForOutputMin { get; set; }
        public float SourceValueForOutputMax { get; set; }
    }

    public class S0_INPUT
    {
        public ushort ID { get; set; }
        public string Name { get; set; } = String.Empty;
        /// <summary>Name and unit of the value counted from the pulses.</summary>
        public string Name_Analog { get; set; } = String.Empty;
        public string Unit_Analog { get; set; } = String.Empty;
        public bool IsUsedAsPulseInput { get; set; }

        public S0_INPUT() { }
        public S0_INPUT(ushort ID, string Name) { this.ID = ID; this.Name = Name; }
    }

    public class S0_OUTPUT
    {
        public ushort ID { get; set; }
        public string Name { get; set; } = String.Empty;

        public S0_OUTPUT() { }
        public S0_OUTPUT(ushort ID, string Name) { this.ID = ID; this.Name = Name; }

        public override string ToString() { return Name; }
    }

    public class EVENTSETTINGS
    {
        public List<EVENT> Events = new List<EVENT>();
        public List<ACTION> Actions = new List<ACTION>();
        public List<EVENTCONTROLLEDACTION> EventControlledActions = new List<EVENTCONTROLLEDACTION>();
    }

    public class BASICSETTINGS
    {
        /// <summary>Transformer ratios of the voltage (phases, N-PE) and current (phases, N, PE) inputs.</summary>
        public float VT_PH { get; set; } = 1;
        public float VT_NPE { get; set; } = 1;
        public float CT_PH { get; set; } = 1;
        public float CT_N { get; set; } = 1;
        public float CT_PE { get; set; } = 1;
        /// <summary>Names shown for the voltage Ux and the current Ix.</summary>
        public string Ux_Name { get; set; } = String.Empty;
        public string Ix_Name { get; set; } = String.Empty;
        public string TimeServer { get; set; } = String.Empty;
        public THD_AquireMode THD_AquireMode { get; set; }
        public VoltageHarmonics_Source VoltageHarmonics_Source { get; set; } = VoltageHarmonics_Source.Ph_N;
        public float NominalVoltage_PhN { get; set; } = 230;
        /// <summary>Time event whose interval the averaged values use.</summary>
        public ushort Averaging_TimeEvent_ID { get; set; } = 1;
    }

    public class TEMPSENSORSETTINGS
    {
        public string Name { get; set; } = String.Empty;
    }

    /// <summary>A measuring point the device records at each time event, processed as RecordType.</summary>
    public class DATARECORDING
    {
        public ushort ID { get; set; }
        public ushort Source_ID { get; set; }
        public ushort TimeEvent_ID { get; set; }
        public MP_RecordType RecordType { get; set; } = MP_RecordType.Average;
        /// <summary>False for the recordings the device brings along; only the user's can be changed.</summary>
        public bool IsUserDefined { get; set; }

        public DATARECORDING() { }
        public DATARECORDING(ushort ID, ushort Source_ID, ushort TimeEvent_ID, MP_RecordType RecordType, bool IsUserDefined)
        {
            this.ID = ID;
            this.Source_ID = Source_ID;
            this.TimeEvent_ID = TimeEvent_ID;
            this.RecordType = RecordType;
            this.IsUserDefined = IsUserDefined;
        }
    }

    /// <summary>A diagram (measured value memory): up to ten recordings kept up to MaxSize entries and MaxAge seconds.</summary>
    public class MWS
    {
        public ushort ID { get; set; }
        public string Name { get; set; } = String.Empty;
        public string Description { get; set; } = String.Empty;
        public uint MaxSize { get; set; } = 10000;
        public uint MaxAge { get; set; } = 31 * 86400;
        public List<ushort> DataRecordings { get; set; } = new List<ushort>();

        public MWS() { }
        public MWS(ushort ID, string Name, string Description, uint MaxSize, uint MaxAge, List<ushort> DataRecordings)
        {
            this.ID = ID;
            this.Name = Name;
            this.Description = Description;
            this.MaxSize = MaxSize;
            this.MaxAge = MaxAge;
            this.DataRecordings = DataRecordings;
        }
    }

    /// <summary>Names the part of the settings that uses a time event (see TIMEEVENT.IsUsedBy).</summary>
    public class EMPQSETTINGS_MEMBER
    {
        private readonly string Text;

        public EMPQSETTINGS_MEMBER(string Art, string Name)
        {
            Text = String.Format("{0}: {1}", Art, Name);
        }

        public override string ToString() { return Text; }
    }
}
