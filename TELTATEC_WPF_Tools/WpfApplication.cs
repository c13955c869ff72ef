using System.Windows.Threading;

namespace TELTATEC_WPF_Tools
{
  public static class WpfApplication
  {
    /// <summary>
    /// Lets the dispatcher of the calling thread run all pending work down to background priority
    /// (input, bindings, rendering, timers) and returns then, so a loop on the UI thread keeps the
    /// window alive.
    /// </summary>
    public static void DoEvents()
    {
      DispatcherFrame Frame = new DispatcherFrame();
      Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(EndFrame), Frame);
      Dispatcher.PushFrame(Frame);
    }

    private static object EndFrame(object Frame)
    {
      ((DispatcherFrame)Frame).Continue = false;
      return null;
    }
  }
}
