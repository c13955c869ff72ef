/*
 * Holds enum values for power pulse type, input calculation, profile switching behaviour and time
 * pulse edge in small wrapper classes. Each wrapper keeps its value in a settable property and has
 * a ToString that returns a localized label from a single resource class, so the object can be
 * shown as text while the enum value stays readable. A value without a case maps to an empty
 * string rather than throwing.
 */
namespace EMMC_Controls
{
    internal class PowerPulseTypeEntry
    {
        public PowerPulseType PowerPulseType { get; set; }
        public PowerPulseTypeEntry(PowerPulseType PowerPulseType)
        {
            this.PowerPulseType = PowerPulseType;
        }
        public override string ToString()
        {
            // The label is looked up on every call instead of being stored, so setting
            // PowerPulseType after construction also changes the text.
            switch (PowerPulseType)
            {
                case PowerPulseType.Active:
                    return Properties.Language_EMMC_Control.ConfigImpulsUndProfileingaenge_Res.StrPowerPulseActive;
                case PowerPulseType.Reactive:
                    return Properties.Language_EMMC_Control.ConfigImpulsUndProfileingaenge_Res.StrPowerPulseReactive;
                default:
                    // Any other value, such as an integer cast to PowerPulseType, gives an empty
                    // label.
                    return string.Empty;
            }
        }
    }
    internal class CalcEntry
    {
        public InputCalc Calc { get; set; }
        public CalcEntry(InputCalc Calc)
        {
            this.Calc = Calc;
        }
        public override string ToString()
        {
            // Add, Sub and Ignore each have a label; Sub is shown with the subtract string.
            switch (Calc)
            {
                case InputCalc.Add:
                    return Properties.Language_EMMC_Control.ConfigImpulsUndProfileingaenge_Res.StrCalcAdd;
                case InputCalc.Sub:
                    return Properties.Language_EMMC_Control.ConfigImpulsUndProfileingaenge_Res.StrCalcSubtract;
                case InputCalc.Ignore:
                    return Properties.Language_EMMC_Control.ConfigImpulsUndProfileingaenge_Res.StrCalcIgnore;
                default:
                    return string.Empty;
            }
        }
    }
    internal class ProfileSwitchingBehaviourEntry
    {
        public ProfileSwitchingBehaviour ProfileSwitchingBehaviour { get; set; }
        public ProfileSwitchingBehaviourEntry(ProfileSwitchingBehaviour Behaviour)
        {
            this.ProfileSwitchingBehaviour = Behaviour;
        }
        public override string ToString()
        {
            // Immediate, ImmediateAndReset and AtPeriodStart each have their own label.
            switch (ProfileSwitchingBehaviour)
            {
                case ProfileSwitchingBehaviour.Immediate:
                    return Properties.Language_EMMC_Control.ConfigImpulsUndProfileingaenge_Res.StrProfileSwitchingBehaviourImmediate;
                case ProfileSwitchingBehaviour.ImmediateAndReset:
                    return Properties.Language_EMMC_Control.ConfigImpulsUndProfileingaenge_Res.StrProfileSwitchingBehaviourImmediateAndReset;
                case ProfileSwitchingBehaviour.AtPeriodStart:
                    return Properties.Language_EMMC_Control.ConfigImpulsUndProfileingaenge_Res.StrProfileSwitchingBehaviourAtPeriodStart;
                default:
                    return string.Empty;
            }
        }
    }
    internal class TimePulseEdgeEntry
    {
        public PulseEdge TimePulseEdge { get; set; }
        public TimePulseEdgeEntry(PulseEdge TimePulseEdge)
        {
            this.TimePulseEdge = TimePulseEdge;
        }
        public override string ToString()
        {
            // Only NegativeEdge and PositiveEdge have labels.
            switch (TimePulseEdge)
            {
                case PulseEdge.NegativeEdge:
                    return Properties.Language_EMMC_Control.ConfigImpulsUndProfileingaenge_Res.StrTimePulseNegative;
                case PulseEdge.PositiveEdge:
                    return Properties.Language_EMMC_Control.ConfigImpulsUndProfileingaenge_Res.StrTimePulsePositive;
                default:
                    // For example, (PulseEdge)99 falls through to here and is shown as empty text.
                    return string.Empty;
            }
        }
    }
}
