using System.Collections.Generic;
using System.Windows.Controls;

namespace TELTATEC_WPF_Tools
{
  /// <summary>Collects the controls a check found in error; the check is passed while the list is empty.</summary>
  public class ErrControl
  {
    private readonly List<Control> controlsWithErrors = new List<Control>();

    public List<Control> ControlsWithErrors
    {
      get { return controlsWithErrors; }
    }

    public void Add(Control Control)
    {
      controlsWithErrors.Add(Control);
    }
  }
}
