/*
 * Gzip-backed storage: reading decompresses a whole file into memory, while writing and size
 * measurement compress at the optimal level and return the compressed byte count.
 */
using System.IO;
using System.IO.Compression;
using HDB_Check.Core;

namespace HDB_Check.Infrastructure.Compression;

public sealed class GZipHdbStorage : IHdbStorage
{
    public byte[] ReadCompressedBytes(string path)
    {
        using var fileStream = File.OpenRead(path);
        using var gzipStream = new GZipStream(fileStream, CompressionMode.Decompress);
        using var resultStream = new MemoryStream();

        gzipStream.CopyTo(resultStream);
        return resultStream.ToArray();
    }

    public int WriteCompressedBytes(string path, byte[] data)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path) ?? ".");

        using var fileStream = File.Create(path);
        // Disposing the gzip stream at the end of this block flushes its final block and footer
        // into the file; leaveOpen keeps fileStream open so its Length can be read.
        using (var gzipStream = new GZipStream(fileStream, CompressionLevel.Optimal, leaveOpen: true))
        {
            gzipStream.Write(data, 0, data.Length);
        }

        // checked throws OverflowException instead of wrapping if the length exceeds int range.
        return checked((int)fileStream.Length);
    }

    public int GetCompressedSize(byte[] data)
    {
        using var ms = new MemoryStream();
        using (var gzip = new GZipStream(ms, CompressionLevel.Optimal, leaveOpen: true))
        {
            gzip.Write(data, 0, data.Length);
        }

        return checked((int)ms.Length);
    }
}
