// Plain stand-in for the OS call that keeps the system and the display awake: each call writes one
// line to standard error naming the call and its argument, and returns.
using System;

namespace Smdn.Windows.BaseServices.PlugAndPlay {
  public static class ThreadExecutionState {
    [Flags]
    public enum Target {
      None            = 0,
      SystemRequired  = 1 << 0,
      DisplayRequired = 1 << 1,
    }

    public static void KeepActive(Target target)
    {
      Console.Error.WriteLine("ThreadExecutionState.KeepActive({0})", target);
    }

    public static void RevertActivated(Target target)
    {
      Console.Error.WriteLine("ThreadExecutionState.RevertActivated({0})", target);
    }
  }
}
