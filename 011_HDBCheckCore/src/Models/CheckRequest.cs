namespace HDB_Check.Core.Models;

/// <summary>
/// Request to check an HDB tree.
/// </summary>
/// <param name="HdbRootPath">Path to the folder to check.</param>
/// <param name="StartDate">Start date for processing; null means all.</param>
/// <param name="DeleteNewerThanEnabled">When true, records newer than <paramref name="DeleteNewerThanDate"/> are removed.</param>
/// <param name="DeleteNewerThanDate">Cutoff for deleting too-new records.</param>
/// <param name="DeleteOldFilesBeforeCheckEnabled">When true, old files are removed before checking.</param>
/// <param name="DeleteOldFilesBeforeCheckDate">Cutoff date for deleting old files.</param>
/// <param name="AdjustFileNamesForGaps">When true, file names are adjusted for gaps.</param>
public sealed record CheckRequest(
    string HdbRootPath,
    DateTime? StartDate,
    bool DeleteNewerThanEnabled,
    DateTime DeleteNewerThanDate,
    bool DeleteOldFilesBeforeCheckEnabled,
    DateTime DeleteOldFilesBeforeCheckDate,
    bool AdjustFileNamesForGaps);
