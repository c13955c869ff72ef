/*
 * A resizable window with an embedded browser that shows a local HTML help page at a named anchor.
 * ShowTopic navigates only when the target differs from the current page, then shows, restores and
 * raises the window, so one instance can be reused across requests.
 */
using System;
using System.Windows.Forms;

namespace TELTATEC.Mail;

internal sealed class HelpForm : Form
{
    private readonly WebBrowser _browser;

    public HelpForm()
    {
        Icon = AppIcon.Get();
        Text = AppInfo.WithVersion("TELTATEC-Mail Hilfe");
        StartPosition = FormStartPosition.CenterParent;
        FormBorderStyle = FormBorderStyle.Sizable;
        Width = 980;
        Height = 760;
        MinimizeBox = true;
        MaximizeBox = true;
        KeyPreview = true;

        _browser = new WebBrowser
        {
            Dock = DockStyle.Fill,
            ScriptErrorsSuppressed = true,
            WebBrowserShortcutsEnabled = true
        };

        Controls.Add(_browser);
    }

    public void ShowTopic(string helpFile, string anchor)
    {
        var target = new Uri(helpFile).AbsoluteUri + "#" + anchor;
        // The comparison ignores case, so asking again for the topic already shown does not reload
        // the page.
        if (_browser.Url == null || !string.Equals(_browser.Url.AbsoluteUri, target, StringComparison.OrdinalIgnoreCase))
        {
            _browser.Navigate(target);
        }

        if (!Visible)
        {
            Show();
        }

        if (WindowState == FormWindowState.Minimized)
        {
            WindowState = FormWindowState.Normal;
        }

        Activate();
        BringToFront();
        Focus();
    }
}
