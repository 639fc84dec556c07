using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Client.Tests
{
    /// <summary>moto_server (S3 stand-in) on 127.0.0.1 and a free port, for the tests of one class.</summary>
    public sealed class MotoServer : IDisposable
    {
        private readonly Process process;

        public MotoServer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var start = new ProcessStartInfo("moto_server", "-H 127.0.0.1 -p " + Port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            process = Process.Start(start);
            process.OutputDataReceived += delegate { };
            process.ErrorDataReceived += delegate { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            DateTime end = DateTime.UtcNow.AddSeconds(60);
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
                        throw new InvalidOperationException("moto_server did not start on port " + Port);
                    }
                    Thread.Sleep(200);
                }
            }
        }

        public int Port { get; private set; }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill();
                process.WaitForExit(10000);
            }
            process.Dispose();
        }
    }
}
