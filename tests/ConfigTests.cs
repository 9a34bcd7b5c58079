/*
 * Checks that Config keeps halt options and report-mail addresses through a save and a load in a
 * fresh temporary directory. Config holds static state, so Dispose resets the default option, the
 * saved options and the addresses, and deletes the directory.
 */
using System;
using System.IO;

using Xunit;

using static Smdn.Windows.BaseServices.Halt;

namespace Smdn.Applications.SimpleHalt.Tests {
  public class ConfigTests : IDisposable {
    private readonly string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    public ConfigTests()
    {
      Directory.CreateDirectory(directory);
    }

    public void Dispose()
    {
      Config.HaltOptions.Default = null;
      Config.HaltOptions.Saved.Clear();
      Config.ReportMail.Addresses.Clear();
      Directory.Delete(directory, true);
    }

    [Fact]
    public void SavedSettingsLoadBack()
    {
      // Two days ahead at three o'clock, so the saved text holds a time of 3:0:0.
      var at = DateTime.Now.Date.AddDays(2).AddHours(3);
      var named = new HaltOption(HaltMethod.Hibernate, TimeSpan.FromMinutes(90));

      named.ReportMailToAddress = "named@example.com";

      // Load comes before the settings are set, so that Save writes into this test's directory.
      Config.Load(directory);
      Config.HaltOptions.Default = new HaltOption(HaltMethod.Poweroff, at);
      Config.HaltOptions.Saved.Add("night", named);
      Config.ReportMail.Addresses.Add("list@example.com");
      Config.Save();

      // Shows that the time written after the ';' reaches the file intact.
      Assert.Contains(";3:0:0", File.ReadAllText(Path.Combine(directory, Config.DefaultConfigFileName)));

      // Cleared so that the asserts below see only what Load reads back from the file.
      Config.HaltOptions.Default = null;
      Config.HaltOptions.Saved.Clear();
      Config.ReportMail.Addresses.Clear();
      Config.Load(directory);

      Assert.Equal(HaltMethod.Poweroff, Config.HaltOptions.Default.Method);
      Assert.Equal(at, Config.HaltOptions.Default.HaltAt);
      Assert.Equal(HaltMethod.Hibernate, Config.HaltOptions.Saved["night"].Method);
      Assert.Equal(TimeSpan.FromMinutes(90), Config.HaltOptions.Saved["night"].HaltAfter);
      // the option's recipient is merged after the saved list
      Assert.Equal(new[] {"list@example.com", "named@example.com"}, Config.ReportMail.Addresses);
    }
  }
}
