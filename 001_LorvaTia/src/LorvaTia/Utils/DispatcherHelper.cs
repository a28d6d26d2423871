/*
 * Lets the current thread's dispatcher run its queued work of Background priority or higher before
 * returning. It does this by pushing a nested frame that a queued Background callback then ends.
 */
namespace LorvaTia.Utils {
  using System;
  using System.Windows.Threading;
  using System.Security.Permissions;

  [System.Reflection.Obfuscation(Exclude = true)]
  public static class DispatcherHelper {
    [SecurityPermissionAttribute(SecurityAction.Demand,
                               UnmanagedCode = true)]
    public static void DoEvents() {
      var vFrame = new DispatcherFrame();
      Dispatcher.CurrentDispatcher.BeginInvoke(
           DispatcherPriority.Background,
           new DispatcherOperationCallback(ExitFrames),
           vFrame);
      // PushFrame throws InvalidOperationException when dispatcher processing is disabled or shut
      // down; the call then just returns.
      try {
        Dispatcher.PushFrame(vFrame);
      }
      catch (InvalidOperationException) {
      }
    }
    private static object ExitFrames(object frame) {
      ((DispatcherFrame)frame).Continue = false;
      return null;
    }
  }
}
