internal static class ApplicationConfiguration
{
    /// <summary>
    /// Initializes WinForms application-wide UI settings.
    /// This must be called before the main Windows message loop starts.
    /// </summary>
    public static void Initialize()
    {
        // Visual styles must be enabled before any control is created, or controls draw with the
        // classic theme.
        System.Windows.Forms.Application.EnableVisualStyles();
        System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
#if NET
        System.Windows.Forms.Application.SetHighDpiMode(
            System.Windows.Forms.HighDpiMode.SystemAware);
#endif
    }
}
