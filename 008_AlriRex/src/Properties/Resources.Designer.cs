namespace AlriRex.Properties
{
    /// <summary>
    /// Strongly typed access to the texts and images of Resources.resx.
    /// </summary>
    internal static class Resources
    {
        static readonly global::System.Resources.ResourceManager rm =
            new global::System.Resources.ResourceManager("AlriRex.Properties.Resources", typeof(Resources).Assembly);

        internal static global::System.Globalization.CultureInfo Culture;

        internal static string KonfigFormHeader { get { return rm.GetString("KonfigFormHeader", Culture); } }
        internal static string HeaderFormEingabeVerbindungsnameNeu { get { return rm.GetString("HeaderFormEingabeVerbindungsnameNeu", Culture); } }
        internal static string HeaderFormEingabeVerbindungsnameUmbenennen { get { return rm.GetString("HeaderFormEingabeVerbindungsnameUmbenennen", Culture); } }
        internal static string BestätigungVerbindungLöschen { get { return rm.GetString("BestätigungVerbindungLöschen", Culture); } }
        internal static string Bestätigung { get { return rm.GetString("Bestätigung", Culture); } }
        internal static string FehlermeldungVerbindungswegeKonntenNichtGelesenWerden { get { return rm.GetString("FehlermeldungVerbindungswegeKonntenNichtGelesenWerden", Culture); } }
        internal static string MsgBoxHeaderFehler { get { return rm.GetString("MsgBoxHeaderFehler", Culture); } }
        internal static string FehlermeldungVerbindungZumBuskopplerNichtZuÖffnen { get { return rm.GetString("FehlermeldungVerbindungZumBuskopplerNichtZuÖffnen", Culture); } }
        internal static string FehlermeldungInvalidOpenparam { get { return rm.GetString("FehlermeldungInvalidOpenparam", Culture); } }
        internal static string FEHLER { get { return rm.GetString("FEHLER", Culture); } }
        internal static string FehlermeldungNichtsAusgewählt { get { return rm.GetString("FehlermeldungNichtsAusgewählt", Culture); } }
        internal static string FehlermeldungInvalidTelNr { get { return rm.GetString("FehlermeldungInvalidTelNr", Culture); } }
        internal static string FehlermeldungInvalidIPAddress { get { return rm.GetString("FehlermeldungInvalidIPAddress", Culture); } }

        internal static global::System.Drawing.Bitmap check2 { get { return (global::System.Drawing.Bitmap)rm.GetObject("check2", Culture); } }
        internal static global::System.Drawing.Bitmap delete2 { get { return (global::System.Drawing.Bitmap)rm.GetObject("delete2", Culture); } }
        internal static global::System.Drawing.Bitmap data_find { get { return (global::System.Drawing.Bitmap)rm.GetObject("data_find", Culture); } }
    }
}
