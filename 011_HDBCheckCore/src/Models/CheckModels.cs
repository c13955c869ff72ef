/*
 * Holds the data passed from analysis to repair. A CheckResult groups one DeviceCheckResult per
 * device, and each of those holds a FileScanResult per file. A RepairResult wraps the CheckResult
 * it acted on, with message, created-file and backed-up-file lists.
 */
namespace HDB_Check.Core.Models;

public sealed class CheckResult
{
    public required CheckRequest Request { get; init; }
    public required DateTime StartedAt { get; init; }
    /// <summary>
    /// Settable, unlike the init-only StartedAt, so the end time can be filled in after the result
    /// object already exists.
    /// </summary>
    public DateTime FinishedAt { get; set; }
    public required List<DeviceCheckResult> Devices { get; init; }
    public required List<string> GlobalMessages { get; init; }
    public required string Fingerprint { get; init; }
    public required string CacheRootPath { get; init; }
}

public sealed class DeviceCheckResult
{
    public required string DevicePath { get; init; }
    public required ushort DsId { get; init; }
    public required ushort GrId { get; init; }
    public required List<FileScanResult> Files { get; init; }
    public required List<string> Issues { get; init; }
    public required List<string> DeleteCandidates { get; init; }
    /// <summary>
    /// These flags and CacheFilePath are settable while the lists are init-only, so they can be
    /// updated after the device result is built.
    /// </summary>
    public bool HasSmallIntermediateFiles { get; set; }
    public bool NeedsRepair { get; set; }
    public string? CacheFilePath { get; set; }
}

public sealed class FileScanResult
{
    public required string FilePath { get; init; }
    /// <summary>
    /// Nullable, unlike FilePath, so a scan result can exist without parsed name info.
    /// </summary>
    public HdbFileNameInfo? FileInfo { get; init; }
    public required bool InSelectedRange { get; init; }
    public required bool IsDeleteCandidate { get; init; }
    public required bool IsReadable { get; init; }
    public required bool HasCorruption { get; init; }
    public required int ValidRecordCount { get; init; }
    public required int InvalidRecordCount { get; init; }
    public required List<string> Issues { get; init; }
}

public sealed class RepairResult
{
    public required CheckResult CheckResult { get; init; }
    public required string WorkingRoot { get; init; }
    public required List<string> Messages { get; init; }
    public required List<string> CreatedFiles { get; init; }
    public required List<string> BackedUpFiles { get; init; }
}
