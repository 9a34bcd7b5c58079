/*
 * A minimal SMTP server on a fixed loopback port that serves one client at a time on a background
 * thread. It records the sender, recipients and body of each message into Mails for the tests to
 * read. Dispose stops the socket, which ends the accept loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Smdn.Applications.SimpleHalt.Tests {
  /// <summary>
  /// A small SMTP listener on the loopback port that the tests' App.config names; it takes the mails
  /// sent to it and keeps them.
  /// </summary>
  internal sealed class SmtpListener : IDisposable {
    public class Mail {
      public string From;
      public List<string> To = new List<string>();
      public string Data;
    }

    private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 2525);
    private readonly Thread thread;

    public List<Mail> Mails { get; } = new List<Mail>();

    public SmtpListener()
    {
      listener.Start();
      thread = new Thread(Listen);
      // A background thread does not keep the test process alive.
      thread.IsBackground = true;
      thread.Start();
    }

    private void Listen()
    {
      try {
        while (true) {
          // Blocks until a client connects. After Stop, the call throws a SocketException, which
          // ends the loop.
          using (var client = listener.AcceptTcpClient())
          using (var stream = client.GetStream())
          using (var reader = new StreamReader(stream, Encoding.ASCII))
          using (var writer = new StreamWriter(stream, Encoding.ASCII)) {
            // SMTP replies must end in CRLF. AutoFlush sends each reply before the next command is
            // read.
            writer.NewLine = "\r\n";
            writer.AutoFlush = true;
            writer.WriteLine("220 localhost");
            Converse(reader, writer);
          }
        }
      }
      catch (SocketException) {
        // stopped
      }
    }

    private void Converse(TextReader reader, TextWriter writer)
    {
      // Stays null until MAIL FROM, so the loop relies on clients sending MAIL FROM before RCPT TO
      // and DATA, as SMTP requires.
      Mail mail = null;
      string line;

      while ((line = reader.ReadLine()) != null) {
        var command = line.ToUpperInvariant();

        if (command.StartsWith("MAIL FROM:")) {
          mail = new Mail();
          // "MAIL FROM:" is 10 characters; "MAIL FROM:<a@b>" gives "a@b".
          mail.From = line.Substring(10).Trim('<', '>', ' ');
        }
        else if (command.StartsWith("RCPT TO:")) {
          mail.To.Add(line.Substring(8).Trim('<', '>', ' '));
        }
        else if (command == "DATA") {
          writer.WriteLine("354 end with .");

          var data = new StringBuilder();

          // Reads the body up to the lone "." line, ending each line again with AppendLine.
          while ((line = reader.ReadLine()) != ".")
            data.AppendLine(line);

          mail.Data = data.ToString();
          // Mails is filled on the listener thread and read on the test thread.
          lock (Mails)
            Mails.Add(mail);
        }
        else if (command == "QUIT") {
          writer.WriteLine("221 bye");
          return;
        }

        // Any other command, such as EHLO, and the end of DATA are answered 250. QUIT returns
        // before reaching this line.
        writer.WriteLine("250 OK");
      }
    }

    public void Dispose()
    {
      listener.Stop();
    }
  }
}
