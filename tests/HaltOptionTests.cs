/*
 * Checks HaltOption's command-line parsing. A full set of switches parses, joins back through
 * GetJoinedCommandLineArgs and parses again to the same values, and each malformed line throws
 * ArgumentException.
 */
using System;

using Xunit;

using static Smdn.Windows.BaseServices.Halt;

namespace Smdn.Applications.SimpleHalt.Tests {
  public class HaltOptionTests {
    [Fact]
    public void CommandLineGivesTheOptionAndJoinsBackToIt()
    {
      // /after:3.12:00 is three days and twelve hours, /notify:2:0 is two hours, and /force sets
      // Immediately but not KillIfHung.
      var option = HaltOption.CreateFromArgs("/reboot /after:3.12:00 /notify:2:0 /force /reportto:a@example.com");
      var parsedBack = HaltOption.CreateFromArgs(option.GetJoinedCommandLineArgs());

      foreach (var o in new[] {option, parsedBack}) {
        Assert.Equal(HaltMethod.Reboot, o.Method);
        Assert.Equal(new TimeSpan(3, 12, 0, 0), o.HaltAfter);
        Assert.Equal(TimeSpan.FromHours(2), o.NotifyInterval);
        Assert.True(o.Immediately);
        Assert.False(o.KillIfHung);
        Assert.Equal("a@example.com", o.ReportMailToAddress);
      }
    }

    [Theory]
    [InlineData("/now")]                          // no method
    [InlineData("/method:standby /now")]          // not a method
    [InlineData("/shutdown /reboot /now")]        // two methods
    [InlineData("/shutdown /notify:1:0")]         // no time
    [InlineData("/shutdown /at:2026/13/40")]      // a bad date
    [InlineData("/shutdown /at:{0}")]             // five seconds past
    [InlineData("/shutdown /after:-1:00")]        // a negative span
    public void BadCommandLineThrows(string args)
    {
      // Only the /at:{0} case has a placeholder, which is filled with the time five seconds ago in
      // the yyyy/M/d;H:m:s form; every other line passes through unchanged.
      args = string.Format(args, DateTime.Now.AddSeconds(-5).ToString("yyyy/M/d;H:m:s"));

      Assert.Throws<ArgumentException>(() => HaltOption.CreateFromArgs(args));
    }
  }
}
