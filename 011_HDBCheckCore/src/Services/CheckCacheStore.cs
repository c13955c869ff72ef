/*
 * Stores each device's check results as gzip-compressed JSON under a per-run timestamped folder,
 * and reads them back only while the stored fingerprint still matches. CreateCacheRoot makes the
 * run folder and prunes older ones. SaveDeviceCache then writes one file per DS/GR pair into it.
 * LoadDeviceCache returns null for a missing path or a fingerprint mismatch, so the caller must
 * recompute.
 */
using System.IO.Compression;
using System.Text.Json;
using System.Text.Json.Serialization;
using HDB_Check.Core.Models;

namespace HDB_Check.Core.Services;

internal sealed class DeviceCheckCache
{
    public required string Fingerprint { get; init; }
    public required string DevicePath { get; init; }
    public required List<CachedFileRecords> Files { get; init; }
}

internal sealed class CachedFileRecords
{
    public required string FilePath { get; init; }
    public required bool HasCorruption { get; init; }
    public required List<HdbRecord> ValidRecords { get; init; }
}

internal static class CheckCacheStore
{
    /// <summary>
    /// Named floating-point literals let NaN or infinity values inside records serialize and read
    /// back instead of throwing.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = false,
        NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
    };

    public static string CreateCacheRoot(string hdbRootPath)
    {
        // The folder name has one-second resolution, so two calls within the same second share one
        // folder.
        var root = Path.Combine(
            hdbRootPath,
            "HDBCHECK_TMP",
            "CHECKCACHE",
            DateTime.Now.ToString("yyyyMMdd_HHmmss"));
        Directory.CreateDirectory(root);
        // Pruning runs after the new folder exists, so that folder counts toward the kept set.
        CleanupOldCacheRoots(
            Path.Combine(hdbRootPath, "HDBCHECK_TMP", "CHECKCACHE"),
            root);
        return root;
    }

    public static string SaveDeviceCache(
        string cacheRoot,
        string fingerprint,
        string devicePath,
        ushort dsId,
        ushort grId,
        IEnumerable<CachedFileRecords> files)
    {
        Directory.CreateDirectory(cacheRoot);
        // Both ids are formatted as two-digit hex, so dsId 10 and grId 3 give DS0A_GR03.json.gz.
        // Saving the same pair again overwrites that file.
        var path = Path.Combine(cacheRoot, $"DS{dsId:X2}_GR{grId:X2}.json.gz");

        var payload = new DeviceCheckCache
        {
            Fingerprint = fingerprint,
            DevicePath = devicePath,
            Files = files.ToList()
        };

        // The gzip stream is disposed before the file stream, which flushes the compressed trailer
        // before the file closes.
        using var fileStream = File.Create(path);
        using var gzip = new GZipStream(fileStream, CompressionLevel.Optimal);
        JsonSerializer.Serialize(gzip, payload, JsonOptions);
        return path;
    }

    public static DeviceCheckCache? LoadDeviceCache(string? cachePath, string fingerprint)
    {
        if (string.IsNullOrWhiteSpace(cachePath) || !File.Exists(cachePath))
        {
            return null;
        }

        using var fileStream = File.OpenRead(cachePath);
        using var gzip = new GZipStream(fileStream, CompressionMode.Decompress);
        var cache = JsonSerializer.Deserialize<DeviceCheckCache>(gzip, JsonOptions);
        // The check uses an ordinal comparison, so any change to the fingerprint discards the
        // whole device cache. A corrupt file is not caught here.
        if (cache is null || !string.Equals(cache.Fingerprint, fingerprint, StringComparison.Ordinal))
        {
            return null;
        }

        return cache;
    }

    private static void CleanupOldCacheRoots(string cacheBaseRoot, string currentRoot)
    {
        if (!Directory.Exists(cacheBaseRoot))
        {
            return;
        }

        // The timestamp names sort chronologically, so the three names that sort last are the
        // newest. The current root is also spared even if it is not among them.
        var keep = Directory
            .EnumerateDirectories(cacheBaseRoot)
            .Select(path => new DirectoryInfo(path))
            .OrderByDescending(x => x.Name, StringComparer.OrdinalIgnoreCase)
            .Take(3)
            .Select(x => x.FullName)
            .ToHashSet(StringComparer.OrdinalIgnoreCase);

        foreach (var path in Directory.EnumerateDirectories(cacheBaseRoot))
        {
            if (keep.Contains(path) || string.Equals(path, currentRoot, StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }

            // Deletion failures are ignored, and that folder is tried again on a later run.
            try
            {
                Directory.Delete(path, recursive: true);
            }
            catch
            {
                // best effort
            }
        }
    }
}
