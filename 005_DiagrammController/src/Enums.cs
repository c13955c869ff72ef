namespace DiagrammController
{
  /// <summary>
  /// Which end of the range a change of the range fields moves; bound to the radio buttons by
  /// name. The first member is the one checked at start.
  /// </summary>
  public enum UpdateRangeMode
  {
    /// <summary>A range edit moves Von back from Bis; a Von edit recomputes the range.</summary>
    UpdateTimeVon,
    /// <summary>Any edit moves Bis to Von plus the range.</summary>
    UpdateTimeBis
  }

  /// <summary>Which editor a change of Von, Bis or the range came from.</summary>
  public enum TimeEditSource
  {
    /// <summary>The five range fields (days to milliseconds).</summary>
    dtRange,
    /// <summary>The Von date-time picker.</summary>
    dtVon
  }
}
