// Stand-in for the FRAKO name of the host program's settings base: the same settings object, so one
// EMPQ_SETTINGS fits the config pages and monitors of both names.
namespace FRAKO_Settings
{
    public class FRAKO_SETTINGS_BASE : GARNENO_Settings.GARNENO_SETTINGS_BASE { }
}
