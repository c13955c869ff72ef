/*
 * Opens the help window at the configuration topic or the sending-window topic. A single cached
 * HelpForm is reused until it has been disposed. The help file is picked by the UI language, with
 * the German file as fallback. If that file is missing, an error message box is shown instead of a
 * window.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace TELTATEC.Mail;

internal static class HelpService
{
    private static HelpForm? _helpForm;

    public static void ShowConfigHelp(IWin32Window owner)
    {
        Show(owner, "config");
    }

    public static void ShowMainHelp(IWin32Window owner)
    {
        Show(owner, "sending-window");
    }

    private static void Show(IWin32Window owner, string anchor)
    {
        var helpFile = ResolveHelpFile();
        if (!File.Exists(helpFile))
        {
            MessageBox.Show(owner, "Die HTML-Hilfe wurde nicht gefunden: " + helpFile, Texts.Get("ErrorCaption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }

        // Closing a modeless form disposes it, so after the user closes help a new window is built
        // instead of reusing the dead one.
        if (_helpForm == null || _helpForm.IsDisposed)
        {
            _helpForm = new HelpForm();
        }

        _helpForm.ShowTopic(helpFile, anchor);
    }

    private static string ResolveHelpFile()
    {
        // Example: UI culture de-CH gives "de", so the file looked for is
        // Help\ZENLEREN-Help.de.html under the application directory.
        var language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToLowerInvariant();
        var localized = Path.Combine(AppContext.BaseDirectory, "Help", $"ZENLEREN-Help.{language}.html");
        if (File.Exists(localized))
        {
            return localized;
        }

        return Path.Combine(AppContext.BaseDirectory, "Help", "ZENLEREN-Help.de.html");
    }
}
