namespace Geräte_SW
{
    /// <summary>
    /// Strongly typed access to the texts of PNET_Geraete.resx.
    /// </summary>
    internal static class PNET_Geraete
    {
        static readonly global::System.Resources.ResourceManager rm =
            new global::System.Resources.ResourceManager("Geräte_SW.PNET_Geraete", typeof(PNET_Geraete).Assembly);

        internal static global::System.Globalization.CultureInfo Culture;

        internal static string DefaultGerätelistenEintrag { get { return rm.GetString("DefaultGerätelistenEintrag", Culture); } }
        internal static string UnbekannterGeräteTyp { get { return rm.GetString("UnbekannterGeräteTyp", Culture); } }
    }
}
