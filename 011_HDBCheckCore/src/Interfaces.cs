/*
 * Declares the contracts the core works through: finding the root path, reading and writing
 * compressed bytes, turning a CheckRequest into a CheckResult, repairing from that CheckResult,
 * logging, and opening a path in an editor. Analysis and repair take an optional progress
 * callback.
 */
using HDB_Check.Core.Models;

namespace HDB_Check.Core;

public interface ISystemPathResolver
{
    string ResolveHdbRootPath();
}

public interface IHdbStorage
{
    byte[] ReadCompressedBytes(string path);
    int WriteCompressedBytes(string path, byte[] data);
    int GetCompressedSize(byte[] data);
}

public interface IHdbAnalyzer
{
    Task<CheckResult> AnalyzeAsync(CheckRequest request, ILogSink log, CancellationToken cancellationToken, Action<CheckProgressInfo>? progressCallback = null);
}

public interface IHdbRepairService
{
    Task<RepairResult> RepairAsync(CheckResult checkResult, ILogSink log, CancellationToken cancellationToken, Action<RepairProgressInfo>? progressCallback = null);
}

public interface ILogSink
{
    void Info(string message);
    void Error(string message);
}

public interface IEditorLauncher
{
    void Open(string path);
}
