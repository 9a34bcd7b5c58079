/*
 * Creates the usage dialog on the UI thread and checks that its text box shows the option syntax
 * and an example command.
 */
using System;
using System.Windows.Forms;

using Xunit;

namespace Smdn.Applications.SimpleHalt.Tests {
  public class UsageDialogTests {
    [Fact]
    public void DialogShowsTheUsage()
    {
      var text = UiThread.Invoke(() => {
        using (var dialog = new UsageDialog())
          return dialog.Controls.Find("textBoxUsage", true)[0].Text;
      });

      Assert.Contains("/[停止方法]", text);
      Assert.Contains("/now", text);
      Assert.Contains("/reboot /after:3.12:00 /notify:2:0", text);
    }
  }
}
