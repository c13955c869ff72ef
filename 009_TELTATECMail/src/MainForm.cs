/*
 * Runs one mail job once the form is on screen: it parses the command line, loads the
 * configuration, then either shows the configuration dialog or sends the message to each resolved
 * recipient in turn through MailSender on a worker thread. Per-recipient failures are collected,
 * while any other exception ends the run with status -1000. The finally block writes a result file
 * with a status and message, and every Log line goes both to the on-screen box and to a log file
 * beside the result file. After a sending run the form counts down 30 seconds and then closes,
 * unless the user clicks the log box; after a configuration-only run it closes at once.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;
using TELTATEC.MailTransport;

namespace TELTATEC.Mail;

internal partial class MainForm : Form
{
    /// <summary>
    /// Raw command line, parsed in RunAsync and also stored as the result's ProgramName.
    /// </summary>
    private readonly string _commandLine;
    private readonly DateTime _startTime;
    /// <summary>
    /// Seconds left before auto-close; set to 30 and lowered by one on each 1000 ms timer tick.
    /// </summary>
    private int _autoCloseSecondsRemaining;
    /// <summary>
    /// Set by the first click in the log box; once true the countdown stays stopped and the form
    /// remains open.
    /// </summary>
    private bool _keepOpen;
    /// <summary>
    /// Chooses how RunAsync ends: true starts the countdown, false closes the form immediately.
    /// </summary>
    private bool _performedSending;

    public MainForm(string commandLine)
    {
        _commandLine = commandLine;
        _startTime = DateTime.Now;
        InitializeComponent();
        Icon = AppIcon.Get();
        Text = AppInfo.WithVersion(Text);
    }

    /// <summary>
    /// F1 opens help; returning true marks the key as handled so base processing does not see it.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (keyData == Keys.F1)
        {
            HelpService.ShowMainHelp(this);
            return true;
        }

        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Starting the job here rather than in the constructor means the log box and progress bar are
    /// visible and repaint while it runs.
    /// </summary>
    protected override async void OnShown(EventArgs e)
    {
        base.OnShown(e);
        await RunAsync();
    }

    private async Task RunAsync()
    {
        // Parsing sits before the try block so that the finally block knows the result file path.
        CommandLineOptions options = CommandLineOptions.Parse(_commandLine, System.Windows.Forms.Application.ExecutablePath);
        if (string.IsNullOrWhiteSpace(options.ResultFile))
        {
            // Default result file is the executable path with extension .ERG, e.g. C:\App\Mail.exe
            // gives C:\App\Mail.ERG; the literal fallback applies only when ChangeExtension
            // returns null.
            options.ResultFile = Path.ChangeExtension(System.Windows.Forms.Application.ExecutablePath, ".ERG") ?? "ZENLEREN.ERG";
        }

        // The log file sits beside the result file, e.g. out\JOB.ERG gives out\JOB.log; this must
        // be set before the first Log call, or earlier lines reach only the screen.
        _logFilePath = Path.ChangeExtension(options.ResultFile, ".log") ?? Path.Combine(AppContext.BaseDirectory, "ZENLEREN.log");

        var result = new LegacyResult
        {
            ProgramName = _commandLine,
            StartTime = _startTime
        };

        Log(Texts.Get("LogStart"));
        Log(Texts.Format("LogCommandLine", _commandLine));
        Log(Texts.Format("LogResultFile", options.ResultFile));
        Log(Texts.Format("LogLogFile", _logFilePath));

        try
        {
            MailConfiguration configuration = MailConfiguration.Load(options.ConfigFile);
            Log(Texts.Format("LogConfigFile", options.ConfigFile));

            // Adding the revocation setting is best effort: a failure is logged and the run
            // continues with the configuration already loaded.
            try
            {
                if (MailConfiguration.EnsureDefaultCertificateRevocationSetting(options.ConfigFile))
                {
                    Log("Konfiguration ergaenzt: CheckCertificateRevocation=0");
                }
            }
            catch (Exception ex)
            {
                Log("Konfiguration konnte nicht um CheckCertificateRevocation ergaenzt werden: " + ex.Message);
            }

            // Configuration mode: the dialog can send test mails through SendTestMailAsync, and OK
            // saves the edited settings; the status is 0 either way and no sending is flagged, so
            // the form closes at once.
            if (options.ShowConfig)
            {
                using var configForm = new ConfigForm(configuration, options.ConfigFile, SendTestMailAsync);
                DialogResult dialogResult = configForm.ShowDialog(this);
                if (dialogResult == DialogResult.OK)
                {
                    configuration = configForm.BuildConfiguration();
                    configuration.Save(options.ConfigFile);
                    Log(Texts.Get("LogConfigurationSaved"));
                }

                result.Status = 0;
                return;
            }

            // Set before sending starts, so a run that throws during sending still ends with the
            // countdown instead of closing instantly.
            _performedSending = true;
            await SendConfiguredMailAsync(configuration, options, result);
        }
        catch (Exception ex)
        {
            // Reached for errors outside the per-recipient loop, such as a missing subject, no
            // recipients, a malformed address or a configuration that fails to load.
            result.Status = -1000;
            result.Message = ex.Message;
            topLabel.Text = ex.Message;
            statusLabel.Text = Texts.Get("ErrorCaption");
            Log(Texts.Format("LogFatalError", ex.Message));
        }
        finally
        {
            // The result is written for success, failure and configuration-only runs alike.
            result.EndTime = DateTime.Now;
            LegacyResultFile.Write(options.ResultFile, result);
            Log(Texts.Format("LogResultStatus", result.Status));
            if (!string.IsNullOrWhiteSpace(result.Message))
            {
                Log(Texts.Format("LogResultMessage", result.Message));
            }

            Log(Texts.Get("LogFinished"));

            if (_performedSending)
            {
                StartAutoCloseCountdown();
            }
            else
            {
                Close();
            }
        }
    }

    /// <summary>
    /// Sends to every recipient in order and keeps going after a failure. The outcome is -1000 with
    /// all error lines joined by newlines if any recipient failed, otherwise 1 with a single or a
    /// plural success text; e.g. three recipients with one failure give -1000 and one error line.
    /// </summary>
    private async Task SendConfiguredMailAsync(MailConfiguration configuration, CommandLineOptions options, LegacyResult result)
    {
        if (string.IsNullOrWhiteSpace(options.Subject))
        {
            throw new InvalidOperationException(Texts.Get("MissingSubject"));
        }

        // Address validation inside ResolveRecipients throws before any mail is sent.
        List<string> recipients = ResolveRecipients(configuration, options);
        if (recipients.Count == 0)
        {
            throw new InvalidOperationException(Texts.Get("MissingAnyRecipient"));
        }

        // Without a given body file an empty temp file is used; the finally block deletes only
        // that temp file, never a caller-supplied one.
        string bodyFile = EnsureBodyFile(options.BodyFile);
        try
        {
            progressBar.Minimum = 0;
            progressBar.Maximum = recipients.Count;
            progressBar.Value = 0;

            var errors = new List<string>();
            var okCount = 0;

            foreach (string recipient in recipients)
            {
                topLabel.Text = Texts.Format("SendingRecipient", recipient);
                Log(Texts.Format("LogSendingRecipient", recipient));
                // Repaints so the label shows the current recipient before the send is awaited.
                Refresh();

                try
                {
                    await SendMailAsync(configuration, options.Subject, recipient, bodyFile, options.Attachments);
                    topLabel.Text = string.Empty;
                    statusLabel.Text = Texts.Format("SuccessRecipient", recipient);
                    Log(Texts.Format("LogSuccessRecipient", recipient));
                    okCount++;
                }
                catch (Exception ex)
                {
                    topLabel.Text = ex.Message;
                    statusLabel.Text = Texts.Format("ErrorRecipient", recipient);
                    Log(Texts.Format("LogErrorRecipient", recipient, ex.Message));
                    errors.Add(Texts.Format("ErrorRecipientWithDetail", recipient, ex.Message));
                }

                // Math.Min keeps Value from exceeding Maximum.
                progressBar.Value = Math.Min(progressBar.Maximum, progressBar.Value + 1);
                await Task.Delay(250);
            }

            if (errors.Count > 0)
            {
                result.Status = -1000;
                result.Message = string.Join(Environment.NewLine, errors);
                return;
            }

            // With no errors, okCount equals the recipient count, so this chooses the wording for
            // exactly one mail.
            if (okCount == 1)
            {
                result.Status = 1;
                result.Message = Texts.Get("SuccessSingle");
                return;
            }

            result.Status = 1;
            result.Message = Texts.Format("SuccessMultiple", okCount);
        }
        finally
        {
            if (string.IsNullOrWhiteSpace(options.BodyFile) && File.Exists(bodyFile))
            {
                File.Delete(bodyFile);
            }
        }
    }

    /// <summary>
    /// Callback for ConfigForm: sends a test mail whose body lists the configured distribution list
    /// to each entry of that list. Unlike the main send, the first failure is logged and rethrown,
    /// so later recipients are skipped and the dialog receives the exception. The body file in the
    /// application directory is overwritten on each call.
    /// </summary>
    private async Task SendTestMailAsync(MailConfiguration configuration)
    {
        string tempBodyFile = Path.Combine(AppContext.BaseDirectory, "TestMailBody.txt");
        var lines = new List<string>
        {
            Texts.Get("TestMailBody1"),
            Texts.Get("TestMailBody2")
        };

        lines.AddRange(configuration.DistributionList.Select(item => "- " + item));
        await File.WriteAllLinesAsync(tempBodyFile, lines, Encoding.Default);

        string subject = Texts.Format("TestMailSubject", DateTime.Now, Environment.MachineName, Environment.UserName);
        Log(Texts.Get("LogSendingTestMail"));

        foreach (string recipient in configuration.DistributionList)
        {
            topLabel.Text = Texts.Format("SendingRecipient", recipient);
            Log(Texts.Format("LogSendingRecipient", recipient));

            try
            {
                await SendMailAsync(configuration, subject, recipient, tempBodyFile, Array.Empty<string>());
                statusLabel.Text = Texts.Format("SuccessRecipient", recipient);
                Log(Texts.Format("LogSuccessRecipient", recipient));
            }
            catch (Exception ex)
            {
                statusLabel.Text = Texts.Format("ErrorRecipient", recipient);
                topLabel.Text = ex.Message;
                Log(Texts.Format("LogErrorRecipient", recipient, ex.Message));
                throw;
            }
        }
    }

    /// <summary>
    /// Priority: a command-line address plus the non-blank lines of the list file, else the list
    /// file alone, else the configuration's distribution list. A list file path that does not exist
    /// counts as absent, and file entries are trimmed while configuration entries are used as
    /// stored.
    /// </summary>
    private static List<string> ResolveRecipients(MailConfiguration configuration, CommandLineOptions options)
    {
        var recipients = new List<string>();

        if (!string.IsNullOrWhiteSpace(options.Address))
        {
            recipients.Add(options.Address);
            if (!string.IsNullOrWhiteSpace(options.DistributionListFile) && File.Exists(options.DistributionListFile))
            {
                recipients.AddRange(File.ReadAllLines(options.DistributionListFile, Encoding.Default)
                    .Where(item => !string.IsNullOrWhiteSpace(item))
                    .Select(item => item.Trim()));
            }
        }
        else if (!string.IsNullOrWhiteSpace(options.DistributionListFile) && File.Exists(options.DistributionListFile))
        {
            recipients.AddRange(File.ReadAllLines(options.DistributionListFile, Encoding.Default)
                .Where(item => !string.IsNullOrWhiteSpace(item))
                .Select(item => item.Trim()));
        }
        else
        {
            recipients.AddRange(configuration.DistributionList);
        }

        foreach (string recipient in recipients)
        {
            // The MailAddress constructor throws on a malformed address, so one bad entry aborts
            // the whole run before anything is sent.
            _ = new System.Net.Mail.MailAddress(recipient);
        }

        return recipients;
    }

    private static string EnsureBodyFile(string bodyFile)
    {
        if (!string.IsNullOrWhiteSpace(bodyFile))
        {
            return bodyFile;
        }

        // The process id in the name keeps instances running at the same time from sharing one
        // file.
        string tempFile = Path.Combine(Path.GetTempPath(), $"ZENLEREN_EMPTYBODY_{Environment.ProcessId}.txt");
        File.WriteAllText(tempFile, string.Empty, Encoding.Default);
        return tempFile;
    }

    /// <summary>
    /// Copies the configuration into a RequestFile for a single recipient and runs the blocking
    /// MailSender.Send on a thread-pool thread so the UI stays responsive. An unsuccessful response
    /// becomes an InvalidOperationException carrying its error message, which callers handle per
    /// recipient.
    /// </summary>
    private static async Task SendMailAsync(
        MailConfiguration configuration,
        string subject,
        string recipient,
        string bodyFile,
        IReadOnlyCollection<string> attachments)
    {
        var request = new RequestFile
        {
            Host = configuration.Host,
            Port = configuration.Port,
            SecurityMode = configuration.SecurityMode,
            ValidateCertificate = configuration.ValidateCertificate,
            CheckCertificateRevocation = configuration.CheckCertificateRevocation,
            UseAuthentication = configuration.AuthenticationRequired,
            Username = configuration.Username,
            Password = configuration.Password,
            Sender = configuration.SenderAddress,
            Receiver = recipient,
            Subject = subject,
            BodyFile = bodyFile
        };

        request.Attachments.AddRange(attachments);

        SendResponse result = await Task.Run(() => new MailSender().Send(request));
        if (!result.Success)
        {
            throw new InvalidOperationException(result.ErrorMessage);
        }
    }

    private void StartAutoCloseCountdown()
    {
        _autoCloseSecondsRemaining = 30;
        UpdateAutoCloseStatus();
        closeTimer.Start();
    }

    /// <summary>
    /// Each tick removes one second; at zero the timer stops and the form closes, e.g. the 30th
    /// tick after the start.
    /// </summary>
    private void closeTimer_Tick(object sender, EventArgs e)
    {
        // If a click has already cancelled the countdown, the timer is stopped and the cancelled
        // text is shown again.
        if (_keepOpen)
        {
            closeTimer.Stop();
            statusLabel.Text = Texts.Get("LogAutoCloseCancelled");
            return;
        }

        _autoCloseSecondsRemaining--;
        if (_autoCloseSecondsRemaining <= 0)
        {
            closeTimer.Stop();
            Close();
            return;
        }

        UpdateAutoCloseStatus();
    }

    /// <summary>
    /// The first click cancels the countdown and logs this once; later clicks return early.
    /// </summary>
    private void logRichTextBox_MouseDown(object sender, MouseEventArgs e)
    {
        if (_keepOpen)
        {
            return;
        }

        _keepOpen = true;
        closeTimer.Stop();
        statusLabel.Text = Texts.Get("LogAutoCloseCancelled");
        Log(Texts.Get("LogAutoCloseCancelledByClick"));
    }

    private void UpdateAutoCloseStatus()
    {
        statusLabel.Text = Texts.Format("LogAutoCloseCountdown", _autoCloseSecondsRemaining);
    }

    private string _logFilePath = string.Empty;

    /// <summary>
    /// Prefixes a timestamp, appends the line to the box and scrolls to the end, then appends it as
    /// UTF-8 to the log file, creating its directory if needed; while no path is set, lines appear
    /// only on screen.
    /// </summary>
    private void Log(string message)
    {
        string line = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] {message}";
        if (logRichTextBox.TextLength > 0)
        {
            logRichTextBox.AppendText(Environment.NewLine);
        }

        logRichTextBox.AppendText(line);
        logRichTextBox.SelectionStart = logRichTextBox.TextLength;
        logRichTextBox.ScrollToCaret();

        if (!string.IsNullOrWhiteSpace(_logFilePath))
        {
            string? directory = Path.GetDirectoryName(_logFilePath);
            if (!string.IsNullOrWhiteSpace(directory))
            {
                Directory.CreateDirectory(directory);
            }

            File.AppendAllText(_logFilePath, line + Environment.NewLine, Encoding.UTF8);
        }
    }
}
