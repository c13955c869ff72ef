/*
 * Tests the connection-manager dialogs by scripting them. Each test fills a fresh temporary folder
 * of .CON files with Ordner, queues one callback per form name on a Dialogtreiber, and opens the
 * dialog. The callbacks read controls and press buttons. The results are asserted after the dialog
 * returns. Callbacks are queued in the order the forms are expected to appear, so a form that
 * opens again, such as the manager after a sub-dialog, needs its own further step.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlriRex;
using FRAKOCOM;
using Tests.GeraeteSW;
using Xunit;
using static Tests.AlriRex.Dialogtreiber;

namespace Tests.AlriRex
{
    public class AlriRexTests
    {
        /// <summary>
        /// The allowed device types in most tests: all six, so the list is filtered only where a
        /// test passes a smaller set.
        /// </summary>
        static readonly Gerätetyp[] Alle = { Gerätetyp.EBP, Gerätetyp.PROTOTYP, Gerätetyp.CLASSIC_BM, Gerätetyp.DEZENTRALE_PERIPHERIE, Gerätetyp.CLASSIC_BK, Gerätetyp.EMIS_BK };

        /// <summary>A folder of connection files: two usable, one of another device kind, one unreadable.</summary>
        static string Ordner()
        {
            // A GUID in the folder name gives each call its own folder, so tests never see each
            // other's files.
            string dir = Path.Combine(Path.GetTempPath(), "con_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "HALLE3.CON"), "EMIS_TCP:IPAdr=127.0.0.1;BkId=3");
            File.WriteAllText(Path.Combine(dir, "KESSEL.CON"), "EMIS_RS232:Port=COM2");
            // Listed when Alle is allowed but not when only CLASSIC_BM and CLASSIC_BK are, as the
            // first and the rename test's lists show.
            File.WriteAllText(Path.Combine(dir, "PORTFW.CON"), "PORTFORWARDING:IPAdr=10.0.0.9");
            File.WriteAllText(Path.Combine(dir, "KAPUTT.CON"), "Unsinn");
            return dir;
        }

        /// <summary>
        /// Disposing t once the dialog returns ends the driver. name goes in as the preselected
        /// connection and comes back as the chosen one. op receives the open string.
        /// </summary>
        static DialogResult Manager(string dir, Gerätetyp[] erlaubt, ref string name, out string op, Dialogtreiber t)
        {
            using (t) return new FormVerbindungsmanager().ShowVerbindungsManager(dir, ConFileFormat.ANSI, erlaubt, ref name, out op);
        }

        /// <summary>
        /// The manager's list as plain strings, so it can be compared with string arrays.
        /// </summary>
        static string[] Einträge(Form f) { return Ctl<ListBox>(f, "lbVerbindungen").Items.Cast<object>().Select(o => o.ToString()).ToArray(); }

        static string Datei(string dir, string name) { return File.ReadAllText(Path.Combine(dir, name + ".CON")); }

        [Fact]
        public void List_is_filtered_info_follows_type_ahead()
        {
            string[] liste = null;
            string info = null, name = "", op;
            string dir = Ordner();
            // Created after KESSEL, so a directory listing may give them first; the list is sorted.
            File.WriteAllText(Path.Combine(dir, "KESSEL9.CON"), "EMIS_RS232:Port=COM8");
            File.WriteAllText(Path.Combine(dir, "KESSEL5.CON"), "EMIS_RS232:Port=COM5");
            var t = new Dialogtreiber().Dann("FormVerbindungsmanager", f =>
            {
                liste = Einträge(f);
                // "KE" is a prefix of KESSEL, KESSEL5 and KESSEL9. The COM2 assert expects the
                // info of the first one in sorted order, KESSEL.
                Ctl<TextBox>(f, "tbVerbindung").Text = "KE";
                info = Ctl<Label>(f, "lVerbindungsInfo").Text;
                Klick(f, "bSchließen");
            });
            Assert.Equal(DialogResult.Cancel, Manager(dir, new[] { Gerätetyp.CLASSIC_BM, Gerätetyp.CLASSIC_BK }, ref name, out op, t));
            Assert.Equal(new[] { "HALLE3", "KESSEL", "KESSEL5", "KESSEL9" }, liste);
            Assert.Contains("COM2", info);
            // Concatenation treats null as empty, so this passes whether op is null or "", but
            // only if name stays "".
            Assert.Equal("", name + op);
        }

        [Fact]
        public void New_connection_refuses_a_used_name_and_writes_the_file()
        {
            string dir = Ordner(), fehler = null, name = "", op;
            var t = new Dialogtreiber()
                .Dann("FormVerbindungsmanager", f => Klick(f, "bNeueVerbindung"))
                .Dann("FormEingabeVerbindungsName", f =>
                {
                    ((FormEingabeVerbindungsName)f).Verbindungsname = "halle3";
                    // "halle3" differs from HALLE3 only in case, and the error text asserted below
                    // expects it to be refused, so name comparison is expected to ignore case.
                    Klick(f, "bOK");
                    fehler = Ctl<Label>(f, "lFehler").Text;
                    ((FormEingabeVerbindungsName)f).Verbindungsname = "NEU";
                    Klick(f, "bOK");
                })
                .Dann("FormKonfigVerbindung", f =>
                {
                    ComboBox cb = Ctl<ComboBox>(f, "cbGerät");
                    // No bus coupler is chosen, so the open string is expected to carry BkId=0.
                    cb.SelectedItem = cb.Items.Cast<eGerät>().First(g => g.Typ == Gerätetyp.CLASSIC_BK);
                    Ctl<TextBox>(f, "tbEthernetIPAdresse").Text = "127.0.0.1";
                    Klick(f, "bOK");
                })
                .Dann("FormVerbindungsmanager", f => Klick(f, "bVerbindungauswählen"));
            Assert.Equal(DialogResult.OK, Manager(dir, Alle, ref name, out op, t));
            Assert.Equal("Der Name ist schon vergeben.", fehler);
            Assert.Equal("NEU", name);
            Assert.Equal("EMIS_TCP:IPAdr=127.0.0.1;BkId=0", op);
            // The written file holds exactly the open string returned to the caller.
            Assert.Equal(op, Datei(dir, "NEU"));
        }

        [Fact]
        public void Edit_flags_a_wrong_IP_address_then_saves()
        {
            string dir = Ordner(), name = "KESSEL", op;
            bool offenNachFehler = false;
            var t = new Dialogtreiber()
                .Dann("FormVerbindungsmanager", f => Klick(f, "bVerbindungBearbeiten"))
                .Dann("FormKonfigVerbindung", f =>
                {
                    ComboBox cb = Ctl<ComboBox>(f, "cbVerbindung");
                    cb.SelectedItem = cb.Items.Cast<eVerbindung>().First(v => v.Art == Verbindungsart.EMIS_COMSERVER);
                    // 300 is over 255, so the address must be rejected. offenNachFehler records
                    // that the form was still shown after OK.
                    Ctl<TextBox>(f, "tbCOMSERVERIPAdresse").Text = "10.0.300.7";
                    Klick(f, "bOK");
                    offenNachFehler = f.Visible;
                    Ctl<TextBox>(f, "tbCOMSERVERIPAdresse").Text = "10.0.0.7";
                    // without a port the dialog stays open for the next step
                    Ctl<ComboBox>(f, "cbCOMSERVERComPort").SelectedIndex = -1;
                    Klick(f, "bOK");
                })
                .Dann("FormKonfigVerbindung", f =>
                {
                    Ctl<ComboBox>(f, "cbCOMSERVERComPort").SelectedItem = COMPort.COM3;
                    Klick(f, "bOK");
                })
                .Dann("FormVerbindungsmanager", f => Klick(f, "bSchließen"));
            // The result is not checked; only the rewritten file matters here.
            Manager(dir, Alle, ref name, out op, t);
            Assert.True(offenNachFehler);
            Assert.Equal("EMIS_COMSERVER:IPAdr=10.0.0.7;Port=COM3", Datei(dir, "KESSEL"));
        }

        [Theory]
        [InlineData("", false)]
        [InlineData("  ", false)]
        [InlineData("0301,234#", true)]
        public void Phone_number_must_not_be_blank(string nr, bool ok)
        {
            // CheckTelNr is private and is reached by reflection. It takes the TextBox and returns
            // a bool, boxed by Invoke. Empty and whitespace-only numbers are expected to fail.
            using (FormKonfigVerbindung f = new FormKonfigVerbindung())
                Assert.Equal(ok, typeof(FormKonfigVerbindung).GetMethod("CheckTelNr", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(f, new object[] { new TextBox { Text = nr } }));
        }

        [Fact]
        public void Rename_and_delete()
        {
            string dir = Ordner(), name = "KESSEL", op;
            string[] liste = null;
            var t = new Dialogtreiber()
                .Dann("FormVerbindungsmanager", f => Klick(f, "bVerbindungUmbenennen"))
                .Dann("FormEingabeVerbindungsName", f =>
                {
                    // KAPUTT.CON exists but is not listed: the move is refused with a message
                    ((FormEingabeVerbindungsName)f).Verbindungsname = "KAPUTT";
                    // The second MessageBoxForm step later in this chain confirms the delete of
                    // HALLE3.
                    Klick(f, "bOK");
                })
                .Dann("MessageBoxForm", f => f.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick())
                .Dann("FormVerbindungsmanager", f => Klick(f, "bVerbindungUmbenennen"))
                .Dann("FormEingabeVerbindungsName", f =>
                {
                    ((FormEingabeVerbindungsName)f).Verbindungsname = "KESSEL2";
                    Klick(f, "bOK");
                })
                .Dann("FormVerbindungsmanager", f =>
                {
                    // Typing the name selects HALLE3 for the delete that follows.
                    Ctl<TextBox>(f, "tbVerbindung").Text = "HALLE3";
                    Klick(f, "bVerbindungLöschen");
                })
                .Dann("MessageBoxForm", f => f.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick())
                .Dann("FormVerbindungsmanager", f =>
                {
                    liste = Einträge(f);
                    Klick(f, "bSchließen");
                });
            Manager(dir, Alle, ref name, out op, t);
            Assert.Equal(new[] { "KESSEL2", "PORTFW" }, liste);
            // KESSEL.CON is gone after the rename and HALLE3.CON after the delete. KAPUTT.CON
            // stays, though never listed. The sort makes the comparison independent of the
            // directory order.
            Assert.Equal(new[] { "KAPUTT.CON", "KESSEL2.CON", "PORTFW.CON" }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(s => s).ToArray());
        }

        [Fact]
        public void Reads_the_route_list_from_the_device()
        {
            SimDatei.Öffnen();
            string[] wege = null;
            string op = "EMIS_TCP:IPAdr=127.0.0.1;BkId=3";
            // ShowKonfig is opened directly, without the manager, with an open string for bus
            // coupler 3.
            using (new Dialogtreiber().Dann("FormKonfigVerbindung", f =>
            {
                Klick(f, "bReadBuskopplerListe");
                ComboBox cb = Ctl<ComboBox>(f, "cbBuskopplerListe");
                wege = cb.Items.Cast<object>().Select(o => o.ToString()).ToArray();
                cb.SelectedIndex = 0;
                Klick(f, "bOK");
            }))
                Assert.Equal(DialogResult.OK, new FormKonfigVerbindung().ShowKonfig(Alle, ref op));
            // Entries take the form "number: name". Choosing the first one, 01, turns BkId=3 into
            // BkId=1 in op.
            Assert.Equal(new[] { "01: Halle 1", "03: Halle 3" }, wege);
            Assert.Equal("EMIS_TCP:IPAdr=127.0.0.1;BkId=1", op);
        }

        [Fact]
        public void Select_returns_name_and_open_string()
        {
            // Passed in lower case; the expected result is the listed spelling KESSEL with its
            // file's content.
            string name = "kessel", op;
            var t = new Dialogtreiber().Dann("FormVerbindungsmanager", f => Klick(f, "bVerbindungauswählen"));
            Assert.Equal(DialogResult.OK, Manager(Ordner(), Alle, ref name, out op, t));
            Assert.Equal("KESSEL", name);
            Assert.Equal("EMIS_RS232:Port=COM2", op);
        }
    }
}
