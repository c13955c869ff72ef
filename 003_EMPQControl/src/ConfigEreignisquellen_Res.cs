/*
 * Supplies the German texts for time events. These are labels, messages, the String.Format
 * patterns that the TIMEEVENT classes use for their Name, and the UsedBy_ labels that
 * TIMEEVENT.IsUsedBy attaches to each user of a time event.
 */
using System.Globalization;
using System.Resources;

namespace EMPQ_Control
{
    /// <summary>Texts of ConfigEreignisquellen (German); no designer file, so written by hand.</summary>
    internal static class ConfigEreignisquellen_Res
    {
        internal static readonly ResourceManager ResourceManager = new ResourceManager("EMPQ_Control.ConfigEreignisquellen_Res", typeof(ConfigEreignisquellen_Res).Assembly);
        internal static CultureInfo Culture { get; set; }

        internal static string ErrMsgZuVieleZeitereignisse { get { return ResourceManager.GetString("ErrMsgZuVieleZeitereignisse", Culture); } }
        /// <summary>
        /// MonthEntry and DayOfMonthEntry show these for the value 0.
        /// </summary>
        internal static string JederMonat { get { return ResourceManager.GetString("JederMonat", Culture); } }
        internal static string JederTag { get { return ResourceManager.GetString("JederTag", Culture); } }
        internal static string MsgDeleteTimeEvent { get { return ResourceManager.GetString("MsgDeleteTimeEvent", Culture); } }
        internal static string MsgHeaderInfo { get { return ResourceManager.GetString("MsgHeaderInfo", Culture); } }
        internal static string MsgTimeEventExists { get { return ResourceManager.GetString("MsgTimeEventExists", Culture); } }
        /// <summary>
        /// Format pattern with {0} = IntervalText(Interval) and {1} = Start. A placeholder beyond
        /// the given arguments makes String.Format throw FormatException.
        /// </summary>
        internal static string TimeEvent_Interval { get { return ResourceManager.GetString("TimeEvent_Interval", Culture); } }
        /// <summary>
        /// Format pattern with {0} = S0 input ID, {1} = EnumText of the edge and {2} =
        /// IntervalText(ExpectedInterval).
        /// </summary>
        internal static string TimeEvent_Pulse { get { return ResourceManager.GetString("TimeEvent_Pulse", Culture); } }
        /// <summary>
        /// Format pattern with {0} = a DayOfMonthEntry, {1} = a MonthEntry, both formatted by
        /// ToString so that 0 shows JederTag or JederMonat, and {2} = today plus TimeOfDay seconds
        /// as a DateTime.
        /// </summary>
        internal static string TimeEvent_YearMonth { get { return ResourceManager.GetString("TimeEvent_YearMonth", Culture); } }
        internal static string UsedBy_Action { get { return ResourceManager.GetString("UsedBy_Action", Culture); } }
        internal static string UsedBy_Averaging { get { return ResourceManager.GetString("UsedBy_Averaging", Culture); } }
        internal static string UsedBy_DataRecording { get { return ResourceManager.GetString("UsedBy_DataRecording", Culture); } }
        internal static string UsedBy_Event { get { return ResourceManager.GetString("UsedBy_Event", Culture); } }
    }
}
