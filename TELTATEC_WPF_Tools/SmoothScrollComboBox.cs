using System.Windows.Controls;

namespace TELTATEC_WPF_Tools
{
  /// <summary>ComboBox whose drop-down list scrolls by pixels instead of whole items.</summary>
  public class SmoothScrollComboBox : ComboBox
  {
    public SmoothScrollComboBox()
    {
      ScrollViewer.SetCanContentScroll(this, false);
    }
  }
}
