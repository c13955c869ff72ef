/*
 * Runs the session behind HDB Check's main form without a window: a LogSink routes every log line
 * into `lines` and every device result into `results`, and the tests read those lists and the
 * session's state. Archives come from HdbArchive. A check always runs before a repair, because
 * RepairAsync works on the result of the preceding CheckAsync, and CanRepair reflects that result.
 * Other tests cover cancelling from the progress callback, opening the log through whatever
 * notepad is first on PATH, opening the help window, and reading the root path from the registry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using HDB_Check.App;
using HDB_Check.Core;
using HDB_Check.Core.Models;
using Microsoft.Win32;
using Tests.Common;
using Xunit;

namespace Tests.HDBCheck
{
    /// <summary>
    /// The jobs of HDB Check's main form through <see cref="HdbCheckSession"/> and <see cref="LogSink"/>, without
    /// showing the window.
    /// </summary>
    public class HdbCheckAppTests
    {
        /// <summary>
        /// xunit builds a new instance for each test, so both lists start empty in every test.
        /// </summary>
        private readonly List<string> lines = new List<string>();
        private readonly List<string> results = new List<string>();
        private readonly HdbCheckSession session;

        public HdbCheckAppTests()
        {
            // The temp file is the log file that OpenLog later hands to notepad, so its contents
            // are what the open-log test reads back.
            session = new HdbCheckSession(new LogSink(Path.GetTempFileName(), lines.Add, results.Add));
        }

        [Theory]
        [InlineData("")]
        [InlineData("missing")]
        public async Task Check_of_an_empty_or_missing_root_logs_the_message(string root)
        {
            // Only the "missing" case is swapped for a random temp path that does not exist. The
            // empty case stays empty, and both must give the same message with the root appended.
            if (root.Length > 0) root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

            Assert.False(await session.CheckAsync(new CheckRequest(root, null, false, default, false, default, false), _ => { }));

            // Assert.Single also requires that the failed check logged nothing else.
            Assert.Equal("FEHLER: HDB path not found: " + root, Assert.Single(lines));
            Assert.False(session.CanRepair);
        }

        [Fact]
        public async Task Check_shows_each_devices_result_and_enables_repair()
        {
            using (var archive = HdbArchive.Sample())
            {
                // Sample gives device 1/1 with no faults, and device 1/2 with a small intermediate
                // file and a gap, so the check succeeds and leaves something to repair.
                Assert.True(await session.CheckAsync(archive.Request(), _ => { }));

                // The sound result continues with its time range, so only its prefix is compared.
                // The faulty result is compared whole.
                Assert.Contains(results, x => x.StartsWith($"Gerät 01 von DS 01 in {archive.Device(1, 1)}: OK! Lückenlos von "));
                Assert.Contains($"Gerät 02 von DS 01 in {archive.Device(1, 2)}: FEHLER!", results);
                Assert.True(session.CanRepair);
            }
        }

        [Fact]
        public async Task Repair_then_a_new_check_finds_every_device_sound()
        {
            using (var archive = HdbArchive.Sample())
            {
                await session.CheckAsync(archive.Request(), _ => { });
                var percents = new List<int>();

                // RepairAsync reports its progress as percentages, and the last one must be 100.
                // Afterwards CanRepair is false until a check finds new faults.
                Assert.True(await session.RepairAsync(p => percents.Add(p.Percent)));
                Assert.False(session.CanRepair);
                results.Clear();
                // `results` is cleared first, so the count of 2 OK lines comes only from the
                // second check and covers both devices.
                await session.CheckAsync(archive.Request(), _ => { });

                Assert.Equal(100, percents.Last());
                Assert.Equal(2, results.Count(x => x.Contains(": OK! ")));
                Assert.False(session.CanRepair);
            }
        }

        [Fact]
        public async Task Delete_options_and_start_date_act_as_CheckRequest_documents_them()
        {
            using (var archive = new HdbArchive())
            {
                // One hour at noon UTC on 1, 3 and 5 January and 29 February: each file's local day is its UTC day
                // or the next one, in any time zone, so the cutoffs below hold everywhere.
                var files = new[] { 1, 3, 5, 60 }.Select(day =>
                {
                    // Day n starts n−1 days after the first file's start. 3600 records, one per
                    // second, fill one hour, so each file ends at start + 3599, which is the name
                    // Write gives it.
                    var start = HdbArchive.Raw(new DateTime(2024, 1, 1, 12, 0, 0, DateTimeKind.Utc).AddDays(day - 1));
                    archive.Write(2, 1, start, 3600);
                    return Path.Combine(archive.Device(2, 1), HdbArchive.Name(2, 1, start, start + 3599));
                }).ToList();
                // The expected outcome for each of the four files is as follows. The first lies
                // before the sixth argument and is deleted with a log line. The second lies before
                // the start date in the second argument, so it stays on disk but falls outside the
                // selected range. Only the fourth lies after the fourth argument, and it becomes
                // the single delete candidate.
                var request = new CheckRequest(archive.Root, new DateTime(2024, 1, 5), true, new DateTime(2024, 2, 1), true, new DateTime(2024, 1, 3), false);

                await session.CheckAsync(request, _ => { });
                // The device result is taken before repair. The archive holds only device 2/1, so
                // exactly one device is expected.
                var device = Assert.Single(session.LastResult.Devices);
                await session.RepairAsync(_ => { });

                Assert.False(File.Exists(files[0]));
                Assert.Contains("Alte Datei gelöscht: " + files[0], lines);
                Assert.False(device.Files.Single(x => x.FilePath == files[1]).InSelectedRange);
                Assert.Equal(new[] { files[3] }, device.DeleteCandidates);
                Assert.True(File.Exists(files[1]));
                Assert.True(File.Exists(files[3]));
                Assert.False(File.Exists(files[2]));
            }
        }

        [Fact]
        public async Task Cancel_stops_a_running_check_after_progress_moved()
        {
            using (var archive = HdbArchive.Sample())
            {
                var progress = new List<CheckProgressInfo>();

                // The callback cancels on the first report above 0 percent, so CheckAsync returns
                // false instead of finishing.
                Assert.False(await session.CheckAsync(archive.Request(), p =>
                {
                    progress.Add(p);
                    if (p.Percent > 0) session.Cancel();
                }));

                // Exactly two reports arrive, 0 and then 20. Only the second carries a
                // remaining-time estimate.
                Assert.Equal(new[] { 0, 20 }, progress.Select(x => x.Percent));
                Assert.Null(progress[0].Remaining);
                Assert.NotNull(progress[1].Remaining);
                Assert.Equal("Abgebrochen.", lines.Last());
                Assert.Null(session.LastResult);
            }
        }

        [Fact]
        public async Task Open_log_starts_notepad_with_the_log_file()
        {
            var bin = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            var path = System.Environment.GetEnvironmentVariable("PATH");
            // A shell script named notepad.exe copies the file it is given. It copies first and
            // then renames, so `shown` appears only once the copy is complete.
            File.WriteAllText(Path.Combine(bin, "notepad.exe"), $"#!/bin/sh\ncp \"$1\" {bin}/copy && mv {bin}/copy {bin}/shown\n");
            System.Diagnostics.Process.Start("chmod", $"+x {bin}/notepad.exe").WaitForExit();
            // Putting the script's folder first on PATH makes it the notepad that OpenLog starts.
            // The finally block restores PATH.
            System.Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + path);
            try
            {
                // A check with an empty root writes a single error line into the log file.
                await session.CheckAsync(new CheckRequest("", null, false, default, false, default, false), _ => { });
                session.OpenLog();
                // Polls for up to 100 × 100 ms, i.e. 10 seconds, because the script runs in its
                // own process.
                for (var i = 0; i < 100 && !File.Exists(Path.Combine(bin, "shown")); i++) Thread.Sleep(100);

                Assert.EndsWith("FEHLER: HDB path not found: " + System.Environment.NewLine, File.ReadAllText(Path.Combine(bin, "shown")));
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(bin, true);
            }
        }

        [Fact]
        public void Help_opens_the_help_window_on_the_help_page()
        {
            // The help page must be in the test output folder under Help, or the window has
            // nothing to open.
            Assert.True(File.Exists(Path.Combine(AppContext.BaseDirectory, "Help", "HDB_Check-Help.de.html")));

            HelpService.Show(null);

            // Single fails if showing the help opened no HelpForm or more than one.
            var help = System.Windows.Forms.Application.OpenForms.OfType<HelpForm>().Single();
            Assert.True(help.Visible);
            help.Close();
        }
    }

    public class HdbCheckStartTests
    {
        [Fact]
        public void Start_fills_the_root_path_from_SYSTEMDIR()
        {
            // The value is written through TestRegistry, and the root path is expected to be
            // SYSTEMDIR with "HDB" appended.
            TestRegistry.SetValue(Registry.LocalMachine, TestRegistry.SystemKey, "SYSTEMDIR", "/srv/SYSTEM");

            Assert.Equal(Path.Combine("/srv/SYSTEM", "HDB"), HdbCheckSession.ResolveRootPath());
        }
    }
}
