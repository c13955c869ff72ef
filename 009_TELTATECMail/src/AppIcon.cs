using System.Drawing;

namespace TELTATEC.Mail;

internal static class AppIcon
{
    // AppIcon.ico is a blank placeholder: the program's own icon is not part of these sources.
    public static Icon Get()
    {
        using var stream = typeof(AppIcon).Assembly.GetManifestResourceStream("TELTATEC.Mail.AppIcon.ico");
        return stream == null ? SystemIcons.Application : new Icon(stream);
    }
}
