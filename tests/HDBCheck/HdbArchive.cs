using System;
using System.IO;
using System.IO.Compression;
using HDB_Check.Core.Models;

namespace Tests.HDBCheck
{
    /// <summary>
    /// A generated HDB archive in a temp folder: &lt;root&gt;/ANLAGE/DS_ID_n/GR_ID_m/T….GZ, gzip of 17-byte records.
    /// </summary>
    internal sealed class HdbArchive : IDisposable
    {
        // Random doubles compress badly: 30,000 records make a file above the 256,000-byte small-file limit.
        public const int Large = 30000;
        private static readonly DateTime Base = new DateTime(1980, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public string Root { get; } = Path.Combine(Path.GetTempPath(), "hdb_" + Guid.NewGuid().ToString("N"));

        public static uint Raw(DateTime utc) => (uint)(utc - Base).TotalSeconds;

        public static string Local(uint raw) => Base.AddSeconds(raw).ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss");

        public static string Name(int ds, int gr, uint start, uint end) => $"T{ds:X2}{gr:X2}{start:X8}{end:X8}00.GZ";

        /// <summary>
        /// Device 1/1 is sound (a large file, then a small last one); device 1/2 has a small intermediate file and
        /// a gap of 100 missing seconds.
        /// </summary>
        public static HdbArchive Sample()
        {
            var archive = new HdbArchive();
            var start = Raw(new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc));
            archive.Write(1, 1, archive.Write(1, 1, start, Large), 1000);
            var next = archive.Write(1, 2, archive.Write(1, 2, start, Large), 500);
            archive.Write(1, 2, next + 100, 1000);
            return archive;
        }

        public string Device(int ds, int gr) => Path.Combine(Root, "ANLAGE", "DS_ID_" + ds, "GR_ID_" + gr);

        public CheckRequest Request() => new CheckRequest(Root, null, false, default, false, default, false);

        /// <summary>
        /// Writes one file of <paramref name="count"/> records, one a second from <paramref name="start"/>, and
        /// returns the second after its end; the values are random unless <paramref name="value"/> is given.
        /// </summary>
        public uint Write(int ds, int gr, uint start, int count, double? value = null)
        {
            Directory.CreateDirectory(Device(ds, gr));
            var end = start + (uint)count - 1;
            var random = new Random((int)start);
            using (var gzip = new GZipStream(File.Create(Path.Combine(Device(ds, gr), Name(ds, gr, start, end))), CompressionLevel.Optimal))
            using (var writer = new BinaryWriter(gzip))
            {
                for (uint time = start; time <= end; time++)
                {
                    writer.Write(value ?? random.NextDouble());
                    writer.Write((uint)(ds << 24 | gr << 16 | 1));
                    writer.Write(time);
                    writer.Write((byte)0);
                }
            }

            return end + 1;
        }

        public void Dispose() => Directory.Delete(Root, true);
    }
}
