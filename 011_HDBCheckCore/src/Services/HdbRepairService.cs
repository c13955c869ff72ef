/*
 * Rebuilds HDB record files device by device: it takes the files in the selected range, plus an
 * older boundary file that overlaps them, and merges their valid records from the device cache or
 * from storage. It writes those records into new compressed files of about 500 KiB in a
 * timestamped working folder, and can rename them to close time gaps and to join the preceding
 * file. It then moves the originals into a backup folder and the new files into the device folder.
 * Progress is counted in work units estimated up front and reported with clamping. Older backup
 * folders are pruned at the end.
 */
using HDB_Check.Core.Models;
using System.IO;

namespace HDB_Check.Core.Services;

public sealed class HdbRepairService : IHdbRepairService
{
    /// <summary>
    /// Handles all compressed reads and writes and the size estimates; every other file operation
    /// goes straight to System.IO.
    /// </summary>
    private readonly IHdbStorage _storage;
    /// <summary>
    /// Target compressed size of one rebuilt file, 500 KiB.
    /// </summary>
    private const int TargetCompressedFileSizeBytes = 500 * 1024;
    /// <summary>
    /// Chunks are sized 10% above the target before compression, so files land near rather than
    /// below 500 KiB.
    /// </summary>
    private const double ChunkFillFactor = 1.10;
    /// <summary>
    /// Fallback compression ratio, used only when no records are available to sample.
    /// </summary>
    private const double InitialCompressionRatio = 0.35;

    public HdbRepairService(IHdbStorage storage)
    {
        _storage = storage;
    }

    /// <summary>
    /// Runs the whole repair on a pool thread and returns the working root and the lists of
    /// backed-up and created files. Cancellation is checked between devices, chunks and file moves.
    /// A cancelled run leaves any files already moved in place.
    /// </summary>
    public async Task<RepairResult> RepairAsync(
        CheckResult checkResult,
        ILogSink log,
        CancellationToken cancellationToken,
        Action<RepairProgressInfo>? progressCallback = null)
    {
        return await Task.Run(() =>
        {
            // The working folder name comes from local time, so its alphabetical order is also its
            // chronological order; CleanupOldBackupRoots relies on this.
            var workingRoot = Path.Combine(
                checkResult.Request.HdbRootPath,
                "HDBCHECK_TMP",
                DateTime.Now.ToString("yyyyMMdd_HHmmss"));
            var backupRoot = Path.Combine(workingRoot, "BACKUP");
            Directory.CreateDirectory(backupRoot);

            var messages = new List<string>();
            var createdFiles = new List<string>();
            var backedUpFiles = new List<string>();
            // The estimate only scales the progress percentage; actual steps may differ, and
            // ReportProgress clamps any overshoot.
            var totalWorkUnits = EstimateTotalWorkUnits(checkResult);
            var completedWorkUnits = 0;
            var startedAt = DateTime.UtcNow;

            foreach (var device in checkResult.Devices)
            {
                cancellationToken.ThrowIfCancellationRequested();

                // Same filter as in EstimateTotalWorkUnits, so both agree on which devices take
                // part.
                var selectedFiles = device.Files
                    .Where(x => x.InSelectedRange && !x.IsDeleteCandidate && x.FileInfo is not null)
                    .ToList();

                if (selectedFiles.Count == 0)
                {
                    continue;
                }

                // The newest file outside the selection counts as a boundary only if its end time
                // reaches at least the earliest selected start, meaning it overlaps the rebuilt
                // range. Example: boundary ends at 1000 and the first selected file starts at 990,
                // so the boundary is rebuilt too.
                var boundaryFile = device.Files
                    .Where(x => !x.InSelectedRange && !x.IsDeleteCandidate && x.FileInfo is not null)
                    .OrderByDescending(x => x.FileInfo!.EndTimeRaw)
                    .FirstOrDefault();
                var firstSelectedStart = selectedFiles
                    .Select(x => x.FileInfo!.StartTimeRaw)
                    .OrderBy(x => x)
                    .First();
                var hasValidBoundary = boundaryFile is not null && boundaryFile.FileInfo!.EndTimeRaw >= firstSelectedStart;
                var filesToRebuild = selectedFiles.ToList();

                if (hasValidBoundary)
                {
                    // The boundary file goes first so its older records come before the selected
                    // files' records.
                    filesToRebuild.Insert(0, boundaryFile!);
                    log.Info($"  Grenzdatei wird mitbereinigt: {Path.GetFileName(boundaryFile!.FilePath)}");
                }

                if (!device.NeedsRepair)
                {
                    log.Info($"Bereinige {device.DevicePath}");
                    log.Info("  Keine Bereinigung erforderlich: keine Lücken oder Überschneidungen gefunden und alle Dateien außer der letzten sind mindestens 250 kB groß.");
                    // Adds the same units a repaired device would be expected to use, so the
                    // percentage keeps moving for skipped devices.
                    AdvanceProgress(filesToRebuild.Count * 2 + 2, totalWorkUnits, ref completedWorkUnits, startedAt, progressCallback);
                    continue;
                }

                // Counts the read phase as one unit per source file before any reading happens.
                AdvanceProgress(filesToRebuild.Count, totalWorkUnits, ref completedWorkUnits, startedAt, progressCallback);
                var cachedFiles = LoadCachedFiles(device, checkResult.Fingerprint);

                log.Info($"Bereinige {device.DevicePath}");
                // Sorting by time and Id, then by HasCorruption (false first), then by path, makes
                // DistinctBy keep a copy from an uncorrupted file whenever the same (Time, Id)
                // appears in several files.
                var validRecords = EnumerateSourceRecords(filesToRebuild, cachedFiles)
                    .OrderBy(x => x.Record.Time)
                    .ThenBy(x => x.Record.Id)
                    .ThenBy(x => x.HasCorruption)
                    .ThenBy(x => x.FilePath, StringComparer.OrdinalIgnoreCase)
                    .DistinctBy(x => (x.Record.Time, x.Record.Id))
                    .Select(x => x.Record)
                    .ToList();

                if (validRecords.Count == 0)
                {
                    log.Info($"  Keine gültigen Datensätze für {device.DevicePath}.");
                    continue;
                }

                // Compresses a sample up front so the first chunk is already sized sensibly; the
                // estimate is refined after each written file.
                var averageCompressedBytesPerRecord = EstimateCompressedBytesPerRecord(validRecords);
                // Output folder is named after DsId and GrId as two-digit hex values.
                var outputDir = Path.Combine(workingRoot, $"{device.DsId:X2}_{device.GrId:X2}");
                Directory.CreateDirectory(outputDir);
                var builtFiles = new List<string>();
                completedWorkUnits++;
                ReportProgress(totalWorkUnits, completedWorkUnits, startedAt, progressCallback);

                for (var recordIndex = 0; recordIndex < validRecords.Count; recordIndex++)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // Returns an inclusive end index; the chunk never splits records that share
                    // one timestamp.
                    var (chunkEndInclusive, chunkRecordCount) = FindChunkBounds(validRecords, recordIndex, averageCompressedBytesPerRecord);
                    var info = new HdbFileNameInfo
                    {
                        FullPath = string.Empty,
                        FileName = string.Empty,
                        DirectoryPath = outputDir,
                        DsId = device.DsId,
                        GrId = device.GrId,
                        StartTimeRaw = validRecords[recordIndex].Time,
                        EndTimeRaw = validRecords[chunkEndInclusive].Time,
                        StartTimeLocal = HdbTimestampConverter.FromUtc1980(validRecords[recordIndex].Time),
                        EndTimeLocal = HdbTimestampConverter.FromUtc1980(validRecords[chunkEndInclusive].Time)
                    };

                    var targetPath = Path.Combine(outputDir, info.BuildFileName());
                    // The raw bytes are compressed by the storage on write, which returns the
                    // compressed size used below.
                    var bytes = SerializeRecords(validRecords, recordIndex, chunkRecordCount);
                    var compressedSize = _storage.WriteCompressedBytes(targetPath, bytes);
                    // Weighted moving average, two parts old estimate and one part the last chunk.
                    // Example: estimate 60 bytes, chunk actually 30 bytes per record gives (120 +
                    // 30) / 3 = 50. Clamped to at least 1 so the chunk size division stays finite.
                    averageCompressedBytesPerRecord = Math.Max(1, ((averageCompressedBytesPerRecord * 2d) + (compressedSize / (double)chunkRecordCount)) / 3d);
                    // File times are set to the chunk's last record time; the final move later
                    // reads the last-write time back and reapplies it.
                    File.SetLastWriteTime(targetPath, info.EndTimeLocal);
                    File.SetCreationTime(targetPath, info.EndTimeLocal);
                    builtFiles.Add(targetPath);
                    log.Info($"  Neu erstellt: {Path.GetFileName(targetPath)} mit {chunkRecordCount} Datensätzen, {compressedSize / 1024} kB.");
                    completedWorkUnits++;
                    ReportProgress(totalWorkUnits, completedWorkUnits, startedAt, progressCallback);

                    // Together with the loop increment this jumps to the first record after the
                    // chunk.
                    recordIndex += chunkRecordCount - 1;
                }

                // Gap renaming changes only file names, not content.
                if (checkResult.Request.AdjustFileNamesForGaps)
                {
                    builtFiles = AdjustGapFileNames(builtFiles, log, cancellationToken);
                    completedWorkUnits++;
                    ReportProgress(totalWorkUnits, completedWorkUnits, startedAt, progressCallback);
                }

                // The newest file outside the selection, excluding the boundary file, is the file
                // before the rebuilt range when the boundary itself was rebuilt.
                var previousFile = device.Files
                    .Where(x => !x.InSelectedRange && !x.IsDeleteCandidate && x.FileInfo is not null)
                    .Select(x => x.FileInfo!)
                    .Where(x => boundaryFile is null || !string.Equals(x.FullPath, boundaryFile.FilePath, StringComparison.OrdinalIgnoreCase))
                    .OrderByDescending(x => x.EndTimeRaw)
                    .FirstOrDefault();
                // If the boundary was rebuilt, align to the file before it; otherwise the boundary
                // file, which was left in place, is the predecessor.
                builtFiles = AlignFirstBuiltFileToPreviousFile(builtFiles, hasValidBoundary ? previousFile : boundaryFile?.FileInfo ?? previousFile, log);

                var relativeDevicePath = Path.GetRelativePath(checkResult.Request.HdbRootPath, device.DevicePath);
                var backupDeviceRoot = Path.Combine(backupRoot, relativeDevicePath);
                Directory.CreateDirectory(backupDeviceRoot);

                // Originals are moved out before new files arrive, so a rebuilt file that shares
                // an original's name never overwrites an unsaved original. A backup with the same
                // name from this run is replaced.
                foreach (var file in filesToRebuild)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    var backupPath = Path.Combine(backupDeviceRoot, Path.GetFileName(file.FilePath));
                    if (File.Exists(backupPath))
                    {
                        File.Delete(backupPath);
                    }

                    File.Move(file.FilePath, backupPath);
                    backedUpFiles.Add(backupPath);
                    log.Info($"  Sicherung: {Path.GetFileName(file.FilePath)} -> {backupPath}");
                    completedWorkUnits++;
                    ReportProgress(totalWorkUnits, completedWorkUnits, startedAt, progressCallback);
                }

                foreach (var builtFile in builtFiles)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    var targetPath = Path.Combine(device.DevicePath, Path.GetFileName(builtFile));
                    // Reads the time before the move and reapplies it to both the creation and
                    // last-write times at the destination.
                    var creationTime = File.GetLastWriteTime(builtFile);
                    if (File.Exists(targetPath))
                    {
                        File.Delete(targetPath);
                    }

                    File.Move(builtFile, targetPath);
                    File.SetLastWriteTime(targetPath, creationTime);
                    File.SetCreationTime(targetPath, creationTime);
                    createdFiles.Add(targetPath);
                    log.Info($"  Aktiv: {targetPath}");
                    completedWorkUnits++;
                    ReportProgress(totalWorkUnits, completedWorkUnits, startedAt, progressCallback);
                }
            }

            // ReportProgress caps at 99 until the count reaches the total, so the final 100 is
            // sent explicitly here.
            progressCallback?.Invoke(new RepairProgressInfo(100, TimeSpan.Zero));
            // Runs after all devices, so the current working root already exists and is always
            // kept.
            CleanupOldBackupRoots(checkResult.Request.HdbRootPath, workingRoot, log);
            return new RepairResult
            {
                CheckResult = checkResult,
                WorkingRoot = workingRoot,
                Messages = messages,
                CreatedFiles = createdFiles,
                BackedUpFiles = backedUpFiles
            };
        }, cancellationToken);
    }

    /// <summary>
    /// Returns null when no cache matches the fingerprint. Keys are compared case-insensitively to
    /// match the path lookups below.
    /// </summary>
    private static Dictionary<string, CachedFileRecords>? LoadCachedFiles(DeviceCheckResult device, string fingerprint)
    {
        var cache = CheckCacheStore.LoadDeviceCache(device.CacheFilePath ?? string.Empty, fingerprint);
        return cache?.Files.ToDictionary(x => x.FilePath, StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Streams records lazily, one source file at a time. A cache entry replaces reading the file
    /// from storage and carries the cached corruption flag instead of the scan's flag.
    /// </summary>
    private IEnumerable<SourceRecord> EnumerateSourceRecords(
        IEnumerable<FileScanResult> files,
        Dictionary<string, CachedFileRecords>? cachedFiles)
    {
        foreach (var file in files)
        {
            if (cachedFiles is not null && cachedFiles.TryGetValue(file.FilePath, out var cachedFile))
            {
                foreach (var record in cachedFile.ValidRecords)
                {
                    yield return new SourceRecord(record, cachedFile.HasCorruption, file.FilePath);
                }

                continue;
            }

            var records = ReadValidRecords(file);
            foreach (var record in records)
            {
                yield return new SourceRecord(record, file.HasCorruption, file.FilePath);
            }
        }
    }

    /// <summary>
    /// Does a strict pass at record-aligned offsets first; a byte-by-byte recovery pass runs if
    /// nothing was valid or anything was invalid.
    /// </summary>
    private List<HdbRecord> ReadValidRecords(FileScanResult file)
    {
        if (file.FileInfo is null)
        {
            return [];
        }

        var bytes = _storage.ReadCompressedBytes(file.FilePath);
        if (bytes.Length < HdbRecord.RecordSize)
        {
            return [];
        }

        var records = new List<HdbRecord>();
        var invalidRecordCount = 0;
        // Trailing bytes shorter than one record are ignored.
        for (var offset = 0; offset + HdbRecord.RecordSize <= bytes.Length; offset += HdbRecord.RecordSize)
        {
            var record = HdbRecord.FromBytes(bytes.AsSpan(offset, HdbRecord.RecordSize));
            if (HdbRecordValidator.IsStrictValid(record, file.FileInfo))
            {
                records.Add(record);
            }
            else
            {
                invalidRecordCount++;
            }
        }

        if (records.Count == 0 || invalidRecordCount > 0)
        {
            var recoveredRecords = RecoverValidRecords(bytes, file.FileInfo);
            // The recovered set replaces the strict one only when it yields strictly more records,
            // so a tie keeps the aligned result.
            if (recoveredRecords.Count > records.Count)
            {
                records = recoveredRecords;
            }
        }

        return DeduplicateRecords(records);
    }

    /// <summary>
    /// Slides the window one byte at a time, so records that sit out of alignment after a damaged
    /// region can still be found. Loose validation checks the record against the file's DsId and
    /// GrId.
    /// </summary>
    private static List<HdbRecord> RecoverValidRecords(byte[] bytes, HdbFileNameInfo fileInfo)
    {
        var recovered = new Dictionary<(uint Time, uint Id), HdbRecord>();
        for (var offset = 0; offset + HdbRecord.RecordSize <= bytes.Length; offset++)
        {
            var record = HdbRecord.FromBytes(bytes.AsSpan(offset, HdbRecord.RecordSize));
            if (!HdbRecordValidator.IsLooseValid(record, fileInfo.DsId, fileInfo.GrId))
            {
                continue;
            }

            // An end time of 0 or 1 disables the upper time limit; otherwise records newer than
            // the file's named end are dropped.
            if (fileInfo.EndTimeRaw > 1 && record.Time > fileInfo.EndTimeRaw)
            {
                continue;
            }

            // When several offsets decode to the same (Time, Id), the one found at the highest
            // offset is kept.
            recovered[(record.Time, record.Id)] = record;
        }

        return recovered.Values
            .OrderBy(x => x.Time)
            .ThenBy(x => x.Id)
            .ToList();
    }

    /// <summary>
    /// Keeps the first record for each (Time, Id) after sorting.
    /// </summary>
    private static List<HdbRecord> DeduplicateRecords(IEnumerable<HdbRecord> records)
    {
        return records
            .OrderBy(x => x.Time)
            .ThenBy(x => x.Id)
            .DistinctBy(x => (x.Time, x.Id))
            .ToList();
    }

    /// <summary>
    /// Per participating device: one unit per rebuilt file for reading and one for backing up. It
    /// also adds at least one unit for chunk writing and two for the record-load and gap-rename
    /// steps. The total is at least 1, so the percentage division is always defined.
    /// </summary>
    private static int EstimateTotalWorkUnits(CheckResult checkResult)
    {
        var total = 0;
        foreach (var device in checkResult.Devices)
        {
            var selectedCount = device.Files.Count(x => x.InSelectedRange && !x.IsDeleteCandidate && x.FileInfo is not null);
            if (selectedCount == 0)
            {
                continue;
            }

            var boundaryFile = device.Files
                .Where(x => !x.InSelectedRange && !x.IsDeleteCandidate && x.FileInfo is not null)
                .OrderByDescending(x => x.FileInfo!.EndTimeRaw)
                .FirstOrDefault();
            var firstSelectedStart = device.Files
                .Where(x => x.InSelectedRange && !x.IsDeleteCandidate && x.FileInfo is not null)
                .Select(x => x.FileInfo!.StartTimeRaw)
                .OrderBy(x => x)
                .First();
            // Repeats the boundary test from RepairAsync so the count of rebuilt files matches.
            var rebuiltFileCount = selectedCount + (boundaryFile is not null && boundaryFile.FileInfo!.EndTimeRaw >= firstSelectedStart ? 1 : 0);

            total += rebuiltFileCount;
            total += rebuiltFileCount;
            total += Math.Max(1, selectedCount);
            total += 2;
        }

        return Math.Max(1, total);
    }

    private static void AdvanceProgress(
        int step,
        int totalWorkUnits,
        ref int completedWorkUnits,
        DateTime startedAt,
        Action<RepairProgressInfo>? progressCallback)
    {
        completedWorkUnits += step;
        ReportProgress(totalWorkUnits, completedWorkUnits, startedAt, progressCallback);
    }

    /// <summary>
    /// Percent is rounded and held at 99 until completion. The remaining time is extrapolated
    /// linearly: 20 of 100 units after 10 s gives 10 × 80 / 20 = 40 s. It is null at zero progress
    /// and at completion.
    /// </summary>
    private static void ReportProgress(
        int totalWorkUnits,
        int completedWorkUnits,
        DateTime startedAt,
        Action<RepairProgressInfo>? progressCallback)
    {
        if (progressCallback is null || totalWorkUnits <= 0)
        {
            return;
        }

        var boundedCompleted = Math.Min(completedWorkUnits, totalWorkUnits);
        var percent = Math.Min(99, (int)Math.Round(boundedCompleted * 100.0 / totalWorkUnits));
        if (boundedCompleted >= totalWorkUnits)
        {
            percent = 100;
        }

        TimeSpan? estimatedTimeRemaining = null;
        if (boundedCompleted > 0 && boundedCompleted < totalWorkUnits)
        {
            var elapsed = DateTime.UtcNow - startedAt;
            var remainingUnits = totalWorkUnits - boundedCompleted;
            estimatedTimeRemaining = TimeSpan.FromTicks((long)(elapsed.Ticks * (remainingUnits / (double)boundedCompleted)));
        }

        progressCallback(new RepairProgressInfo(percent, estimatedTimeRemaining));
    }

    /// <summary>
    /// Keeps the three working folders with a BACKUP subfolder that have the newest names, plus the
    /// current one. It deletes all other folders that hold a BACKUP; folders without one are left
    /// alone. Failed deletes are only logged.
    /// </summary>
    private static void CleanupOldBackupRoots(string hdbRootPath, string currentWorkingRoot, ILogSink log)
    {
        var root = Path.Combine(hdbRootPath, "HDBCHECK_TMP");
        if (!Directory.Exists(root))
        {
            return;
        }

        var keepRoots = new HashSet<string>(Directory.EnumerateDirectories(root)
            .Where(path => Directory.Exists(Path.Combine(path, "BACKUP")))
            .Select(path => new DirectoryInfo(path))
            .OrderByDescending(x => x.Name, StringComparer.OrdinalIgnoreCase)
            .Take(3)
            .Select(x => x.FullName), StringComparer.OrdinalIgnoreCase)
        {
            currentWorkingRoot
        };

        foreach (var candidate in Directory.EnumerateDirectories(root))
        {
            if (!Directory.Exists(Path.Combine(candidate, "BACKUP")))
            {
                continue;
            }

            if (keepRoots.Contains(candidate))
            {
                continue;
            }

            try
            {
                Directory.Delete(candidate, true);
                log.Info($"  Alte Sicherung gelöscht: {candidate}");
            }
            catch (Exception ex)
            {
                log.Info($"  Alte Sicherung konnte nicht gelöscht werden: {candidate} ({ex.Message})");
            }
        }
    }

    /// <summary>
    /// Writes each record as an 8-byte Value, a 4-byte Id, a 4-byte Time and the status byte at
    /// offset 16, in machine byte order, each at a stride of RecordSize.
    /// </summary>
    private static byte[] SerializeRecords(IReadOnlyList<HdbRecord> records, int startIndex, int count)
    {
        var bytes = new byte[count * HdbRecord.RecordSize];
        var offset = 0;
        for (var i = 0; i < count; i++)
        {
            var record = records[startIndex + i];
            BitConverter.TryWriteBytes(bytes.AsSpan(offset, sizeof(double)), record.Value);
            BitConverter.TryWriteBytes(bytes.AsSpan(offset + sizeof(double), sizeof(int)), record.Id);
            BitConverter.TryWriteBytes(bytes.AsSpan(offset + sizeof(double) + sizeof(int), sizeof(uint)), record.Time);
            bytes[offset + 16] = record.Status;
            offset += HdbRecord.RecordSize;
        }

        return bytes;
    }

    /// <summary>
    /// Extends each file's named end time up to one second before the next file's start, so the
    /// names cover the range without holes. The returned list is ordered by start time, with
    /// unparseable names last.
    /// </summary>
    private List<string> AdjustGapFileNames(List<string> builtFiles, ILogSink log, CancellationToken cancellationToken)
    {
        if (builtFiles.Count < 2)
        {
            return builtFiles;
        }

        var orderedFiles = builtFiles
            .Select(path => new { Path = path, Info = HdbFileNameInfo.TryParse(path, out var info) ? info : null })
            .OrderBy(x => x.Info?.StartTimeRaw ?? uint.MaxValue)
            .ThenBy(x => x.Path, StringComparer.OrdinalIgnoreCase)
            .Select(x => x.Path)
            .ToList();

        for (var i = 0; i < orderedFiles.Count - 1; i++)
        {
            cancellationToken.ThrowIfCancellationRequested();

            if (!HdbFileNameInfo.TryParse(orderedFiles[i], out var currentInfo) || currentInfo is null)
            {
                continue;
            }

            if (!HdbFileNameInfo.TryParse(orderedFiles[i + 1], out var nextInfo) || nextInfo is null)
            {
                continue;
            }

            // Computed in long so a next file starting before the current end gives a negative gap
            // instead of a uint wraparound. Example: end 1000, next start 1010 gives a gap of 9,
            // and the end becomes 1009; a next start of 1001 gives 0 and nothing changes.
            var gapSeconds = (long)nextInfo.StartTimeRaw - (long)currentInfo.EndTimeRaw - 1;
            if (gapSeconds <= 0)
            {
                continue;
            }

            var oldFileName = Path.GetFileName(orderedFiles[i]);
            var oldLocalRange = $"({currentInfo.StartTimeLocal:dd.MM.yyyy HH:mm:ss} - {currentInfo.EndTimeLocal:dd.MM.yyyy HH:mm:ss})";
            currentInfo.EndTimeRaw = nextInfo.StartTimeRaw - 1;
            currentInfo.EndTimeLocal = HdbTimestampConverter.FromUtc1980(currentInfo.EndTimeRaw);
            var newLocalRange = $"({currentInfo.StartTimeLocal:dd.MM.yyyy HH:mm:ss} - {currentInfo.EndTimeLocal:dd.MM.yyyy HH:mm:ss})";
            var targetPath = Path.Combine(currentInfo.DirectoryPath, currentInfo.BuildFileName());
            // Renames only when the name actually changes; an existing file with the target name
            // is replaced.
            if (!string.Equals(orderedFiles[i], targetPath, StringComparison.OrdinalIgnoreCase))
            {
                if (File.Exists(targetPath))
                {
                    File.Delete(targetPath);
                }

                File.Move(orderedFiles[i], targetPath);
                log.Info($"  Dateiname bei Lücke angepasst ({gapSeconds} Sek.): {oldFileName} {oldLocalRange} -> {Path.GetFileName(targetPath)} {newLocalRange}");
                orderedFiles[i] = targetPath;
            }
        }

        return orderedFiles;
    }

    /// <summary>
    /// Moves the first rebuilt file's named start to one second after the predecessor's end.
    /// Example: the predecessor ends at 500, so the start becomes 501. This applies in either
    /// direction, but only while the new start does not pass the file's own end.
    /// </summary>
    private List<string> AlignFirstBuiltFileToPreviousFile(
        List<string> builtFiles,
        HdbFileNameInfo? previousFile,
        ILogSink log)
    {
        if (builtFiles.Count == 0 || previousFile is null)
        {
            return builtFiles;
        }

        var result = builtFiles.ToList();
        if (!HdbFileNameInfo.TryParse(result[0], out var currentInfo) || currentInfo is null)
        {
            return result;
        }

        var desiredStartRaw = previousFile.EndTimeRaw + 1;
        if (desiredStartRaw == currentInfo.StartTimeRaw)
        {
            return result;
        }

        // The predecessor ends at or after this file's last second, so no valid start can be
        // named; the file is left unchanged.
        if (desiredStartRaw > currentInfo.EndTimeRaw)
        {
            log.Info($"  Anschluss an Vor-Datei nicht möglich: {Path.GetFileName(previousFile.FullPath)} endet nach {Path.GetFileName(result[0])}.");
            return result;
        }

        var oldFileName = Path.GetFileName(result[0]);
        var oldLocalRange = $"({currentInfo.StartTimeLocal:dd.MM.yyyy HH:mm:ss} - {currentInfo.EndTimeLocal:dd.MM.yyyy HH:mm:ss})";
        currentInfo.StartTimeRaw = desiredStartRaw;
        currentInfo.StartTimeLocal = HdbTimestampConverter.FromUtc1980(desiredStartRaw);
        var newLocalRange = $"({currentInfo.StartTimeLocal:dd.MM.yyyy HH:mm:ss} - {currentInfo.EndTimeLocal:dd.MM.yyyy HH:mm:ss})";
        var targetPath = Path.Combine(currentInfo.DirectoryPath, currentInfo.BuildFileName());
        if (string.Equals(result[0], targetPath, StringComparison.OrdinalIgnoreCase))
        {
            return result;
        }

        if (File.Exists(targetPath))
        {
            File.Delete(targetPath);
        }

        File.Move(result[0], targetPath);
        result[0] = targetPath;
        log.Info($"  Anschluss an Vor-Datei hergestellt: {oldFileName} {oldLocalRange} -> {Path.GetFileName(targetPath)} {newLocalRange}");
        return result;
    }

    /// <summary>
    /// Compresses up to the first 2048 records and divides the size by the count, never returning
    /// less than 1 byte.
    /// </summary>
    private double EstimateCompressedBytesPerRecord(List<HdbRecord> records)
    {
        var estimationRecordCount = Math.Min(records.Count, 2048);
        if (estimationRecordCount <= 0)
        {
            return Math.Max(1, HdbRecord.RecordSize * InitialCompressionRatio);
        }

        var sample = SerializeRecords(records, 0, estimationRecordCount);
        var sampleCompressedSize = _storage.GetCompressedSize(sample);
        return Math.Max(1, sampleCompressedSize / (double)estimationRecordCount);
    }

    /// <summary>
    /// Returns the inclusive end index and the record count of the chunk that starts at startIndex.
    /// </summary>
    private (int EndIndexInclusive, int RecordCount) FindChunkBounds(
        List<HdbRecord> records,
        int startIndex,
        double averageCompressedBytesPerRecord)
    {
        var remainingRecords = records.Count - startIndex;
        // With a single record left, the chunk is just that record.
        if (remainingRecords <= 1)
        {
            return (records.Count - 1, remainingRecords);
        }

        // Example: at 50 bytes per record, 500 × 1024 × 1.10 / 50 = 11264 records. The count is
        // clamped to between 1 and the records remaining.
        var initialEstimatedRecordCount = (int)Math.Round(TargetCompressedFileSizeBytes * ChunkFillFactor / Math.Max(1d, averageCompressedBytesPerRecord));
        var initialRecordCount = Math.Clamp(initialEstimatedRecordCount, 1, remainingRecords);
        var endIndex = startIndex + initialRecordCount - 1;
        // The chunk may grow past the estimate to include every record with the same timestamp as
        // its last one.
        endIndex = ExpandChunkEndIndexToSameTimestamp(records, endIndex);

        return (endIndex, endIndex - startIndex + 1);
    }

    /// <summary>
    /// Keeps records with equal timestamps in one file, so consecutive file names never share a
    /// boundary second.
    /// </summary>
    private static int ExpandChunkEndIndexToSameTimestamp(List<HdbRecord> records, int endIndex)
    {
        endIndex = Math.Min(endIndex, records.Count - 1);
        while (endIndex < records.Count - 1 && records[endIndex + 1].Time == records[endIndex].Time)
        {
            endIndex++;
        }

        return endIndex;
    }

    /// <summary>
    /// Pairs a record with its source file's corruption flag and path, which are used only as
    /// tie-breakers when picking among duplicates.
    /// </summary>
    private sealed record SourceRecord(HdbRecord Record, bool HasCorruption, string FilePath);
}
