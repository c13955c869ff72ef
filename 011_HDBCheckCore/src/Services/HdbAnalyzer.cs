/*
 * Scans device folders two levels below an HDB root for T*.GZ files. It checks each file's records
 * against the time range and device ids taken from its name, and reports gaps, overlaps,
 * corruption and small files per device. AnalyzeAsync runs the whole check on a pool thread:
 * optional deletion of old files, enumeration, per-file AnalyzeFile calls in name order,
 * continuity checks between in-range files, and a cache write for devices needing repair.
 * AnalyzeFile reads bytes through the injected storage, parses aligned records strictly and falls
 * back to RecoverValidRecords' byte-by-byte scan.
 */
using HDB_Check.Core.Models;

namespace HDB_Check.Core.Services;

public sealed class HdbAnalyzer : IHdbAnalyzer
{
    /// <summary>
    /// Source of raw file bytes; the only instance state, used solely by AnalyzeFile.
    /// </summary>
    private readonly IHdbStorage _storage;

    public HdbAnalyzer(IHdbStorage storage)
    {
        _storage = storage;
    }

    public async Task<CheckResult> AnalyzeAsync(
        CheckRequest request,
        ILogSink log,
        CancellationToken cancellationToken,
        Action<CheckProgressInfo>? progressCallback = null)
    {
        // The whole check runs synchronously inside Task.Run; the token is checked before each
        // device and each file, so cancellation takes effect between files, not in the middle of
        // one.
        return await Task.Run(() =>
        {
            var devices = new List<DeviceCheckResult>();

            if (!Directory.Exists(request.HdbRootPath))
            {
                throw new DirectoryNotFoundException($"HDB path not found: {request.HdbRootPath}");
            }

            // Files that end before the cutoff day are deleted before the check starts.
            if (request.DeleteOldFilesBeforeCheckEnabled)
            {
                // Files whose names do not parse are never deleted, and a file ending on the
                // cutoff day itself is kept because the date comparison is strictly less-than.
                foreach (var oldFile in EnumerateDevicePaths(request.HdbRootPath).SelectMany(static path => Directory.GetFiles(path, "T*.GZ")).ToList())
                {
                    if (HdbFileNameInfo.TryParse(oldFile, out var oldInfo) && oldInfo!.EndTimeLocal.Date < request.DeleteOldFilesBeforeCheckDate.Date)
                    {
                        File.Delete(oldFile);
                        log.Info($"Alte Datei gelöscht: {oldFile}");
                    }
                }
            }

            var cacheRootPath = CheckCacheStore.CreateCacheRoot(request.HdbRootPath);
            // Device folders and file lists are gathered after the deletion step, so deleted files
            // are neither counted nor analysed; files are sorted by name case-insensitively, and
            // this order is the one the gap and overlap checks follow.
            var deviceDirs = EnumerateDevicePaths(request.HdbRootPath).ToList();
            var filesPerDevice = deviceDirs.ToDictionary(
                static path => path,
                static path => Directory
                    .EnumerateFiles(path, "T*.GZ", SearchOption.TopDirectoryOnly)
                    .OrderBy(static filePath => filePath, StringComparer.OrdinalIgnoreCase)
                    .ToList(),
                StringComparer.OrdinalIgnoreCase);
            // Clamped to at least 1 so a root with no files still divides safely; the first call
            // reports 0% with no ETA.
            var totalFiles = Math.Max(1, filesPerDevice.Sum(x => x.Value.Count));
            var completedFiles = 0;
            var checkStartedAt = DateTime.UtcNow;
            ReportProgress(totalFiles, completedFiles, checkStartedAt, progressCallback);

            foreach (var devicePath in deviceDirs)
            {
                cancellationToken.ThrowIfCancellationRequested();

                var deviceFiles = filesPerDevice[devicePath];
                // A device folder without T*.GZ files produces no result entry at all.
                if (deviceFiles.Count == 0)
                {
                    continue;
                }

                // Ids come from the first file's name when it parses, otherwise from the
                // DS_ID_/GR_ID_ folder names; these ids drive the loose validation used during
                // recovery.
                var deviceInfo = HdbFileNameInfo.TryParse(deviceFiles[0], out var parsed) ? parsed : null;
                var device = new DeviceCheckResult
                {
                    DevicePath = devicePath,
                    DsId = deviceInfo?.DsId ?? ParseDeviceId(devicePath, "DS_ID_"),
                    GrId = deviceInfo?.GrId ?? ParseDeviceId(devicePath, "GR_ID_"),
                    Files = new List<FileScanResult>(),
                    Issues = new List<string>(),
                    DeleteCandidates = new List<string>()
                };
                var analyzedFiles = new List<AnalyzedFileData>();

                log.Info($"Prüfe Gerät {device.GrId:D2} von DS {device.DsId:D2} in {devicePath}");

                FileScanResult? previousSelected = null;
                foreach (var filePath in deviceFiles)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    var analyzed = AnalyzeFile(filePath, device.DsId, device.GrId, request);
                    var scan = analyzed.Scan;
                    analyzedFiles.Add(analyzed);
                    device.Files.Add(scan);
                    foreach (var issue in scan.Issues)
                    {
                        var logLine = $"  {Path.GetFileName(filePath)}: {issue}";
                        device.Issues.Add(logLine);
                        log.Info(logLine);
                    }

                    if (scan.IsDeleteCandidate)
                    {
                        device.DeleteCandidates.Add(filePath);
                    }

                    // Every file advances progress, including invalid or out-of-range ones,
                    // because totalFiles counted all of them.
                    completedFiles++;
                    ReportProgress(totalFiles, completedFiles, checkStartedAt, progressCallback);

                    // Only in-range files with a parsed name take part in the continuity check, so
                    // previousSelected skips over files outside the range.
                    if (!scan.InSelectedRange || scan.FileInfo == null)
                    {
                        continue;
                    }

                    if (previousSelected?.FileInfo != null)
                    {
                        // Raw times are widened to long so a file starting before the previous one
                        // ends gives a negative gap instead of wrapping as uint. A gap of exactly
                        // 1 is contiguous: previous end 1000, next start 1001. Start 1005 reports
                        // a 5-second gap; start 1000 gives gap 0, reported as a 1-second overlap,
                        // and start 998 as 3 seconds.
                        var gap = (long)scan.FileInfo.StartTimeRaw - (long)previousSelected.FileInfo.EndTimeRaw;
                        if (gap > 1)
                        {
                            var issue = $"  Lücke zwischen {previousSelected.FileInfo.FileName} und {scan.FileInfo.FileName} ({gap} Sek.)";
                            device.Issues.Add(issue);
                            log.Info(issue);
                        }
                        else if (gap <= 0)
                        {
                            var issue = $"  Überschneidung zwischen {previousSelected.FileInfo.FileName} und {scan.FileInfo.FileName} ({Math.Abs(gap) + 1} Sek.)";
                            device.Issues.Add(issue);
                            log.Info(issue);
                        }
                    }

                    previousSelected = scan;
                }

                // Continuity was checked in file-name order, but the summary range uses the
                // in-range files re-sorted by start time, taking the first start and the last
                // file's end.
                var selectedFiles = device.Files
                    .Where(x => x.InSelectedRange && x.FileInfo != null)
                    .ToList();
                var selectedInfos = selectedFiles
                    .Select(x => x.FileInfo)
                    .OrderBy(x => x.StartTimeRaw)
                    .ToList();

                var hasSmallIntermediateFiles = HasSmallIntermediateFiles(selectedFiles);
                // Any issue, including per-file corruption or read errors copied in above, marks
                // the device for repair; small intermediate files alone do so too.
                var needsRepair = device.Issues.Count > 0 || hasSmallIntermediateFiles;
                device.HasSmallIntermediateFiles = hasSmallIntermediateFiles;
                device.NeedsRepair = needsRepair;
                if (needsRepair)
                {
                    // Only devices needing repair get a cache file, and only files that yielded at
                    // least one valid record go into it, tagged with the request fingerprint.
                    device.CacheFilePath = CheckCacheStore.SaveDeviceCache(
                        cacheRootPath,
                        CheckFingerprintBuilder.Build(request),
                        device.DevicePath,
                        device.DsId,
                        device.GrId,
                        analyzedFiles
                            .Where(x => x.ValidRecords.Count > 0)
                            .Select(x => new CachedFileRecords
                            {
                                FilePath = x.Scan.FilePath,
                                HasCorruption = x.Scan.HasCorruption,
                                ValidRecords = x.ValidRecords
                            }));
                }

                // Any entry in device.Issues yields FEHLER whatever the coverage; with no issues
                // the text depends on whether in-range files exist and whether small intermediate
                // files were found.
                var resultSummary = device.Issues.Count == 0
                    ? selectedInfos.Count > 0
                        ? hasSmallIntermediateFiles
                            ? $"WARNUNG! Lückenlos von {selectedInfos[0]!.StartTimeLocal:dd.MM.yyyy HH:mm:ss} bis {selectedInfos[^1]!.EndTimeLocal:dd.MM.yyyy HH:mm:ss}, aber kleine Dateien vorhanden"
                            : $"OK! Lückenlos von {selectedInfos[0]!.StartTimeLocal:dd.MM.yyyy HH:mm:ss} bis {selectedInfos[^1]!.EndTimeLocal:dd.MM.yyyy HH:mm:ss}"
                        : hasSmallIntermediateFiles
                            ? "WARNUNG! Kleine Dateien vorhanden"
                            : "WARNUNG! Keine Dateien im Zeitbereich!"
                    : "FEHLER!";
                // The __DEVICE_RESULT__| prefix sets the summary line apart from ordinary log
                // text.
                log.Info($"__DEVICE_RESULT__|{resultSummary}");

                devices.Add(device);
            }

            return new CheckResult
            {
                Request = request,
                StartedAt = DateTime.Now,
                FinishedAt = DateTime.Now,
                Devices = devices,
                GlobalMessages = new List<string>(),
                Fingerprint = CheckFingerprintBuilder.Build(request),
                CacheRootPath = cacheRootPath
            };
        }, cancellationToken);
    }

    /// <summary>
    /// True if any in-range file other than the one with the latest start is under 256,000 bytes on
    /// disk; false for zero or one file, and files missing from disk are skipped rather than
    /// counted.
    /// </summary>
    private static bool HasSmallIntermediateFiles(IReadOnlyList<FileScanResult> selectedFiles)
    {
        if (selectedFiles.Count <= 1)
        {
            return false;
        }

        var orderedFiles = selectedFiles
            .Where(static x => x.FileInfo != null)
            .OrderBy(static x => x.FileInfo!.StartTimeRaw)
            .ToList();

        for (var i = 0; i < orderedFiles.Count - 1; i++)
        {
            var path = orderedFiles[i].FilePath;
            if (!File.Exists(path))
            {
                continue;
            }

            var length = new FileInfo(path).Length;
            if (length < 256_000)
            {
                return true;
            }
        }

        return false;
    }

    private static void ReportProgress(int totalFiles, int completedFiles, DateTime startedAt, Action<CheckProgressInfo>? progressCallback)
    {
        if (progressCallback == null || totalFiles <= 0)
        {
            return;
        }

        // Percent stays at most 99 until every file is done, so rounding never shows completion
        // early: 199 of 200 rounds 99.5 to 100 but reports 99, and only 200 of 200 reports 100.
        var boundedCompleted = Math.Min(completedFiles, totalFiles);
        var percent = Math.Min(99, (int)Math.Round(boundedCompleted * 100d / totalFiles));
        if (boundedCompleted >= totalFiles)
        {
            percent = 100;
        }

        TimeSpan? eta = null;
        if (boundedCompleted > 0 && boundedCompleted < totalFiles)
        {
            var elapsed = DateTime.UtcNow - startedAt;
            var remainingItems = totalFiles - boundedCompleted;
            // ETA scales elapsed time by remaining over completed: 10 files done in 20 s with 30
            // left gives 60 s. It stays null before the first file and after the last.
            eta = TimeSpan.FromTicks((long)(elapsed.Ticks * (remainingItems / (double)boundedCompleted)));
        }

        progressCallback(new CheckProgressInfo(percent, eta));
    }

    /// <summary>
    /// Lazily yields every GR_ID_* folder inside every DS_ID_* folder inside any first-level folder
    /// of the root; folders at other depths are not considered.
    /// </summary>
    private static IEnumerable<string> EnumerateDevicePaths(string hdbRootPath)
    {
        foreach (var plantPath in Directory.EnumerateDirectories(hdbRootPath))
        {
            foreach (var dsPath in Directory.EnumerateDirectories(plantPath, "DS_ID_*", SearchOption.TopDirectoryOnly))
            {
                foreach (var devicePath in Directory.EnumerateDirectories(dsPath, "GR_ID_*", SearchOption.TopDirectoryOnly))
                {
                    yield return devicePath;
                }
            }
        }
    }

    private static ushort ParseDeviceId(string devicePath, string prefix)
    {
        // Takes the first path segment starting with the prefix, case-insensitively, anywhere in
        // the path, including segments of the root itself.
        var folderName = devicePath
            .Split([Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar], StringSplitOptions.RemoveEmptyEntries)
            .FirstOrDefault(x => x.StartsWith(prefix, StringComparison.OrdinalIgnoreCase));

        if (folderName is null)
        {
            return 0;
        }

        var raw = folderName[prefix.Length..];
        // For prefix GR_ID_ and segment GR_ID_12 the text 12 parses to 12; a missing segment or a
        // non-numeric or out-of-range suffix yields 0.
        return ushort.TryParse(raw, out var value) ? value : (ushort)0;
    }

    private AnalyzedFileData AnalyzeFile(string filePath, ushort dsId, ushort grId, CheckRequest request)
    {
        var issues = new List<string>();
        var validRecords = new List<HdbRecord>();
        var invalidRecordCount = 0;

        // An unparseable name is reported as unreadable and corrupt, is never in range or a delete
        // candidate, and its bytes are not read.
        if (!HdbFileNameInfo.TryParse(filePath, out var fileInfo) || fileInfo == null)
        {
            issues.Add("Dateiname ungueltig.");
            return new AnalyzedFileData(new FileScanResult
            {
                FilePath = filePath,
                FileInfo = null,
                InSelectedRange = false,
                IsDeleteCandidate = false,
                IsReadable = false,
                HasCorruption = true,
                ValidRecordCount = 0,
                InvalidRecordCount = 0,
                Issues = issues
            }, validRecords);
        }

        // Only a lower bound applies: a file is in range when it ends on or after the start day,
        // and every file is in range when no start date is given.
        var inSelectedRange =
            (request.StartDate == null || fileInfo.EndTimeLocal.Date >= request.StartDate.Value.Date);

        var isDeleteCandidate = request.DeleteNewerThanEnabled && fileInfo.StartTimeLocal.Date > request.DeleteNewerThanDate.Date;
        // Files neither in range nor due for deletion are not read and are reported readable and
        // uncorrupted with zero records.
        if (!inSelectedRange && !isDeleteCandidate)
        {
            return new AnalyzedFileData(Build(filePath, fileInfo, inSelectedRange, isDeleteCandidate, true, false, 0, 0, issues), validRecords);
        }

        try
        {
            var bytes = _storage.ReadCompressedBytes(filePath);
            // Fewer bytes than one record, including an empty read, count as unreadable corruption
            // with no records.
            if (bytes.Length < HdbRecord.RecordSize)
            {
                issues.Add("Datei enthaelt keine vollstaendigen HDB-Datensaetze.");
                return new AnalyzedFileData(Build(filePath, fileInfo, inSelectedRange, isDeleteCandidate, false, true, 0, 0, issues), validRecords);
            }

            // Reads records at fixed record-sized offsets and checks them strictly against the
            // file name's time range and ids; trailing bytes shorter than a record are ignored.
            for (var offset = 0; offset + HdbRecord.RecordSize <= bytes.Length; offset += HdbRecord.RecordSize)
            {
                var record = HdbRecord.FromBytes(bytes.AsSpan(offset, HdbRecord.RecordSize));
                if (HdbRecordValidator.IsStrictValid(record, fileInfo))
                {
                    validRecords.Add(record);
                    continue;
                }

                invalidRecordCount++;
            }

            // Recovery runs when nothing or not everything parsed strictly, and its result
            // replaces the strict records only if it found more of them.
            if (validRecords.Count == 0 || invalidRecordCount > 0)
            {
                var recoveredValid = RecoverValidRecords(bytes, fileInfo, dsId, grId);
                if (recoveredValid.Count > validRecords.Count)
                {
                    validRecords = recoveredValid;
                }
            }

            // Sorting and de-duplicating on (Time, Id) keeps one record per key, whichever pass
            // produced the list.
            validRecords = validRecords
                .OrderBy(x => x.Time)
                .ThenBy(x => x.Id)
                .DistinctBy(x => (x.Time, x.Id))
                .ToList();

            // Corruption is decided by the strict pass alone, so a file still counts as corrupt
            // even when recovery found every record.
            var hasCorruption = invalidRecordCount > 0;
            if (hasCorruption)
            {
                issues.Add($"Korruption erkannt, {validRecords.Count} gueltige Datensaetze konnten gelesen werden.");
            }

            // A raw start time of 0 or 1 is replaced by the first valid record's time; this
            // changes the file info object itself, so the later gap checks and summary see the
            // corrected start.
            if (fileInfo.StartTimeRaw <= 1 && validRecords.Count > 0)
            {
                fileInfo.StartTimeRaw = validRecords[0].Time;
                fileInfo.StartTimeLocal = HdbTimestampConverter.FromUtc1980(validRecords[0].Time);
            }

            return new AnalyzedFileData(Build(filePath, fileInfo, inSelectedRange, isDeleteCandidate, true, hasCorruption, validRecords.Count, invalidRecordCount, issues), validRecords);
        }
        catch (Exception ex)
        {
            // Any exception while reading or parsing becomes a read-error issue, and the scan
            // reports the file unreadable and corrupt with zero record counts.
            issues.Add("Lesefehler: " + ex.Message);
            return new AnalyzedFileData(Build(filePath, fileInfo, inSelectedRange, isDeleteCandidate, false, true, 0, 0, issues), validRecords);
        }
    }

    private static FileScanResult Build(
        string filePath,
        HdbFileNameInfo fileInfo,
        bool inSelectedRange,
        bool isDeleteCandidate,
        bool isReadable,
        bool hasCorruption,
        int validRecordCount,
        int invalidRecordCount,
        List<string> issues)
    {
        return new FileScanResult
        {
            FilePath = filePath,
            FileInfo = fileInfo,
            InSelectedRange = inSelectedRange,
            IsDeleteCandidate = isDeleteCandidate,
            IsReadable = isReadable,
            HasCorruption = hasCorruption,
            ValidRecordCount = validRecordCount,
            InvalidRecordCount = invalidRecordCount,
            Issues = issues
        };
    }

    private static List<HdbRecord> RecoverValidRecords(byte[] bytes, HdbFileNameInfo fileInfo, ushort dsId, ushort grId)
    {
        var dedup = new Dictionary<(uint Time, uint Id), HdbRecord>();
        // Slides one byte at a time so records not aligned to record boundaries can still be
        // found; each candidate is checked with loose validity against the device's ids rather
        // than the file's time range.
        for (var offset = 0; offset + HdbRecord.RecordSize <= bytes.Length; offset++)
        {
            var record = HdbRecord.FromBytes(bytes.AsSpan(offset, HdbRecord.RecordSize));
            if (!HdbRecordValidator.IsLooseValid(record, dsId, grId))
            {
                continue;
            }

            // An end time of 0 or 1 disables the upper bound; otherwise records after the file's
            // end are dropped. No lower bound is applied.
            if (fileInfo.EndTimeRaw > 1 && record.Time > fileInfo.EndTimeRaw)
            {
                continue;
            }

            // A later offset with the same time and id overwrites an earlier one, so each key
            // appears once.
            dedup[(record.Time, record.Id)] = record;
        }

        return dedup.Values
            .OrderBy(x => x.Time)
            .ThenBy(x => x.Id)
            .ToList();
    }

    /// <summary>
    /// Pairs a file's scan summary with its records so the device cache can be written after all
    /// files are analysed.
    /// </summary>
    private sealed record AnalyzedFileData(FileScanResult Scan, List<HdbRecord> ValidRecords);
}
