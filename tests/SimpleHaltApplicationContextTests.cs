/*
 * Runs the application context through RunningApplication, either with a parsed command-line
 * option or from the window driven by a callback. The tests then check the halt call that appears
 * as text on captured standard error and whether the application ends in time. Together they cover
 * halting now from the window, typing a delay and aborting it, commands whose process stays or
 * ends, and aborting a running countdown.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using Xunit;

using static Smdn.Windows.BaseServices.Halt;

namespace Smdn.Applications.SimpleHalt.Tests {
  public class SimpleHaltApplicationContextTests {
    /// <summary>
    /// The longest wait for an expected event; the shorter waits are used where the application
    /// must not end.
    /// </summary>
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

    public SimpleHaltApplicationContextTests()
    {
      // xUnit builds a new instance for each test, so this clears the shared default before every
      // run. Otherwise an option stored by one test could show up in another test's check.
      Config.HaltOptions.Default = null;
    }

    [Fact]
    public void WindowHaltsNowAndEnds()
    {
      using (var error = new ErrorCapture())
      using (var app = new RunningApplication(null, a => {
        a.Find<ComboBox>("dropDownListHaltMethod").SelectedItem = HaltMethod.Reboot;
        a.Find<RadioButton>("radioButtonHaltNow").Checked = true;
        a.Find<Button>("buttonHaltOrAbort").PerformClick();
      })) {
        Assert.True(app.WaitForEnd(Timeout));
        Assert.Equal("Halt.Exit(Reboot, False)", error.Text.Trim());
      }
    }

    [Fact]
    public void WindowCountsDownTheTypedSpan()
    {
      using (var started = new ManualResetEventSlim())
      using (var app = new RunningApplication(null, a => {
        var upDown = a.Find<Smdn.Windows.Forms.TimeSpanUpDown>("timeSpanUpDownHaltAfter");
        var textBox = upDown.Controls.OfType<TextBox>().Single();
        // typed, not yet taken: the up-down's text box holds the edit
        textBox.Text = "3";
        upDown.Value.ToString(); // taken, as when the field is left
        // a text that is no span is rejected, and the span stays
        textBox.Text = "abc";
        // The first click starts the countdown with the entered span; the second click stops it.
        a.Find<Button>("buttonHaltOrAbort").PerformClick();
        a.Find<Button>("buttonHaltOrAbort").PerformClick(); // abort
        started.Set();
      })) {
        Assert.True(started.Wait(Timeout));
        // The stored span is 3 minutes: the typed "3" was taken as minutes, and "abc" did not
        // replace it.
        Assert.Equal(TimeSpan.FromMinutes(3), Config.HaltOptions.Default.HaltAfter);
        // After the abort the application keeps running.
        Assert.False(app.WaitForEnd(TimeSpan.FromSeconds(1)));
      }
    }

    [Fact]
    public void CommandLineHaltsAndEndsUnlessNoQuitForSuspendLike()
    {
      using (var error = new ErrorCapture())
      using (var app = new RunningApplication(HaltOption.CreateFromArgs("/lock /after:0:0:1 /noquit"))) {
        // With /noquit, the lock call happens after the one-second delay and the process stays up.
        Assert.True(error.WaitFor("Halt.Lock()", Timeout));
        Assert.False(app.WaitForEnd(TimeSpan.FromSeconds(1)));
      }

      using (var error = new ErrorCapture())
      using (var app = new RunningApplication(HaltOption.CreateFromArgs("/shutdown /after:0:0:1 /noquit"))) {
        // With shutdown the application ends despite /noquit.
        Assert.True(app.WaitForEnd(Timeout));
        Assert.Equal("Halt.Exit(Shutdown, False)", error.Text.Trim());
      }
    }

    [Fact]
    public void AbortDuringCountdownStays()
    {
      string countDown = null;

      using (var error = new ErrorCapture())
      using (var app = new RunningApplication(HaltOption.CreateFromArgs("/reboot /after:0:0:2 /window"), a => a.Find<Button>("buttonHaltOrAbort").PerformClick())) {
        // Waiting 3 seconds, past the 2-second delay, shows that the abort stopped the reboot.
        Assert.False(app.WaitForEnd(TimeSpan.FromSeconds(3)));

        // The label belongs to the dialog's thread, so its text is read through Invoke.
        app.Dialog.Invoke(new MethodInvoker(() => countDown = app.Find<Label>("labelCountDown").Text));

        Assert.Equal("システムの再起動を中断しました", countDown);
        // Empty output means no halt call was made.
        Assert.Equal("", error.Text);
      }
    }
  }
}
