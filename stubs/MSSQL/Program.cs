// Stand-in for an SQL Server instance, the host that TorbeRo.Backup.MSSQL's SqlServerClient talks to
// (SQL Server backup and restore plans of the worker 002). It is no SQL Server: it listens on
// 127.0.0.1 (port 1433, or the port given as the first argument) and closes every connection at
// once, so a client pointed at it (setting SqlServerAddress = "127.0.0.1,1433") gets the answer
// "no server" as a connection error and the run reports the failure.
using System;
using System.Net;
using System.Net.Sockets;

internal static class Program
{
    private static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("SQL Server stand-in on 127.0.0.1:{0}: no server (connections are closed)", port);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            client.Close();
        }
    }
}
