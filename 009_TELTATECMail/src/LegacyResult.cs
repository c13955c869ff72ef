/*
 * Holds the outcome of one program run and writes it as an eight-line text file, one field per
 * line in fixed order, using Encoding.Default. Times are formatted as day.month.year with 24-hour
 * time.
 */
using System;
using System.IO;
using System.Text;

namespace TELTATEC.Mail;

internal sealed class LegacyResult
{
    public string ProgramName { get; set; } = string.Empty;
    public DateTime StartTime { get; set; }
    public DateTime EndTime { get; set; }
    public int Status { get; set; }
    public int MaxRetries { get; set; }
    public string LogFileName { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
    public int ProcessId { get; set; } = Environment.ProcessId;
}

internal static class LegacyResultFile
{
    public static void Write(string fileName, LegacyResult result)
    {
        // An empty or blank file name means no result file is wanted, so nothing is written.
        if (string.IsNullOrWhiteSpace(fileName))
        {
            return;
        }

        var content = new[]
        {
            result.ProgramName,
            result.StartTime.ToString("dd.MM.yyyy HH:mm:ss"),
            result.EndTime.ToString("dd.MM.yyyy HH:mm:ss"),
            result.Status.ToString(),
            result.MaxRetries.ToString(),
            result.LogFileName,
            result.Message.Replace("\r\n", ":CRLF:").Replace("\n", ":CRLF:").Replace("\r", ":CRLF:"),
            result.ProcessId.ToString()
        };

        File.WriteAllLines(fileName, content, Encoding.Default);
    }
}
