using System;
using System.IO;
using GeräteKonfiguration;
using GZTOOLS;
using SWTOOLS;

namespace LibraryExample
{
    public class Beispiel
    {
        public string Text;
        public int Länge;
    }

    /// <summary>
    /// Runs the library jobs on the command line's input:
    /// LibraryExample.exe FOLDER TEXT KEY
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("LibraryExample.exe FOLDER TEXT KEY");
                return 1;
            }
            string dir = args[0], text = args[1], key = args[2];
            Directory.CreateDirectory(dir);

            // 1. Konfiguration: save as XML, load from the file and from its bytes
            string xml = Path.Combine(dir, "beispiel.xml");
            object o1, o2;
            Check(Konfiguration.SaveToFile(xml, new Beispiel { Text = text, Länge = text.Length }));
            Check(Konfiguration.LoadFromFile(xml, typeof(Beispiel), out o1));
            Check(Konfiguration.GetFromByteArray(File.ReadAllBytes(xml), typeof(Beispiel), out o2));
            Console.WriteLine("Konfiguration: {0} -> \"{1}\" ({2}), from bytes \"{3}\"", xml, ((Beispiel)o1).Text, ((Beispiel)o1).Länge, ((Beispiel)o2).Text);
            Console.WriteLine("Konfiguration, bad path: {0}", Konfiguration.SaveToFile(Path.Combine(dir, "fehlt", "x.xml"), o1).GetType().Name);

            // 2. LogText: one line into the log file under the (per-user) data folder
            swtools.DataDirMode = DataDirMode.Private;
            LogText.Write_Line(Loglevel.Errors, text, TimeMode.Time_Date_ms);
            Console.WriteLine("LogText: {0}", LogText.Filename);

            // 3. CodeDecode: text -> hex -> text
            CodeDecode cd = new CodeDecode(key);
            string hex = cd.CodeToHexStr(text);
            Console.WriteLine("CodeDecode: {0} -> \"{1}\"", hex, cd.DecodeFromHexStr(hex));

            // GZTOOLS: compress and decompress the XML file
            Check(GzTools.CompressFile(xml, xml + ".gz"));
            Check(GzTools.DecompressFile(xml + ".gz", xml + ".out"));
            Console.WriteLine("GzTools: {0} bytes -> {1} bytes -> {2} bytes, equal: {3}", new FileInfo(xml).Length, new FileInfo(xml + ".gz").Length,
                new FileInfo(xml + ".out").Length, File.ReadAllText(xml) == File.ReadAllText(xml + ".out"));

            TalriTraBeispiel.Run();
            return 0;
        }

        private static void Check(Exception ex)
        {
            if (ex != null) throw ex;
        }
    }
}
