using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Client.Tests
{
    /// <summary>A server program started on 127.0.0.1 and a free port, ready once the port answers.</summary>
    public class ServerProcess : IDisposable
    {
        private Process process;

        /// <summary>Picks the port only; the subclass calls Start once it has what the program needs.</summary>
        protected ServerProcess()
        {
            // The port is fixed before any subclass code runs, so a subclass can write it into a
            // config file before it calls Start.
            Port = FreePort();
        }

        /// <param name="arguments">Arguments; "{port}" stands for the port.</param>
        protected ServerProcess(string file, string arguments, IDictionary<string, string> environment = null)
            : this()
        {
            Start(file, arguments, environment);
        }

        /// <param name="arguments">Arguments; "{port}" stands for the port.</param>
        protected void Start(string file, string arguments, IDictionary<string, string> environment = null)
        {
            var start = new ProcessStartInfo(file, arguments.Replace("{port}", Port.ToString()))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // A null environment means the child inherits the current environment unchanged.
            foreach (KeyValuePair<string, string> variable in environment ?? new Dictionary<string, string>())
            {
                start.EnvironmentVariables[variable.Key] = variable.Value;
            }
            process = Process.Start(start);
            // Both streams are redirected and drained asynchronously by empty handlers. Without
            // that, a talkative server could block on a full pipe.
            process.OutputDataReceived += delegate { };
            process.ErrorDataReceived += delegate { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // Polls the port every 200 ms for up to 60 seconds. The first connection that succeeds
            // means the server is ready.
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
                    // If the program has already exited, this fails at once rather than waiting
                    // out the whole minute.
                    if (process.HasExited || DateTime.UtcNow > end)
                    {
                        throw new InvalidOperationException(file + " did not start on port " + Port);
                    }
                    Thread.Sleep(200);
                }
            }
        }

        public int Port { get; private set; }

        /// <summary>
        /// Binding to port 0 makes the OS pick a free loopback port. The listener is stopped again
        /// so the server can take that port.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Runs a program to its end; throws when it fails.</summary>
        protected static void Run(string file, string arguments)
        {
            // No streams are redirected, so the tool's output goes straight to the test console.
            using (Process p = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false }))
            {
                p.WaitForExit();
                if (p.ExitCode != 0)
                {
                    throw new InvalidOperationException(file + " " + arguments + " failed");
                }
            }
        }

        public virtual void Dispose()
        {
            // Kills the server if it is still running and waits up to 10 seconds for it to go.
            if (!process.HasExited)
            {
                process.Kill();
                process.WaitForExit(10000);
            }
            process.Dispose();
        }
    }
}
