using HDB_Check.Core;

namespace HDB_Check.App;

/// <summary>
/// Log of the check and repair services: each line goes to the form and to the log file that "Log öffnen" opens.
/// A "__DEVICE_RESULT__|" line becomes the result of the device named by the last "Prüfe Gerät" line.
/// Called from worker threads; the callbacks must marshal to the UI themselves.
/// </summary>
internal sealed class LogSink : ILogSink
{
    private const string DeviceResultPrefix = "__DEVICE_RESULT__|";
    private readonly object sync = new();
    private readonly Action<string> showLine;
    private readonly Action<string> showDeviceResult;
    private string device = string.Empty;

    public LogSink(string filePath, Action<string> showLine, Action<string> showDeviceResult)
    {
        FilePath = filePath;
        this.showLine = showLine;
        this.showDeviceResult = showDeviceResult;
        File.WriteAllText(filePath, string.Empty);
    }

    public string FilePath { get; }

    public void Info(string message) => Write(message);

    public void Error(string message) => Write("FEHLER: " + message);

    private void Write(string message)
    {
        lock (sync)
        {
            if (message.StartsWith("Prüfe Gerät ", StringComparison.Ordinal))
            {
                device = message.Substring("Prüfe ".Length);
            }
            else if (message.StartsWith(DeviceResultPrefix, StringComparison.Ordinal))
            {
                message = device + ": " + message.Substring(DeviceResultPrefix.Length);
                showDeviceResult(message);
            }

            File.AppendAllText(FilePath, $"{DateTime.Now:HH:mm:ss} {message}{System.Environment.NewLine}");
            showLine(message);
        }
    }
}
