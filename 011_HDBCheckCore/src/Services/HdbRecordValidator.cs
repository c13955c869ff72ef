/*
 * Checks decoded HDB records against expected device ids and time windows; the analyzer uses the
 * strict test for aligned parsing and the loose one for byte-by-byte recovery.
 */
using HDB_Check.Core.Models;

namespace HDB_Check.Core.Services;

public static class HdbRecordValidator
{
    /// <summary>
    /// The top byte of an id is the DS id and the next byte the GR id: 0x070C0000 gives 7 and 12.
    /// </summary>
    public static byte GetDsId(uint id) => (byte)((id >> 24) & 0xFF);

    public static byte GetGrId(uint id) => (byte)((id >> 16) & 0xFF);

    public static bool IsStrictValid(HdbRecord record, HdbFileNameInfo info)
    {
        return record.Time >= info.StartTimeRaw
               && record.Time <= info.EndTimeRaw
               && GetDsId(record.Id) == info.DsId
               && GetGrId(record.Id) == info.GrId;
    }

    public static bool IsLooseValid(HdbRecord record, ushort dsId, ushort grId)
    {
        if (GetDsId(record.Id) != dsId || GetGrId(record.Id) != grId)
        {
            return false;
        }

        var timestamp = HdbTimestampConverter.FromUtc1980(record.Time);
        if (timestamp == DateTime.MinValue)
        {
            return false;
        }

        return timestamp <= DateTime.Now.AddDays(1);
    }
}
