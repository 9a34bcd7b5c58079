using System;
using System.Configuration;
using System.Net.Configuration;
using System.Net.Mail;

namespace Smdn.Applications.SimpleHalt {
  /// <summary>
  /// Sends the result mails through the SMTP server set in SimpleHalt.exe.config
  /// (system.net/mailSettings/smtp).
  /// </summary>
  public static class ReportMailSender {
    public static string GetDefaultFromAddress()
    {
      return ((SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp")).From;
    }

    public static void SendTest(bool enableSsl, string toAddress, string fromAddress)
    {
      Send(enableSsl, toAddress, fromAddress, "SimpleHalt テストメール", "SimpleHaltから送信された確認用のテストメールです。");
    }

    /// <summary>
    /// Mails the final status of the halt operation; a failure to send is written to standard error.
    /// </summary>
    internal static void SendResult(HaltOption option, string statusText, Exception exception)
    {
      var body = statusText;

      if (exception != null)
        body += Environment.NewLine + exception;

      try {
        Send(option.ReportMailSmtpEnableSsl, option.ReportMailToAddress, option.ReportMailFromAddress, "SimpleHalt: " + statusText, body);
      }
      catch (Exception ex) {
        Console.Error.WriteLine("report mail not sent: {0}", ex);
      }
    }

    private static void Send(bool enableSsl, string toAddress, string fromAddress, string subject, string body)
    {
      if (string.IsNullOrEmpty(fromAddress))
        fromAddress = GetDefaultFromAddress();

      using (var client = new SmtpClient())
      using (var message = new MailMessage(fromAddress, toAddress, subject, body)) {
        client.EnableSsl = enableSsl;
        client.Send(message);
      }
    }
  }
}
