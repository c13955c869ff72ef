using SWTOOLS;

namespace EMMC_Controls
{
/// <summary>
/// Class for self adapting target demand reset conditions
/// </summary>
class SelfAdaptingTargetDemandResetConditionsEntry
{
    /// <summary>
    /// Reset conditions
    /// </summary>
    public SelfAdaptingTargetDemandResetConditions ResetConditions { get; set; }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="ResetConditions">reset condition</param>
    public SelfAdaptingTargetDemandResetConditionsEntry(SelfAdaptingTargetDemandResetConditions ResetConditions)
    {
        this.ResetConditions = ResetConditions;
    }

    /// <summary>
    /// Gets the string representation of the reset conditions
    /// </summary>
    /// <returns>Returns the string representation of the reset conditions</returns>
    public override string ToString()
    {
        switch (ResetConditions)
        {
            case SelfAdaptingTargetDemandResetConditions.NegativeEdge:
            {
                return ConfigOptions_Res.ResetConditionNegativeEdge;
            }
            case SelfAdaptingTargetDemandResetConditions.PositiveEdge:
            {
                return ConfigOptions_Res.ResetConditionPositiveEdge;
            }
            case SelfAdaptingTargetDemandResetConditions.AccountingPeriodStart:
            {
                return ConfigOptions_Res.ResetConditionAccountingPeriodStart;
            }
            default:
            {
                return string.Empty;
            }
        }
    }
}

/// <summary>
/// Class for calendar months
/// </summary>
public class MonthEntry
{
    /// <summary>
    /// Month, 0 = every month
    /// </summary>
    public byte Month { get; set; } // 0 = every month

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="Month">Month: 0 = every month</param>
    public MonthEntry(byte Month)
    {
        this.Month = Month;
    }

    /// <summary>
    /// Gets the string representation of the object.
    /// </summary>
    /// <returns>The string representation of the month.</returns>
    public override string ToString()
    {
        if (Month >= 1 && Month <= 12) return ConfigOptions_Res.ImMonat + " " + swtools.GetMonth(Month);
        return ConfigOptions_Res.JedenMonat;
    }
}

/// <summary>
/// Class for EIB output interval
/// </summary>
public class EIBIntervalEntry
{
    /// <summary>
    /// EIB output interval
    /// </summary>
    public short EIB_OutputInterval { get; set; } //in deciseconds

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="EIB_OutputInterval">EIB output interval</param>
    public EIBIntervalEntry(short EIB_OutputInterval)
    {
        this.EIB_OutputInterval = EIB_OutputInterval;
    }

    /// <summary>
    /// Gets the string representation of the object.
    /// </summary>
    /// <returns>The string representation of the EIB interval.</returns>
    public override string ToString()
    {
        if (EIB_OutputInterval < 0) return ConfigOptions_Res.EIB_Intervall_once;
        return string.Format(ConfigOptions_Res.EIB_Intervall_cyclic, EIB_OutputInterval / 10.0f);
    }
}
}
