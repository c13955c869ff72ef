/*
 * Builds a text fingerprint from the root path, the date and flag options, and one line per T*.GZ
 * file giving its path, size and UTC write ticks, sorted ordinally. Any change to the inputs or
 * options gives a different string.
 */
using HDB_Check.Core.Models;

namespace HDB_Check.Core.Services;

public static class CheckFingerprintBuilder
{
    public static string Build(CheckRequest request)
    {
        // A missing root adds no file lines instead of throwing.
        var files = Directory.Exists(request.HdbRootPath)
            ? Directory
                .EnumerateFiles(request.HdbRootPath, "T*.GZ", SearchOption.AllDirectories)
                .Select(path =>
                {
                    var info = new FileInfo(path);
                    return $"{path}|{info.Length}|{info.LastWriteTimeUtc.Ticks}";
                })
                .OrderBy(x => x, StringComparer.OrdinalIgnoreCase)
        : Enumerable.Empty<string>();

        // A missing start date is written as "-".
        return string.Join(
                Environment.NewLine,
                request.HdbRootPath,
                request.StartDate?.ToString("yyyy-MM-dd") ?? "-",
                request.DeleteNewerThanEnabled.ToString(),
                request.DeleteNewerThanDate.ToString("yyyy-MM-dd"),
                request.AdjustFileNamesForGaps.ToString(),
                string.Join(Environment.NewLine, files));
    }
}
