using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TorbeRo.Backup.Engine;
using Xunit;

public class NotificationMailTests
{
    [Fact]
    public void MailToSeveralRecipientsWithoutSenderIsSentFromTheFirst()
    {
        // Port 0 lets the OS choose the port, which is then read back for the settings.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var commands = new List<string>();
        // A background thread cannot keep the test process alive if the session never ends.
        var server = new Thread(() => Serve(listener, commands)) { IsBackground = true };
        server.Start();
        var settings = new GlobalNotificationSettings
        {
            Server = "127.0.0.1",
            Port = ((IPEndPoint)listener.LocalEndpoint).Port,
            Email = "admin@example.com;backup@example.com"
        };

        NotificationReporter.SendMail("Backup", "<p>done</p>", settings);
        // Waits at most 10 seconds for the session to finish before the recorded commands are
        // checked.
        server.Join(10000);
        listener.Stop();

        Assert.Contains("MAIL FROM:<admin@example.com>", commands);
        Assert.Contains("RCPT TO:<backup@example.com>", commands);
    }

    // A minimal SMTP server: accepts every command of one session and records them.
    private static void Serve(TcpListener listener, List<string> commands)
    {
        // Accepts a single connection, so only the first session is recorded.
        using (TcpClient client = listener.AcceptTcpClient())
        using (var reader = new StreamReader(client.GetStream()))
        using (var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
        {
            writer.WriteLine("220 localhost");
            for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
            {
                commands.Add(line);
                if (line == "DATA")
                {
                    writer.WriteLine("354 go on");
                    // Skips the message body up to the lone "." line; body lines are not recorded
                    // as commands.
                    while (reader.ReadLine() != ".")
                    {
                    }
                }
                // QUIT gets 221 and ends the session. Every other command, including the end of
                // DATA, gets 250.
                writer.WriteLine(line == "QUIT" ? "221 bye" : "250 ok");
                if (line == "QUIT")
                    return;
            }
        }
    }
}
