using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace TELTATEC.Mail;

/// <summary>
/// The SMTP settings, kept in an INI file of "key=value" lines (booleans as 0/1, the distribution
/// list separated by ';'). The password is stored DPAPI-protected for this machine; values of the
/// older formats are read through LegacyCrypto's fallback.
/// </summary>
internal sealed class MailConfiguration
{
    private const string RevocationKey = "CheckCertificateRevocation";

    // Placeholder: the key of the legacy hex format is not part of these sources, so a password
    // stored in that format can't be read and has to be saved again in the settings dialog.
    private const string LegacyKey = "";

    public string Host { get; set; } = string.Empty;
    public int Port { get; set; } = 25;
    public string SecurityMode { get; set; } = "Auto";
    public bool ValidateCertificate { get; set; } = true;
    public bool CheckCertificateRevocation { get; set; }
    public bool AuthenticationRequired { get; set; }
    public string Username { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
    public string SenderAddress { get; set; } = string.Empty;
    public List<string> DistributionList { get; } = new();

    /// <summary>
    /// A missing file gives the defaults. A password that can't be decoded is left empty, so the
    /// settings dialog still opens to enter it again.
    /// </summary>
    public static MailConfiguration Load(string path)
    {
        var configuration = new MailConfiguration();
        if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
        {
            return configuration;
        }

        foreach (KeyValuePair<string, string> entry in ReadValues(path))
        {
            string value = entry.Value;
            switch (entry.Key.ToUpperInvariant())
            {
                case "HOST": configuration.Host = value; break;
                case "PORT": configuration.Port = int.TryParse(value, out int port) ? port : configuration.Port; break;
                case "SECURITYMODE": configuration.SecurityMode = value; break;
                case "VALIDATECERTIFICATE": configuration.ValidateCertificate = value == "1"; break;
                case "CHECKCERTIFICATEREVOCATION": configuration.CheckCertificateRevocation = value == "1"; break;
                case "AUTHENTICATIONREQUIRED": configuration.AuthenticationRequired = value == "1"; break;
                case "USERNAME": configuration.Username = value; break;
                case "SENDERADDRESS": configuration.SenderAddress = value; break;
                case "DISTRIBUTIONLIST":
                    configuration.DistributionList.AddRange(value.Split(';').Select(item => item.Trim()).Where(item => item.Length > 0));
                    break;
                case "PASSWORD":
                    try
                    {
                        configuration.Password = LegacyCrypto.UnprotectWithLegacyFallback(value, LegacyKey);
                    }
                    catch (Exception exception) when (exception is InvalidOperationException or FormatException)
                    {
                        configuration.Password = string.Empty;
                    }

                    break;
            }
        }

        return configuration;
    }

    public void Save(string path)
    {
        var lines = new[]
        {
            "Host=" + Host,
            "Port=" + Port,
            "SecurityMode=" + SecurityMode,
            "ValidateCertificate=" + (ValidateCertificate ? "1" : "0"),
            RevocationKey + "=" + (CheckCertificateRevocation ? "1" : "0"),
            "AuthenticationRequired=" + (AuthenticationRequired ? "1" : "0"),
            "Username=" + Username,
            "Password=" + LegacyCrypto.ProtectForLocalMachine(Password),
            "SenderAddress=" + SenderAddress,
            "DistributionList=" + string.Join(";", DistributionList)
        };

        File.WriteAllLines(path, lines, Encoding.Default);
    }

    /// <summary>
    /// Adds "CheckCertificateRevocation=0" to an existing file that lacks the key. Returns true
    /// when it wrote.
    /// </summary>
    public static bool EnsureDefaultCertificateRevocationSetting(string path)
    {
        if (string.IsNullOrWhiteSpace(path) || !File.Exists(path)
            || ReadValues(path).Any(entry => string.Equals(entry.Key, RevocationKey, StringComparison.OrdinalIgnoreCase)))
        {
            return false;
        }

        string text = File.ReadAllText(path, Encoding.Default);
        string separator = text.Length > 0 && !text.EndsWith("\n", StringComparison.Ordinal) ? Environment.NewLine : string.Empty;
        File.AppendAllText(path, separator + RevocationKey + "=0" + Environment.NewLine, Encoding.Default);
        return true;
    }

    private static IEnumerable<KeyValuePair<string, string>> ReadValues(string path)
    {
        foreach (string line in File.ReadAllLines(path, Encoding.Default))
        {
            int equals = line.IndexOf('=');
            if (equals > 0)
            {
                yield return new KeyValuePair<string, string>(line.Substring(0, equals).Trim(), line.Substring(equals + 1).Trim());
            }
        }
    }
}
