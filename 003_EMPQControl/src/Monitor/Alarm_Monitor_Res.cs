/*
 * Each property looks up one string by key in the embedded resource set through the shared
 * ResourceManager. The lookup runs again on every read, in the culture held by Culture, so nothing
 * is cached in this class.
 */
using System.Globalization;
using System.Resources;

namespace EMPQ_Control.Monitor
{
    /// <summary>Texts of Alarm_Monitor and IOStateEntry (German); no designer file, so written by hand.</summary>
    internal static class Alarm_Monitor_Res
    {
        /// <summary>
        /// The base name must match the namespace-qualified name of the embedded .resources file;
        /// if it does not, each getter throws MissingManifestResourceException on its first lookup.
        /// </summary>
        internal static readonly ResourceManager ResourceManager = new ResourceManager("EMPQ_Control.Monitor.Alarm_Monitor_Res", typeof(Alarm_Monitor_Res).Assembly);
        /// <summary>
        /// Left null, lookups use the calling thread's current UI culture; a value set here applies
        /// to every later read of every property.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string Header_Alarms { get { return ResourceManager.GetString("Header_Alarms", Culture); } }
        internal static string NameColumnHeader_Alarms { get { return ResourceManager.GetString("NameColumnHeader_Alarms", Culture); } }
        internal static string State_AKTIV { get { return ResourceManager.GetString("State_AKTIV", Culture); } }
        internal static string State_ERROR { get { return ResourceManager.GetString("State_ERROR", Culture); } }
        internal static string State_INAKTIV { get { return ResourceManager.GetString("State_INAKTIV", Culture); } }
        internal static string State_UNKNOWN { get { return ResourceManager.GetString("State_UNKNOWN", Culture); } }
        internal static string Text_Alarms { get { return ResourceManager.GetString("Text_Alarms", Culture); } }
    }
}
