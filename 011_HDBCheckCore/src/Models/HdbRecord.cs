/*
 * Packs a value, id, time and status into a fixed 17-byte layout and reads it back; FromBytes
 * reads the same offsets that ToBytes writes.
 */
namespace HDB_Check.Core.Models;

/// <summary>
/// One binary record (17 bytes, no alignment padding).
/// Offsets: 0–7 double, 8–11 uint32, 12–15 uint32, 16 byte.
/// </summary>
public readonly record struct HdbRecord(double Value, uint Id, uint Time, byte Status)
{
    public const int BinarySize = 17;
    public const int RecordSize = BinarySize;

    public byte[] ToBytes()
    {
        var buf = new byte[BinarySize];
        // BitConverter uses the host's byte order, so the bytes round-trip only between hosts of
        // the same endianness.
        BitConverter.GetBytes(Value).CopyTo(buf, 0);
        BitConverter.GetBytes(Id).CopyTo(buf, 8);
        BitConverter.GetBytes(Time).CopyTo(buf, 12);
        buf[16] = Status;
        return buf;
    }

    public static HdbRecord FromBytes(ReadOnlySpan<byte> data)
    {
        // The span needs at least 17 bytes, or it throws. Bytes past index 16 are ignored.
        return new HdbRecord(
            BitConverter.ToDouble(data.Slice(0, 8)),
            BitConverter.ToUInt32(data.Slice(8, 4)),
            BitConverter.ToUInt32(data.Slice(12, 4)),
            data[16]);
    }
}
