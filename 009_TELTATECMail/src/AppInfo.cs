namespace TELTATEC.Mail;

internal static class AppInfo
{
    /// <summary>
    /// Appends the program version to a window title, e.g. "TELTATEC-Mail V1.0.0".
    /// </summary>
    public static string WithVersion(string title)
    {
        var version = typeof(AppInfo).Assembly.GetName().Version;
        return version == null ? title : $"{title} V{version.ToString(3)}";
    }
}
