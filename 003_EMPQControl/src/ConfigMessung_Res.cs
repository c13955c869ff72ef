/*
 * Supplies the German warning and error texts for measuring recordings and their diagrams, looked
 * up in the ConfigMessung_Res resources on every property read.
 */
using System.Globalization;
using System.Resources;

namespace EMPQ_Control
{
    /// <summary>Texts of ConfigMessung (German); no designer file, so written by hand.</summary>
    internal static class ConfigMessung_Res
    {
        /// <summary>
        /// Static readonly, so the manager stays fixed for the process. Only Culture can redirect
        /// lookups.
        /// </summary>
        internal static readonly ResourceManager ResourceManager = new ResourceManager("EMPQ_Control.ConfigMessung_Res", typeof(ConfigMessung_Res).Assembly);
        internal static CultureInfo Culture { get; set; }

        internal static string DR_ExistsInDiagramm { get { return ResourceManager.GetString("DR_ExistsInDiagramm", Culture); } }
        internal static string DataRecordingExists { get { return ResourceManager.GetString("DataRecordingExists", Culture); } }
        internal static string ErrDiagrammExists { get { return ResourceManager.GetString("ErrDiagrammExists", Culture); } }
        internal static string ErrDiagrammNameFehlt { get { return ResourceManager.GetString("ErrDiagrammNameFehlt", Culture); } }
        internal static string ErrKeineMesspunkteImDiagramm { get { return ResourceManager.GetString("ErrKeineMesspunkteImDiagramm", Culture); } }
        /// <summary>
        /// Same key name as in ConfigEreignisse_Res, but this manager reads its own resource file,
        /// so the two texts are independent.
        /// </summary>
        internal static string MsgHeaderWARNUNG { get { return ResourceManager.GetString("MsgHeaderWARNUNG", Culture); } }
        internal static string ZuVieleMesspunte { get { return ResourceManager.GetString("ZuVieleMesspunte", Culture); } }
    }
}
