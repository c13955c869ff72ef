/*
 * Builds a fixed dialog entirely in code to ask for a connection name. The caller sets Header,
 * VerwendeteNamen and optionally Verbindungsname before showing it. OK runs PrüfeName on the
 * trimmed text and closes with DialogResult.OK only on an empty result; otherwise the reason stays
 * in red under the box. Cancel or Escape close through bAbbruch's DialogResult.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AlriRex
{
    /// <summary>
    /// Asks for a connection name (the file name of the connection). A name in use, an empty name
    /// or characters not allowed in file names are refused and the dialog stays open.
    /// </summary>
    internal class FormEingabeVerbindungsName : Form
    {
        private Label lName = new Label { Text = "Name der Verbindung:", Location = new Point(12, 12), AutoSize = true };
        /// <summary>
        /// Upper casing turns typed letters into capitals; the duplicate check ignores case anyway.
        /// </summary>
        private TextBox tbName = new TextBox { Name = "tbName", Location = new Point(12, 32), Size = new Size(300, 20), CharacterCasing = CharacterCasing.Upper, TabIndex = 0 };
        private Label lFehler = new Label { Name = "lFehler", Location = new Point(12, 58), Size = new Size(300, 18), ForeColor = Color.Red };
        private Button bOK = new Button { Name = "bOK", Text = "OK", Location = new Point(156, 82), Size = new Size(75, 25), TabIndex = 1 };
        /// <summary>
        /// Its DialogResult closes the form on click without any handler.
        /// </summary>
        private Button bAbbruch = new Button { Text = "Abbrechen", Location = new Point(237, 82), Size = new Size(75, 25), DialogResult = DialogResult.Cancel, TabIndex = 2 };

        /// <summary>
        /// Empty by default, so a caller that sets nothing gets no duplicate check; it must not be
        /// null, or the foreach in PrüfeName throws.
        /// </summary>
        public string[] VerwendeteNamen = new string[0];

        public FormEingabeVerbindungsName()
        {
            ClientSize = new Size(324, 118);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            // Enter runs bOK_Click, and bOK has no DialogResult of its own, so Enter closes the
            // dialog only when the name passes.
            AcceptButton = bOK;
            CancelButton = bAbbruch;
            Controls.AddRange(new Control[] { lName, tbName, lFehler, bOK, bAbbruch });
            bOK.Click += bOK_Click;
        }

        public string Header
        {
            get { return Text; }
            set { Text = value; }
        }

        public string Verbindungsname
        {
            // Trimmed on read, so "  A " is checked and returned as "A".
            get { return tbName.Text.Trim(); }
            set { tbName.Text = value; }
        }

        /// <summary>Error text for the name, empty if it can be used.</summary>
        public string PrüfeName(string Name)
        {
            // The text arrives trimmed, so a name of only spaces also lands here.
            if (Name == String.Empty) return "Bitte einen Namen eingeben.";
            // The explicit list keeps the Windows path characters refused even where
            // GetInvalidFileNameChars returns fewer.
            if (Name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || Name.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }) >= 0)
                return "Der Name enthält unzulässige Zeichen.";
            foreach (string n in VerwendeteNamen)
            {
                // Case is ignored, so "Test" is refused when "TEST" is in use.
                if (String.Equals(n, Name, StringComparison.OrdinalIgnoreCase)) return "Der Name ist schon vergeben.";
            }
            return String.Empty;
        }

        private void bOK_Click(object sender, EventArgs e)
        {
            lFehler.Text = PrüfeName(Verbindungsname);
            // Any non-empty message leaves DialogResult unset, so the dialog stays open.
            if (lFehler.Text == String.Empty) DialogResult = DialogResult.OK;
        }
    }
}
