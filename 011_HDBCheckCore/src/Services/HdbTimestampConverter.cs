/*
 * Converts seconds counted from BaseUtc into local time, returning DateTime.MinValue instead of
 * throwing when the conversion fails.
 */
using System;

namespace HDB_Check.Core.Services;

public static class HdbTimestampConverter
{
    private static readonly DateTime BaseUtc = new(1980, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static DateTime FromUtc1980(uint seconds)
    {
        try
        {
            return TimeZoneInfo.ConvertTimeFromUtc(BaseUtc.AddSeconds(seconds), TimeZoneInfo.Local);
        }
        catch
        {
            return DateTime.MinValue;
        }
    }
}
