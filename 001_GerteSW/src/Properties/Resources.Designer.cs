namespace Geräte_SW.Properties
{
    /// <summary>
    /// Strongly typed access to the texts of Resources.resx.
    /// </summary>
    internal static class Resources
    {
        static readonly global::System.Resources.ResourceManager rm =
            new global::System.Resources.ResourceManager("Geräte_SW.Properties.Resources", typeof(Resources).Assembly);

        internal static global::System.Globalization.CultureInfo Culture;

        internal static string StatusTextKeinEMAManDieserAdresse { get { return rm.GetString("StatusTextKeinEMAManDieserAdresse", Culture); } }
    }
}
