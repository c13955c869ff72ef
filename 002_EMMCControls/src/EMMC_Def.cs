/*
 * Declares the enums shared by the controls: controller init modes, I/O and switching channel
 * states, analog output kinds, device and bus coupler kinds, alarm message settings, Modbus data
 * types and an internal config read state. Several enums pin explicit numbers, so converting
 * between these enums and int depends on those numbers, and renumbering or reordering members
 * changes every affected value.
 */
namespace EMMC_Controls
{
    /// <summary>
    /// Values run contiguously from -1 to 10, and NoInit is the only negative one, so a test for a
    /// value of zero or more separates the cases that initialize the controller from the one that
    /// does not.
    /// </summary>
    public enum InitMode
    {
        NoInit = -1,            //There is no need to init. Because the controller is already configured
        EWB_0_EMDs = 0,         //Init the controller with 0 I/O cards
        EWB_1_EMDs = 1,         //Init the controller with 1 I/O cards
        EWB_2_EMDs = 2,         //Init the controller with 2 I/O cards
        EWB_3_EMDs = 3,
        EWB_4_EMDs = 4,
        EWB_5_EMDs = 5,
        EWB_6_EMDs = 6,
        EWB_7_EMDs = 7,
        EWB_8_EMDs = 8,
        EWB_9_EMDs = 9,
        EWB_10_EMDs = 10
    }

    public enum SwitchingChannelPreference
    {
        Power,
        Time
    }

    /// <summary>
    /// OK is 0, so a ResSyncClock field left at its default value reads as OK.
    /// </summary>
    public enum ResSyncClock
    {
        OK,
        RW_ERROR,
        TIMEDIFF
    }


    public enum ViewingSource
    {
        Switchingchannels = 0,
        AllOutputsNotUsedBySwCh = 1,
        TimeControlledOutputs = 2,
        AllInputs = 3,
        Alarms = 4
    }

    /// <summary>
    /// ERROR, IODEVICE_ERROR and UNKNOWN hold 8 to 10, after all the switching states from 0 to 7.
    /// </summary>
    public enum IOState
    {
        EIN = 0,
        AUS = 1,
        REG_EIN = 2,
        REG_AUS = 3,
        EIN_EMT = 4,
        AUS_EMT = 5,
        REG_AUS_EMT = 6,
        REG_EIN_EMT = 7,
        ERROR = 8,
        IODEVICE_ERROR = 9,
        UNKNOWN = 10
    }

    public enum AnalogLoadControlChannelState
    {
        Percent_0 = 0,
        Reg = 1,
        Percent_100 = 2
    }

    public enum AnalogOutputType
    {
        U0_10V = 0,
        I0_20mA = 1,
        I4_20mA = 2
    }

    public enum ProfileSwitchingBehaviour
    {
        Immediate = 0,
        ImmediateAndReset = 1,
        AtPeriodStart = 2
    }

    public enum PowerPulseType
    {
        Active = 0,
        Reactive = 1
    }

    /// <summary>
    /// Members without a value count on from the last explicit one, so inputs take 0 to 3 and
    /// outputs restart at the pinned 4 and run to DV_OUTPUT_MODBUS = 7.
    /// </summary>
    public enum DeviceType
    {
        DV_INPUT_INTERN = 0,
        DV_INPUT_EMF,
        DV_INPUT_EIBNK1,
        DV_INPUT_MODBUS,
        DV_OUTPUT_INTERN = 4,
        DV_OUTPUT_EMD,
        DV_OUTPUT_EIBNK1,
        DV_OUTPUT_MODBUS
    }

    public enum PulseEdge
    {
        NegativeEdge = 0,
        PositiveEdge = 1
    }

    public enum BusCouplerType
    {
        BC_INTERN,
        BC_EWB,
        BC_PNET,
        BC_EMG,
        BC_EIBNK1,
        BC_MODBUS
    }

    public enum TimePulseBase
    {
        LocalTime,
        UtcTime
    }

    /// <summary>
    /// None is last with value 2, so the default value of this enum is SMS, not None.
    /// </summary>
    public enum AlarmPathMsgType
    {
        SMS,
        EMAIL,
        None
    }

    public enum AlarmPathMsgSendWhen
    {
        Never,
        Coming,
        Going,
        ComingAndGoing
    }

    public enum AlarmTriggerWhen
    {
        Lower,
        Greater
    }

    public enum SMSProtocol
    {
        UNDEFINED = 0,
        TAP01 = 1,
        TAP02 = 2,
        UCP01 = 3
    }

    /// <summary>
    /// Numbering is implicit from 0: WORD = 0, BIT = 5, BIT0_1W = 6 to BIT15_1W = 21, BIT0_2W = 22
    /// to BIT31_2W = 53, MOD10000 = 54; inserting a member shifts every later value.
    /// </summary>
    public enum ModbusDataType
    {
        WORD,
        INT16,
        LWORD,
        INT32,
        SINGLE,
        BIT,
        BIT0_1W,
        BIT1_1W,
        BIT2_1W,
        BIT3_1W,
        BIT4_1W,
        BIT5_1W,
        BIT6_1W,
        BIT7_1W,
        BIT8_1W,
        BIT9_1W,
        BIT10_1W,
        BIT11_1W,
        BIT12_1W,
        BIT13_1W,
        BIT14_1W,
        BIT15_1W,
        BIT0_2W,
        BIT1_2W,
        BIT2_2W,
        BIT3_2W,
        BIT4_2W,
        BIT5_2W,
        BIT6_2W,
        BIT7_2W,
        BIT8_2W,
        BIT9_2W,
        BIT10_2W,
        BIT11_2W,
        BIT12_2W,
        BIT13_2W,
        BIT14_2W,
        BIT15_2W,
        BIT16_2W,
        BIT17_2W,
        BIT18_2W,
        BIT19_2W,
        BIT20_2W,
        BIT21_2W,
        BIT22_2W,
        BIT23_2W,
        BIT24_2W,
        BIT25_2W,
        BIT26_2W,
        BIT27_2W,
        BIT28_2W,
        BIT29_2W,
        BIT30_2W,
        BIT31_2W,
        MOD10000
    }

    /// <summary>
    /// PositiveEdge becomes 1 and AccountingPeriodStart 2, so the first two values match those of
    /// PulseEdge.
    /// </summary>
    public enum SelfAdaptingTargetDemandResetConditions
    {
        NegativeEdge = 0,
        PositiveEdge,
        AccountingPeriodStart
    }

    public enum ActionType
    {
        SetProfile = 0,
        SetTargetDemand,
        SetOutputOn,
        SetOutputOff,
        SetSwitchingchannelOn,
        SetSwitchingchannelOff,
        SetSwitchingchannelReg
    }

    public enum SwitchingChannelState
    {
        Off = 0,
        Reg = 1,
        On = 2
    }

    public enum InputCalc
    {
        Add = 0,
        Sub = 1,
        Ignore = 2
    }

    /// <summary>
    /// The int backing is explicit; WaitForConfigVersion is 1 and WaitForConfigReading is 2.
    /// </summary>
    internal enum ConfigReadState : int
    {
        Idle = 0,
        WaitForConfigVersion,
        WaitForConfigReading
    }
}
