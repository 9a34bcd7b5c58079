/*
 * Runs a timed system halt on a BackgroundWorker thread, driven by a HaltOption. It keeps the
 * display or system awake if asked, polls the clock every 250 ms, and at the option's halt time
 * performs the configured reboot, shutdown, power-off, logoff, suspend, hibernate or lock. Each
 * step goes out through ReportProgress as a HaltOperationProgress carrying status, remaining time,
 * a percentage and Japanese status text. The remaining time at start is stored in a field and is
 * the base for every later percentage.
 */
using System;
using System.ComponentModel;
using System.Threading;

using Halt = Smdn.Windows.BaseServices.Halt;
using ThreadExecutionState = Smdn.Windows.BaseServices.PlugAndPlay.ThreadExecutionState;

namespace Smdn.Applications.SimpleHalt {
  public class HaltOperationBackgroundWorker : BackgroundWorker {
    private TimeSpan timeToHaltAtStarted;

    public HaltOperationBackgroundWorker()
      : base()
    {
    }

    /// <summary>
    /// Checks an untyped argument before dispatch; null passes this check and is then rejected by
    /// the typed overload.
    /// </summary>
    public void RunWorkerAsync(object argument)
    {
      if (argument != null && !(argument is HaltOption))
        throw new ArgumentException("argument must be HaltOption");

      RunWorkerAsync(argument as HaltOption);
    }

    public void RunWorkerAsync(HaltOption option)
    {
      if (option == null)
        throw new ArgumentNullException("option");

      base.RunWorkerAsync(option);
    }

    protected override void OnDoWork(DoWorkEventArgs e)
    {
      var option = e.Argument as HaltOption;

      if (option == null)
        throw new InvalidOperationException("Argument must be HaltOption");

      // Starts as the no-error result and is replaced only when the halt call throws.
      e.Result = new HaltOperationResult();

      // Must be set before the first ReportProgress call, which divides by it.
      timeToHaltAtStarted = option.CalculateTimeToHalt();

      var threadTargets = ThreadExecutionState.Target.None;

      if (option.KeepDisplayActive)
        threadTargets = threadTargets | ThreadExecutionState.Target.DisplayRequired;

      if (option.KeepSystemActive)
        threadTargets = threadTargets | ThreadExecutionState.Target.SystemRequired;

      // If the awake state cannot be requested, the countdown still proceeds without it.
      try {
        if (threadTargets != ThreadExecutionState.Target.None)
          ThreadExecutionState.KeepActive(threadTargets);
      }
      catch (Win32Exception) {
        /* ignore error */
      }

      ReportProgress(option, HaltOperationStatus.Ready, true);

      try {
        // The first notification falls due one interval after start; without an interval the
        // deadline is DateTime.MaxValue and never passes.
        var notifyElapsedTime = option.NotifyInterval.HasValue ? (DateTime.Now + option.NotifyInterval.Value) : DateTime.MaxValue;

        while (true) { // wait until halt
          if (CancellationPending) {
            ReportProgress(option, HaltOperationStatus.Aborted, true);
            e.Cancel = true;
            return;
          }

          if (option.DoHaltAt <= DateTime.Now) { // halt
            ReportProgress(option, HaltOperationStatus.Halting, true);

            try {
              if (option.Immediately)
                DoHaltImmediately(option);
              else
                DoHalt(option);

              // Reached when the halt call returns without throwing, including for a method value
              // that none of the switch cases match.
              ReportProgress(option, HaltOperationStatus.Halted, false);
            }
            catch (Exception ex) {
              ReportProgress(option, HaltOperationStatus.Failed, true);
              e.Result = new HaltOperationResult(ex);
            }
            break;
          }
          else {
            Thread.Sleep(250);

            var notifyIfProgress = false;

            if (option.NotifyInterval.HasValue &&
                notifyElapsedTime < DateTime.Now) {
              notifyIfProgress = true;
              // Advancing from the previous deadline rather than from now keeps the schedule
              // fixed: with ten minutes starting at 12:00, notifications fall due after 12:10,
              // 12:20 and so on.
              notifyElapsedTime = notifyElapsedTime + option.NotifyInterval.Value;
            }

            // Running is reported on every tick, and the flag only marks which of those reports
            // ask to be announced.
            ReportProgress(option, HaltOperationStatus.Running, notifyIfProgress);

            continue;
          }
        }
      }
      finally {
        try {
          if (threadTargets != ThreadExecutionState.Target.None)
            ThreadExecutionState.RevertActivated(threadTargets);
        }
        catch (Win32Exception) {
          /* ignore error */
        }

        // Because DoWork is raised here, any attached DoWork handlers run only after the countdown
        // ends or is cancelled, and after the awake state has been reverted.
        base.OnDoWork(e);
      }
    }

    /// <summary>
    /// Exit-type methods go through ExitImmediately, and suspend or hibernate pass true where
    /// DoHalt passes KillIfHung.
    /// </summary>
    private static void DoHaltImmediately(HaltOption option)
    {
      switch (option.Method) {
        case Halt.HaltMethod.Reboot:
        case Halt.HaltMethod.Shutdown:
        case Halt.HaltMethod.Poweroff:
        case Halt.HaltMethod.Logoff:
          Halt.ExitImmediately(Halt.ToExitMethod(option.Method));
          break;
        case Halt.HaltMethod.Suspend:
        case Halt.HaltMethod.Hibernate:
          Halt.Suspend(Halt.ToSuspendMethod(option.Method), true);
          break;
        case Halt.HaltMethod.Lock:
          Halt.Lock();
          break;
      }
    }

    /// <summary>
    /// Same method mapping as DoHaltImmediately, but the exit and suspend calls receive the
    /// option's KillIfHung flag.
    /// </summary>
    private static void DoHalt(HaltOption option)
    {
      switch (option.Method) {
        case Halt.HaltMethod.Reboot:
        case Halt.HaltMethod.Shutdown:
        case Halt.HaltMethod.Poweroff:
        case Halt.HaltMethod.Logoff:
          Halt.Exit(Halt.ToExitMethod(option.Method), option.KillIfHung);
          break;
        case Halt.HaltMethod.Suspend:
        case Halt.HaltMethod.Hibernate:
          Halt.Suspend(Halt.ToSuspendMethod(option.Method), option.KillIfHung);
          break;
        case Halt.HaltMethod.Lock:
          Halt.Lock();
          break;
      }
    }

    private void ReportProgress(HaltOption option, HaltOperationStatus status, bool notifyProgress)
    {
      var timeToHalt = option.CalculateTimeToHalt();
      // Gives the remaining time as a share of the time at start, so the value falls toward 0. For
      // example, 900 s left of 3600 s gives 25. Results are clamped to 0 through 100.
      var percentWork = (int)(100 * timeToHalt.TotalSeconds / timeToHaltAtStarted.TotalSeconds);

      if (percentWork < 0)
        percentWork = 0;
      else if (100 < percentWork)
        percentWork = 100;

      var progress = new HaltOperationProgress(status, timeToHalt, percentWork, GetStatusText(option, status));

      progress.NotifyProgress = notifyProgress;

      // The progress object travels as the user state, so ProgressChanged handlers read the status
      // and text from it.
      ReportProgress(progress.Percentage, progress);
    }

    private static string GetStatusText(HaltOption option, HaltOperationStatus status)
    {
      TimeSpan timeToHalt;
      string timeToHaltAsString;
      string attentionToProcess;
      string result;

      switch (status) {
        case HaltOperationStatus.Ready:
        case HaltOperationStatus.Running:
          timeToHalt = option.CalculateTimeToHalt();

          // The largest non-zero unit leads the text. For example, 1 h 5 min 3 s prints hours,
          // minutes and seconds with two digits each, and a day count prints without padding.
          if (0 < timeToHalt.Days)
            timeToHaltAsString = string.Format(@"{0}日{1:D2}時間{2:D2}分{3:D2}秒",
              timeToHalt.Days,
              timeToHalt.Hours,
              timeToHalt.Minutes,
              timeToHalt.Seconds
            );
          else if (0 < timeToHalt.Hours)
            timeToHaltAsString = string.Format(@"{0:D2}時間{1:D2}分{2:D2}秒",
              timeToHalt.Hours,
              timeToHalt.Minutes,
              timeToHalt.Seconds
            );
          else if (0 < timeToHalt.Minutes)
            timeToHaltAsString = string.Format(@"{0:D2}分{1:D2}秒",
              timeToHalt.Minutes,
              timeToHalt.Seconds
            );
          else
            timeToHaltAsString = string.Format(@"{0:D2}秒",
              timeToHalt.Seconds
            );

          // Ready text also names the halt time and puts the countdown on a second line; Running
          // text shows only the countdown.
          return (status == HaltOperationStatus.Ready)
            ? string.Format(@"{0}にシステムを{1}します{2}(あと{3})",
              option.DoHaltAt,
              option.MethodString,
              Environment.NewLine,
              timeToHaltAsString
            )
            : string.Format(@"システムの{0}まで、あと{1}",
              option.MethodString,
              timeToHaltAsString
            );

        case HaltOperationStatus.Halting:
          attentionToProcess = null;

          // Exit methods get a caution line when immediate or killing hung applications, and
          // suspend or hibernate get one when not killing; other methods get none.
          switch (option.Method) {
            case Halt.HaltMethod.Reboot:
            case Halt.HaltMethod.Shutdown:
            case Halt.HaltMethod.Poweroff:
            case Halt.HaltMethod.Logoff:
              if (option.Immediately)
                attentionToProcess = @"即時停止します。　保存されていないデータが失われる場合があります。";
              else if (option.KillIfHung)
                attentionToProcess = @"応答しないアプリケーションがある場合は強制的に終了します。　保存されていないデータが失われる場合があります。";
              break;
            case Halt.HaltMethod.Suspend:
            case Halt.HaltMethod.Hibernate:
              if (!option.KillIfHung)
                attentionToProcess = @"起動中の他のアプリケーションによりキャンセルされる場合があります";
              break;
            default:
              /* ignore */
              break;
          }

          result = string.Format(@"システムを{0}しています。", option.MethodString);

          if (attentionToProcess != null) {
            result += Environment.NewLine;
            result += attentionToProcess;
          }

          return result;

        case HaltOperationStatus.Halted:
          return string.Format(@"システムを{0}しました",
            option.MethodString
          );

        case HaltOperationStatus.Aborted:
          return string.Format(@"システムの{0}を中断しました",
            option.MethodString
          );

        case HaltOperationStatus.Failed:
          return string.Format(@"エラーによりシステムの{0}に失敗しました",
            option.MethodString
          );

        default:
          return string.Empty;
      }
    }
  }
}
