namespace Geräte_SW
{
    /// <summary>
    /// Strongly typed access to the texts of EMAMcfg.resx.
    /// </summary>
    internal static class EMAMcfg
    {
        static readonly global::System.Resources.ResourceManager rm =
            new global::System.Resources.ResourceManager("Geräte_SW.EMAMcfg", typeof(EMAMcfg).Assembly);

        internal static global::System.Globalization.CultureInfo Culture;

        internal static string KanalDefaultName { get { return rm.GetString("KanalDefaultName", Culture); } }
        internal static string PrintHeader { get { return rm.GetString("PrintHeader", Culture); } }
        internal static string PrintFilename { get { return rm.GetString("PrintFilename", Culture); } }
        internal static string PrintDatum { get { return rm.GetString("PrintDatum", Culture); } }
        internal static string PrintAllgemeineEinstellungen { get { return rm.GetString("PrintAllgemeineEinstellungen", Culture); } }
        internal static string PrintAllgemGeraeteName { get { return rm.GetString("PrintAllgemGeraeteName", Culture); } }
        internal static string PrintAllgemIntervalldauer { get { return rm.GetString("PrintAllgemIntervalldauer", Culture); } }
        internal static string PrintAllgemSekunden { get { return rm.GetString("PrintAllgemSekunden", Culture); } }
        internal static string PrintAllgemErsterZeitstempel { get { return rm.GetString("PrintAllgemErsterZeitstempel", Culture); } }
        internal static string PrintKanaleinstellungen { get { return rm.GetString("PrintKanaleinstellungen", Culture); } }
        internal static string PrintKanalName { get { return rm.GetString("PrintKanalName", Culture); } }
        internal static string PrintKanalEinheit { get { return rm.GetString("PrintKanalEinheit", Culture); } }
        internal static string PrintKanalAnzeigwertMin_U0_10 { get { return rm.GetString("PrintKanalAnzeigwertMin_U0_10", Culture); } }
        internal static string PrintKanalAnzeigwertMin_I0_20 { get { return rm.GetString("PrintKanalAnzeigwertMin_I0_20", Culture); } }
        internal static string PrintKanalAnzeigwertMin_I4_20 { get { return rm.GetString("PrintKanalAnzeigwertMin_I4_20", Culture); } }
        internal static string PrintKanalAnzeigwertMax_U0_10 { get { return rm.GetString("PrintKanalAnzeigwertMax_U0_10", Culture); } }
        internal static string PrintKanalAnzeigwertMax_I0_20 { get { return rm.GetString("PrintKanalAnzeigwertMax_I0_20", Culture); } }
        internal static string PrintKanalAnzeigwertMax_I4_20 { get { return rm.GetString("PrintKanalAnzeigwertMax_I4_20", Culture); } }
        internal static string PrintKanalArtDesEingangs { get { return rm.GetString("PrintKanalArtDesEingangs", Culture); } }
    }
}
