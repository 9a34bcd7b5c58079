/*
 * A Windows Forms dialog where the user picks a halt method and when it runs: at a clock time,
 * after a span, or now. It also sets halt, keep-awake, notification and mail-report options.
 * GetCurrentOption turns the controls into a HaltOption and ApplyOption does the reverse. DoHalt
 * saves the option as Config.HaltOptions.Default and passes it to the application context, which
 * starts or aborts the operation. The internal alignment methods switch the layout between the
 * ready and running states, and DisplayProgress shows progress. The constructor must build the
 * controls before Initialize overrides them, and AppContext must be assigned before any view
 * switch, because SwitchView reads its running state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Smdn.Formats.Ini;
using static Smdn.Windows.BaseServices.Halt;
using Smdn.Windows.Forms;

using Microsoft.Win32;

namespace Smdn.Applications.SimpleHalt {
  public class MainDialog : Form {
    #region "fields/properties"
    /// <summary>
    /// Backing field for AppContext; it stays null until a caller assigns the property.
    /// </summary>
    private SimpleHaltApplicationContext appContext = null;
    /// <summary>
    /// Assigning the context also re-lays out the dialog for the current view, because SwitchView
    /// needs the context to know whether a halt is already running.
    /// </summary>
    internal SimpleHaltApplicationContext AppContext {
      get { return appContext; }
      set {
        appContext = value;
        SwitchView(DetailView);
      }
    }
    /// <summary>
    /// SwitchView runs only when the value actually changes, and the field is updated after the
    /// layout switch.
    /// </summary>
    private bool DetailView {
      get { return detailView; }
      set {
        if (detailView != value)
          SwitchView(value);
        detailView = value;
      }
    }
    /// <summary>
    /// Initialize sets this field directly, without going through the property, so no layout switch
    /// happens at that point.
    /// </summary>
    private bool detailView = false;
    /// <summary>
    /// The lookahead requires the text to start with a digit, so an empty or blank string fails.
    /// Each unit (days, hours, minutes, seconds) is optional but must appear in that order, with
    /// whitespace allowed anywhere.
    /// </summary>
    private Regex timeSpanRegex = new Regex(@"^(?=\s*\d)\s*((?<days>\d+)\s*日)?\s*((?<hours>\d+)\s*時間)?\s*((?<minutes>\d+)\s*分)?\s*((?<seconds>\d+)\s*秒)?\s*$", RegexOptions.Singleline);
    #endregion

    #region "method/event handler"
    /// <summary>
    /// メインダイアログを開始します。
    /// </summary>
    public MainDialog() {
      InitializeComponent();
      // Runs after InitializeComponent because it overrides designer-set values such as the spans'
      // negative minimums and the drop-down's selection.
      Initialize();
    }
    
    #region Initialize
    private void Initialize() {
      dropDownListHaltMethod.SelectedIndex = 0;
        
      // halt after
      timeSpanUpDownHaltAfter.Minimum = TimeSpan.Zero;
      // The designer allows negative spans. These bounds override that, limiting the value to zero
      // through TimeSpan.MaxValue.
      timeSpanUpDownHaltAfter.Maximum = TimeSpan.MaxValue;
      timeSpanUpDownHaltAfter.Increment = TimeSpan.FromMinutes(1d);
      // Shows the largest non-zero unit and every smaller unit, with the top unit truncated from
      // its Total value. For example, 1 day 2:03:04 shows as "1日 2時間 3分 4秒", 90 minutes as "1時間
      // 30分 0秒", and 45 seconds as "45秒".
      timeSpanUpDownHaltAfter.TimeSpanToStringConverter = delegate(TimeSpan val) {
        if (0 < val.Days)
          return string.Format("{0}日 {1}時間 {2}分 {3}秒", (int) val.TotalDays, val.Hours, val.Minutes, val.Seconds);
        else if (0 < val.Hours)
          return string.Format("{0}時間 {1}分 {2}秒", (int) val.TotalHours, val.Minutes, val.Seconds);
        else if (0 < val.Minutes)
          return string.Format("{0}分 {1}秒", (int) val.TotalMinutes, val.Seconds);
        else
          return string.Format("{0}秒", (int) val.TotalSeconds);
      };
      // Typed text is parsed back through the shared converter, so a bare number means minutes
      // here as well.
      timeSpanUpDownHaltAfter.StringToTimeSpanConverter = StringToTimeSpanConverter;
      
      // notify
      timeSpanUpDownNotifyInterval.Minimum = TimeSpan.Zero;
      timeSpanUpDownNotifyInterval.Maximum = TimeSpan.MaxValue;
      timeSpanUpDownNotifyInterval.Increment = TimeSpan.FromMinutes(1d);
      // The branch tests Hours, not Days, so an interval of exactly one day has Hours 0 and shows
      // as "1440分". Seconds are never shown.
      timeSpanUpDownNotifyInterval.TimeSpanToStringConverter = delegate(TimeSpan val) {
        if (0 < val.Hours)
          return string.Format("{0}時間 {1}分", (int) val.TotalHours, val.Minutes);
        else
          return string.Format("{0}分", (int) val.TotalMinutes);
      };
      timeSpanUpDownNotifyInterval.StringToTimeSpanConverter = StringToTimeSpanConverter;
      
      checkBoxImmediately.CheckedChanged += new EventHandler(checkBoxImmediately_CheckedChanged);
      
      // reportmail ui
      checkBoxReportByMail.CheckedChanged += delegate {
        // All four mail controls follow the report checkbox; ApplyOption relies on this handler to
        // enable or disable them.
        comboBoxReportMailToAddresses.Enabled = 
          checkBoxReportMailSmtpEnableSsl.Enabled =
          textBoxReportMailFromAddress.Enabled = 
          buttonSendTestReport.Enabled =
          checkBoxReportByMail.Checked;
      };
      
      comboBoxReportMailToAddresses.Items.Clear();
      // The address list comes from configuration. The combo box still accepts typed text, which
      // GetCurrentOption reads through Text.
      comboBoxReportMailToAddresses.Items.AddRange(Config.ReportMail.Addresses.ToArray());
      
      // check the "NotifyInterval Enabled" when the value of NotifyInterval has changed.
      timeSpanUpDownNotifyInterval.ValueChanged += delegate(object sender, EventArgs e) {
        // Any edit to the interval turns notification on. ApplyOption must therefore set the value
        // before it sets the checkbox.
        checkBoxNotify.Checked = true;
      };
      
      dateTimePickerHaltAt.GotFocus += delegate(object sender, EventArgs e) {
        // Focusing a time control selects its radio button, so the control the user edits decides
        // which mode GetCurrentOption uses.
        radioButtonHaltAt.Checked = true;
      };
      
      dateTimePickerHaltAt.ValueChanged += delegate(object sender, EventArgs e) {
        // Syncing only when this mode is selected stops the two ValueChanged handlers from feeding
        // each other. The span handler sees its own radio unchecked and does not write back.
        if (radioButtonHaltAt.Checked) {
          TimeSpan time = dateTimePickerHaltAt.Value.Subtract(DateTime.Now);
          // A past time is clamped to zero because the span control's Minimum is zero. For
          // example, a picker value 5 minutes ago gives a span of 0.
          if (time < TimeSpan.Zero)
            time = TimeSpan.Zero;
          timeSpanUpDownHaltAfter.Value = time;
        }
      };

      timeSpanUpDownHaltAfter.GotFocus += delegate(object sender, EventArgs e) {
        radioButtonHaltAfter.Checked = true;
      };
      
      timeSpanUpDownHaltAfter.ValueChanged += delegate(object sender, EventArgs e) {
        // Mirror of the picker handler: the target time is now plus the span, written only while
        // "halt after" is selected.
        if (radioButtonHaltAfter.Checked)
          dateTimePickerHaltAt.Value = DateTime.Now.Add(timeSpanUpDownHaltAfter.Value);
      };
      
      // Goes through the property so SwitchView runs on every toggle.
      buttonSwitchView.Click += delegate(object sender, EventArgs e) { DetailView = !DetailView; };
      
      progressBarCountDown.Minimum = 0;
      // Progress values arrive as percentages, so DisplayProgress must supply 0–100.
      progressBarCountDown.Maximum = 100; // percentage indication
      
      toolStripMenuItemFile_CreateShortcutWithCurrentOption_SaveAs.Click += delegate(object sender, EventArgs e) { CreateShortcut(); };
      toolStripMenuItemFile_CreateShortcutWithCurrentOption_OnQuickLaunch.Click += delegate(object sender, EventArgs e) { CreateShortcutOnQuickLaunch(); };
      toolStripMenuItemFile_Quit.Click += delegate(object sender, EventArgs e) { Close(); };
      
      toolStripMenuItemHelp_Usage.Click += delegate(object sender, EventArgs e) {
        // The using block disposes the modal usage dialog once it is closed.
        using (UsageDialog usageDialog = new UsageDialog()) {
          usageDialog.ShowDialog(this);
        }
      };
      
      // initial detail view setting
      detailView = false;
    }

    /// <summary>
    /// Parses spans typed into either span control. A plain integer is taken as minutes, so "90"
    /// gives 90 minutes. Otherwise the unit regex must match the whole text, or FormatException is
    /// thrown.
    /// </summary>
    private TimeSpan StringToTimeSpanConverter(string str)
    {
      int min;
      if (int.TryParse(str, out min))
        return TimeSpan.FromMinutes(min);
      else {
        // The whole text must be units, at least one of them, in this order.
        Match match = timeSpanRegex.Match(str);

        if (!match.Success)
          throw new FormatException();

        // A unit absent from the match counts as 0. A unit with more digits than an int holds
        // makes int.Parse throw OverflowException.
        int days    = match.Groups["days"].Success    ? int.Parse(match.Groups["days"].Value)    : 0;
        int hours   = match.Groups["hours"].Success   ? int.Parse(match.Groups["hours"].Value)   : 0;
        int minutes = match.Groups["minutes"].Success ? int.Parse(match.Groups["minutes"].Value) : 0;
        int seconds = match.Groups["seconds"].Success ? int.Parse(match.Groups["seconds"].Value) : 0;

        // Everything is summed as seconds in double. For example, "1時間 30分" gives 3600 + 1800 =
        // 5400 seconds, which is 1:30:00. A total beyond TimeSpan's range makes FromSeconds throw
        // OverflowException.
        return TimeSpan.FromSeconds(
          days    * 24d * 60 * 60 +
          hours   *       60d * 60 +
          minutes *            60d +
          seconds
        );
      }
    }
    #endregion

    #region ApplyOption
    /// <summary>
    /// Loads an option into the controls. A null option falls back to the saved default.
    /// </summary>
    internal void ApplyOption(HaltOption option)
    {
      option = option ?? Config.HaltOptions.Default;
      
      // halt method
      dropDownListHaltMethod.SelectedItem = option.Method;
      checkBoxKillIfHung.Checked = option.KillIfHung;
      // Set after KillIfHung because the Immediately handler forces KillIfHung on and disables it.
      // Reversing the order would let a false KillIfHung uncheck a box that Immediately requires.
      checkBoxImmediately.Checked = option.Immediately;
      
      // keep active
      checkBoxKeepDisplayActive.Checked = option.KeepDisplayActive;
      checkBoxKeepSystemActive.Checked = option.KeepSystemActive;

      // notify
      if (option.NotifyInterval.HasValue) {
        timeSpanUpDownNotifyInterval.Value = option.NotifyInterval.Value;
        // The value is assigned first, and its ValueChanged handler checks the box, so the
        // explicit Checked assignment after it decides the final state.
        checkBoxNotify.Checked = true;
      }
      else {
        timeSpanUpDownNotifyInterval.Value = TimeSpan.FromMinutes(30d); // default value
        checkBoxNotify.Checked = false;
      }

      // dont quit
      checkBoxDontQuit.Checked = option.DontQuit;
      checkBoxForceQuit.Checked = option.ForceQuit;
      
      // sendmail
      checkBoxReportByMail.CheckState = CheckState.Indeterminate;
      // Passing through Indeterminate to Checked leaves the box checked before the real value is
      // set. When it started unchecked, the handler from Initialize fires, and the next assignment
      // fires it again if the final value is false, so the mail controls end up matching.
      checkBoxReportByMail.CheckState = CheckState.Checked;
      
      // Mail reporting counts as on only when the option carries a recipient address.
      checkBoxReportByMail.Checked = !string.IsNullOrEmpty(option.ReportMailToAddress);
      comboBoxReportMailToAddresses.Text = option.ReportMailToAddress;
      textBoxReportMailFromAddress.Text = option.ReportMailFromAddress;
      checkBoxReportMailSmtpEnableSsl.Checked = option.ReportMailSmtpEnableSsl;
      
      // halt time
      if (option.HaltAt.HasValue) {
        // The radio is selected before the value is written so the picker's ValueChanged handler
        // also updates the halt-after span.
        radioButtonHaltAt.Checked = true;
        
        DateTime t = option.HaltAt.Value;
        // The time is clamped into the picker's MinDate/MaxDate range, because DateTimePicker
        // rejects values outside it.
        if (t < dateTimePickerHaltAt.MinDate)
          dateTimePickerHaltAt.Value = dateTimePickerHaltAt.MinDate;
        else if (dateTimePickerHaltAt.MaxDate < t)
          dateTimePickerHaltAt.Value = dateTimePickerHaltAt.MaxDate;
        else
          dateTimePickerHaltAt.Value = t;
      }
      else if (option.HaltAfter.HasValue) {
        // Selected first so the span's ValueChanged handler moves the picker to now plus the span.
        // The clamp maps a negative span to zero.
        radioButtonHaltAfter.Checked = true;
        
        TimeSpan s = option.HaltAfter.Value;
        if (s < timeSpanUpDownHaltAfter.Minimum)
          timeSpanUpDownHaltAfter.Value = timeSpanUpDownHaltAfter.Minimum;
        else if (timeSpanUpDownHaltAfter.Maximum < s)
          timeSpanUpDownHaltAfter.Value = timeSpanUpDownHaltAfter.Maximum;
        else
          timeSpanUpDownHaltAfter.Value = s;
      }
      else if (option.HaltNow) {
        // If none of the three time fields is set, the radio buttons keep their previous
        // selection.
        radioButtonHaltNow.Checked = true;
      }
    }
    #endregion
    #region OnClosing
    /// <summary>
    /// Saves the current settings without message boxes. An invalid form returns null and leaves
    /// the stored default unchanged.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {
      // save:
      Config.HaltOptions.Default = GetCurrentOption(false) ?? Config.HaltOptions.Default;
      
      base.OnClosing(e);
    }
    #endregion

    #region View
    /// <summary>
    /// Places the countdown panel under the lowest visible panel. In detail view it spans both
    /// panels; with the designer bounds the width is 627 − 12 = 615. In simple view it matches the
    /// simple panel's width of 308.
    /// </summary>
    private void SwitchView(bool detail)
    {
      panelCountDown.Left = panelSimple.Left;

      if (detail) {
        buttonSwitchView.Text = "<<簡易設定";
        panelDetail.Visible = true;
        panelCountDown.Top = panelDetail.Bottom + 4;
        panelCountDown.Width = panelDetail.Right - panelSimple.Left;
      }
      else {
        buttonSwitchView.Text = "詳細設定>>";
        panelDetail.Visible = false;
        panelCountDown.Top = panelSimple.Bottom + 4;
        panelCountDown.Width = panelSimple.Width;
      }

      // Reads AppContext, so the context must already be assigned when this runs.
      if (AppContext.IsHaltOperationRunning)
        SetAbortableAllignment();
      else
        SetHaltableAllignment();
    }
    
    /// <summary>
    /// Ready-state layout: countdown hidden, button in its place, settings editable, progress
    /// reset. Calls from other threads are re-run on the UI thread through Invoke.
    /// </summary>
    internal void SetHaltableAllignment()
    {
      if (InvokeRequired) {
        Invoke(new MethodInvoker(SetHaltableAllignment));
        return;
      }
      
      panelCountDown.Visible = false;
      buttonHaltOrAbort.Text = "実行";
      // The button takes the hidden countdown panel's top, so the dialog shrinks to fit.
      buttonHaltOrAbort.Top = panelCountDown.Top;
      groupBoxHaltMethod.Enabled = 
        groupBoxHaltOption.Enabled = 
        groupBoxNotificationOption.Enabled = true;

      progressBarCountDown.Value = 0;
      
      SetUpdatedAlignment();
    }
    
    /// <summary>
    /// Running-state layout: countdown shown, button moved below it, all option groups disabled so
    /// settings cannot change mid-run. Marshalled to the UI thread like the ready layout.
    /// </summary>
    internal void SetAbortableAllignment()
    {
      if (InvokeRequired) {
        Invoke(new MethodInvoker(SetAbortableAllignment));
        return;
      }
      
      panelCountDown.Visible = true;
      buttonHaltOrAbort.Text = "中止";
      buttonHaltOrAbort.Top = panelCountDown.Bottom + 4;
      groupBoxHaltMethod.Enabled = 
        groupBoxHaltOption.Enabled = 
        groupBoxNotificationOption.Enabled = false;

      SetUpdatedAlignment();
    }
    private void SetUpdatedAlignment()
    {
      // The width gives equal margins on both sides of the countdown panel. For example, Left 12
      // and width 615 give Right 627, so the width is 639. The height leaves 10 pixels below the
      // button.
      ClientSize = new System.Drawing.Size(panelCountDown.Right + panelCountDown.Left, buttonHaltOrAbort.Bottom + 10);
      // Centers the button. With a client width of 639 and a button width of 101, Left is (639 −
      // 101) / 2 = 269.
      buttonHaltOrAbort.Left = (ClientSize.Width - buttonHaltOrAbort.Width) / 2;
    }
    #endregion

    #region halt/abort
    private void buttonHaltOrAbort_Click(object sender, EventArgs e)
    {
      // One button serves both actions, chosen by the context's running state at the moment of the
      // click.
      if (AppContext.IsHaltOperationRunning)
        DoAbort();
      else
        DoHalt();
    }

    private void DoHalt()
    {
      // Guards against a second start if the state changed since the click was dispatched.
      if (AppContext.IsHaltOperationRunning)
        return;
      
      // A null option means validation failed and a message was already shown.
      HaltOption option = GetCurrentOption(true);
      if (option == null)
        return;
      
      // save:
      Config.HaltOptions.Default = option;
      
      // The option is saved as the default before the operation starts, so it persists even if the
      // run ends the session.
      AppContext.StartHaltOperation(option);
    }
    private void DoAbort()
    {
      AppContext.AbortHaltOperation();
    }
    #endregion
    
    #region DoHalt sub
    private void checkBoxImmediately_CheckedChanged(object sender, EventArgs e)
    {
      // Immediate termination forces kill-if-hung on and locks it. Unchecking only unlocks it and
      // leaves it checked.
      if (checkBoxImmediately.Checked) {
        checkBoxKillIfHung.Checked = true;
        checkBoxKillIfHung.Enabled = false;
      }
      else {
        checkBoxKillIfHung.Enabled = true;
      }
    }
    #endregion
    
    #region DoAbort sub
    /// <summary>
    /// Writes straight to the controls with no Invoke, so callers must be on the UI thread.
    /// Percentage must lie in the bar's 0–100 range, or ProgressBar throws.
    /// </summary>
    internal void DisplayProgress(HaltOperationProgress progress)
    {
      progressBarCountDown.Value = progress.Percentage;
      labelCountDown.Text = progress.StatusText;
    }
    #endregion
    
    #region GetCurrentOption
    /// <summary>
    /// Builds a HaltOption from the controls, or returns null when no method or time mode is
    /// selected or the chosen time is past. A message box explains the rejection only when the
    /// caller allows it. Notification is set only while its box is checked; otherwise it is null.
    /// </summary>
    private HaltOption GetCurrentOption(bool allowShowingMessageBox)
    {
      if (dropDownListHaltMethod.SelectedIndex == -1) {
        if (allowShowingMessageBox)
          MessageBox.Show(this, "停止方法を選択してください。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        return null;
      }
      
      HaltOption option = null;
      
      if (radioButtonHaltAt.Checked) {
        // A time already in the past is rejected, not clamped.
        if (dateTimePickerHaltAt.Value < DateTime.Now) {
          if (allowShowingMessageBox)
            MessageBox.Show(this, "現在時刻より未来の時刻を指定してください。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
          return null;
        }
        option = new HaltOption(dropDownListHaltMethod.SelectedItem, dateTimePickerHaltAt.Value);
      }
      else if (radioButtonHaltAfter.Checked) {
        option = new HaltOption(dropDownListHaltMethod.SelectedItem, timeSpanUpDownHaltAfter.Value);
      }
      else if (radioButtonHaltNow.Checked) {
        option = new HaltOption(dropDownListHaltMethod.SelectedItem);
      }
      else {
        if (allowShowingMessageBox)
          MessageBox.Show(this, "停止時刻を選択してください。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        return null;
      }
      
      // immediately/kill if hung
      option.Immediately = checkBoxImmediately.Checked;
      option.KillIfHung = checkBoxKillIfHung.Checked;
      
      // keep active
      option.KeepDisplayActive = checkBoxKeepDisplayActive.Checked;
      option.KeepSystemActive = checkBoxKeepSystemActive.Checked;
      
      // notify
      option.NotifyInterval = checkBoxNotify.Checked
        ? timeSpanUpDownNotifyInterval.Value
        : (TimeSpan?)null;

      // dontquit/forcequit
      option.DontQuit = checkBoxDontQuit.Checked;
      option.ForceQuit = checkBoxForceQuit.Checked;

      // mail
      if (checkBoxReportByMail.Checked && !string.IsNullOrEmpty(comboBoxReportMailToAddresses.Text)) {
        // Mail fields are copied only when reporting is enabled and a recipient is given.
        // Otherwise they keep the values the new HaltOption starts with.
        option.ReportMailToAddress = comboBoxReportMailToAddresses.Text;
        option.ReportMailFromAddress = textBoxReportMailFromAddress.Text;
        option.ReportMailSmtpEnableSsl = checkBoxReportMailSmtpEnableSsl.Checked;
      }
    
      return option;
    }
    #endregion
    
    #region CreateShortcut
    /// <summary>
    /// Validates first, then offers a save dialog that opens on the desktop. The default file name
    /// is built from the option's short description.
    /// </summary>
    private void CreateShortcut()
    {
      HaltOption option = GetCurrentOption(true);
      
      if (option == null)
        return;
      
      // The using block disposes the dialog on every path, including cancel.
      using (SaveFileDialog saveDialog = new SaveFileDialog()) {
        saveDialog.DefaultExt = ".lnk";
        saveDialog.Filter = Smdn.IO.FileDialogFilter.CreateFilterString(
          new string[]{"ショートカットファイル",  "*.lnk"},
          new string[]{"すべてのファイル",        "*.*"}
        );
        saveDialog.FilterIndex = 0;
        saveDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        saveDialog.SupportMultiDottedExtensions = true;
        saveDialog.ValidateNames = true;
        
        // Characters invalid in file names are rewritten by the evaluator below, for example ':'
        // becomes a full-width colon.
        saveDialog.FileName = Smdn.IO.PathUtils.ReplaceInvalidFileNameChars(option.GetShortDescriptionString(), ReplaceInvalidFileNameCharsEvaluator);
        
        if (DialogResult.OK == saveDialog.ShowDialog(this))
          CreateShortcut(option, saveDialog.FileName);
      }
    }
    
    /// <summary>
    /// Validates the option, then writes the shortcut straight into a per-user launch folder
    /// without asking for a path.
    /// </summary>
    private void CreateShortcutOnQuickLaunch()
    {
      HaltOption option = GetCurrentOption(true);
      
      if (option == null)
        return;
      
      string relative_location;
      
      // Under NT with version 6.2 or higher, the shortcut goes into the pinned-taskbar folder. Every
      // other case uses the Quick Launch folder.
      if (Environment.OSVersion.Platform == PlatformID.Win32NT && 6 <= Environment.OSVersion.Version.Major) {
        // For example, version 6.1 gives Quick Launch, while 6.2 or a major version above 6 gives
        // the pinned TaskBar folder.
        if (6 < Environment.OSVersion.Version.Major || 2 <= Environment.OSVersion.Version.Minor)
          relative_location = @"Microsoft\Internet Explorer\Quick Launch\User Pinned\TaskBar";
        else
          relative_location = @"Microsoft\Internet Explorer\Quick Launch";
      }
      else
        relative_location = @"Microsoft\Internet Explorer\Quick Launch";
      
      // The folder is resolved under the per-user roaming application data folder.
      string location = System.IO.Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
        relative_location
      );

      // build filename
      string filename = Smdn.IO.PathUtils.ReplaceInvalidFileNameChars(string.Format("{0} {1}.lnk", Application.ProductName, option.GetShortDescriptionString()), ReplaceInvalidFileNameCharsEvaluator);
      
      // The file name is the product name, a space and the short description, plus ".lnk", with
      // invalid characters rewritten.
      CreateShortcut(option, System.IO.Path.Combine(location, filename));
    }
    
    /// <summary>
    /// Shared by both menu paths. Any exception from creating the shortcut is caught and shown as a
    /// warning with the full exception text, so the dialog stays open.
    /// </summary>
    private void CreateShortcut(HaltOption option, string path)
    {
      try {
        SimpleHalt.CreateShortcut(option, path);
        MessageBox.Show(this, "ショートカットを作成しました。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      catch(Exception e) {
        MessageBox.Show(this, string.Format("ショートカットを作成できませんでした。{0}{1}", Environment.NewLine, e), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
    }

    /// <summary>
    /// The replacement depends only on the character: ':' maps to its full-width form and every
    /// other invalid character to a space.
    /// </summary>
    private static string ReplaceInvalidFileNameCharsEvaluator(char ch, string str, int index)
    {
      switch(ch) {
        case ':': return "：";
        default:  return " ";
      }
    }
    #endregion
    
    #region Mail
    private void buttonSendTestReport_Click(object sender, System.EventArgs e) {
      string to_address = comboBoxReportMailToAddresses.Text;
      string from_address = textBoxReportMailFromAddress.Text;
      
      // A recipient is required. The sender may be empty, and then the default sender address is
      // named in the confirmation.
      if (string.IsNullOrEmpty(to_address)) {
        MessageBox.Show(
          this,
          "送信先のメールアドレスを入力してください。",
          Application.ProductName,
          MessageBoxButtons.OK,
          MessageBoxIcon.Error
        );
        return;
      }
      
      string message = string.Format("{0}宛てに確認用のテストメールを送信します。", to_address);

      if (string.IsNullOrEmpty(from_address))
        message += string.Format("{0}(デフォルトの送信者アドレスとして{1}を使います。)", Environment.NewLine, ReportMailSender.GetDefaultFromAddress());
      
      DialogResult result = MessageBox.Show(
        this,
        message,
        Application.ProductName,
        MessageBoxButtons.OKCancel,
        MessageBoxIcon.Information,
        MessageBoxDefaultButton.Button1
      );
      
      // Anything other than OK cancels without sending.
      if (result != DialogResult.OK)
        return;
      
      try {
        this.Cursor = Cursors.WaitCursor;
        // Pumps messages so the wait cursor is drawn before the blocking send starts.
        Application.DoEvents();
        
        try {
          // Uses the current SSL checkbox and the typed addresses, even when mail reporting itself
          // is unchecked.
          ReportMailSender.SendTest(
            checkBoxReportMailSmtpEnableSsl.Checked,
            to_address,
            from_address
          );
          
          MessageBox.Show(this, "送信しました。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex) {
          MessageBox.Show(this, string.Format("エラーにより送信できませんでした。{0}{1}", Environment.NewLine, ex), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
      finally {
        // The cursor is restored whether the send succeeds, fails or a message box throws.
        this.Cursor = Cursors.Default;
      }
    }
    #endregion

    #region Windows Form Designer generated code
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Standard designer disposal: the component container is disposed only on an explicit Dispose,
    /// then the base form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Creates the controls and their starting positions. SwitchView and SetUpdatedAlignment later
    /// move the countdown panel and button and resize the client area.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainDialog));
      this.Label5 = new System.Windows.Forms.Label();
      this.dateTimePickerHaltAt = new System.Windows.Forms.DateTimePicker();
      this.progressBarCountDown = new System.Windows.Forms.ProgressBar();
      this.labelCountDown = new System.Windows.Forms.Label();
      this.groupBoxHaltOption = new System.Windows.Forms.GroupBox();
      this.checkBoxKillIfHung = new System.Windows.Forms.CheckBox();
      this.checkBoxDontQuit = new System.Windows.Forms.CheckBox();
      this.checkBoxImmediately = new System.Windows.Forms.CheckBox();
      this.checkBoxForceQuit = new System.Windows.Forms.CheckBox();
      this.label7 = new System.Windows.Forms.Label();
      this.checkBoxKeepSystemActive = new System.Windows.Forms.CheckBox();
      this.checkBoxKeepDisplayActive = new System.Windows.Forms.CheckBox();
      this.Label6 = new System.Windows.Forms.Label();
      this.radioButtonHaltAfter = new System.Windows.Forms.RadioButton();
      this.radioButtonHaltAt = new System.Windows.Forms.RadioButton();
      this.radioButtonHaltNow = new System.Windows.Forms.RadioButton();
      this.groupBoxHaltMethod = new System.Windows.Forms.GroupBox();
      this.timeSpanUpDownHaltAfter = new Smdn.Windows.Forms.TimeSpanUpDown();
      this.label4 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.dropDownListHaltMethod = new HaltMethodDropDownList();
      this.textBoxReportMailFromAddress = new System.Windows.Forms.TextBox();
      this.label1 = new System.Windows.Forms.Label();
      this.checkBoxReportMailSmtpEnableSsl = new System.Windows.Forms.CheckBox();
      this.buttonSendTestReport = new System.Windows.Forms.Button();
      this.comboBoxReportMailToAddresses = new System.Windows.Forms.ComboBox();
      this.checkBoxReportByMail = new System.Windows.Forms.CheckBox();
      this.label8 = new System.Windows.Forms.Label();
      this.checkBoxNotify = new System.Windows.Forms.CheckBox();
      this.buttonHaltOrAbort = new System.Windows.Forms.Button();
      this.panelCountDown = new System.Windows.Forms.Panel();
      this.menuStripMain = new System.Windows.Forms.MenuStrip();
      this.toolStripMenuItemFile = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemFile_CreateShortcutWithCurrentOption = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemFile_CreateShortcutWithCurrentOption_SaveAs = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemFile_CreateShortcutWithCurrentOption_OnQuickLaunch = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripMenuItemFile_Quit = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemHelp = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemHelp_Usage = new System.Windows.Forms.ToolStripMenuItem();
      this.groupBoxNotificationOption = new System.Windows.Forms.GroupBox();
      this.timeSpanUpDownNotifyInterval = new Smdn.Windows.Forms.TimeSpanUpDown();
      this.buttonSwitchView = new System.Windows.Forms.Button();
      this.panelSimple = new System.Windows.Forms.Panel();
      this.panelDetail = new System.Windows.Forms.Panel();
      this.groupBoxHaltOption.SuspendLayout();
      this.groupBoxHaltMethod.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.timeSpanUpDownHaltAfter)).BeginInit();
      this.panelCountDown.SuspendLayout();
      this.menuStripMain.SuspendLayout();
      this.groupBoxNotificationOption.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.timeSpanUpDownNotifyInterval)).BeginInit();
      this.panelSimple.SuspendLayout();
      this.panelDetail.SuspendLayout();
      this.SuspendLayout();
      // 
      // Label5
      // 
      this.Label5.AutoSize = true;
      this.Label5.Location = new System.Drawing.Point(242, 94);
      this.Label5.Name = "Label5";
      this.Label5.Size = new System.Drawing.Size(50, 12);
      this.Label5.TabIndex = 8;
      this.Label5.Text = "後に停止";
      this.Label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // dateTimePickerHaltAt
      // 
      this.dateTimePickerHaltAt.CustomFormat = "yyyy年MM月dd日 HH時mm分ss秒";
      this.dateTimePickerHaltAt.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this.dateTimePickerHaltAt.Location = new System.Drawing.Point(28, 67);
      this.dateTimePickerHaltAt.Name = "dateTimePickerHaltAt";
      this.dateTimePickerHaltAt.Size = new System.Drawing.Size(208, 19);
      this.dateTimePickerHaltAt.TabIndex = 4;
      // 
      // progressBarCountDown
      // 
      this.progressBarCountDown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.progressBarCountDown.Location = new System.Drawing.Point(3, 15);
      this.progressBarCountDown.Name = "progressBarCountDown";
      this.progressBarCountDown.Size = new System.Drawing.Size(602, 18);
      this.progressBarCountDown.TabIndex = 1;
      // 
      // labelCountDown
      // 
      this.labelCountDown.AutoSize = true;
      this.labelCountDown.Location = new System.Drawing.Point(3, 0);
      this.labelCountDown.Name = "labelCountDown";
      this.labelCountDown.Size = new System.Drawing.Size(42, 12);
      this.labelCountDown.TabIndex = 0;
      this.labelCountDown.Text = "まであと";
      // 
      // groupBoxHaltOption
      // 
      this.groupBoxHaltOption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBoxHaltOption.Controls.Add(this.checkBoxKillIfHung);
      this.groupBoxHaltOption.Controls.Add(this.checkBoxDontQuit);
      this.groupBoxHaltOption.Controls.Add(this.checkBoxImmediately);
      this.groupBoxHaltOption.Controls.Add(this.checkBoxForceQuit);
      this.groupBoxHaltOption.Controls.Add(this.label7);
      this.groupBoxHaltOption.Controls.Add(this.checkBoxKeepSystemActive);
      this.groupBoxHaltOption.Controls.Add(this.checkBoxKeepDisplayActive);
      this.groupBoxHaltOption.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.groupBoxHaltOption.Location = new System.Drawing.Point(3, 4);
      this.groupBoxHaltOption.Name = "groupBoxHaltOption";
      this.groupBoxHaltOption.Size = new System.Drawing.Size(298, 190);
      this.groupBoxHaltOption.TabIndex = 0;
      this.groupBoxHaltOption.TabStop = false;
      this.groupBoxHaltOption.Text = "停止オプション";
      // 
      // checkBoxKillIfHung
      // 
      this.checkBoxKillIfHung.AutoSize = true;
      this.checkBoxKillIfHung.Location = new System.Drawing.Point(6, 18);
      this.checkBoxKillIfHung.Name = "checkBoxKillIfHung";
      this.checkBoxKillIfHung.Size = new System.Drawing.Size(243, 16);
      this.checkBoxKillIfHung.TabIndex = 0;
      this.checkBoxKillIfHung.Text = "応答しないアプリケーションを強制的に終了する";
      // 
      // checkBoxDontQuit
      // 
      this.checkBoxDontQuit.AutoSize = true;
      this.checkBoxDontQuit.Location = new System.Drawing.Point(6, 144);
      this.checkBoxDontQuit.Name = "checkBoxDontQuit";
      this.checkBoxDontQuit.Size = new System.Drawing.Size(248, 16);
      this.checkBoxDontQuit.TabIndex = 5;
      this.checkBoxDontQuit.Text = "停止に成功した場合、SimpleHaltを終了しない";
      this.checkBoxDontQuit.UseVisualStyleBackColor = true;
      // 
      // checkBoxImmediately
      // 
      this.checkBoxImmediately.AutoSize = true;
      this.checkBoxImmediately.Location = new System.Drawing.Point(6, 41);
      this.checkBoxImmediately.Name = "checkBoxImmediately";
      this.checkBoxImmediately.Size = new System.Drawing.Size(217, 16);
      this.checkBoxImmediately.TabIndex = 1;
      this.checkBoxImmediately.Text = "すべてのアプリケーションを即座に終了する";
      // 
      // checkBoxForceQuit
      // 
      this.checkBoxForceQuit.AutoSize = true;
      this.checkBoxForceQuit.Location = new System.Drawing.Point(6, 166);
      this.checkBoxForceQuit.Name = "checkBoxForceQuit";
      this.checkBoxForceQuit.Size = new System.Drawing.Size(238, 16);
      this.checkBoxForceQuit.TabIndex = 6;
      this.checkBoxForceQuit.Text = "停止に失敗した場合、SimpleHaltを終了する";
      this.checkBoxForceQuit.UseVisualStyleBackColor = true;
      // 
      // label7
      // 
      this.label7.Location = new System.Drawing.Point(26, 61);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(240, 34);
      this.label7.TabIndex = 2;
      this.label7.Text = "(アプリケーションの終了処理を省略するため、保存されていないデータが失われる場合があります)";
      // 
      // checkBoxKeepSystemActive
      // 
      this.checkBoxKeepSystemActive.AutoSize = true;
      this.checkBoxKeepSystemActive.Location = new System.Drawing.Point(6, 98);
      this.checkBoxKeepSystemActive.Name = "checkBoxKeepSystemActive";
      this.checkBoxKeepSystemActive.Size = new System.Drawing.Size(193, 16);
      this.checkBoxKeepSystemActive.TabIndex = 3;
      this.checkBoxKeepSystemActive.Text = "停止するまではスリープ状態にしない";
      // 
      // checkBoxKeepDisplayActive
      // 
      this.checkBoxKeepDisplayActive.AutoSize = true;
      this.checkBoxKeepDisplayActive.Location = new System.Drawing.Point(6, 121);
      this.checkBoxKeepDisplayActive.Name = "checkBoxKeepDisplayActive";
      this.checkBoxKeepDisplayActive.Size = new System.Drawing.Size(232, 16);
      this.checkBoxKeepDisplayActive.TabIndex = 4;
      this.checkBoxKeepDisplayActive.Text = "停止するまではディスプレイの電源を切らない";
      // 
      // Label6
      // 
      this.Label6.Location = new System.Drawing.Point(242, 67);
      this.Label6.Name = "Label6";
      this.Label6.Size = new System.Drawing.Size(48, 16);
      this.Label6.TabIndex = 5;
      this.Label6.Text = "に停止";
      this.Label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // radioButtonHaltAfter
      // 
      this.radioButtonHaltAfter.AutoSize = true;
      this.radioButtonHaltAfter.Location = new System.Drawing.Point(8, 92);
      this.radioButtonHaltAfter.Name = "radioButtonHaltAfter";
      this.radioButtonHaltAfter.Size = new System.Drawing.Size(53, 16);
      this.radioButtonHaltAfter.TabIndex = 6;
      this.radioButtonHaltAfter.TabStop = true;
      this.radioButtonHaltAfter.Text = "今から";
      this.radioButtonHaltAfter.UseVisualStyleBackColor = true;
      // 
      // radioButtonHaltAt
      // 
      this.radioButtonHaltAt.AutoSize = true;
      this.radioButtonHaltAt.Location = new System.Drawing.Point(8, 69);
      this.radioButtonHaltAt.Name = "radioButtonHaltAt";
      this.radioButtonHaltAt.Size = new System.Drawing.Size(14, 13);
      this.radioButtonHaltAt.TabIndex = 3;
      this.radioButtonHaltAt.TabStop = true;
      this.radioButtonHaltAt.UseVisualStyleBackColor = true;
      // 
      // radioButtonHaltNow
      // 
      this.radioButtonHaltNow.AutoSize = true;
      this.radioButtonHaltNow.Location = new System.Drawing.Point(8, 117);
      this.radioButtonHaltNow.Name = "radioButtonHaltNow";
      this.radioButtonHaltNow.Size = new System.Drawing.Size(77, 16);
      this.radioButtonHaltNow.TabIndex = 9;
      this.radioButtonHaltNow.TabStop = true;
      this.radioButtonHaltNow.Text = "今すぐ停止";
      this.radioButtonHaltNow.UseVisualStyleBackColor = true;
      // 
      // groupBoxHaltMethod
      // 
      this.groupBoxHaltMethod.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBoxHaltMethod.Controls.Add(this.Label6);
      this.groupBoxHaltMethod.Controls.Add(this.Label5);
      this.groupBoxHaltMethod.Controls.Add(this.timeSpanUpDownHaltAfter);
      this.groupBoxHaltMethod.Controls.Add(this.dateTimePickerHaltAt);
      this.groupBoxHaltMethod.Controls.Add(this.label4);
      this.groupBoxHaltMethod.Controls.Add(this.label3);
      this.groupBoxHaltMethod.Controls.Add(this.radioButtonHaltAfter);
      this.groupBoxHaltMethod.Controls.Add(this.dropDownListHaltMethod);
      this.groupBoxHaltMethod.Controls.Add(this.radioButtonHaltAt);
      this.groupBoxHaltMethod.Controls.Add(this.radioButtonHaltNow);
      this.groupBoxHaltMethod.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.groupBoxHaltMethod.Location = new System.Drawing.Point(3, 3);
      this.groupBoxHaltMethod.Name = "groupBoxHaltMethod";
      this.groupBoxHaltMethod.Size = new System.Drawing.Size(302, 146);
      this.groupBoxHaltMethod.TabIndex = 0;
      this.groupBoxHaltMethod.TabStop = false;
      this.groupBoxHaltMethod.Text = "停止設定";
      // 
      // timeSpanUpDownHaltAfter
      // 
      this.timeSpanUpDownHaltAfter.Increment = System.TimeSpan.Parse("00:01:00");
      this.timeSpanUpDownHaltAfter.Location = new System.Drawing.Point(67, 92);
      this.timeSpanUpDownHaltAfter.Maximum = System.TimeSpan.Parse("10675199.02:48:05.4775807");
      this.timeSpanUpDownHaltAfter.Minimum = System.TimeSpan.Parse("-10675199.02:48:05.4775808");
      this.timeSpanUpDownHaltAfter.Name = "timeSpanUpDownHaltAfter";
      this.timeSpanUpDownHaltAfter.Size = new System.Drawing.Size(169, 19);
      this.timeSpanUpDownHaltAfter.TabIndex = 7;
      this.timeSpanUpDownHaltAfter.Text = "0:00:00.000";
      this.timeSpanUpDownHaltAfter.Value = System.TimeSpan.Parse("00:00:00");
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(6, 52);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(53, 12);
      this.label4.TabIndex = 2;
      this.label4.Text = "停止時刻";
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(6, 22);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(53, 12);
      this.label3.TabIndex = 0;
      this.label3.Text = "停止方法";
      // 
      // dropDownListHaltMethod
      // 
      this.dropDownListHaltMethod.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.dropDownListHaltMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.dropDownListHaltMethod.FormattingEnabled = true;
      this.dropDownListHaltMethod.Location = new System.Drawing.Point(65, 18);
      this.dropDownListHaltMethod.Name = "dropDownListHaltMethod";
      this.dropDownListHaltMethod.SelectedItem = HaltMethod.Shutdown;
      this.dropDownListHaltMethod.Size = new System.Drawing.Size(231, 20);
      this.dropDownListHaltMethod.TabIndex = 1;
      // 
      // textBoxReportMailFromAddress
      // 
      this.textBoxReportMailFromAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.textBoxReportMailFromAddress.Location = new System.Drawing.Point(104, 108);
      this.textBoxReportMailFromAddress.Name = "textBoxReportMailFromAddress";
      this.textBoxReportMailFromAddress.Size = new System.Drawing.Size(188, 19);
      this.textBoxReportMailFromAddress.TabIndex = 7;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(21, 111);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(77, 12);
      this.label1.TabIndex = 6;
      this.label1.Text = "送信者アドレス";
      // 
      // checkBoxReportMailSmtpEnableSsl
      // 
      this.checkBoxReportMailSmtpEnableSsl.AutoSize = true;
      this.checkBoxReportMailSmtpEnableSsl.Location = new System.Drawing.Point(23, 92);
      this.checkBoxReportMailSmtpEnableSsl.Name = "checkBoxReportMailSmtpEnableSsl";
      this.checkBoxReportMailSmtpEnableSsl.Size = new System.Drawing.Size(210, 16);
      this.checkBoxReportMailSmtpEnableSsl.TabIndex = 5;
      this.checkBoxReportMailSmtpEnableSsl.Text = "SMTPサーバ接続時にSSLを有効にする";
      this.checkBoxReportMailSmtpEnableSsl.UseVisualStyleBackColor = true;
      // 
      // buttonSendTestReport
      // 
      this.buttonSendTestReport.Location = new System.Drawing.Point(222, 133);
      this.buttonSendTestReport.Name = "buttonSendTestReport";
      this.buttonSendTestReport.Size = new System.Drawing.Size(67, 20);
      this.buttonSendTestReport.TabIndex = 8;
      this.buttonSendTestReport.Text = "送信テスト";
      this.buttonSendTestReport.UseVisualStyleBackColor = true;
      this.buttonSendTestReport.Click += new System.EventHandler(this.buttonSendTestReport_Click);
      // 
      // comboBoxReportMailToAddresses
      // 
      this.comboBoxReportMailToAddresses.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.comboBoxReportMailToAddresses.FormattingEnabled = true;
      this.comboBoxReportMailToAddresses.Location = new System.Drawing.Point(23, 66);
      this.comboBoxReportMailToAddresses.Name = "comboBoxReportMailToAddresses";
      this.comboBoxReportMailToAddresses.Size = new System.Drawing.Size(269, 20);
      this.comboBoxReportMailToAddresses.TabIndex = 4;
      // 
      // checkBoxReportByMail
      // 
      this.checkBoxReportByMail.AutoSize = true;
      this.checkBoxReportByMail.Location = new System.Drawing.Point(6, 44);
      this.checkBoxReportByMail.Name = "checkBoxReportByMail";
      this.checkBoxReportByMail.Size = new System.Drawing.Size(241, 16);
      this.checkBoxReportByMail.TabIndex = 3;
      this.checkBoxReportByMail.Text = "実行結果のメールを以下のアドレスに送信する";
      this.checkBoxReportByMail.UseVisualStyleBackColor = true;
      // 
      // label8
      // 
      this.label8.AutoSize = true;
      this.label8.Location = new System.Drawing.Point(131, 20);
      this.label8.Name = "label8";
      this.label8.Size = new System.Drawing.Size(129, 12);
      this.label8.TabIndex = 2;
      this.label8.Text = "おきに残り時間を通知する";
      this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // checkBoxNotify
      // 
      this.checkBoxNotify.Location = new System.Drawing.Point(6, 18);
      this.checkBoxNotify.Name = "checkBoxNotify";
      this.checkBoxNotify.Size = new System.Drawing.Size(19, 20);
      this.checkBoxNotify.TabIndex = 0;
      // 
      // buttonHaltOrAbort
      // 
      this.buttonHaltOrAbort.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.buttonHaltOrAbort.Location = new System.Drawing.Point(118, 229);
      this.buttonHaltOrAbort.Name = "buttonHaltOrAbort";
      this.buttonHaltOrAbort.Size = new System.Drawing.Size(101, 24);
      this.buttonHaltOrAbort.TabIndex = 3;
      this.buttonHaltOrAbort.Text = "実行";
      this.buttonHaltOrAbort.Click += new System.EventHandler(this.buttonHaltOrAbort_Click);
      // 
      // panelCountDown
      // 
      this.panelCountDown.Controls.Add(this.labelCountDown);
      this.panelCountDown.Controls.Add(this.progressBarCountDown);
      this.panelCountDown.Location = new System.Drawing.Point(12, 409);
      this.panelCountDown.Name = "panelCountDown";
      this.panelCountDown.Size = new System.Drawing.Size(615, 38);
      this.panelCountDown.TabIndex = 4;
      // 
      // menuStripMain
      // 
      this.menuStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.toolStripMenuItemFile,
        this.toolStripMenuItemHelp});
      this.menuStripMain.Location = new System.Drawing.Point(0, 0);
      this.menuStripMain.Name = "menuStripMain";
      this.menuStripMain.Size = new System.Drawing.Size(639, 26);
      this.menuStripMain.TabIndex = 0;
      // 
      // toolStripMenuItemFile
      // 
      this.toolStripMenuItemFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.toolStripMenuItemFile_CreateShortcutWithCurrentOption,
        this.toolStripMenuItem1,
        this.toolStripMenuItemFile_Quit});
      this.toolStripMenuItemFile.Name = "toolStripMenuItemFile";
      this.toolStripMenuItemFile.Size = new System.Drawing.Size(85, 22);
      this.toolStripMenuItemFile.Text = "ファイル(&F)";
      // 
      // toolStripMenuItemFile_CreateShortcutWithCurrentOption
      // 
      this.toolStripMenuItemFile_CreateShortcutWithCurrentOption.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.toolStripMenuItemFile_CreateShortcutWithCurrentOption_SaveAs,
        this.toolStripMenuItemFile_CreateShortcutWithCurrentOption_OnQuickLaunch});
      this.toolStripMenuItemFile_CreateShortcutWithCurrentOption.Name = "toolStripMenuItemFile_CreateShortcutWithCurrentOption";
      this.toolStripMenuItemFile_CreateShortcutWithCurrentOption.Size = new System.Drawing.Size(285, 22);
      this.toolStripMenuItemFile_CreateShortcutWithCurrentOption.Text = "現在の設定でショートカットを作成(&L)";
      // 
      // toolStripMenuItemFile_CreateShortcutWithCurrentOption_SaveAs
      // 
      this.toolStripMenuItemFile_CreateShortcutWithCurrentOption_SaveAs.Name = "toolStripMenuItemFile_CreateShortcutWithCurrentOption_SaveAs";
      this.toolStripMenuItemFile_CreateShortcutWithCurrentOption_SaveAs.Size = new System.Drawing.Size(166, 22);
      this.toolStripMenuItemFile_CreateShortcutWithCurrentOption_SaveAs.Text = "場所を指定(&S)...";
      // 
      // toolStripMenuItemFile_CreateShortcutWithCurrentOption_OnQuickLaunch
      // 
      this.toolStripMenuItemFile_CreateShortcutWithCurrentOption_OnQuickLaunch.Name = "toolStripMenuItemFile_CreateShortcutWithCurrentOption_OnQuickLaunch";
      this.toolStripMenuItemFile_CreateShortcutWithCurrentOption_OnQuickLaunch.Size = new System.Drawing.Size(166, 22);
      this.toolStripMenuItemFile_CreateShortcutWithCurrentOption_OnQuickLaunch.Text = "タスクトレイ(&T)";
      // 
      // toolStripMenuItem1
      // 
      this.toolStripMenuItem1.Name = "toolStripMenuItem1";
      this.toolStripMenuItem1.Size = new System.Drawing.Size(282, 6);
      // 
      // toolStripMenuItemFile_Quit
      // 
      this.toolStripMenuItemFile_Quit.Name = "toolStripMenuItemFile_Quit";
      this.toolStripMenuItemFile_Quit.Size = new System.Drawing.Size(285, 22);
      this.toolStripMenuItemFile_Quit.Text = "終了(&X)";
      // 
      // toolStripMenuItemHelp
      // 
      this.toolStripMenuItemHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.toolStripMenuItemHelp_Usage});
      this.toolStripMenuItemHelp.Name = "toolStripMenuItemHelp";
      this.toolStripMenuItemHelp.Size = new System.Drawing.Size(75, 22);
      this.toolStripMenuItemHelp.Text = "ヘルプ(&H)";
      // 
      // toolStripMenuItemHelp_Usage
      // 
      this.toolStripMenuItemHelp_Usage.Name = "toolStripMenuItemHelp_Usage";
      this.toolStripMenuItemHelp_Usage.Size = new System.Drawing.Size(250, 22);
      this.toolStripMenuItemHelp_Usage.Text = "コマンドラインオプション(&C)...";
      // 
      // groupBoxNotificationOption
      // 
      this.groupBoxNotificationOption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBoxNotificationOption.Controls.Add(this.textBoxReportMailFromAddress);
      this.groupBoxNotificationOption.Controls.Add(this.timeSpanUpDownNotifyInterval);
      this.groupBoxNotificationOption.Controls.Add(this.label1);
      this.groupBoxNotificationOption.Controls.Add(this.comboBoxReportMailToAddresses);
      this.groupBoxNotificationOption.Controls.Add(this.checkBoxReportByMail);
      this.groupBoxNotificationOption.Controls.Add(this.label8);
      this.groupBoxNotificationOption.Controls.Add(this.checkBoxReportMailSmtpEnableSsl);
      this.groupBoxNotificationOption.Controls.Add(this.buttonSendTestReport);
      this.groupBoxNotificationOption.Controls.Add(this.checkBoxNotify);
      this.groupBoxNotificationOption.Location = new System.Drawing.Point(3, 200);
      this.groupBoxNotificationOption.Name = "groupBoxNotificationOption";
      this.groupBoxNotificationOption.Size = new System.Drawing.Size(298, 163);
      this.groupBoxNotificationOption.TabIndex = 1;
      this.groupBoxNotificationOption.TabStop = false;
      this.groupBoxNotificationOption.Text = "通知オプション";
      // 
      // timeSpanUpDownNotifyInterval
      // 
      this.timeSpanUpDownNotifyInterval.Increment = System.TimeSpan.Parse("00:01:00");
      this.timeSpanUpDownNotifyInterval.Location = new System.Drawing.Point(28, 18);
      this.timeSpanUpDownNotifyInterval.Maximum = System.TimeSpan.Parse("10675199.02:48:05.4775807");
      this.timeSpanUpDownNotifyInterval.Minimum = System.TimeSpan.Parse("-10675199.02:48:05.4775808");
      this.timeSpanUpDownNotifyInterval.Name = "timeSpanUpDownNotifyInterval";
      this.timeSpanUpDownNotifyInterval.Size = new System.Drawing.Size(97, 19);
      this.timeSpanUpDownNotifyInterval.TabIndex = 1;
      this.timeSpanUpDownNotifyInterval.Text = "0:00:00.000";
      this.timeSpanUpDownNotifyInterval.Value = System.TimeSpan.Parse("00:00:00");
      // 
      // buttonSwitchView
      // 
      this.buttonSwitchView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonSwitchView.Location = new System.Drawing.Point(216, 155);
      this.buttonSwitchView.Name = "buttonSwitchView";
      this.buttonSwitchView.Size = new System.Drawing.Size(89, 23);
      this.buttonSwitchView.TabIndex = 1;
      this.buttonSwitchView.Text = "簡易/詳細";
      this.buttonSwitchView.UseVisualStyleBackColor = true;
      // 
      // panelSimple
      // 
      this.panelSimple.Controls.Add(this.groupBoxHaltMethod);
      this.panelSimple.Controls.Add(this.buttonSwitchView);
      this.panelSimple.Location = new System.Drawing.Point(12, 29);
      this.panelSimple.Name = "panelSimple";
      this.panelSimple.Size = new System.Drawing.Size(308, 182);
      this.panelSimple.TabIndex = 1;
      // 
      // panelDetail
      // 
      this.panelDetail.Controls.Add(this.groupBoxHaltOption);
      this.panelDetail.Controls.Add(this.groupBoxNotificationOption);
      this.panelDetail.Location = new System.Drawing.Point(323, 29);
      this.panelDetail.Name = "panelDetail";
      this.panelDetail.Size = new System.Drawing.Size(304, 374);
      this.panelDetail.TabIndex = 2;
      // 
      // MainDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(639, 457);
      this.Controls.Add(this.panelDetail);
      this.Controls.Add(this.panelSimple);
      this.Controls.Add(this.panelCountDown);
      this.Controls.Add(this.buttonHaltOrAbort);
      this.Controls.Add(this.menuStripMain);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MainMenuStrip = this.menuStripMain;
      this.MaximizeBox = false;
      this.Name = "MainDialog";
      this.Text = "SimpleHalt";
      this.groupBoxHaltOption.ResumeLayout(false);
      this.groupBoxHaltOption.PerformLayout();
      this.groupBoxHaltMethod.ResumeLayout(false);
      this.groupBoxHaltMethod.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.timeSpanUpDownHaltAfter)).EndInit();
      this.panelCountDown.ResumeLayout(false);
      this.panelCountDown.PerformLayout();
      this.menuStripMain.ResumeLayout(false);
      this.menuStripMain.PerformLayout();
      this.groupBoxNotificationOption.ResumeLayout(false);
      this.groupBoxNotificationOption.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.timeSpanUpDownNotifyInterval)).EndInit();
      this.panelSimple.ResumeLayout(false);
      this.panelDetail.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// Designer-created control fields. Initialize, the layout methods and the option converters
    /// use them directly by name.
    /// </summary>
    private Smdn.Windows.Forms.TimeSpanUpDown timeSpanUpDownHaltAfter;
    private System.Windows.Forms.Label Label5;
    private System.Windows.Forms.DateTimePicker dateTimePickerHaltAt;
    private System.Windows.Forms.ProgressBar progressBarCountDown;
    private System.Windows.Forms.Label labelCountDown;
    private System.Windows.Forms.GroupBox groupBoxHaltOption;
    private System.Windows.Forms.Label Label6;
    private System.Windows.Forms.GroupBox groupBoxHaltMethod;
    private HaltMethodDropDownList dropDownListHaltMethod;
    private System.Windows.Forms.CheckBox checkBoxKillIfHung;
    private System.Windows.Forms.CheckBox checkBoxImmediately;
    private System.Windows.Forms.Button buttonHaltOrAbort;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.RadioButton radioButtonHaltAfter;
    private System.Windows.Forms.RadioButton radioButtonHaltAt;
    private System.Windows.Forms.RadioButton radioButtonHaltNow;
    private System.Windows.Forms.Panel panelCountDown;
    private System.Windows.Forms.CheckBox checkBoxKeepSystemActive;
    private System.Windows.Forms.CheckBox checkBoxKeepDisplayActive;
    private Smdn.Windows.Forms.TimeSpanUpDown timeSpanUpDownNotifyInterval;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.CheckBox checkBoxNotify;
    private System.Windows.Forms.CheckBox checkBoxForceQuit;
    private System.Windows.Forms.CheckBox checkBoxDontQuit;
    private System.Windows.Forms.MenuStrip menuStripMain;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemFile;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemFile_CreateShortcutWithCurrentOption;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemFile_CreateShortcutWithCurrentOption_SaveAs;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemFile_CreateShortcutWithCurrentOption_OnQuickLaunch;
    private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemFile_Quit;
    private System.Windows.Forms.ComboBox comboBoxReportMailToAddresses;
    private System.Windows.Forms.CheckBox checkBoxReportByMail;
    private System.Windows.Forms.Button buttonSendTestReport;
    private System.Windows.Forms.CheckBox checkBoxReportMailSmtpEnableSsl;
    private System.Windows.Forms.TextBox textBoxReportMailFromAddress;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.GroupBox groupBoxNotificationOption;
    private System.Windows.Forms.Button buttonSwitchView;
    private System.Windows.Forms.Panel panelSimple;
    private System.Windows.Forms.Panel panelDetail;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemHelp;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemHelp_Usage;
    #endregion
    
#region "Classes"
    /// <summary>
    /// Item order sets the indices. Index 0 is Logoff, and Initialize selects it, overriding the
    /// designer's Shutdown.
    /// </summary>
    private class HaltMethodDropDownList : FormattingDropDownList<HaltMethod> {
      /// <summary>
      /// Shared by every instance; each item's display text comes from HaltOption's method-string
      /// lookup.
      /// </summary>
      static Converter<HaltMethod, string> HaltMethodFormatter = new Converter<HaltMethod, string>(delegate(HaltMethod method) {
        return HaltOption.GetHaltMethodString(method);
      });
      
      public HaltMethodDropDownList()
      {
        // The formatter is set before items are added so each entry is displayed through it.
        this.StringFormatter = HaltMethodFormatter;
        
        this.Items.Add(HaltMethod.Logoff);
        this.Items.Add(HaltMethod.Reboot);
        this.Items.Add(HaltMethod.Lock);
        this.Items.Add(HaltMethod.Shutdown);
        this.Items.Add(HaltMethod.Suspend);
        this.Items.Add(HaltMethod.Hibernate);
        this.Items.Add(HaltMethod.Poweroff);
      }
    }
    #endregion
#endregion
  }
}
