using System;

namespace Smdn.Applications.SimpleHalt {
  /// <summary>停止動作の進捗を保持するためのクラス</summary>
  public class HaltOperationProgress {
    public HaltOperationStatus Status { get; private set; }
    public TimeSpan TimeToHalt { get; private set; }
    public int Percentage { get; private set; }
    public string StatusText { get; private set; }

    /// <summary>
    /// Whether this progress is to be shown to the user as a notification.
    /// </summary>
    public bool NotifyProgress { get; set; }

    public HaltOperationProgress(HaltOperationStatus status, TimeSpan timeToHalt, int percentage, string statusText)
    {
      this.Status = status;
      this.TimeToHalt = timeToHalt;
      this.Percentage = percentage;
      this.StatusText = statusText;
    }
  }
}
