/*
 * Runs HaltOperationBackgroundWorker against the Halt and ThreadExecutionState calls, which write
 * each call as one line on standard error, and checks both the reported progress and those lines.
 * Run installs an inline synchronization context only around RunWorkerAsync, so that
 * ProgressChanged and RunWorkerCompleted run at once on the worker's thread and the reports are
 * collected in the order they are raised. It then waits up to ten seconds for completion and fails
 * the test if completion does not come.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

using Xunit;

using static Smdn.Windows.BaseServices.Halt;

namespace Smdn.Applications.SimpleHalt.Tests {
  public class HaltOperationBackgroundWorkerTests {
    private static List<HaltOperationProgress> Run(HaltOption option, Action<HaltOperationBackgroundWorker> onReady = null)
    {
      var progresses = new List<HaltOperationProgress>();
      var completed = new ManualResetEventSlim();
      var original = SynchronizationContext.Current;
      var worker = new HaltOperationBackgroundWorker();

      worker.WorkerReportsProgress = true;
      worker.WorkerSupportsCancellation = true;
      worker.ProgressChanged += delegate(object sender, ProgressChangedEventArgs e) {
        progresses.Add((HaltOperationProgress)e.UserState);
        // onReady runs on the first report only, which is Ready, so a cancel made there comes
        // before any countdown.
        if (onReady != null && progresses.Count == 1)
          onReady(worker);
      };
      worker.RunWorkerCompleted += delegate { completed.Set(); };

      SynchronizationContext.SetSynchronizationContext(new InlineSynchronizationContext());
      try {
        worker.RunWorkerAsync(option);
      }
      finally {
        // Restored right away, because RunWorkerAsync has already captured the inline context for
        // the worker's events.
        SynchronizationContext.SetSynchronizationContext(original);
      }

      Assert.True(completed.Wait(TimeSpan.FromSeconds(10)));

      return progresses;
    }

    [Fact]
    public void CountdownHaltsWhenDue()
    {
      // A two-second countdown with one-second notices yields Running reports both with and
      // without NotifyProgress before Halting and Halted.
      var option = new HaltOption(HaltMethod.Shutdown, TimeSpan.FromSeconds(2));

      option.KeepSystemActive = true;
      option.NotifyInterval = TimeSpan.FromSeconds(1);

      using (var error = new ErrorCapture()) {
        var progresses = Run(option);
        var statuses = progresses.Select(p => p.Status).ToList();

        Assert.Equal(HaltOperationStatus.Ready, statuses.First());
        Assert.Contains(progresses, p => p.Status == HaltOperationStatus.Running && p.NotifyProgress);
        Assert.Contains(progresses, p => p.Status == HaltOperationStatus.Running && !p.NotifyProgress);
        Assert.Equal("Halting Halted", string.Join(" ", statuses.Skip(statuses.Count - 2)));
        Assert.Equal("システムをシャットダウンしました", progresses.Last().StatusText);
        // SystemRequired is kept active before Exit and reverted after it, and killIfHung prints
        // False because KillIfHung is left unset.
        Assert.Equal(
          "ThreadExecutionState.KeepActive(SystemRequired)|Halt.Exit(Shutdown, False)|ThreadExecutionState.RevertActivated(SystemRequired)",
          string.Join("|", error.Text.Split(new[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries))
        );
      }
    }

    /// <summary>
    /// For Hibernate, force comes out True with KillIfHung alone; for Suspend, it does so with
    /// Immediately alone.
    /// </summary>
    [Theory]
    [InlineData(HaltMethod.Logoff, true, false, "Halt.ExitImmediately(Logoff)")]
    [InlineData(HaltMethod.Hibernate, false, true, "Halt.Suspend(Hibernate, True)")]
    [InlineData(HaltMethod.Suspend, true, false, "Halt.Suspend(Suspend, True)")]
    [InlineData(HaltMethod.Lock, false, false, "Halt.Lock()")]
    public void EachMethodMakesItsCall(HaltMethod method, bool immediately, bool killIfHung, string call)
    {
      var option = new HaltOption(method);

      option.Immediately = immediately;
      option.KillIfHung = killIfHung;

      using (var error = new ErrorCapture()) {
        Assert.Equal(HaltOperationStatus.Halted, Run(option).Last().Status);
        Assert.Equal(call, error.Text.Trim());
      }
    }

    [Fact]
    public void CancelledCountdownAborts()
    {
      var option = new HaltOption(HaltMethod.Reboot, TimeSpan.FromSeconds(10));

      using (var error = new ErrorCapture()) {
        // The cancel comes on the Ready report of a ten-second countdown, so the last status is
        // Aborted and nothing reaches standard error.
        var progresses = Run(option, worker => worker.CancelAsync());

        Assert.Equal(HaltOperationStatus.Aborted, progresses.Last().Status);
        Assert.Equal("", error.Text);
      }
    }
  }
}
