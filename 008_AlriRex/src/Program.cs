using System;
using System.Windows.Forms;
using FRAKOCOM;

namespace AlriRex
{
    static class Program
    {
        /// <summary>
        /// Opens the connection manager on the folder given as first argument (else the current one),
        /// with all device types allowed; prints the chosen name and open string after OK.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            string pfad = args.Length > 0 ? args[0] : Environment.CurrentDirectory;
            Gerätetyp[] alle = { Gerätetyp.EBP, Gerätetyp.PROTOTYP, Gerätetyp.CLASSIC_BM, Gerätetyp.DEZENTRALE_PERIPHERIE, Gerätetyp.CLASSIC_BK, Gerätetyp.EMIS_BK };
            string name = String.Empty;
            string openParam;
            if (new FormVerbindungsmanager().ShowVerbindungsManager(pfad, ConFileFormat.ANSI, alle, ref name, out openParam) != DialogResult.OK)
                return 1;
            Console.WriteLine("{0}: {1}", name, openParam);
            return 0;
        }
    }
}
