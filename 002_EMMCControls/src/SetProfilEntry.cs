/*
 * Holds a profile number and turns it into display text from resource strings, either with the
 * number filled in or as one fixed text.
 */
using EMMC_Controls.MonitorAktuelleMesswerte;

namespace EMMC_Controls
{
    internal class SetProfilEntry
    {
        public byte Profil { get; set; }

        public SetProfilEntry(byte Profil)
        {
            this.Profil = Profil;
        }

        public override string ToString()
        {
            // Values 1 to 4 are put into the format text; 0 and 5 to 255 all get the fixed text.
            if (Profil > 0 && Profil <= 4)
            {
                return string.Format(Monitor_AktuelleMesswerte_Res.ProfilEntry_1bis4, Profil);
            }
            return Monitor_AktuelleMesswerte_Res.ProfilEntry_Klemmen;
        }
    }
}
