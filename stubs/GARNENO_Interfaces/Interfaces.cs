// Stand-in for the interfaces the host program shows config pages and monitors through. A page is
// shown in place of a panel's first child (ShowControl), gives it back on HideControl and then raises
// UserControlClosed. IUserControl, IConfigControl and IMonitorControl hold what the FRAKO_Interfaces
// namesakes share, so a host reaches pages and monitors of both names through them.
using System.Windows.Controls;
using GARNENO_Settings;
using SWCOM;

namespace GARNENO_Interfaces
{
    public delegate void UserControlClosedEventHandler(object sender);

    public interface IUserControl
    {
        Panel ParentContainer { get; set; }
        Panel ContainerToGoBack { get; set; }
        Gerät GR { get; set; }
        void HideControl();
    }

    public interface IConfigControl : IUserControl
    {
        bool ParameterGeändert { get; set; }
        bool IsConfigControl { get; set; }
        bool IsConfigControlActive { get; set; }
    }

    /// <summary>A config page: edits copies of Config_Base and writes them back (MarkChanged) on OK.</summary>
    public interface IPartialConfigControl : IConfigControl
    {
        UserControl ShowControl(Panel ParentContainer, bool IsConfigControl, GARNENO_SETTINGS_BASE Config_Base);
        event UserControlClosedEventHandler UserControlClosed;
    }

    public interface IMonitorControl : IUserControl
    {
        SWCOM_Base SWC { get; set; }
    }

    public interface IMonitorControl_WithConfig : IMonitorControl
    {
        UserControl ShowControl(Panel ParentContainer, GARNENO_SETTINGS_BASE Config_Base);
        event UserControlClosedEventHandler UserControlClosed;
    }

    /// <summary>A monitor the host hands changed settings to while it is shown.</summary>
    public interface IUpdateableMonitorControl
    {
        bool UpdateMonitorControl(GARNENO_SETTINGS_BASE Config);
    }
}
