/*
 * Hosts a UserControl, the first child of GR_Main, in a window tied to a parent control, showing
 * and hiding the window as the parent loads and unloads. DoClosing runs when this window unloads
 * or DummyContainer's visibility changes. It detaches the parent handlers, hides the hosted
 * control, raises WinClosing and then closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GARNENO_Interfaces;

namespace EMPQ_Control
{
  public partial class WinAnzeige : Window
  {
    public delegate void WinClosingEventHandler(WinAnzeige WA, UserControl UC);
    public event WinClosingEventHandler WinClosing;

    private UserControl ParentControl;
    private UserControl UC;

    private bool NoDummyContainer_IsVisibleChangedEvent = false;

    public WinAnzeige()
    {
      InitializeComponent();
    }
    public WinAnzeige(UserControl ParentControl, string Title, double Width, double Height):this ()
    {
      this.ParentControl = ParentControl;
      this.Title = Title;
      // double.CompareTo treats NaN as equal to NaN, so this branch runs only when both sizes are
      // NaN. For example, Width NaN and Height 300 gives SizeToContent.Width.
      if (Width.CompareTo (double.NaN) == 0 && Height.CompareTo (double.NaN)==0 )
        SizeToContent = SizeToContent.WidthAndHeight;
      else
      if (double.IsNaN(Width))
        SizeToContent = SizeToContent.Width;
      else
      if (double.IsNaN(Height))
        SizeToContent = SizeToContent.Height;
      else
        SizeToContent = SizeToContent.Manual;

      this.Width = Width;
      this.Height = Height;

      if (ParentControl != null)
      {
        ParentControl.Loaded += ParentControl_Loaded;
        ParentControl.Unloaded += ParentControl_Unloaded;

      }

      this.Unloaded += WinAnzeige_Unloaded;

    }

    void WinAnzeige_Unloaded(object sender, RoutedEventArgs e)
    {
      DoClosing();
    }

    private void ParentControl_Unloaded(object sender, RoutedEventArgs e)
    {
      Visibility = Visibility.Hidden;
    }

    private void ParentControl_Loaded(object sender, RoutedEventArgs e)
    {
      Visibility = Visibility.Visible;
    }

    private void DummyContainer_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      DoClosing();
    }

    private void DoClosing()
    {
      if (NoDummyContainer_IsVisibleChangedEvent)
        return;
      if (ParentControl != null)
      {
        // After the first pass DummyContainer stays hidden, so later calls do nothing and the
        // window is not closed twice.
        if (DummyContainer.Visibility == Visibility.Visible)
        {
          // Hiding DummyContainer raises IsVisibleChanged, which calls DoClosing again; the flag
          // makes that nested call return at once.
          NoDummyContainer_IsVisibleChangedEvent = true;

          DummyContainer.Visibility = Visibility.Hidden;

          NoDummyContainer_IsVisibleChangedEvent = false;

          ParentControl.Loaded -= ParentControl_Loaded;
          ParentControl.Unloaded -= ParentControl_Unloaded;

          if (UC is IMonitorControl)
            (UC as IMonitorControl).HideControl();
          else if (UC is IMonitorControl_WithConfig)
            (UC as IMonitorControl_WithConfig).HideControl();

          if (WinClosing != null)
            WinClosing(this, UC);
          // UC is cleared only after WinClosing fires, so handlers still receive the hosted
          // control.
          UC = null;
          Close();
        }
      }
    }


    private void GR_Main_Loaded(object sender, RoutedEventArgs e)
    {
      if (GR_Main.Children[0] is UserControl)
        UC = GR_Main.Children[0] as UserControl;
    }
  }
}
