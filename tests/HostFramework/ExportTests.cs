/*
 * Checks that ExportTabelle.Schreiben writes a head line, a tab-separated column header and one
 * row per time; that it replaces or appends to an existing file; and that it returns a write error
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GM_Tools;
using Xunit;

namespace Tests.HostFramework
{
    /// <summary>GM_Tools.Export's file rules (the Diagram itself needs WPF, which Mono lacks).</summary>
    public class ExportTests
    {
        static double X(int Minute)
        {
            // Ticks count 100 ns, so dividing by 10 gives microseconds since the 1980 base.
            return (new DateTime(2014, 1, 1, 0, Minute, 0) - new DateTime(1980, 1, 1)).Ticks / 10.0;
        }

        /// <summary>
        /// The bool marks a point as valid. P's second point is invalid, so its cell at that time
        /// stays empty even though the time has a row.
        /// </summary>
        static (string, IEnumerable<(double, double, bool)>)[] Kurven()
        {
            return new (string, IEnumerable<(double, double, bool)>)[]
            {
                ("P [kW]", new[] { (X(15), 80.0, true), (X(30), 90.0, false) }),
                ("Psoll [kW]", new[] { (X(30), 100.0, true) })
            };
        }

        [Fact]
        public void Export_writes_one_line_per_time_leaving_missing_and_invalid_points_empty()
        {
            string file = Path.GetTempFileName();
            Assert.Null(ExportTabelle.Schreiben(file, "Kopf", Kurven(), false));
            Assert.Equal(new[] { "Kopf", "Zeit\tP [kW]\tPsoll [kW]", "2014-01-01 00:15:00\t80\t", "2014-01-01 00:30:00\t\t100" },
                File.ReadAllLines(file));
        }

        [Theory]
        [InlineData(false, 4)]
        [InlineData(true, 8)]
        public void Export_again_replaces_or_appends(bool Anhängen, int Zeilen)
        {
            // One export gives 4 lines, so appending a second one gives 8 and replacing it keeps
            // 4.
            string file = Path.GetTempFileName();
            ExportTabelle.Schreiben(file, "Kopf", Kurven(), false);
            ExportTabelle.Schreiben(file, "Kopf", Kurven(), Anhängen);
            Assert.Equal(Zeilen, File.ReadAllLines(file).Length);
        }

        [Fact]
        public void Export_returns_a_write_error_instead_of_throwing()
        {
            // The random folder does not exist, so the write fails with a
            // DirectoryNotFoundException, which is an IOException.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "a.txt");
            Assert.IsAssignableFrom<IOException>(ExportTabelle.Schreiben(file, "", Kurven(), false));
        }
    }
}
