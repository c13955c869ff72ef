using System;
using System.IO;
using System.Linq;
using TalriTra;

namespace LibraryExample
{
    /// <summary>
    /// TalriTra: integer codecs and system IDs, paths and language from the registry (under Mono the
    /// values are set as the README says), versioned config files below SYSTEMDIR.
    /// </summary>
    public static class TalriTraBeispiel
    {
        public static void Run()
        {
            // 4. 40-bit codec, system ID, next 15-minute boundary
            byte[] b40 = FTools.Int64ToInt40(-1234567);
            uint id = FTools.SetSysId(1, 2, 300);
            Console.WriteLine("FTools: Int40 {0} -> {1}, SysId {2:X8} = {3}, next 15 min {4:u}", BitConverter.ToString(b40), FTools.Int40ToInt64(b40),
                id, FTools.GetSysIdStr(id), FTools.GetTimeStampNextIntervall(DateTime.UtcNow.Date, TimeSpan.FromMinutes(15)));

            // 2. registry
            string sys = FTools.GetSystempfad();
            Console.WriteLine("FTools: SYSTEMDIR \"{0}\", EMT program \"{1}\", language \"{2}\"", sys, FTools.GetConfigProgNameWithPath(Geräteklasse.EMT),
                FTools.GetSpracheAusRegistry());
            if (string.IsNullOrEmpty(sys))
            {
                Console.WriteLine("FTools: SYSTEMDIR is not set (README, TalriTra), no config files");
                return;
            }

            // 3. type 700 (EMT), DS 1, GR 2: write three more versions, keep the newest two
            Geräteklasse gk = FTools.GetGeräteKlasseFromTypNr(700);
            string path = FTools.GetConfigProgDataPath(gk);
            Directory.CreateDirectory(path);
            for (int n = 0; n < 3; n++)
                File.WriteAllText(path + FTools.GetConfigFilename(gk, 1, 2, FTools.GetNextConfigFileVersion(gk, 1, 2)), "<config/>");
            Console.WriteLine("FTools: {0} removed {1}, left {2}", path, FTools.RemoveOldConfigFiles(gk, 1, 2, 2),
                string.Join(" ", Directory.GetFiles(path).Select(Path.GetFileName)));
        }
    }
}
