/*
 * Exercises the shared helper library: XML configuration saving and loading that returns
 * exceptions instead of throwing, the level-filtered log file and its rollover, the keyed hex
 * coder, conversions to and from seconds since 1980, and the INI and field-cutting helpers that
 * parsers call on the same line lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GeräteKonfiguration;
using SWTOOLS;
using Xunit;

namespace Tests.SWTOOLS
{
    /// <summary>
    /// Public fields and a parameterless constructor give the configuration serializer something to
    /// round-trip.
    /// </summary>
    public class Probe
    {
        public string Name;
        public int Wert;
    }

    public class SwtoolsTests
    {
        private static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "swt_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void Konfiguration_saves_xml_and_loads_it_from_file_and_bytes()
        {
            string file = Path.Combine(NewDir(), "k.xml");
            // SaveToFile returns null on success and returns the exception on failure.
            Assert.Null(Konfiguration.SaveToFile(file, new Probe { Name = "Gerät 1", Wert = 42 }));

            object o1, o2;
            Assert.Null(Konfiguration.LoadFromFile(file, typeof(Probe), out o1));
            // Loading from the file's bytes must give the same object as loading from the path.
            Assert.Null(Konfiguration.GetFromByteArray(File.ReadAllBytes(file), typeof(Probe), out o2));
            Assert.Equal("Gerät 1", ((Probe)o1).Name);
            Assert.Equal(42, ((Probe)o2).Wert);
        }

        [Fact]
        public void Konfiguration_bad_path_returns_the_exception()
        {
            // The subfolder does not exist, so both the save and the load return an IOException,
            // and the load sets its out value to null.
            string file = Path.Combine(NewDir(), "fehlt", "k.xml");
            object o;
            Assert.IsAssignableFrom<IOException>(Konfiguration.SaveToFile(file, new Probe()));
            Assert.IsAssignableFrom<IOException>(Konfiguration.LoadFromFile(file, typeof(Probe), out o));
            Assert.Null(o);
        }

        [Fact]
        public void LogText_writes_into_the_data_folder_and_renames_past_the_limit()
        {
            string old = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            // Pointing the per-user data folder at a fresh directory makes the private data
            // directory, and so the log, new for this test.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", NewDir()); // Mono's per-user data folder
            try
            {
                // These are static settings, so the finally block puts the data directory mode
                // back to Common for later tests.
                swtools.DataDirMode = DataDirMode.Private;
                string log = swtools.GetDataDir(DataDirMode.Private) + swtools.GetMainAssemblyName().Name + ".LOG";
                LogText.SetLogLevel(Loglevel.Level_2, true);
                LogText.SetLogLevel(Loglevel.Level_3, false);

                // Level 2 is enabled and level 3 is not. Write_Line returns whether it wrote the
                // line, and the disabled line adds nothing, which leaves 2 lines.
                Assert.True(LogText.Write_Line(Loglevel.Level_2, "erste Zeile", TimeMode.Time_Date_s));
                Assert.False(LogText.Write_Line(Loglevel.Level_3, "aus"));
                string[] lines = File.ReadAllLines(log);
                Assert.StartsWith("*** Logfile gestartet am", lines[0]);
                Assert.Matches(@"^\d\d\.\d\d\.\d{4} \d\d:\d\d:\d\d +Level_2 : +erste Zeile$", lines[1]);
                Assert.Equal(2, lines.Length);

                // Growing the log to 10,000,001 bytes puts it past the limit. The next write moves
                // it whole to _OLD.LOG and starts a new log, and because this call passes no
                // TimeMode, its second line is the bare text.
                using (var fs = File.OpenWrite(log)) fs.SetLength(10000001);
                Assert.True(LogText.Write_Line(Loglevel.Level_2, "neu"));
                Assert.Equal(10000001, new FileInfo(Path.ChangeExtension(log, null) + "_OLD.LOG").Length);
                Assert.Equal("neu", File.ReadAllLines(log)[1]);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", old);
                swtools.DataDirMode = DataDirMode.Common;
            }
        }

        [Fact]
        public void CodeDecode_round_trip_with_own_key()
        {
            var cd = new CodeDecode("Testschlüssel-7");
            string hex = cd.CodeToHexStr("Grüße€!");
            // Two hex digits per byte: the 7 characters give 14 digits, because each one, the euro
            // sign included, is a single byte in code page 1252.
            Assert.Equal(14, hex.Length); // one byte per character (code page 1252)
            // The result differs from the plain hex of those bytes, so the key changed them;
            // decoding with the same key restores the text.
            Assert.NotEqual(CodeDecode.ConvertToHexString(Encoding.GetEncoding(1252).GetBytes("Grüße€!")), hex);
            Assert.Equal("Grüße€!", cd.DecodeFromHexStr(hex));
        }

        [Fact]
        public void Time1980_conversions()
        {
            Assert.Equal(new DateTime(1980, 1, 1, 0, 0, 0, DateTimeKind.Utc), swtools.Time1980ToTime(0));
            Assert.Equal(DateTimeKind.Utc, swtools.Time1980ToTime(5).Kind);
            DateTime t = new DateTime(2024, 2, 29, 13, 14, 15, DateTimeKind.Utc);
            Assert.Equal(t, swtools.Time1980ToTime(swtools.TimeToTime1980(t)));
            // 250 µs is 2500 ticks of 100 ns each.
            Assert.Equal(t.AddTicks(2500), swtools.Time1980µsToTime(swtools.TimeToTime1980(t) * 1000000L + 250));
            Assert.Equal("März", swtools.GetMonth(3));
        }

        [Theory]
        [InlineData(0u, "1980-01-01 00:00:00")]
        [InlineData(86400u, "1980-01-02 00:00:00")]
        [InlineData(uint.MaxValue, "2116-02-07 06:28:15")]
        public void Time1980_counts_seconds_from_1980(uint sek, string utc)
        {
            Assert.Equal(utc, swtools.Time1980ToTime(sek).ToString("yyyy-MM-dd HH:mm:ss"));
            // Kind is not looked at: a local clock time is counted as it stands (002 stores local times).
            DateTime local = DateTime.SpecifyKind(swtools.Time1980ToTime(sek), DateTimeKind.Local);
            // Adding 999 ms still gives the same second, so fractions are truncated. The local
            // Kind is not converted either.
            Assert.Equal(sek, swtools.TimeToTime1980(local.AddMilliseconds(999)));
        }

        [Theory]
        [InlineData(DayOfWeek.Monday)]
        [InlineData(DayOfWeek.Sunday)]
        public void GetLastWeekDay_is_the_latest_such_day_up_to_today(DayOfWeek day)
        {
            DateTime d = swtools.GetLastWeekDay(day);
            Assert.Equal(day, d.DayOfWeek);
            // The result is today when today is that weekday, otherwise one of the 6 days before.
            Assert.InRange(d, DateTime.Today.AddDays(-6), DateTime.Today);
        }

        /// <summary>
        /// The text covers several cases: a key before any section, spaces around a key's value, a
        /// Source-ID that is not a number, a comment line starting with ';', and two
        /// DATARECORDING_DATA sections.
        /// </summary>
        private static readonly string Ini =
            "Kopf=1\r\n[HEADER_GENERAL]\r\nType = Curve \r\nDevice_Type=3000\r\n[DATARECORDING_ID_7]\r\nSource-ID=12\r\nName=U L1\r\n" +
            "[DATARECORDING_ID_2]\r\nSource-ID=x\r\n[DATARECORDING_DATA]\r\nT100=1.5;2.5\r\n; T5=Kommentar\r\nT160=3;\r\n[DATARECORDING_DATA]\r\nT220=4\r\n";

        [Fact]
        public void INI_is_read_as_the_EMPQ_parser_reads_it()
        {
            List<string> lines;
            Assert.Null(swtools.GetLinesFromByteArray(Encoding.UTF8.GetBytes(Ini), out lines));
            // Section names with the prefix are returned in file order, without brackets.
            Assert.Equal(new[] { "DATARECORDING_ID_7", "DATARECORDING_ID_2" }, swtools.INI_GetSectionNames(lines, "DATARECORDING_ID_"));

            List<string> sec = swtools.INI_GetSectionContent(lines, "DATARECORDING_ID_7");
            int id;
            // Once a section's content has been taken, it is searched with an empty section name.
            Assert.True(swtools.INI_GetInteger(sec, string.Empty, "Source-ID", out id));
            Assert.Equal(12, id);
            // "x" is not an integer, so the lookup returns false.
            Assert.False(swtools.INI_GetInteger(swtools.INI_GetSectionContent(lines, "DATARECORDING_ID_2"), "", "Source-ID", out id));

            List<string> data = swtools.INI_GetLinesInSections_Where_KeyBeginsWith(lines, "DATARECORDING_DATA", "T");
            // Lines from both data sections are joined, and the commented line is skipped.
            Assert.Equal(new[] { "T100=1.5;2.5", "T160=3;", "T220=4" }, data);
            string rest = data[0];
            Assert.Equal("100", swtools.GetEintrag(rest, 0, "T", "=", false));
            // MoveEintrag returns the text up to the separator and removes it and the separator
            // from `rest`. "T100=1.5;2.5" gives "T100", then "1.5", then "2.5" because no ';' is
            // left, then "" once `rest` is empty.
            Assert.Equal("T100", swtools.MoveEintrag(ref rest, "="));
            Assert.Equal("1.5", swtools.MoveEintrag(ref rest, ";"));
            Assert.Equal("2.5", swtools.MoveEintrag(ref rest, ";"));
            Assert.Equal("", swtools.MoveEintrag(ref rest, ";"));
        }

        [Theory]
        [InlineData("HEADER_GENERAL", "Type", "Curve")]
        [InlineData("header_general", "DEVICE_TYPE", "3000")]
        [InlineData("HEADER_GENERAL", "Device_SerNo", null)]
        [InlineData("", "Kopf", "1")]
        [InlineData("", "Type", null)]
        [InlineData("DATARECORDING_ID_7", "Name", "U L1")]
        public void INI_GetString_finds_keys_in_their_section_only(string section, string key, string expected)
        {
            List<string> lines;
            swtools.GetLinesFromByteArray(Encoding.UTF8.GetBytes(Ini), out lines);
            // The cases cover case-insensitive section and key names, a value trimmed of its
            // spaces, a missing key giving null, a key before any section found with an empty
            // section, and a section's key not found there.
            Assert.Equal(expected, swtools.INI_GetString(lines, section, key));
        }

        [Theory]
        [InlineData("NAME=COM1", 0, "=", ",|/", true, "COM1")]
        [InlineData("NAME=COM1", 0, "=", ",|/", false, "")]
        [InlineData("SETTIME:01.02.2024 10:00:00", 0, ":", "/", true, "01.02.2024 10:00:00")]
        [InlineData("EAM_DS1GR2_CONFIG_0012.XML", 0, "CONFIG_", ".", false, "0012")]
        [InlineData("MW12=1;2", 0, "=", "", false, "1;2")]
        [InlineData("a=b=c", 1, "=", "", false, "c")]
        [InlineData("DATARECORDING_ID", 0, "DATARECORDING_ID_", "", false, "")]
        public void GetEintrag_cuts_as_callers_expect(string s, int index, string start, string end, bool toEnd, string expected)
        {
            // With toEnd, the rest after start is taken; without it, end characters that never
            // occur give "". Index 1 takes the text after the second start, an empty end takes
            // everything to the end, and a start that is not found gives "".
            Assert.Equal(expected, swtools.GetEintrag(s, index, start, end, toEnd));
        }
    }
}
