/*
 * Shows the connection files (*.CON) found in one directory as a list, filtered to the allowed
 * device types, and lets the user create, edit, rename, delete and pick one.
 * ShowVerbindungsManager is the entry point. It stores the path, the file format and the allowed
 * devices that the later handlers rely on, fills the list, preselects an entry and shows the form
 * modally. Every handler that changes a file on disk then rebuilds the list from the directory and
 * reselects by name. The name textbox and the listbox drive each other, and two flags each
 * suppress one round of the other control's event so they do not loop.
 */
using System;
using System.Windows.Forms;
using System.IO;
using FRAKOCOM;
using AlriRex.Properties;


namespace AlriRex
{
    internal partial class FormVerbindungsmanager : Form
    {
        #region Constructor and Properties
        public FormVerbindungsmanager()
        {
            InitializeComponent();
        }

        // Dateiformat der Verbindungsdateien in diesem Verzeichnis (pfad).
        private ConFileFormat fileformat;

        // Verzeichnis, in dem die Verbindungsdateien gesucht werden sollen
        private string pfad;

        // Erlaubte Geräte
        private Gerätetyp[] erlaubteGeräte;
        #endregion

        #region private Methods
        /// <summary>
        /// Verbindungen im Pfad suchen und in Objektliste eintragen
        /// </summary>
        private void FillVerbindungen()
        {
            // Dateien im Pfad suchen
            string[] dateien = Directory.GetFiles(pfad, "*.CON", SearchOption.TopDirectoryOnly);
            // Sorts by the file name without its extension using ordinal comparison, so the
            // listbox order is byte order and the prefix search in tbVerbindung_TextChanged finds
            // matches in this order.
            Array.Sort(dateien, (a, b) => string.CompareOrdinal(Path.GetFileNameWithoutExtension(a), Path.GetFileNameWithoutExtension(b)));

            // Clearing drops the selection, so callers must reselect afterwards.
            lbVerbindungen.Items.Clear();
            foreach (string f in dateien)
            {
                // Files are skipped if they read as empty, do not parse into a connection type and
                // parameters, or have a type not allowed for erlaubteGeräte, so they never show up
                // in the list.
                string d = ConnectionFile.Read(f);
                if (d == String.Empty) continue;
                FRAKOConnectionType t;
                ComParam p;
                if (!ConnectionTools.GetConnectionParamsFromOpenParamStr(d, out t, out p)) continue;
                if (!ConnectionTools.FRAKOConnectionTypeErlaubt(erlaubteGeräte, t, p)) continue;
                // Listeneintrag erzeugen, Datei im Objekt speichern
                VerbindungsEintrag v = new VerbindungsEintrag(f, d);
                // Namen in die Listbox eintragen
                lbVerbindungen.Items.Add(v);
            }
        }

        /// <summary>
        /// Selects the entry whose displayed text matches Name, ignoring case and any extension.
        /// For example, "test.con" becomes "TEST" and matches an item shown as "Test". It returns
        /// false and clears the selection and the info label if nothing matches. NameInTextbox
        /// decides whether the textbox is rewritten, which is false while the user is typing.
        /// </summary>
        private bool SelectVerbindung(string Name, bool NameInTextbox)
        {
            // Name ohne Extension in den Großbuchstaben umwandeln
            Name = Path.GetFileNameWithoutExtension(Name.ToUpper());
            for (int i = 0; i < lbVerbindungen.Items.Count; i++)
            {
                string s=lbVerbindungen.Items[i].ToString ();
                if (Name == s.ToUpper())
                {
                    // This can raise SelectedIndexChanged; callers that must keep the typed text
                    // set NoIndexChangeEvent beforehand.
                    lbVerbindungen.SelectedIndex = i;
                    ShowVerbindung(i,NameInTextbox);
                    SetButtons();
                    return true;
                }
            }
            ShowVerbindung(-1,NameInTextbox);
            SetButtons();
            return false;
        }

        /// <summary>
        /// Uses the same matching as SelectVerbindung but only returns the index, or -1, without
        /// touching the selection or the display.
        /// </summary>
        private int IndexOfName(string Name)
        {
            // Name ohne Extension in den Großbuchstaben umwandeln
            Name = Path.GetFileNameWithoutExtension(Name.ToUpper());
            for (int i = 0; i < lbVerbindungen.Items.Count; i++)
            {
                string s = lbVerbindungen.Items[i].ToString();
                if (Name == s.ToUpper())
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Shows the entry at Index in the info label, and optionally its name in the textbox. The
        /// info comes from reading the file again, not from the stored entry. If that read returns
        /// empty, the label keeps its old text and the result is false.
        /// </summary>
        private bool ShowVerbindung(int Index, bool NameInTextboxAktualisieren)
        {
            // Wenn der Index nicht gültig ist, Text und Anzeigen löschen
            if (Index < 0 || Index > lbVerbindungen.Items.Count - 1)
            {
                if (NameInTextboxAktualisieren) tbVerbindung.Text = String.Empty;
                lVerbindungsInfo.Text = String.Empty;
                // Sets the flag so that clearing the selection does not make the
                // SelectedIndexChanged handler call back into this method.
                NoIndexChangeEvent = true;
                lbVerbindungen.SelectedIndex = -1;
                NoIndexChangeEvent = false;
                return false;
            }
            // Sonst: Verbindung aus der Listbox holen und anzeigen
            else
            {
                VerbindungsEintrag v = (VerbindungsEintrag)lbVerbindungen.Items[Index];
                if (NameInTextboxAktualisieren) //  Flag, um zu verhindern, dass bei Auswählen in der Listbox sofort ein entsprechender Name im Bearbeitungsfeld angezeigt wird
                {
                    tbVerbindung.Text = v.Name;
                }
                string of = ConnectionFile.Read(v.Filename);
                if (of == String.Empty) return false;
                else lVerbindungsInfo.Text = ConnectionTools.GetInfoStr(of);
                return true;
            }
        }

        
        /// <summary>
        /// Called once the form is visible so the buttons match the preselection made before
        /// ShowDialog.
        /// </summary>
        private void FormVerbindungsmanager_Shown(object sender, EventArgs e)
        {
            SetButtons();
        }
        #endregion
        #region Interface
        /// <summary>
        /// Den Verbindungsmanager anzeigen
        /// </summary>
        /// <param name="Pfad">Pfad, in dem die Verbindungsdateien gespeichert oder gesucht werden sollen</param>
        /// <param name="Fileformat">Fileformat der Verbindungsdateien</param>
        /// <param name="ErlaubteGeräte">Geräteliste für die Gerätekonfiguration</param>
        /// <param name="SelectedName">Bisherige Verbindungsauswahl, Ergebnis</param>
        /// <param name="Openparam">Ergebnis, Verbidungsparam.</param>
        /// <returns>DialogResult.OK, wenn eine Verbindung ausgewählt wurde</returns>
        public DialogResult ShowVerbindungsManager(string Pfad, ConFileFormat Fileformat, Gerätetyp[] ErlaubteGeräte, ref string SelectedName, out string Openparam)
        {
            // The result is used as a plain prefix, since new and renamed files are built as pfad
            // + name + ".CON".
            pfad = SWTOOLS.swtools.ibksl(Pfad);
            fileformat = Fileformat;
            erlaubteGeräte = ErlaubteGeräte;
            // Dateien im Pfad suchen und parsen, nur zulässige Verbindungen in die Listbox übernehmen.
            FillVerbindungen();
            if (SelectedName == null) SelectedName = String.Empty;
            // A null or unmatched name falls back to the first entry. Setting the index fires
            // SelectedIndexChanged, which fills the textbox and the info label.
            if (!SelectVerbindung(SelectedName, true) && lbVerbindungen.Items.Count>0) lbVerbindungen.SelectedIndex = 0;

            // Dialog anzeigen, auf OK prüfen
            DialogResult ret = this.ShowDialog();
            // Wenn OK, Verbindung anhand des Index in die Ergebnisse übernehmen
            if (ret == DialogResult.OK && lbVerbindungen.SelectedIndex >= 0)
            {
                // The OK result can also come from a double click with no selection, so the index
                // check above guards this cast. Openparam is read fresh from the file.
                VerbindungsEintrag v = (VerbindungsEintrag)lbVerbindungen.Items[lbVerbindungen.SelectedIndex];
                Openparam = ConnectionFile.Read(v.Filename);
                SelectedName = v.Name;

            }
            else // Wenn nicht OK, Rückgabestrings löschen
            {
                Openparam = String.Empty;
                SelectedName = String.Empty;
            }
            return ret;
        }
        #endregion
        #region Callbacks
        // Flag Indexänderung temporär sperren.
        // Wird bei der Aktualisierung durch die Textbox verwendet, um ein vorher eingegebenes Muster nicht zu überschreiben.
        private bool NoIndexChangeEvent = false;

        // Flag Textänderung temporär sperren.
        //Wird bei der Aktualisierung durch die Listbox verwendet, um das vorher eingegebene Muster zu erhalten.
        private bool NoTextChangeEvent = false;

        /// <summary>
        /// If NoIndexChangeEvent is set, it consumes that one event and resets the flag. Otherwise
        /// it updates the buttons and shows the entry including its name. NoTextChangeEvent is set
        /// around that so writing the name into the textbox does not start the prefix search again.
        /// </summary>
        private void lbVerbindungen_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (NoIndexChangeEvent)
            {
                NoIndexChangeEvent = false;
                return;
            }
            SetButtons();
            NoTextChangeEvent = true;
            ShowVerbindung(lbVerbindungen.SelectedIndex,true);
            NoTextChangeEvent = false;
        }

        private void bVerbindungauswählen_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Passes the entry's stored parameters to the configuration dialog. Only on OK are the
        /// file, the entry and the display updated, and the file is saved in the format given to
        /// ShowVerbindungsManager.
        /// </summary>
        private void bVerbindungBearbeiten_Click(object sender, EventArgs e)
        {
            if (lbVerbindungen.SelectedIndex < 0) return;
            VerbindungsEintrag v = (VerbindungsEintrag)lbVerbindungen.Items[lbVerbindungen.SelectedIndex];
            FormKonfigVerbindung konfig = new FormKonfigVerbindung { Header = String.Format(Resources.KonfigFormHeader, v.Name) };
            string o = v.OpenParam;
            if (konfig.ShowKonfig(erlaubteGeräte,ref o) == System.Windows.Forms.DialogResult.OK)
            {
                ConnectionFile.Save(v.Filename, o, fileformat);
                v.OpenParam = o;
                ShowVerbindung(lbVerbindungen.SelectedIndex,true);
                SetButtons();
            }
        }

        /// <summary>
        /// Asks for a name, passing the current list names and prefilling the textbox text, then
        /// runs the configuration dialog with empty parameters. Cancelling either dialog writes
        /// nothing.
        /// </summary>
        private void bNeueVerbindung_Click(object sender, EventArgs e)
        {
            // Namensdialog anzeigen
            FormEingabeVerbindungsName namedlg = new FormEingabeVerbindungsName();
            namedlg.Header = Resources.HeaderFormEingabeVerbindungsnameNeu;
            namedlg.VerwendeteNamen = new string[lbVerbindungen.Items.Count];
            for (int i = 0; i < lbVerbindungen.Items.Count; i++)
            {
                namedlg.VerwendeteNamen[i] = lbVerbindungen.Items[i].ToString();
            }
            namedlg.Verbindungsname = tbVerbindung.Text;
            if (namedlg.ShowDialog() == DialogResult.OK)
            {
                FormKonfigVerbindung konfig = new FormKonfigVerbindung { Header = String.Format(Resources.KonfigFormHeader, namedlg.Verbindungsname) };
                string o = String.Empty;
                if (konfig.ShowKonfig(erlaubteGeräte, ref o) == System.Windows.Forms.DialogResult.OK)
                {
                    // In Datei schreiben
                    ConnectionFile.Save(pfad + namedlg.Verbindungsname + ".CON", o, fileformat);
                    // The new file goes through the same filtering as the others. If its type is
                    // not allowed it will not be listed, and SelectVerbindung then clears the
                    // selection.
                    FillVerbindungen();
                    SelectVerbindung(namedlg.Verbindungsname,true);
                }
            }


        }

        /// <summary>
        /// Renames the selected file to the new name in the same directory.
        /// </summary>
        private void bVerbindungUmbenennen_Click(object sender, EventArgs e)
        {
            if (lbVerbindungen.SelectedIndex < 0) return;
            // Namensdialog anzeigen
            FormEingabeVerbindungsName namedlg = new FormEingabeVerbindungsName();
            namedlg.Header = Resources.HeaderFormEingabeVerbindungsnameUmbenennen;
            namedlg.VerwendeteNamen = new string[lbVerbindungen.Items.Count];
            for (int i = 0; i < lbVerbindungen.Items.Count; i++)
            {
                namedlg.VerwendeteNamen[i] = lbVerbindungen.Items[i].ToString();
            }
            VerbindungsEintrag v = (VerbindungsEintrag)lbVerbindungen.Items[lbVerbindungen.SelectedIndex];
            namedlg.Verbindungsname = tbVerbindung.Text;
            if (namedlg.ShowDialog() == DialogResult.OK)
            {
                // Datei umbenennen
                try
                {
                    File.Move(v.Filename, pfad + namedlg.Verbindungsname + ".CON");
                }
                catch (IOException ex)
                {
                    // Only IOException is caught here. It is reported and the list is left as it
                    // was.
                    MessageBox.Show(ex.Message, Resources.HeaderFormEingabeVerbindungsnameUmbenennen, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                FillVerbindungen();
                SelectVerbindung(namedlg.Verbindungsname, true);
            }

        }

        private void bVerbindungLöschen_Click(object sender, EventArgs e)
        {
            DeleteSelectedConnection();
        }

        /// <summary>
        /// Shared by the delete button and the Delete key. Nothing happens without a selection or
        /// when the user does not confirm.
        /// </summary>
        private void DeleteSelectedConnection()
        {
            if (lbVerbindungen.SelectedIndex < 0) return;
            VerbindungsEintrag v = (VerbindungsEintrag)lbVerbindungen.Items[lbVerbindungen.SelectedIndex];
            if (MessageBox.Show(String.Format(Resources.BestätigungVerbindungLöschen, v.Name), Resources.Bestätigung, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                // Keeps the old position so the entry that moves up into it gets selected. With
                // three entries, deleting index 0 leaves two entries and selects index 0. Deleting
                // index 2 leaves two entries, the check 2 > 2 fails, and the last entry, index 1,
                // is selected. An empty list gives index -1, which means no selection.
                int i = lbVerbindungen.SelectedIndex;
                File.Delete(v.Filename);
                FillVerbindungen();
                // Selektion so setzen, dass das restliche Element wieder markiert wird.
                if (lbVerbindungen.Items.Count > i)
                {
                    lbVerbindungen.SelectedIndex = i;
                    ShowVerbindung(i,false);
                }
                else lbVerbindungen.SelectedIndex = lbVerbindungen.Items.Count - 1;
                SetButtons();
            }
        }

        /// <summary>
        /// Editing, deleting, renaming and choosing all need a selected entry.
        /// </summary>
        private void SetButtons()
        {
            bVerbindungBearbeiten.Enabled = lbVerbindungen.SelectedIndex >= 0;
            bVerbindungLöschen.Enabled = lbVerbindungen.SelectedIndex >= 0;
            bVerbindungUmbenennen.Enabled = lbVerbindungen.SelectedIndex >= 0;
            bVerbindungauswählen.Enabled = lbVerbindungen.SelectedIndex >= 0;
        }

        /// <summary>
        /// Incremental search: selects the first entry, in list order, whose name starts with the
        /// typed text with leading white space removed, and leaves the textbox as typed. For
        /// example, "AB" with "ABC" and "ABD" selects "ABC". Empty text matches the first entry.
        /// The textbox is set to upper case in the designer, but the StartsWith check is
        /// case-sensitive.
        /// </summary>
        private void tbVerbindung_TextChanged(object sender, EventArgs e)
        {
            if (NoTextChangeEvent) return;
            foreach (VerbindungsEintrag v in lbVerbindungen.Items)
            {
                if (v.Name.StartsWith(tbVerbindung.Text.TrimStart(new char[0])))
                {
                    // Suppresses the SelectedIndexChanged round that would otherwise overwrite the
                    // typed text with the full name.
                    NoIndexChangeEvent = true;
                    SelectVerbindung(v.Name, false);
                    NoIndexChangeEvent = false;
                    return;
                }
            }
            // No prefix matched, so the selection and info are cleared while the typed text is
            // kept.
            SelectVerbindung("",false);
        }

        private void lbVerbindungen_DoubleClick(object sender, EventArgs e)
        {
            // Closes the modal dialog as OK. ShowVerbindungsManager then takes the selected entry,
            // if there is one.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void lbVerbindungen_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete) DeleteSelectedConnection();
        }

        #endregion
    }
}
