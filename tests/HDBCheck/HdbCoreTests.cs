/*
 * Calls HdbAnalyzer and HdbRepairService directly on GZipHdbStorage, with an in-memory log in
 * place of the app's sink. The order is analyze, then repair using that analysis result, then
 * analyze again to see what the repair left on disk. Archives come from HdbArchive, and the
 * expected texts are built from the names and raw times of the files it wrote.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using HDB_Check.Core;
using HDB_Check.Core.Services;
using HDB_Check.Infrastructure.Compression;
using Xunit;

namespace Tests.HDBCheck
{
    public class HdbCoreTests
    {
        /// <summary>
        /// Routes Error into Info, so errors and infos share one list in arrival order. The lock
        /// keeps concurrent calls from interleaving inside List.Add.
        /// </summary>
        private sealed class Log : ILogSink
        {
            public readonly List<string> Lines = new List<string>();

            public void Info(string message)
            {
                lock (Lines) Lines.Add(message);
            }

            public void Error(string message) => Info(message);
        }

        [Fact]
        public async Task AnalyzeAsync_names_the_faults_and_the_device_that_needs_repair()
        {
            using (var archive = HdbArchive.Sample())
            {
                var log = new Log();
                var result = await new HdbAnalyzer(new GZipHdbStorage()).AnalyzeAsync(archive.Request(), log, CancellationToken.None);

                var sound = result.Devices.Single(x => x.GrId == 1);
                var faulty = result.Devices.Single(x => x.GrId == 2);
                Assert.False(sound.NeedsRepair);
                Assert.True(faulty.NeedsRepair);
                Assert.True(faulty.HasSmallIntermediateFiles);
                var names = faulty.Files.Select(x => x.FileInfo.FileName).ToList();
                // The second file ends at next − 1 and the third starts at next + 100, so the gap
                // between them is 101 seconds.
                Assert.Equal($"  Lücke zwischen {names[1]} und {names[2]} (101 Sek.)", Assert.Single(faulty.Issues));
                var first = sound.Files[0].FileInfo;
                // The first file runs from its start to E, and the second holds 1000 records from
                // E + 1, so the sound range ends at E + 1000.
                Assert.Contains($"__DEVICE_RESULT__|OK! Lückenlos von {HdbArchive.Local(first.StartTimeRaw)} bis {HdbArchive.Local(first.EndTimeRaw + 1000)}", log.Lines);
                Assert.Contains("__DEVICE_RESULT__|FEHLER!", log.Lines);
            }
        }

        [Fact]
        public async Task RepairAsync_leaves_files_a_second_check_finds_sound_and_backs_up_the_originals()
        {
            using (var archive = HdbArchive.Sample())
            {
                var log = new Log();
                var storage = new GZipHdbStorage();
                var analyzer = new HdbAnalyzer(storage);
                var originals = Directory.GetFiles(archive.Device(1, 2)).Select(Path.GetFileName).OrderBy(x => x).ToList();
                var check = await analyzer.AnalyzeAsync(archive.Request(), log, CancellationToken.None);

                var repair = await new HdbRepairService(storage).RepairAsync(check, log, CancellationToken.None);

                // The backup sits under the repair's working root, mirrors the archive's folder
                // layout, and holds every original file name of the faulty device.
                var backup = Path.Combine(repair.WorkingRoot, "BACKUP", "ANLAGE", "DS_ID_1", "GR_ID_2");
                Assert.Equal(originals, Directory.GetFiles(backup).Select(Path.GetFileName).OrderBy(x => x));
                // After repair, the device folder holds exactly the files the repair created, in
                // the order Directory.GetFiles returns them.
                Assert.Equal(repair.CreatedFiles, Directory.GetFiles(archive.Device(1, 2)));
                var second = await analyzer.AnalyzeAsync(archive.Request(), log, CancellationToken.None);
                Assert.All(second.Devices, x => Assert.False(x.NeedsRepair));
                // The recheck must still find both devices, so the repair did not drop the
                // repaired one.
                Assert.Equal(2, second.Devices.Count);
            }
        }

        [Fact]
        public async Task NaN_and_infinite_values_of_a_device_that_needs_repair_pass_check_and_repair()
        {
            using (var archive = new HdbArchive())
            {
                var log = new Log();
                var storage = new GZipHdbStorage();
                // The second file starts 5 seconds after the first ends, leaving a gap that marks
                // the device for repair.
                var next = archive.Write(1, 1, 1000, 10, double.NaN);
                archive.Write(1, 1, next + 5, 10, double.PositiveInfinity);

                var check = await new HdbAnalyzer(storage).AnalyzeAsync(archive.Request(), log, CancellationToken.None);
                var repair = await new HdbRepairService(storage).RepairAsync(check, log, CancellationToken.None);

                Assert.True(Assert.Single(check.Devices).NeedsRepair);
                // The 20 records come back as one file of 20 × 17 = 340 uncompressed bytes. Each
                // record is 8 bytes for the double, 4 + 4 for the two uints and 1 for the byte, so
                // no record was dropped or added.
                Assert.Equal(20 * 17, storage.ReadCompressedBytes(Assert.Single(repair.CreatedFiles)).Length);
            }
        }
    }
}
