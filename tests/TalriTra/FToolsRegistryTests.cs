/*
 * Writes registry values through TestRegistry and then checks the paths and language that FTools
 * derives from them. Every directory FTools returns ends with the separator. The second test also
 * builds a series of versioned config files on disk to check numbering and pruning. Each test sets
 * SYSTEMDIR itself before relying on it.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using TalriTra;
using Tests.Common;
using Xunit;

namespace Tests.TalriTra
{
    public class FToolsRegistryTests
    {
        private static readonly char S = Path.DirectorySeparatorChar;

        [Fact]
        public void Install_paths_program_paths_and_language_come_from_the_registry()
        {
            string sys = Path.Combine(Path.GetTempPath(), "tt_sys"), prg = Path.Combine(Path.GetTempPath(), "tt_prg");
            TestRegistry.SetValue(Registry.LocalMachine, TestRegistry.SystemKey, "SYSTEMDIR", sys);
            TestRegistry.SetValue(Registry.LocalMachine, TestRegistry.SystemKey, "PROGRAMDIR", prg);
            TestRegistry.SetValue(Registry.LocalMachine, @"SOFTWARE\Firebird Project\Firebird Server\Instances", "DefaultInstance", prg);
            // The user-level LANGUAGE values are cleared so that the lookup falls through to the
            // machine-wide value below.
            TestRegistry.SetValue(Registry.CurrentUser, @"SOFTWARE\GARNENO\TELTATEC", "LANGUAGE", null);
            TestRegistry.SetValue(Registry.CurrentUser, @"SOFTWARE\GARNENO\GERAETE_MANAGER", "LANGUAGE", null);
            TestRegistry.SetValue(Registry.LocalMachine, @"SOFTWARE\GARNENO\GERAETE_MANAGER", "LANGUAGE", "GERMAN");

            Assert.Equal(sys + S, FTools.GetSystempfad());
            Assert.Equal(prg + S, FTools.GetFirbirdPath());
            Assert.Equal(Path.Combine(prg, "EMT-SW") + S + "EMTSW.EXE", FTools.GetConfigProgNameWithPath(Geräteklasse.EMT));
            Assert.Equal(Path.Combine(sys, "KONFIGPRGDATA", "EMAM-SW") + S, FTools.GetConfigProgDataPath(Geräteklasse.EAM));
            // GERMAN maps to the culture name de-de.
            Assert.Equal("de-de", FTools.GetSpracheAusRegistry());
            // the machine-wide language was copied to the current user
            Assert.Equal("GERMAN", FTools.GetStringFromRegistry(Registry.CurrentUser.OpenSubKey(@"SOFTWARE\GARNENO\GERAETE_MANAGER"), "LANGUAGE"));
            // Clears the user value that the lookup copied in, so a later run again starts from
            // the machine value.
            TestRegistry.SetValue(Registry.CurrentUser, @"SOFTWARE\GARNENO\GERAETE_MANAGER", "LANGUAGE", null);
        }

        [Fact]
        public void Versioned_config_files_and_RemoveOldConfigFiles()
        {
            // A unique folder makes sure no earlier config files exist.
            string sys = Path.Combine(Path.GetTempPath(), "tt_" + Guid.NewGuid().ToString("N"));
            TestRegistry.SetValue(Registry.LocalMachine, TestRegistry.SystemKey, "SYSTEMDIR", sys);
            // Type 700 must map to the EMT class, as the EMT_ prefix below shows.
            Geräteklasse gk = FTools.GetGeräteKlasseFromTypNr(700);
            string dir = FTools.GetConfigProgDataPath(gk);
            Directory.CreateDirectory(dir);

            // The version is written as four zero-padded digits, so version 12 gives _0012.
            Assert.Equal("EMT_DS3GR7_CONFIG_0012.XML", FTools.GetConfigFilename(gk, 3, 7, 12));
            // With no files present the next version is 1; once versions 0 to 4 exist it is 5, one
            // above the highest.
            Assert.Equal(1u, FTools.GetNextConfigFileVersion(gk, 3, 7));
            for (uint v = 0; v <= 4; v++)
                File.WriteAllText(dir + FTools.GetConfigFilename(gk, 3, 7, v), "");
            Assert.Equal(5u, FTools.GetNextConfigFileVersion(gk, 3, 7));

            // Keeping 2 versioned files removes 0001 and 0002 and returns 2. The unsuffixed file
            // is neither counted nor removed.
            Assert.Equal(2, FTools.RemoveOldConfigFiles(gk, 3, 7, 2));
            Assert.Equal(new[] { "EMT_DS3GR7_CONFIG.XML", "EMT_DS3GR7_CONFIG_0003.XML", "EMT_DS3GR7_CONFIG_0004.XML" },
                Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
            Directory.Delete(sys, true);
        }
    }
}
