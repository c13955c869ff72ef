using HDB_Check.Core;
using HDB_Check.Core.Models;
using HDB_Check.Core.Services;
using HDB_Check.Infrastructure.Compression;
using HDB_Check.Infrastructure.Environment;
using HDB_Check.Infrastructure.Shell;

namespace HDB_Check.App;

/// <summary>
/// The main form's work apart from its controls: creates the services, runs check and repair one at a time,
/// cancels them and opens the log.
/// </summary>
internal sealed class HdbCheckSession
{
    private readonly HdbAnalyzer analyzer;
    private readonly HdbRepairService repairService;
    private readonly IEditorLauncher editor = new NotepadLauncher();
    private CancellationTokenSource? cancellation;

    public HdbCheckSession(LogSink log)
    {
        var storage = new GZipHdbStorage();
        analyzer = new HdbAnalyzer(storage);
        repairService = new HdbRepairService(storage);
        Log = log;
    }

    public LogSink Log { get; }

    /// <summary>
    /// Result of the last finished check; cleared by a repair, since the files have changed.
    /// </summary>
    public CheckResult? LastResult { get; private set; }

    public bool CanRepair => LastResult?.Devices.Any(static x => x.NeedsRepair) == true;

    public static string ResolveRootPath() => new RegistrySystemPathResolver().ResolveHdbRootPath();

    public Task<bool> CheckAsync(CheckRequest request, Action<CheckProgressInfo> progress)
    {
        LastResult = null;
        return RunAsync(async token => LastResult = await analyzer.AnalyzeAsync(request, Log, token, progress));
    }

    public Task<bool> RepairAsync(Action<RepairProgressInfo> progress)
    {
        var checkResult = LastResult!;
        LastResult = null;
        return RunAsync(token => repairService.RepairAsync(checkResult, Log, token, progress));
    }

    public void Cancel() => cancellation?.Cancel();

    public void OpenLog() => editor.Open(Log.FilePath);

    private async Task<bool> RunAsync(Func<CancellationToken, Task> job)
    {
        using var source = cancellation = new CancellationTokenSource();
        try
        {
            await job(source.Token);
            return true;
        }
        catch (OperationCanceledException)
        {
            Log.Info("Abgebrochen.");
        }
        catch (Exception ex)
        {
            Log.Error(ex.Message);
        }
        finally
        {
            cancellation = null;
        }

        return false;
    }
}
