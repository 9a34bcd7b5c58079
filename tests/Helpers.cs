using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using Xunit;

// The stand-ins report their calls on the one standard error of the process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Smdn.Applications.SimpleHalt.Tests {
  /// <summary>Captures standard error, where the stand-ins write their calls.</summary>
  internal sealed class ErrorCapture : IDisposable {
    private readonly TextWriter original = Console.Error;
    private readonly StringWriter writer = new StringWriter();

    public ErrorCapture()
    {
      Console.SetError(TextWriter.Synchronized(writer));
    }

    public string Text {
      get { lock (writer) return writer.ToString(); }
    }

    public bool WaitFor(string text, TimeSpan timeout)
    {
      var until = DateTime.Now + timeout;

      while (!Text.Contains(text)) {
        if (until < DateTime.Now)
          return false;
        Thread.Sleep(20);
      }

      return true;
    }

    public void Dispose()
    {
      Console.SetError(original);
    }
  }

  /// <summary>Runs posted callbacks at once, so a worker's events come in the order they are raised.</summary>
  internal sealed class InlineSynchronizationContext : SynchronizationContext {
    public override void Post(SendOrPostCallback d, object state)
    {
      d(state);
    }
  }

  /// <summary>
  /// The one thread that the tests' windows live on: under Mono, the events of every
  /// BackgroundWorker are posted to the first thread that made a control, so that thread must stay.
  /// </summary>
  internal static class UiThread {
    private static readonly BlockingCollection<Action> actions = new BlockingCollection<Action>();

    static UiThread()
    {
      var thread = new Thread(() => {
        foreach (var action in actions.GetConsumingEnumerable())
          action();
      });
      thread.IsBackground = true;
      thread.SetApartmentState(ApartmentState.STA);
      thread.Start();
    }

    public static void Post(Action action)
    {
      actions.Add(action);
    }

    public static T Invoke<T>(Func<T> func)
    {
      var result = default(T);

      using (var done = new ManualResetEventSlim()) {
        Post(() => { result = func(); done.Set(); });
        done.Wait();
      }

      return result;
    }
  }

  /// <summary>
  /// Runs a SimpleHaltApplicationContext as Main does, on the UI thread with its own message loop.
  /// </summary>
  internal sealed class RunningApplication : IDisposable {
    private readonly ManualResetEventSlim ended = new ManualResetEventSlim();
    private readonly ManualResetEventSlim stop = new ManualResetEventSlim();

    public MainDialog Dialog { get; private set; }

    public RunningApplication(HaltOption option, Action<RunningApplication> onStarted = null)
    {
      UiThread.Post(() => {
        var context = new SimpleHaltApplicationContext(option);

        Dialog = (MainDialog)typeof(SimpleHaltApplicationContext).GetField("dialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(context);

        using (var timer = new System.Windows.Forms.Timer()) {
          timer.Interval = 50;
          timer.Tick += delegate {
            if (onStarted != null) {
              var started = onStarted;
              onStarted = null;
              started(this);
            }
            if (stop.IsSet)
              context.ExitThread();
          };
          timer.Start();

          Application.Run(context);
        }

        Dialog.Dispose();
        ended.Set();
      });
    }

    public T Find<T>(string name) where T : Control
    {
      return (T)Dialog.Controls.Find(name, true)[0];
    }

    /// <summary>Whether the program ended within the timeout.</summary>
    public bool WaitForEnd(TimeSpan timeout)
    {
      return ended.Wait(timeout);
    }

    public void Dispose()
    {
      stop.Set();
      ended.Wait();
    }
  }
}
