// Stand-in for the FRAKO names of the host program's interfaces: each derives from the shared part of
// its GARNENO_Interfaces namesake and adds only the members typed with FRAKO names.
using System.Windows.Controls;
using FRAKO_Settings;

namespace FRAKO_Interfaces
{
    public delegate void UserControlClosedEventHandler(object sender);

    public interface IPartialConfigControl : GARNENO_Interfaces.IConfigControl
    {
        UserControl ShowControl(Panel ParentContainer, bool IsConfigControl, FRAKO_SETTINGS_BASE Config_Base);
        event UserControlClosedEventHandler UserControlClosed;
    }

    public interface IMonitorControl : GARNENO_Interfaces.IMonitorControl
    {
        UserControl ShowControl(Panel ParentContainer);
        event UserControlClosedEventHandler UserControlClosed;
    }

    public interface IMonitorControl_WithConfig : GARNENO_Interfaces.IMonitorControl
    {
        UserControl ShowControl(Panel ParentContainer, FRAKO_SETTINGS_BASE Config_Base);
        event UserControlClosedEventHandler UserControlClosed;
    }

    public interface IUpdateableMonitorControl
    {
        bool UpdateMonitorControl(FRAKO_SETTINGS_BASE Config);
    }
}
