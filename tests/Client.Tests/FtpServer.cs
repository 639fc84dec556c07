using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Client.Tests
{
    /// <summary>
    /// vsftpd (FTP stand-in) on 127.0.0.1 and a free port: anonymous login, with write access to
    /// Root + "/pub", all in a temporary folder.
    /// </summary>
    public sealed class FtpServer : IDisposable
    {
        private readonly Process process;

        public FtpServer()
        {
            Folder = Path.Combine(Path.GetTempPath(), "vsftpd-" + Guid.NewGuid().ToString("N"));
            Root = Path.Combine(Folder, "root");
            Directory.CreateDirectory(Path.Combine(Root, "pub"));
            Directory.CreateDirectory("/var/run/vsftpd/empty");
            Run("chmod", "755 " + Folder + " " + Root);
            Run("chown", "ftp " + Path.Combine(Root, "pub"));
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string config = Path.Combine(Folder, "vsftpd.conf");
            File.WriteAllText(config, string.Join("\n",
                "listen=YES",
                "listen_address=127.0.0.1",
                "listen_port=" + Port,
                "background=NO",
                "anonymous_enable=YES",
                "no_anon_password=YES",
                "local_enable=NO",
                "write_enable=YES",
                "anon_upload_enable=YES",
                "anon_mkdir_write_enable=YES",
                "anon_other_write_enable=YES",
                "anon_world_readable_only=NO",
                "anon_umask=022",
                "anon_root=" + Root,
                "pasv_enable=YES",
                "pasv_address=127.0.0.1",
                "secure_chroot_dir=/var/run/vsftpd/empty",
                "seccomp_sandbox=NO",
                "isolate=NO",
                "isolate_network=NO",
                "xferlog_enable=NO",
                ""));
            process = Process.Start(new ProcessStartInfo("/usr/sbin/vsftpd", config) { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            process.ErrorDataReceived += delegate { };
            process.OutputDataReceived += delegate { };
            process.BeginErrorReadLine();
            process.BeginOutputReadLine();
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
                        throw new InvalidOperationException("vsftpd did not start on port " + Port);
                    }
                    Thread.Sleep(100);
                }
            }
        }

        public string Folder { get; private set; }

        /// <summary>The folder the anonymous user sees as "/".</summary>
        public string Root { get; private set; }

        public int Port { get; private set; }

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
