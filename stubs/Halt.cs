// Plain stand-in for the OS calls that halt the machine: each call writes one line to standard
// error naming the call and its arguments, and returns. Nothing here halts the machine.
using System;

namespace Smdn.Windows.BaseServices {
  public static class Halt {
    public enum HaltMethod {
      Logoff,
      Shutdown,
      Reboot,
      Poweroff,
      Suspend,
      Hibernate,
      Lock,
    }

    public enum ExitMethod {
      Logoff,
      Shutdown,
      Reboot,
      Poweroff,
    }

    public enum SuspendMethod {
      Suspend,
      Hibernate,
    }

    public static ExitMethod ToExitMethod(HaltMethod method)
    {
      return (ExitMethod)Enum.Parse(typeof(ExitMethod), method.ToString());
    }

    public static SuspendMethod ToSuspendMethod(HaltMethod method)
    {
      return (SuspendMethod)Enum.Parse(typeof(SuspendMethod), method.ToString());
    }

    public static void Exit(ExitMethod method, bool killIfHung)
    {
      Console.Error.WriteLine("Halt.Exit({0}, {1})", method, killIfHung);
    }

    public static void ExitImmediately(ExitMethod method)
    {
      Console.Error.WriteLine("Halt.ExitImmediately({0})", method);
    }

    public static void Suspend(SuspendMethod method, bool force)
    {
      Console.Error.WriteLine("Halt.Suspend({0}, {1})", method, force);
    }

    public static void Lock()
    {
      Console.Error.WriteLine("Halt.Lock()");
    }
  }
}
