/*
 * Sends a test mail and a result mail to a local SMTP listener and checks each one's sender,
 * recipients and decoded Subject. It also checks that, with no listener running, a failed result
 * mail is reported on standard error while a failed test mail throws.
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;

using Xunit;

using static Smdn.Windows.BaseServices.Halt;

namespace Smdn.Applications.SimpleHalt.Tests {
  public class ReportMailSenderTests {
    /// <summary>The Subject header, its encoded words (B or Q) decoded.</summary>
    private static string Subject(string data)
    {
      // Takes the first Subject header, including any folded continuation lines that start with a
      // space or tab.
      var header = Regex.Match(data, @"^Subject: (.*(\r?\n[ \t].*)*)", RegexOptions.Multiline).Groups[1].Value;

      // The inner replace removes the whitespace between adjacent encoded words, which is ignored
      // between such words. The outer replace then decodes each =?charset?B-or-Q?text?= word in
      // place.
      return Regex.Replace(Regex.Replace(header, @"\?=\s+=\?", "?==?"), @"=\?([^?]+)\?([BbQq])\?([^?]*)\?=", m => {
        var text = m.Groups[3].Value;
        // In Q form, underscores become spaces, and splitting on the captured =XX escapes turns
        // each one into a single byte; "=E3=82" gives 0xE3, 0x82. Other text is kept as ASCII.
        var bytes = (m.Groups[2].Value.ToUpperInvariant() == "B")
          ? Convert.FromBase64String(text)
          : Regex.Split(text.Replace('_', ' '), @"(=[0-9A-Fa-f]{2})").SelectMany(part =>
              part.StartsWith("=") ? new[] {Convert.ToByte(part.Substring(1), 16)} : Encoding.ASCII.GetBytes(part)
            ).ToArray();

        return Encoding.GetEncoding(m.Groups[1].Value).GetString(bytes);
      }).Trim();
    }

    [Fact]
    public void TestAndResultMailsReachTheServer()
    {
      var option = new HaltOption(HaltMethod.Reboot);

      option.ReportMailToAddress = "to@example.com";
      option.ReportMailFromAddress = "from@example.com";

      using (var listener = new SmtpListener()) {
        ReportMailSender.SendTest(false, "test@example.com", string.Empty);
        ReportMailSender.SendResult(option, "システムを再起動しました", null);

        // The listener stores a mail before it sends the 250 reply to DATA, so both mails are
        // recorded by the time each send call returns.
        Assert.Equal(2, listener.Mails.Count);

        // The assertions below show the test mail goes to the given address and is sent from this
        // default address.
        Assert.Equal("default@example.com", ReportMailSender.GetDefaultFromAddress());
        Assert.Equal("default@example.com", listener.Mails[0].From);
        Assert.Equal(new[] {"test@example.com"}, listener.Mails[0].To);
        Assert.Equal("SimpleHalt テストメール", Subject(listener.Mails[0].Data));

        Assert.Equal("from@example.com", listener.Mails[1].From);
        Assert.Equal(new[] {"to@example.com"}, listener.Mails[1].To);
        Assert.Equal("SimpleHalt: システムを再起動しました", Subject(listener.Mails[1].Data));
      }
    }

    [Fact]
    public void ResultMailFailureGoesToStandardError()
    {
      var option = new HaltOption(HaltMethod.Reboot);

      option.ReportMailToAddress = "to@example.com";

      // No SmtpListener is running here, so nothing accepts the connection and both sends fail.
      using (var error = new ErrorCapture()) {
        ReportMailSender.SendResult(option, "システムを再起動しました", null);

        Assert.StartsWith("report mail not sent: ", error.Text);
      }

      // Unlike SendResult, SendTest lets the SMTP failure reach the caller.
      Assert.Throws<SmtpException>(() => ReportMailSender.SendTest(false, "test@example.com", string.Empty));
    }
  }
}
