using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Client.Tests
{
    /// <summary>
    /// OpenSSH's sshd (SFTP stand-in) on 127.0.0.1 and a free port, with its own host key and a
    /// client key for the current user, all in a temporary folder.
    /// </summary>
    public sealed class SshServer : IDisposable
    {
        private readonly Process process;

        public SshServer()
        {
            Folder = Path.Combine(Path.GetTempPath(), "sshd-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Directory.CreateDirectory("/run/sshd");
            Run("ssh-keygen", "-q -t ed25519 -N \"\" -f " + Path.Combine(Folder, "host"));
            Run("ssh-keygen", "-q -t rsa -b 2048 -m PEM -N \"\" -f " + ClientKey);
            File.Copy(ClientKey + ".pub", Path.Combine(Folder, "authorized_keys"));
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string config = Path.Combine(Folder, "sshd_config");
            File.WriteAllText(config, string.Join("\n",
                "Port " + Port,
                "ListenAddress 127.0.0.1",
                "HostKey " + Path.Combine(Folder, "host"),
                "AuthorizedKeysFile " + Path.Combine(Folder, "authorized_keys"),
                "PidFile " + Path.Combine(Folder, "sshd.pid"),
                "PermitRootLogin prohibit-password",
                "PasswordAuthentication no",
                "StrictModes no",
                "UsePAM no",
                "Subsystem sftp internal-sftp",
                ""));
            process = Process.Start(new ProcessStartInfo("/usr/sbin/sshd", "-D -e -f " + config) { UseShellExecute = false, RedirectStandardError = true });
            process.ErrorDataReceived += delegate { };
            process.BeginErrorReadLine();
            DateTime end = DateTime.UtcNow.AddSeconds(30);
            while (true)
            {
                try
                {
                    using (var client = new TcpClient())
                    {
                        client.Connect(IPAddress.Loopback, Port);
                        return;
                    }
                }
                catch (SocketException)
                {
                    if (process.HasExited || DateTime.UtcNow > end)
                    {
                        throw new InvalidOperationException("sshd did not start on port " + Port);
                    }
                    Thread.Sleep(100);
                }
            }
        }

        public string Folder { get; private set; }

        public int Port { get; private set; }

        public string ClientKey
        {
            get { return Path.Combine(Folder, "client"); }
        }

        private static void Run(string file, string arguments)
        {
            using (Process p = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false }))
            {
                p.WaitForExit();
                if (p.ExitCode != 0)
                {
                    throw new InvalidOperationException(file + " " + arguments + " failed");
                }
            }
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill();
                process.WaitForExit(10000);
            }
            process.Dispose();
            Directory.Delete(Folder, true);
        }
    }
}
