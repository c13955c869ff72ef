using System.Globalization;
using System.Resources;

namespace EMPQ_Control.Monitor
{
    /// <summary>Texts of the record types of DataRecording (German); no designer file, so written by hand.</summary>
    internal static class CurveHandler_Res
    {
        internal static readonly ResourceManager ResourceManager = new ResourceManager("EMPQ_Control.Monitor.CurveHandler_Res", typeof(CurveHandler_Res).Assembly);
        internal static CultureInfo Culture { get; set; }

        internal static string Avg { get { return ResourceManager.GetString("Avg", Culture); } }
        internal static string Max { get { return ResourceManager.GetString("Max", Culture); } }
        internal static string Min { get { return ResourceManager.GetString("Min", Culture); } }
    }
}
