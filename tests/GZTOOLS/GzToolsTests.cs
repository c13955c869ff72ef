/*
 * Round-trips 300000 seeded random bytes through GzTools.CompressFile and DecompressFile in a
 * unique temp folder. Both calls return null on success, and the restored file must equal the
 * input byte for byte.
 */
using System;
using System.IO;
using GZTOOLS;
using Xunit;

namespace Tests.GZTOOLS
{
    public class GzToolsTests
    {
        [Fact]
        public void CompressFile_then_DecompressFile_gives_the_same_bytes()
        {
            string dir = Path.Combine(Path.GetTempPath(), "gz_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var data = new byte[300000];
            new Random(7).NextBytes(data);
            File.WriteAllBytes(Path.Combine(dir, "a.bin"), data);

            Assert.Null(GzTools.CompressFile(Path.Combine(dir, "a.bin"), Path.Combine(dir, "a.gz")));
            Assert.Null(GzTools.DecompressFile(Path.Combine(dir, "a.gz"), Path.Combine(dir, "b.bin")));

            Assert.Equal(data, File.ReadAllBytes(Path.Combine(dir, "b.bin")));
            Directory.Delete(dir, true);
        }
    }
}
