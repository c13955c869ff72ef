using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TELTATEC.Mail;

/// <summary>
/// The start parameters in the suite's "/NAME:value" style: /SHOWCONFIG, /CONFIGFILE:, /SUBJECT:,
/// /ADDRESS:, /DISTRIBUTIONLISTFILE:, /BODYFILE:, /ATTACHMENT: (may be repeated) and /RESULTFILE:.
/// Names are case-insensitive, a value with spaces is quoted ("/SUBJECT:a b" or /SUBJECT:"a b"),
/// and unknown words are ignored. Without /CONFIGFILE the INI file sits next to the program.
/// </summary>
internal sealed class CommandLineOptions
{
    public bool ShowConfig { get; private set; }
    public string ConfigFile { get; private set; } = string.Empty;
    public string Subject { get; private set; } = string.Empty;
    public string Address { get; private set; } = string.Empty;
    public string DistributionListFile { get; private set; } = string.Empty;
    public string BodyFile { get; private set; } = string.Empty;
    public List<string> Attachments { get; } = new();
    public string ResultFile { get; set; } = string.Empty;

    public static CommandLineOptions Parse(string commandLine, string exePath)
    {
        var options = new CommandLineOptions();
        foreach (string word in SplitWords(StripProgram(commandLine ?? string.Empty, exePath ?? string.Empty)))
        {
            if (word.Length < 2 || word[0] != '/')
            {
                continue;
            }

            int colon = word.IndexOf(':');
            string name = (colon < 0 ? word.Substring(1) : word.Substring(1, colon - 1)).ToUpperInvariant();
            string value = colon < 0 ? string.Empty : word.Substring(colon + 1).Trim();
            switch (name)
            {
                case "SHOWCONFIG": options.ShowConfig = true; break;
                case "CONFIGFILE": options.ConfigFile = value; break;
                case "SUBJECT": options.Subject = value; break;
                case "ADDRESS": options.Address = value; break;
                case "DISTRIBUTIONLISTFILE": options.DistributionListFile = value; break;
                case "BODYFILE": options.BodyFile = value; break;
                case "ATTACHMENT" when value.Length > 0: options.Attachments.Add(value); break;
                case "RESULTFILE": options.ResultFile = value; break;
            }
        }

        if (options.ConfigFile.Length == 0 && exePath?.Length > 0)
        {
            options.ConfigFile = Path.ChangeExtension(exePath, ".ini");
        }

        return options;
    }

    // The command line starts with the program itself: quoted, as the given path (Mono writes it
    // unquoted, even with spaces), or as one word.
    private static string StripProgram(string commandLine, string exePath)
    {
        string line = commandLine.TrimStart();
        if (line.StartsWith("\"", StringComparison.Ordinal))
        {
            int end = line.IndexOf('"', 1);
            return end < 0 ? string.Empty : line.Substring(end + 1);
        }

        if (exePath.Length > 0 && line.StartsWith(exePath, StringComparison.OrdinalIgnoreCase))
        {
            return line.Substring(exePath.Length);
        }

        int space = line.IndexOf(' ');
        return space < 0 ? string.Empty : line.Substring(space);
    }

    // Splits at white space outside quotes; the quotes themselves are dropped.
    private static IEnumerable<string> SplitWords(string arguments)
    {
        var word = new StringBuilder();
        bool quoted = false;
        foreach (char ch in arguments)
        {
            if (ch == '"')
            {
                quoted = !quoted;
            }
            else if (char.IsWhiteSpace(ch) && !quoted)
            {
                if (word.Length > 0)
                {
                    yield return word.ToString();
                    word.Clear();
                }
            }
            else
            {
                word.Append(ch);
            }
        }

        if (word.Length > 0)
        {
            yield return word.ToString();
        }
    }
}
