// Stand-in for the host program's settings base class: the settings object a config page edits and
// hands back marked as changed, so the host knows to store it.
namespace GARNENO_Settings
{
    public class GARNENO_SETTINGS_BASE
    {
        /// <summary>Set by MarkChanged; the host reads and clears it.</summary>
        public bool Geändert { get; set; }

        public void MarkChanged() { Geändert = true; }
    }
}
