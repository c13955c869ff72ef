/*
 * Checks how CommandLineOptions.Parse turns a command line into switch values and how
 * MailConfiguration reads, writes and amends its INI file. Parse receives the whole command line
 * together with the program path, and it has to drop that leading path first, whether the path is
 * quoted or unquoted and contains spaces. Only after that does it read the slash-prefixed
 * switches. The configuration tests work on real temporary files and delete them at the end. Load
 * is expected to fall back to defaults for a missing file and to keep the other keys when it
 * cannot read a stored password.
 */
using System.IO;
using TELTATEC.Mail;
using Xunit;

namespace Tests.TELTATECMail
{
    public class OptionsAndIniTests
    {
        [Theory]
        [InlineData("/opt/Mail Tool/TELTATEC-Mail.exe \"/SUBJECT:Messwerte Anlage 3\" /ADDRESS:a@example.org", "/opt/Mail Tool/TELTATEC-Mail.exe")]
        [InlineData("\"C:\\Mail Tool\\TELTATEC-Mail.exe\" /subject:\"Messwerte Anlage 3\"  /Address:a@example.org", "C:\\Mail Tool\\TELTATEC-Mail.exe")]
        public void Parse_strips_the_program_and_keeps_quoted_values(string commandLine, string exePath)
        {
            // In the first case the program path has a space and no quotes. In the second it is
            // quoted, the switch names use different casing, and the quotes wrap only the value.
            // Either way Subject must come out without quotes.
            CommandLineOptions options = CommandLineOptions.Parse(commandLine, exePath);

            Assert.Equal("Messwerte Anlage 3", options.Subject);
            Assert.Equal("a@example.org", options.Address);
            Assert.False(options.ShowConfig);
        }

        [Fact]
        public void Parse_reads_every_switch_and_ignores_unknown_words()
        {
            // The unknown /UNBEKANNT:1, the bare word and the lone slash must be skipped without
            // an error.
            CommandLineOptions options = CommandLineOptions.Parse(
                "/x/TELTATEC-Mail.exe /SHOWCONFIG /CONFIGFILE:C:\\cfg\\mail.ini /DISTRIBUTIONLISTFILE:/d/liste.txt /BODYFILE:/d/text.txt " +
                "/ATTACHMENT:/d/a.csv /ATTACHMENT:/d/b.pdf /RESULTFILE:/out/r.ERG /UNBEKANNT:1 wort /",
                "/x/TELTATEC-Mail.exe");

            Assert.True(options.ShowConfig);
            Assert.Equal("C:\\cfg\\mail.ini", options.ConfigFile);
            Assert.Equal("/d/liste.txt", options.DistributionListFile);
            Assert.Equal("/d/text.txt", options.BodyFile);
            // /ATTACHMENT may repeat, and each occurrence is kept in command-line order.
            Assert.Equal(new[] { "/d/a.csv", "/d/b.pdf" }, options.Attachments);
            Assert.Equal("/out/r.ERG", options.ResultFile);
            // No /SUBJECT was given, so Subject is an empty string rather than null.
            Assert.Equal(string.Empty, options.Subject);
        }

        [Fact]
        public void Without_a_config_file_the_ini_sits_next_to_the_program()
        {
            CommandLineOptions options = CommandLineOptions.Parse("/x/TELTATEC-Mail.exe", "/x/TELTATEC-Mail.exe");

            // With no /CONFIGFILE, the program path's extension is swapped for .ini, so
            // /x/TELTATEC-Mail.exe gives /x/TELTATEC-Mail.ini.
            Assert.Equal("/x/TELTATEC-Mail.ini", options.ConfigFile);
            Assert.Equal(string.Empty, options.ResultFile);
        }

        [Fact]
        public void Load_of_a_missing_file_gives_the_defaults()
        {
            // The GUID in the name makes sure the file cannot exist, so every value checked below
            // must be a built-in default.
            MailConfiguration configuration = MailConfiguration.Load(Path.Combine(Path.GetTempPath(), "fehlt_" + System.Guid.NewGuid() + ".ini"));

            Assert.Equal(25, configuration.Port);
            Assert.Equal("Auto", configuration.SecurityMode);
            Assert.True(configuration.ValidateCertificate);
            Assert.False(configuration.CheckCertificateRevocation);
            Assert.Empty(configuration.DistributionList);
        }

        [Theory]
        [InlineData("Host=mail.example.org", true)]
        [InlineData("Host=mail.example.org\r\n", true)]
        [InlineData("Host=mail.example.org\r\ncheckcertificaterevocation=1\r\n", false)]
        public void EnsureDefault_adds_the_revocation_key_only_where_it_is_missing(string content, bool writes)
        {
            // The cases cover a file with no trailing line break, one with a trailing line break,
            // and one that already has the key in lower case. The expected true means the key was
            // added.
            string path = Path.GetTempFileName();
            File.WriteAllText(path, content);

            Assert.Equal(writes, MailConfiguration.EnsureDefaultCertificateRevocationSetting(path));
            // A second call must find the key it just wrote and return false.
            Assert.False(MailConfiguration.EnsureDefaultCertificateRevocationSetting(path));
            MailConfiguration configuration = MailConfiguration.Load(path);
            // Host must still read back exactly; in the first case this proves the new key went on
            // its own line and was not joined onto the Host line.
            Assert.Equal("mail.example.org", configuration.Host);
            // An added key loads as revocation checking off, while the key present with value 1
            // loads as on.
            Assert.Equal(!writes, configuration.CheckCertificateRevocation);
            File.Delete(path);
            // On a missing file the method returns false and must not create the file.
            Assert.False(MailConfiguration.EnsureDefaultCertificateRevocationSetting(path));
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void Save_protects_the_password_and_Load_reads_everything_back()
        {
            string path = Path.GetTempFileName();
            // The password has leading and trailing spaces, an equals sign and a semicolon, all of
            // which must survive the round trip unchanged.
            var saved = new MailConfiguration { Host = "mail.example.org", Port = 587, SecurityMode = "StartTLS", ValidateCertificate = false, CheckCertificateRevocation = true, AuthenticationRequired = true, Username = "messwart", Password = " Geheim=1; ", SenderAddress = "a@example.org" };
            saved.DistributionList.AddRange(new[] { "b@example.org", "c@example.org" });

            saved.Save(path);
            MailConfiguration loaded = MailConfiguration.Load(path);

            Assert.DoesNotContain("Geheim", File.ReadAllText(path));
            // The saved line carries a DPAPI-MACHINE prefix instead of the plain text.
            Assert.Contains("Password=DPAPI-MACHINE:", File.ReadAllText(path));
            Assert.Equal(" Geheim=1; ", loaded.Password);
            // Compares all remaining scalar settings in one tuple.
            Assert.Equal((587, "StartTLS", false, true, true, "messwart", "a@example.org"), (loaded.Port, loaded.SecurityMode, loaded.ValidateCertificate, loaded.CheckCertificateRevocation, loaded.AuthenticationRequired, loaded.Username, loaded.SenderAddress));
            Assert.Equal(saved.DistributionList, loaded.DistributionList);
            File.Delete(path);
        }

        [Theory]
        [InlineData("4D0065")]
        [InlineData("Geheim")]
        [InlineData("DPAPI-USER:AAAA")]
        public void A_password_that_cannot_be_read_is_left_empty_and_the_rest_loads(string stored)
        {
            string path = Path.GetTempFileName();
            // Load cannot turn any of these stored values back into a password. It must leave
            // Password empty and still read Username, which follows it in the file.
            File.WriteAllText(path, "Host=mail.example.org\r\nPassword=" + stored + "\r\nUsername=messwart\r\n");

            MailConfiguration configuration = MailConfiguration.Load(path);

            Assert.Equal(string.Empty, configuration.Password);
            Assert.Equal("messwart", configuration.Username);
            File.Delete(path);
        }
    }
}
