/*
 * Shows a local HTML help page in one reusable window. HelpService picks a help file in the
 * application's Help folder by the UI language, falling back to the German page, and shows an
 * error box when that file is missing. It keeps one HelpForm in a static field and hands it the
 * path; ShowDocument centers the window on the owner's monitor, navigates the embedded browser and
 * shows or raises the window. After each page load the form enlarges the page body with a zoom
 * style.
 */
namespace HDB_Check.App
{
    internal sealed class HelpForm : System.Windows.Forms.Form
    {
        private readonly System.Windows.Forms.WebBrowser browser;

        public HelpForm()
        {
            Text = "HDB Check Hilfe";
            StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            MinimumSize = new System.Drawing.Size(900, 700);
            Size = new System.Drawing.Size(1200, 880);
            KeyPreview = true;

            browser = new System.Windows.Forms.WebBrowser
            {
                Dock = System.Windows.Forms.DockStyle.Fill,
                AllowWebBrowserDrop = false,
                IsWebBrowserContextMenuEnabled = true,
                ScriptErrorsSuppressed = true,
                WebBrowserShortcutsEnabled = true
            };

            browser.DocumentCompleted += Browser_DocumentCompleted;

            Controls.Add(browser);
        }

        /// <summary>
        /// Shows the local HTML help inside this WinForms window.
        /// </summary>
        public void ShowDocument(
            System.Windows.Forms.IWin32Window owner,
            string helpFile)
        {
            // Prefer the monitor of the calling owner form.
            if (owner is System.Windows.Forms.Control ownerControl)
            {
                PositionToOwnerScreen(ownerControl);
            }

            browser.Navigate(helpFile);
            // Only a hidden window is shown with the owner; an already open window is just
            // renavigated and raised.
            if (!Visible)
            {
                Show(owner);
            }

            BringToFront();
            Focus();
        }

        private void PositionToOwnerScreen(
            System.Windows.Forms.Control ownerControl)
        {
            System.Windows.Forms.Screen screen =
                System.Windows.Forms.Screen.FromControl(ownerControl);

            System.Drawing.Rectangle area = screen.WorkingArea;

            // Centers in the monitor's working area, clamping the offset to 0 so a window larger
            // than the area starts at its edge. Example: width 1920, window 1200 gives area.Left +
            // 360.
            int left =
                area.Left + System.Math.Max(0, (area.Width - Width) / 2);

            int top =
                area.Top + System.Math.Max(0, (area.Height - Height) / 2);

            Location = new System.Drawing.Point(left, top);
        }

        private void Browser_DocumentCompleted(
            object sender,
            System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                // Returns unchanged when no document or body is loaded yet.
                if (browser.Document?.Body == null)
                {
                    return;
                }

                // Appends to the body's existing inline style; the leading semicolon ends any
                // unterminated earlier declaration.
                browser.Document.Body.Style += "; zoom: 140%;";
            }
            catch
            {
                // Help display should never break the application.
            }
        }
    }

    internal static class HelpService
    {
        private static HelpForm helpForm;

        public static void Show(System.Windows.Forms.IWin32Window owner)
        {
            string helpFile = ResolveHelpFile();

            if (!System.IO.File.Exists(helpFile))
            {
                System.Windows.Forms.MessageBox.Show(
                    owner,
                    "Die HTML-Hilfe wurde nicht gefunden: " + helpFile,
                    "Hilfe",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);

                return;
            }

            // A modeless form closed by the user is disposed, so a new one is created; otherwise
            // the same window is reused.
            if (helpForm == null || helpForm.IsDisposed)
            {
                helpForm = new HelpForm();
            }

            helpForm.ShowDocument(owner, helpFile);
        }

        private static string ResolveHelpFile()
        {
            // Example: a German UI culture yields "de", giving Help\HDB_Check-Help.de.html under
            // the base directory.
            string language =
                System.Globalization.CultureInfo
                    .CurrentUICulture
                    .TwoLetterISOLanguageName
                    .ToLowerInvariant();

            string localizedHelpFile =
                System.IO.Path.Combine(
                    System.AppContext.BaseDirectory,
                    "Help",
                    "HDB_Check-Help." + language + ".html");

            if (System.IO.File.Exists(localizedHelpFile))
            {
                return localizedHelpFile;
            }

            // The German fallback path is returned unchecked; Show tests its existence.
            return System.IO.Path.Combine(
                System.AppContext.BaseDirectory,
                "Help",
                "HDB_Check-Help.de.html");
        }
    }
}
