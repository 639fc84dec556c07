// Stand-in for an SQL Server instance, the host that TorbeRo.Backup.MSSQL's SqlServerClient and the
// console's SQL wizard steps talk to through System.Data.SqlClient. It is no SQL Server and no SQL
// engine: it listens on 127.0.0.1 and speaks as much of SQL Server's wire protocol (TDS 7.4, after
// the public MS-TDS specification) as Mono's SqlClient uses here: pre-login without encryption,
// login with SQL Server authentication (the one login and password given on its command line;
// another, or Windows authentication, is refused with SQL Server's login-failed error), SQL
// batches and the RPC form of parameterized commands (sp_executesql). The statements are answered
// by Statements.cs from the folder of databases given on the command line.
//   mono SqlServer.StandIn.exe PORT FOLDER LOGIN PASSWORD
// On start it names itself as this machine's default instance where SQL Server's setup does
// (HKLM\SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL, Mono's registry here), so the
// console's instance list offers it; the setting SqlServerAddress / TORBERO_SQLSERVER_ADDRESS
// ("127.0.0.1,PORT") points the client at it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Win32;

internal static class Program
{
    // The SQL Server version the stand-in answers as: SQL Server 2012, the first to speak TDS 7.4.
    internal static readonly Version ProductVersion = new Version(11, 0, 2100, 60);
    private const int PacketSize = 4096;
    private static string login;
    private static string password;
    private static Statements statements;
    private static int sessions = 50;

    private static int Main(string[] args)
    {
        if (args.Length != 4)
        {
            Console.Error.WriteLine("usage: SqlServer.StandIn.exe PORT FOLDER LOGIN PASSWORD");
            return 2;
        }
        statements = new Statements(Path.GetFullPath(args[1]));
        login = args[2];
        password = args[3];
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL"))
            key.SetValue("MSSQLSERVER", "MSSQL11.MSSQLSERVER");
        var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine("SQL Server stand-in on 127.0.0.1:{0}, databases in {1}", args[0], args[1]);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    // One connection: pre-login, login, then batches and RPCs until the client closes it; an
    // unexpected fault ends only this connection.
    private static void Serve(TcpClient client)
    {
        try
        {
            Session(client);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e);
        }
    }

    private static void Session(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            var session = (ushort)Interlocked.Increment(ref sessions);
            byte type;
            byte[] message;
            if (!Read(stream, out type, out message) || type != 0x12)
                return;
            // pre-login: version, encryption not supported, no instance check, no MARS
            var preLogin = new Tokens();
            preLogin.Bytes(0x00, 0, 21, 0, 6, 0x01, 0, 27, 0, 1, 0x02, 0, 28, 0, 1, 0x04, 0, 29, 0, 1, 0xFF);
            preLogin.Bytes((byte)ProductVersion.Major, (byte)ProductVersion.Minor, (byte)(ProductVersion.Build >> 8), (byte)ProductVersion.Build, 0, 0);
            preLogin.Bytes(2, 0, 0);
            Send(stream, session, preLogin);
            if (!Read(stream, out type, out message) || type != 0x10)
                return;
            var answer = new Tokens();
            bool accepted = Login(message, answer);
            Send(stream, session, answer);
            while (accepted && Read(stream, out type, out message))
            {
                answer = new Tokens();
                if (type == 0x01)
                    Batch(message, answer);
                else if (type == 0x03)
                    Rpc(message, answer);
                else if (type == 0x06)
                    answer.Done(0xFD, 0x20, 0, 0);
                else
                    return;
                Send(stream, session, answer);
            }
        }
    }

    // LOGIN7: the login, the password (each byte's halves swapped, then XOR 0xA5) and the flag of
    // integrated security; a login that is refused gets SQL Server's errors and the connection ends.
    private static bool Login(byte[] message, Tokens answer)
    {
        bool integrated = (message[25] & 0x80) != 0;
        string user = Text(message, 40);
        byte[] secret = new byte[BitConverter.ToUInt16(message, 46) * 2];
        Array.Copy(message, BitConverter.ToUInt16(message, 44), secret, 0, secret.Length);
        for (int i = 0; i < secret.Length; i++)
        {
            int b = secret[i] ^ 0xA5;
            secret[i] = (byte)((b << 4 | b >> 4) & 0xFF);
        }
        if (integrated)
            answer.Message(true, 18452, 14, "Login failed. The login is from an untrusted domain and cannot be used with Integrated authentication.");
        else if (user != login || Encoding.Unicode.GetString(secret) != password)
            answer.Message(true, 18456, 14, string.Format("Login failed for user '{0}'.", user));
        else
        {
            string database = Text(message, 68);
            answer.EnvChange(1, database.Length == 0 ? "master" : database);
            answer.Collation();
            answer.EnvChange(4, PacketSize.ToString());
            var ack = new Tokens();
            ack.Bytes(1, 0x74, 0x00, 0x00, 0x04);
            ack.BVarChar("SQL Server stand-in");
            ack.Bytes((byte)ProductVersion.Major, (byte)ProductVersion.Minor, (byte)(ProductVersion.Build >> 8), (byte)ProductVersion.Build);
            answer.Token(0xAD, ack);
            answer.Done(0xFD, 0, 0, 0);
            return true;
        }
        answer.Done(0xFD, 0x02, 0, 0);
        return false;
    }

    // A string of LOGIN7 given by its offset and length (in characters) at the position.
    private static string Text(byte[] message, int at)
    {
        return Encoding.Unicode.GetString(message, BitConverter.ToUInt16(message, at), BitConverter.ToUInt16(message, at + 2) * 2);
    }

    // SQL batch: the headers, then the statement's text.
    private static void Batch(byte[] message, Tokens answer)
    {
        int start = BitConverter.ToInt32(message, 0);
        Run(Encoding.Unicode.GetString(message, start, message.Length - start), new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), answer, false);
    }

    // RPC: the headers, procedure 10 (sp_executesql) by its id, options, then the parameters: the
    // statement, the declaration of its parameters and their values.
    private static void Rpc(byte[] message, Tokens answer)
    {
        int at = BitConverter.ToInt32(message, 0);
        int procedure = BitConverter.ToUInt16(message, at + 2);
        if (BitConverter.ToUInt16(message, at) != 0xFFFF || procedure != 10)
        {
            answer.Message(true, 2812, 16, "Could not find stored procedure.");
            answer.Done(0xFE, 0x02, 0, 0);
            return;
        }
        at += 6;
        var values = new List<KeyValuePair<string, object>>();
        while (at < message.Length)
        {
            string name = Encoding.Unicode.GetString(message, at + 1, message[at] * 2);
            at += 2 + message[at] * 2;
            byte type = message[at++];
            object value;
            if (type == 0xE7)
            {
                // nvarchar: maximum length, collation, then the length of the value (0xFFFF: null)
                int length = BitConverter.ToUInt16(message, at + 7);
                value = length == 0xFFFF ? null : Encoding.Unicode.GetString(message, at + 9, length);
                at += 9 + (length == 0xFFFF ? 0 : length);
            }
            else
            {
                // the types of a one-byte length (int, datetime, bit, …): the value's bytes
                int length = message[at + 1];
                var bytes = new byte[length];
                Array.Copy(message, at + 2, bytes, 0, length);
                value = length == 0 ? null : bytes;
                at += 2 + length;
            }
            values.Add(new KeyValuePair<string, object>(name, value));
        }
        var arguments = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        for (int i = 2; i < values.Count; i++)
            arguments[values[i].Key] = values[i].Value;
        Run((string)values[0].Value, arguments, answer, true);
    }

    // Runs one statement; its answer ends with DONE (a batch) or the procedure's return status and
    // DONEPROC (RPC).
    private static void Run(string sql, Dictionary<string, object> arguments, Tokens answer, bool procedure)
    {
        long rows = -1;
        bool failed = false;
        try
        {
            rows = statements.Run(sql, arguments, answer);
        }
        catch (StatementException e)
        {
            failed = true;
            foreach (KeyValuePair<int, string> error in e.Errors)
                answer.Message(true, error.Key, error.Key == 102 ? (byte)15 : (byte)16, error.Value);
        }
        ushort status = (ushort)(failed ? 0x02 : rows >= 0 ? 0x10 : 0);
        if (procedure)
        {
            answer.Done(0xFF, (ushort)(status | 0x01), (ushort)(rows >= 0 ? 0xC1 : 0), Math.Max(rows, 0));
            answer.Bytes(0x79);
            answer.Int(failed ? -6 : 0);
            answer.Done(0xFE, (ushort)(failed ? 0x02 : 0), 0, 0);
        }
        else
            answer.Done(0xFD, status, (ushort)(rows >= 0 ? 0xC1 : 0), Math.Max(rows, 0));
    }

    // One message of the client: its packets (8-byte header, big-endian length) to the last one.
    private static bool Read(Stream stream, out byte type, out byte[] message)
    {
        var data = new MemoryStream();
        var header = new byte[8];
        type = 0;
        message = null;
        do
        {
            if (!Fill(stream, header))
                return false;
            type = header[0];
            var body = new byte[(header[2] << 8 | header[3]) - 8];
            if (!Fill(stream, body))
                return false;
            data.Write(body, 0, body.Length);
        }
        while ((header[1] & 0x01) == 0);
        message = data.ToArray();
        return true;
    }

    private static bool Fill(Stream stream, byte[] buffer)
    {
        for (int at = 0, n; at < buffer.Length; at += n)
        {
            n = stream.Read(buffer, at, buffer.Length - at);
            if (n == 0)
                return false;
        }
        return true;
    }

    // Sends the answer as tabular-result packets of at most PacketSize bytes.
    private static void Send(Stream stream, ushort session, Tokens answer)
    {
        byte[] data = answer.ToArray();
        byte number = 1;
        int at = 0;
        do
        {
            int length = Math.Min(PacketSize - 8, data.Length - at);
            bool last = at + length == data.Length;
            stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), (byte)(session >> 8), (byte)session, number++, 0 }, 0, 8);
            stream.Write(data, at, length);
            at += length;
        }
        while (at < data.Length);
        stream.Flush();
    }
}

/// <summary>A statement's errors as SQL Server reports them, each a number and a text.</summary>
internal class StatementException : Exception
{
    public readonly List<KeyValuePair<int, string>> Errors = new List<KeyValuePair<int, string>>();

    public StatementException(int number, string text, params object[] args)
    {
        Errors.Add(new KeyValuePair<int, string>(number, string.Format(text, args)));
    }

    public StatementException Then(int number, string text, params object[] args)
    {
        Errors.Add(new KeyValuePair<int, string>(number, string.Format(text, args)));
        return this;
    }
}

/// <summary>The tokens of an answer, little-endian as TDS has them.</summary>
internal class Tokens
{
    // SQL_Latin1_General_CP1_CI_AS, the collation of every nvarchar column and of the server
    private static readonly byte[] collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    private readonly MemoryStream data = new MemoryStream();

    public byte[] ToArray()
    {
        return data.ToArray();
    }

    public void Bytes(params byte[] bytes)
    {
        data.Write(bytes, 0, bytes.Length);
    }

    public void Int(int value)
    {
        Bytes(BitConverter.GetBytes(value));
    }

    public void BVarChar(string text)
    {
        Bytes((byte)text.Length);
        Bytes(Encoding.Unicode.GetBytes(text));
    }

    public void UsVarChar(string text)
    {
        Bytes(BitConverter.GetBytes((ushort)text.Length));
        Bytes(Encoding.Unicode.GetBytes(text));
    }

    /// <summary>A token of a two-byte length.</summary>
    public void Token(byte token, Tokens body)
    {
        byte[] bytes = body.ToArray();
        Bytes(token);
        Bytes(BitConverter.GetBytes((ushort)bytes.Length));
        Bytes(bytes);
    }

    public void EnvChange(byte type, string value)
    {
        var body = new Tokens();
        body.Bytes(type);
        body.BVarChar(value);
        body.BVarChar(string.Empty);
        Token(0xE3, body);
    }

    public void Collation()
    {
        var body = new Tokens();
        body.Bytes(7, (byte)collation.Length);
        body.Bytes(collation);
        body.Bytes(0);
        Token(0xE3, body);
    }

    /// <summary>ERROR (or INFO) token: number, state, class, text, server, procedure, line.</summary>
    public void Message(bool error, int number, byte level, string text)
    {
        var body = new Tokens();
        body.Int(number);
        body.Bytes(1, level);
        body.UsVarChar(text);
        body.BVarChar(Environment.MachineName);
        body.BVarChar(string.Empty);
        body.Int(1);
        Token(error ? (byte)0xAA : (byte)0xAB, body);
    }

    public void Info(int number, string text, params object[] args)
    {
        Message(false, number, 0, string.Format(text, args));
    }

    public void Done(byte token, ushort status, ushort command, long rows)
    {
        Bytes(token);
        Bytes(BitConverter.GetBytes(status));
        Bytes(BitConverter.GetBytes(command));
        Bytes(BitConverter.GetBytes(rows));
    }

    /// <summary>A result set: its columns (a name and nvarchar's length in characters, or 0 for int), then its rows.</summary>
    public long Table(string[] names, int[] lengths, IEnumerable<object[]> rows)
    {
        Bytes(0x81);
        Bytes(BitConverter.GetBytes((ushort)names.Length));
        for (int i = 0; i < names.Length; i++)
        {
            // user type, flags (nullable), the type
            Bytes(0, 0, 0, 0, 0x01, 0x00);
            if (lengths[i] == 0)
                Bytes(0x26, 4);
            else
            {
                Bytes(0xE7);
                Bytes(BitConverter.GetBytes((ushort)(lengths[i] * 2)));
                Bytes(collation);
            }
            BVarChar(names[i]);
        }
        long count = 0;
        foreach (object[] row in rows)
        {
            Bytes(0xD1);
            for (int i = 0; i < names.Length; i++)
            {
                if (lengths[i] == 0)
                {
                    Bytes(row[i] == null ? (byte)0 : (byte)4);
                    if (row[i] != null)
                        Int((int)row[i]);
                }
                else if (row[i] == null)
                    Bytes(0xFF, 0xFF);
                else
                {
                    byte[] text = Encoding.Unicode.GetBytes((string)row[i]);
                    Bytes(BitConverter.GetBytes((ushort)text.Length));
                    Bytes(text);
                }
            }
            count++;
        }
        return count;
    }
}
