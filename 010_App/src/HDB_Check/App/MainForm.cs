/*
 * Lays out the HDB Check window in code and hands its commands to HdbCheckSession. Check builds a
 * CheckRequest from the options and awaits CheckAsync, Repair awaits RepairAsync, and SetBusy
 * switches the buttons before and after each run. Log lines, device results and progress are
 * posted to the UI thread with BeginInvoke, since they may come from worker threads.
 */
using HDB_Check.Core.Models;

namespace HDB_Check.App;

/// <summary>
/// Main window, laid out in code: HDB root folder and the options of <see cref="CheckRequest"/>, the commands,
/// progress with remaining time, one result line per device and the log. The work itself is in
/// <see cref="HdbCheckSession"/>.
/// </summary>
internal sealed class MainForm : Form
{
    private readonly TextBox rootPath = new() { Location = new Point(200, 12), Width = 668, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
    /// <summary>
    /// Option rows sit 30 pixels apart (44, 74, 104, 134), and each date picker shares its row's
    /// top value.
    /// </summary>
    private readonly CheckBox startDateEnabled = Option("Nur Dateien ab", 44);
    private readonly DateTimePicker startDate = DatePicker(44);
    private readonly CheckBox deleteNewerEnabled = Option("Daten neuer als ... entfernen", 74);
    private readonly DateTimePicker deleteNewerDate = DatePicker(74);
    private readonly CheckBox deleteOldEnabled = Option("Alte Dateien vorher löschen, bis", 104);
    private readonly DateTimePicker deleteOldDate = DatePicker(104);
    private readonly CheckBox adjustNames = Option("Dateinamen bei Lücken anpassen", 134);
    private readonly Button checkButton = Command("Prüfen", 0);
    private readonly Button repairButton = Command("Reparieren", 1);
    private readonly Button cancelButton = Command("Abbrechen", 2);
    private readonly Button logButton = Command("Log öffnen", 3);
    private readonly Button helpButton = Command("Hilfe (F1)", 4);
    private readonly ProgressBar progress = new() { Location = new Point(12, 206), Width = 600 };
    private readonly Label remaining = new() { Location = new Point(624, 210), AutoSize = true };
    private readonly ListBox results = new() { Location = new Point(12, 240), Size = new Size(856, 96), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
    private readonly ListBox log = new() { Location = new Point(12, 344), Size = new Size(856, 284), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, HorizontalScrollbar = true };
    private readonly HdbCheckSession session;

    public MainForm()
    {
        Text = "HDB Check";
        ClientSize = new Size(880, 640);
        // Without KeyPreview a focused child control would take F1, and the KeyDown handler below
        // would never see it.
        KeyPreview = true;
        Controls.AddRange([new Label { Text = "HDB-Ordner:", Location = new Point(12, 15), AutoSize = true }, rootPath,
            startDateEnabled, startDate, deleteNewerEnabled, deleteNewerDate, deleteOldEnabled, deleteOldDate, adjustNames,
            checkButton, repairButton, cancelButton, logButton, helpButton, progress, remaining, results, log]);

        // The log file lives in the temp folder and is emptied when LogSink is created, so it
        // holds only this run. Items.Add returns the new line's index, and setting TopIndex to it
        // scrolls the latest line into view.
        session = new HdbCheckSession(new LogSink(
            Path.Combine(Path.GetTempPath(), "HDB_Check.log"),
            line => BeginInvoke(new Action(() => log.TopIndex = log.Items.Add(line))),
            result => BeginInvoke(new Action(() => results.Items.Add(result)))));
        rootPath.Text = HdbCheckSession.ResolveRootPath();

        checkButton.Click += CheckClicked;
        repairButton.Click += RepairClicked;
        cancelButton.Click += (_, _) => session.Cancel();
        logButton.Click += (_, _) => session.OpenLog();
        helpButton.Click += (_, _) => HelpService.Show(this);
        KeyDown += (_, e) =>
        {
            if (e.KeyCode == Keys.F1)
            {
                HelpService.Show(this);
            }
        };
        // No check has run yet, so CanRepair is false and Repair starts disabled.
        SetBusy(false);
    }

    private async void CheckClicked(object? sender, EventArgs e)
    {
        results.Items.Clear();
        SetBusy(true);
        // An unchecked start-date box passes null, while the other two dates are always passed
        // next to their flags.
        var request = new CheckRequest(
            rootPath.Text,
            startDateEnabled.Checked ? startDate.Value.Date : null,
            deleteNewerEnabled.Checked,
            deleteNewerDate.Value.Date,
            deleteOldEnabled.Checked,
            deleteOldDate.Value.Date,
            adjustNames.Checked);
        // The true/false result is not needed here: the session has already logged any error or
        // cancellation, and SetBusy reads CanRepair from the new result.
        await session.CheckAsync(request, p => ShowProgress(p.Percent, p.Remaining));
        SetBusy(false);
    }

    private async void RepairClicked(object? sender, EventArgs e)
    {
        SetBusy(true);
        // Repair is only enabled while CanRepair holds, so a last result exists. RepairAsync
        // clears it, which leaves Repair disabled until the next check.
        await session.RepairAsync(p => ShowProgress(p.Percent, p.Remaining));
        SetBusy(false);
    }

    private void ShowProgress(int percent, TimeSpan? left)
    {
        BeginInvoke(new Action(() =>
        {
            progress.Value = percent;
            // The colons are escaped as TimeSpan custom formats require. For example, 1 h 5 min 9
            // s shows "Restzeit: 01:05:09", and a null time clears the label.
            remaining.Text = left is { } time ? $"Restzeit: {time:hh\\:mm\\:ss}" : string.Empty;
        }));
    }

    private void SetBusy(bool busy)
    {
        checkButton.Enabled = !busy;
        repairButton.Enabled = !busy && session.CanRepair;
        cancelButton.Enabled = busy;
    }

    private static CheckBox Option(string text, int top) => new() { Text = text, Location = new Point(12, top), AutoSize = true };

    private static DateTimePicker DatePicker(int top) => new() { Location = new Point(300, top - 2), Width = 140, Format = DateTimePickerFormat.Short };

    /// <summary>
    /// Each button is 116 pixels wide with an 8-pixel gap: index 2 gives x = 12 + 2 × 124 = 260.
    /// </summary>
    private static Button Command(string text, int index) => new() { Text = text, Location = new Point(12 + (index * 124), 168), Width = 116 };
}
