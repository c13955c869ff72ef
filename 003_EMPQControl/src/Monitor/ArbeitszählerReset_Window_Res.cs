/*
 * Holds the header and message texts that ArbeitszählerReset_Window shows after a reset. Each one
 * is read from the embedded resources on demand, in the Culture culture.
 */
using System.Globalization;
using System.Resources;

namespace EMPQ_Control.Monitor
{
    /// <summary>Texts of ArbeitszählerReset_Window (German); no designer file, so written by hand.</summary>
    internal static class ArbeitszählerReset_Window_Res
    {
        internal static readonly ResourceManager ResourceManager = new ResourceManager("EMPQ_Control.Monitor.ArbeitszählerReset_Window_Res", typeof(ArbeitszählerReset_Window_Res).Assembly);
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Headers and messages go in pairs: MsgHeader_FEHLER with Msg_Fehler, and MsgHeader_OK
        /// with Msg_OK. A key missing from the resources gives null.
        /// </summary>
        internal static string MsgHeader_FEHLER { get { return ResourceManager.GetString("MsgHeader_FEHLER", Culture); } }
        internal static string MsgHeader_OK { get { return ResourceManager.GetString("MsgHeader_OK", Culture); } }
        internal static string Msg_Fehler { get { return ResourceManager.GetString("Msg_Fehler", Culture); } }
        internal static string Msg_OK { get { return ResourceManager.GetString("Msg_OK", Culture); } }
    }
}
