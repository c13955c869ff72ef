/*
 * Parses and rebuilds fixed-width file names. The layout is 'T', two hex digits of DsId, two of
 * GrId, eight of start seconds, eight of end seconds, then two more characters, with a .GZ
 * extension. TryParse fills raw and local times through HdbTimestampConverter, and BuildFileName
 * writes the raw values back.
 */
using System.Globalization;
using HDB_Check.Core.Services;

namespace HDB_Check.Core.Models;

public sealed class HdbFileNameInfo
{
    public required string FullPath { get; init; }
    public required string FileName { get; init; }
    public required string DirectoryPath { get; init; }
    public required ushort DsId { get; init; }
    public required ushort GrId { get; init; }
    /// <summary>
    /// The time properties are set rather than init, so they can change after parsing.
    /// BuildFileName reads only the raw values.
    /// </summary>
    public required uint StartTimeRaw { get; set; }
    public required uint EndTimeRaw { get; set; }
    public required DateTime StartTimeLocal { get; set; }
    public required DateTime EndTimeLocal { get; set; }

    public string BuildFileName()
    {
        // For example, DsId 0x1A, GrId 0x02, start 0x10 and end 0x20 give T1A020000001000000020
        // followed by 00.GZ, which is 23 characters before the extension.
        return $"T{DsId:X2}{GrId:X2}{StartTimeRaw:X8}{EndTimeRaw:X8}00.GZ";
    }

    public static bool TryParse(string fullPath, out HdbFileNameInfo? info)
    {
        info = null;
        var fileName = Path.GetFileName(fullPath);
        var baseName = Path.GetFileNameWithoutExtension(fullPath);
        // The last two of the 23 characters are never parsed, so any characters there are
        // accepted.
        if (!fileName.EndsWith(".GZ", StringComparison.OrdinalIgnoreCase) || baseName.Length != 23 || baseName[0] != 'T')
        {
            return false;
        }

        if (!ushort.TryParse(baseName.Substring(1, 2), NumberStyles.HexNumber, null, out var dsId)
            || !ushort.TryParse(baseName.Substring(3, 2), NumberStyles.HexNumber, null, out var grId)
            || !uint.TryParse(baseName.Substring(5, 8), NumberStyles.HexNumber, null, out var start)
            || !uint.TryParse(baseName.Substring(13, 8), NumberStyles.HexNumber, null, out var end))
        {
            return false;
        }

        var startTime = HdbTimestampConverter.FromUtc1980(start);
        var endTime = HdbTimestampConverter.FromUtc1980(end);
        // MinValue is the converter's failure signal, so a name whose times cannot convert is
        // rejected. Start is not required to precede end.
        if (startTime == DateTime.MinValue || endTime == DateTime.MinValue)
        {
            return false;
        }

        info = new HdbFileNameInfo
        {
            FullPath = fullPath,
            FileName = fileName,
            DirectoryPath = Path.GetDirectoryName(fullPath) ?? string.Empty,
            DsId = dsId,
            GrId = grId,
            StartTimeRaw = start,
            EndTimeRaw = end,
            StartTimeLocal = startTime,
            EndTimeLocal = endTime,
        };
        return true;
    }
}
