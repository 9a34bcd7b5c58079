/*
 * Drives the program's message loop: it owns the main dialog and a tray icon, starts halt
 * operations on a background worker and decides what happens when one ends. The worker's progress
 * reports are shown in the dialog and, when marked for notification, as a tray balloon. The last
 * report is kept so that its status text can go into the result mail and the error box. On
 * completion a mail is sent if a recipient is set, and then the loop either exits or the dialog is
 * shown again.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Smdn.Applications.SimpleHalt {
  public class SimpleHaltApplicationContext : ApplicationContext {
    private MainDialog dialog;
    private NotifyIcon notifyIcon;
    private HaltOperationBackgroundWorker worker = null;
    private HaltOption runningOption;
    private HaltOperationProgress lastProgress;

    /// <summary>
    /// False before any start, and otherwise true only while the most recently started worker is
    /// busy.
    /// </summary>
    internal bool IsHaltOperationRunning {
      get { return worker != null && worker.IsBusy; }
    }

    /// <summary>
    /// Without an option the dialog is shown; with one the halt operation starts at once, and the
    /// dialog is shown only if the option asks for the window.
    /// </summary>
    public SimpleHaltApplicationContext(HaltOption option)
    {
      dialog = new MainDialog();
      dialog.AppContext = this;
      // ApplyOption receives null as well, when no arguments were passed.
      dialog.ApplyOption(option);
      // Closing the dialog ends the program.
      dialog.FormClosed += delegate { ExitThread(); };

      notifyIcon = new NotifyIcon();
      notifyIcon.Icon = dialog.Icon;
      notifyIcon.Text = Application.ProductName;
      // Clicking the tray icon reopens the dialog, which is the way back to it when an option
      // started a run without the window.
      notifyIcon.Click += delegate { ShowDialog(); };
      notifyIcon.Visible = true;

      if (option == null) {
        ShowDialog();
      }
      else {
        StartHaltOperation(option);

        if (option.ShowWindow)
          ShowDialog();
      }
    }

    internal void StartHaltOperation(HaltOption option)
    {
      // Kept so that the completion handler can read this run's mail and quit settings.
      runningOption = option;

      // A new worker is made for each start, and its handlers are attached before RunWorkerAsync.
      worker = new HaltOperationBackgroundWorker();
      worker.WorkerReportsProgress = true;
      worker.WorkerSupportsCancellation = true;
      worker.ProgressChanged += worker_ProgressChanged;
      worker.RunWorkerCompleted += worker_RunWorkerCompleted;
      worker.RunWorkerAsync(option);

      dialog.SetAbortableAllignment();
    }

    internal void AbortHaltOperation()
    {
      // This only asks the worker to stop; the outcome still arrives through
      // worker_RunWorkerCompleted.
      if (worker != null)
        worker.CancelAsync();
    }

    private void ShowDialog()
    {
      dialog.Show();
      dialog.Activate();
    }

    private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
      // Stored because the completion handler puts this report's status text into the mail and the
      // error box.
      lastProgress = (HaltOperationProgress)e.UserState;

      dialog.DisplayProgress(lastProgress);

      if (lastProgress.NotifyProgress)
        notifyIcon.ShowBalloonTip(10000, Application.ProductName, lastProgress.StatusText, ToolTipIcon.Info);
    }

    private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      var option = runningOption;
      // Result can't be read from a cancelled or faulted run.
      var exception = e.Cancelled ? null : (e.Error ?? ((HaltOperationResult)e.Result).Exception);

      // When a recipient is set, a mail goes out for every outcome, an abort included.
      if (!string.IsNullOrEmpty(option.ReportMailToAddress))
        ReportMailSender.SendResult(option, lastProgress.StatusText, exception);

      // An abort keeps the program open, a success exits unless DontQuit applies to a suspend-like
      // method, and an error is shown and exits only with ForceQuit.
      if (e.Cancelled) {
        // aborted: stays
      }
      else if (exception == null) {
        // /noquit counts for the suspend-like methods alone.
        if (!(option.DontQuit && option.IsSuspendLikeMethod)) {
          ExitThread();
          return;
        }
      }
      else {
        MessageBox.Show(dialog, string.Format("{0}{1}{2}", lastProgress.StatusText, Environment.NewLine, exception), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);

        if (option.ForceQuit) {
          ExitThread();
          return;
        }
      }

      // Every outcome that keeps the program open ends here, with SetHaltableAllignment and the
      // dialog brought forward.
      dialog.SetHaltableAllignment();
      ShowDialog();
    }

    protected override void ExitThreadCore()
    {
      // Every ExitThread call ends up here, so the tray icon is removed however the loop ends.
      notifyIcon.Dispose();

      base.ExitThreadCore();
    }
  }
}
