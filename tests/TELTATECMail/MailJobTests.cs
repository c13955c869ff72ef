using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TELTATEC.Mail;
using Xunit;

namespace Tests.TELTATECMail
{
    /// <summary>
    /// The program's jobs, each run from MainForm as Program starts it, against aiosmtpd on 127.0.0.1.
    /// </summary>
    public class MailJobTests : IClassFixture<SmtpSink>, IDisposable
    {
        private readonly SmtpSink _smtp;
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "mail_" + Guid.NewGuid().ToString("N"));
        private readonly string _ini;

        public MailJobTests(SmtpSink smtp)
        {
            _smtp = smtp;
            // The sink is shared across the class, so mails left by an earlier test are drained
            // before this one runs.
            _smtp.TakeMails();
            Directory.CreateDirectory(_dir);
            _ini = Path.Combine(_dir, "mail.ini");
            var configuration = new MailConfiguration { Host = "127.0.0.1", Port = smtp.Port, SecurityMode = "None", SenderAddress = "pruefstand@example.org" };
            configuration.DistributionList.AddRange(new[] { "service@example.org", "kunde@example.org" });
            // Every command line points at this ini through /CONFIGFILE.
            configuration.Save(_ini);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void Send_mode_delivers_body_and_attachment_and_writes_status_1()
        {
            File.WriteAllText(Path.Combine(_dir, "body.txt"), "Messwerte im Anhang");
            File.WriteAllText(Path.Combine(_dir, "werte.csv"), "U1;230");

            // The subject is quoted because it contains spaces. The test expects a successful send
            // to write status 1 and to log the recipient in run.log inside _dir.
            string[] erg = Run($"\"/SUBJECT:Messwerte Anlage 3\" /ADDRESS:kunde@example.org /BODYFILE:{_dir}/body.txt /ATTACHMENT:{_dir}/werte.csv");

            Assert.Equal("1", erg[3]);
            string mail = Assert.Single(_smtp.TakeMails());
            Assert.Contains("Subject: Messwerte Anlage 3", mail);
            Assert.Contains("Messwerte im Anhang", mail);
            Assert.Contains("filename=werte.csv", mail);
            Assert.Contains(Texts.Format("LogSuccessRecipient", "kunde@example.org"), File.ReadAllText(Path.Combine(_dir, "run.log")));
        }

        [Fact]
        public void Refused_recipients_of_a_list_give_status_minus_1000_with_one_line_each()
        {
            File.WriteAllLines(Path.Combine(_dir, "liste.txt"), new[] { "kunde@example.org", "", " refused-a@example.org ", "refused-b@example.org" });

            string[] erg = Run($"/SUBJECT:Verteiler /DISTRIBUTIONLISTFILE:{_dir}/liste.txt");

            Assert.Equal("-1000", erg[3]);
            string[] errors = erg[6].Split(new[] { ":CRLF:" }, StringSplitOptions.None);
            Assert.Equal(2, errors.Length);
            Assert.Contains("refused-a@example.org", errors[0]);
            Assert.Contains("refused-b@example.org", errors[1]);
            Assert.Single(_smtp.TakeMails());
        }

        [Fact]
        public void Missing_subject_gives_its_message_and_status_minus_1000()
        {
            string[] erg = Run("/ADDRESS:kunde@example.org");

            Assert.Equal("-1000", erg[3]);
            Assert.Equal(Texts.Get("MissingSubject"), erg[6]);
            Assert.Empty(_smtp.TakeMails());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Settings_mode_shows_the_ini_values_and_saves_only_on_OK(bool ok)
        {
            var stored = MailConfiguration.Load(_ini);
            stored.AuthenticationRequired = true;
            stored.Username = "messwart";
            stored.Password = "Geheim-123";
            stored.Port = 10025;
            stored.Save(_ini);
            // The ini's text is kept so that Cancel can be checked to leave it byte for byte
            // unchanged.
            string before = File.ReadAllText(_ini);
            MailConfiguration shown = null;

            // The callback records what the dialog shows, changes the host, and then clicks OK or
            // Cancel. It returns true, so it runs only once.
            string[] erg = Run("/SHOWCONFIG", dialog =>
            {
                shown = dialog.BuildConfiguration();
                Field<TextBox>(dialog, "hostTextBox").Text = "localhost";
                ((Button)(ok ? dialog.AcceptButton : dialog.CancelButton)).PerformClick();
                return true;
            });

            // Settings mode writes status 0 whether the dialog was confirmed or cancelled.
            Assert.Equal("0", erg[3]);
            Assert.Equal("Geheim-123", shown.Password);
            Assert.Equal(10025, shown.Port);
            Assert.Equal(new[] { "service@example.org", "kunde@example.org" }, shown.DistributionList);
            if (ok)
            {
                // After OK, the ini no longer contains the password as typed, yet loading the file
                // gives it back.
                Assert.DoesNotContain("Geheim-123", File.ReadAllText(_ini));
                Assert.Equal("localhost", MailConfiguration.Load(_ini).Host);
                Assert.Equal("Geheim-123", MailConfiguration.Load(_ini).Password);
            }
            else
            {
                Assert.Equal(before, File.ReadAllText(_ini));
            }
        }

        [Fact]
        public void Test_mail_from_the_dialog_goes_to_each_address_of_its_list()
        {
            bool clicked = false;
            Run("/SHOWCONFIG", dialog =>
            {
                // The first tick clicks the test button and returns false so that later ticks keep
                // checking. Cancel is clicked only once the status strip shows the success text.
                if (!clicked)
                {
                    clicked = true;
                    Field<Button>(dialog, "testMailButton").PerformClick();
                    return false;
                }

                if (dialog.Controls.OfType<StatusStrip>().Single().Items[0].Text != Texts.Get("ConfigTestMailSuccess"))
                {
                    return false;
                }

                ((Button)dialog.CancelButton).PerformClick();
                return true;
            });

            string[] mails = _smtp.TakeMails();
            // One mail goes to each of the two list addresses, and each mail's text lists the
            // recipients.
            Assert.Equal(2, mails.Length);
            Assert.All(mails, mail => Assert.Contains("- kunde@example.org", mail));
            Assert.Contains(mails, mail => mail.Contains("To: service@example.org"));
            Assert.Contains(mails, mail => mail.Contains("To: kunde@example.org"));
        }

        [Fact]
        public void F1_and_the_help_button_open_the_help_window_whose_page_has_their_anchors()
        {
            // Mono's WebBrowser has no engine and shows nothing, so only the page and the window are checked.
            string page = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Help", "ZENLEREN-Help.de.html"));
            Assert.Contains("id=\"sending-window\"", page);
            Assert.Contains("id=\"config\"", page);
            using (var main = new MainForm(string.Empty))
            using (var dialog = new ConfigForm(MailConfiguration.Load(_ini), _ini))
            {
                // Not shown, so its run does not start; the key goes through as Application hands it on.
                var f1 = Message.Create(main.Handle, 0x100, (IntPtr)Keys.F1, IntPtr.Zero);
                Assert.True(main.PreProcessMessage(ref f1));
                HelpForm help = Application.OpenForms.OfType<HelpForm>().Single();
                Assert.True(help.Visible);
                help.Hide();

                dialog.Show();
                Field<Button>(dialog, "helpButton").PerformClick();
                // The dialog's help button must reuse the same HelpForm instead of opening a
                // second one.
                Assert.Same(help, Application.OpenForms.OfType<HelpForm>().Single());
                Assert.True(help.Visible);
                help.Close();
            }
        }

        private static T Field<T>(Form form, string name)
        {
            // Reads a private instance field by its name. If the name is wrong, GetField returns
            // null and the call throws.
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>
        /// Runs MainForm with the command line and returns the result file; onDialog is called on each tick while
        /// the settings dialog is open, until it returns true. The send window is closed once the result file is
        /// written, instead of after its countdown.
        /// </summary>
        private string[] Run(string arguments, Func<ConfigForm, bool> onDialog = null)
        {
            string erg = Path.Combine(_dir, "run.ERG");
            // The first token is a program path inside _dir, so files the program places beside
            // itself land in the test folder.
            var form = new MainForm($"\"{_dir}/TELTATEC-Mail.exe\" /CONFIGFILE:{_ini} /RESULTFILE:{erg} {arguments}");
            var clock = Stopwatch.StartNew();
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    ConfigForm dialog = Application.OpenForms.OfType<ConfigForm>().FirstOrDefault();
                    if (dialog != null && onDialog != null && onDialog(dialog))
                    {
                        // Clearing onDialog after it returns true stops it from being called on
                        // later ticks.
                        onDialog = null;
                    }

                    if (clock.Elapsed.TotalSeconds > 60)
                    {
                        // A job that hangs fails its test instead of holding up the whole run: the topmost window
                        // closes on each tick.
                        Application.OpenForms.Cast<Form>().LastOrDefault()?.Close();
                    }
                    else if (File.Exists(erg) && form.Visible)
                    {
                        form.Close();
                    }
                };
                timer.Start();
                // The program starts without a synchronization context, so WinForms installs its own and
                // MainForm's awaits resume on the UI thread; under xunit the test's context would take them.
                System.Threading.SynchronizationContext testContext = System.Threading.SynchronizationContext.Current;
                // Installed before Application.Run so that MainForm's awaits return to the UI
                // thread; the finally block restores the test's context.
                System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                try
                {
                    Application.Run(form);
                }
                finally
                {
                    System.Threading.SynchronizationContext.SetSynchronizationContext(testContext);
                }
            }

            // The result file is read only after the form's message loop has ended.
            return File.ReadAllLines(erg);
        }
    }
}
