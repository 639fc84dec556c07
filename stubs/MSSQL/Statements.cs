// The statements of the SQL Server stand-in (see Program.cs), answered from its folder of databases:
// each file NAME.mdf there is the database NAME, its one file (master, tempdb, model and msdb, when
// there, are the system databases 1 to 4; the others are numbered from 5 in name order). It is no
// SQL engine: it recognises only the statement forms that TorbeRo.Backup.MSSQL and the console's SQL
// wizard steps send, with parameters or string literals as values (v):
//   SELECT CAST(SERVERPROPERTY(v) AS nvarchar(N))   ProductVersion, InstanceDefaultDataPath/LogPath
//   SELECT IS_SRVROLEMEMBER(v)                       the login is the one sysadmin
//   SELECT name|database_id|state_desc|recovery_model_desc, … FROM sys.databases [WHERE name = v] [ORDER BY name]
//   SELECT TOP 1 physical_name FROM sys.master_files WHERE database_id = DB_ID(v) AND type = 0|1
//   BACKUP DATABASE|LOG [db] TO DISK = v [WITH INIT, STATS = n, DIFFERENTIAL, COMPRESSION, COPY_ONLY]
//   RESTORE FILELISTONLY|VERIFYONLY FROM DISK = v
//   RESTORE DATABASE|LOG [db] FROM DISK = v [WITH RECOVERY|NORECOVERY, REPLACE, STOPAT = v, MOVE v TO v, STATS = n]
//   [IF DB_ID(v) IS NOT NULL [AND DATABASEPROPERTYEX(v, 'UserAccess') = v]] ALTER DATABASE [db] SET SINGLE_USER [WITH ROLLBACK IMMEDIATE] | MULTI_USER
// Any other statement gets SQL Server's error for it: a lone name is a stored procedure that is not
// found, anything else is incorrect syntax. A backup file is one header line (this format, the kind,
// the database, its file and the length) and the database file's bytes, written with SQL Server's
// "N percent processed." messages; a restore writes those bytes back as NAME.mdf in the folder (MOVE
// targets are not followed: every database stays a file of the folder). A database restored WITH
// NORECOVERY is RESTORING, and SINGLE_USER holds, while the stand-in runs. A database has no log
// file; its recovery model is SIMPLE for master, tempdb and msdb and FULL for the others, as on a new
// server.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

internal class Statements
{
    private const string V = @"(@\w+|N?'(?:[^']|'')*')";
    private const string Q = @"(\[(?:[^\]]|\]\])*\]|\w+)";
    private const string Format = "SQL Server stand-in backup";
    private static readonly string[] SystemDatabases = { "master", "tempdb", "model", "msdb" };
    private static readonly string[] DatabaseColumns = { "name", "database_id", "state_desc", "recovery_model_desc" };
    private static readonly Regex ServerProperty = Form(@"SELECT\s+CAST\(\s*SERVERPROPERTY\(\s*" + V + @"\s*\)\s+AS\s+nvarchar\(\s*(\d+)\s*\)\s*\)");
    private static readonly Regex RoleMember = Form(@"SELECT\s+IS_SRVROLEMEMBER\(\s*" + V + @"\s*\)");
    private static readonly Regex DatabaseList = Form(@"SELECT\s+(\w+(?:\s*,\s*\w+)*)\s+FROM\s+sys\.databases(?:\s+WHERE\s+name\s*=\s*" + V + @")?(?:\s+ORDER\s+BY\s+name)?");
    private static readonly Regex MasterFile = Form(@"SELECT\s+TOP\s+1\s+physical_name\s+FROM\s+sys\.master_files\s+WHERE\s+database_id\s*=\s*DB_ID\(\s*" + V + @"\s*\)\s+AND\s+type\s*=\s*(\d+)");
    private static readonly Regex Backup = Form(@"BACKUP\s+(DATABASE|LOG)\s+" + Q + @"\s+TO\s+DISK\s*=\s*" + V + @"(?:\s+WITH\s+(.*))?");
    private static readonly Regex FileList = Form(@"RESTORE\s+(FILELISTONLY|VERIFYONLY)\s+FROM\s+DISK\s*=\s*" + V);
    private static readonly Regex Restore = Form(@"RESTORE\s+(DATABASE|LOG)\s+" + Q + @"\s+FROM\s+DISK\s*=\s*" + V + @"(?:\s+WITH\s+(.*))?");
    private static readonly Regex UserAccess = Form(@"(?:IF\s+DB_ID\(\s*" + V + @"\s*\)\s+IS\s+NOT\s+NULL(?:\s+AND\s+DATABASEPROPERTYEX\(\s*" + V + @"\s*,\s*" + V + @"\s*\)\s*=\s*" + V + @")?\s+)?"
        + @"ALTER\s+DATABASE\s+" + Q + @"\s+SET\s+(SINGLE_USER(?:\s+WITH\s+ROLLBACK\s+IMMEDIATE)?|MULTI_USER)");
    private const string BackupOptions = @"INIT|DIFFERENTIAL|COMPRESSION|COPY_ONLY|STATS\s*=\s*(?<stats>\d+)";
    private const string RestoreOptions = @"(?<norecovery>NORECOVERY)|RECOVERY|REPLACE|STATS\s*=\s*(?<stats>\d+)|STOPAT\s*=\s*" + V + @"|MOVE\s+" + V + @"\s+TO\s+" + V;

    private readonly string folder;
    private readonly HashSet<string> restoring = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    private readonly HashSet<string> singleUser = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

    public Statements(string folder)
    {
        this.folder = folder;
    }

    /// <summary>Answers one statement: its result set and messages; the rows counted, or -1 for none.</summary>
    public long Run(string sql, IDictionary<string, object> args, Tokens answer)
    {
        lock (this)
        {
            Match m;
            if ((m = ServerProperty.Match(sql)).Success)
            {
                string property = Value(m.Groups[1].Value, args);
                string value = Is(property, "ProductVersion") ? Program.ProductVersion.ToString()
                    : Is(property, "InstanceDefaultDataPath") || Is(property, "InstanceDefaultLogPath") ? folder + Path.DirectorySeparatorChar : null;
                return answer.Table(new[] { string.Empty }, new[] { int.Parse(m.Groups[2].Value) }, new[] { new object[] { value } });
            }
            if ((m = RoleMember.Match(sql)).Success)
                return answer.Table(new[] { string.Empty }, new[] { 0 }, new[] { new object[] { Is(Value(m.Groups[1].Value, args), "sysadmin") ? 1 : 0 } });
            if ((m = DatabaseList.Match(sql)).Success)
            {
                string[] columns = m.Groups[1].Value.Split(',').Select(c => c.Trim()).ToArray();
                int[] indexes = columns.Select(c => Array.FindIndex(DatabaseColumns, d => Is(c, d))).ToArray();
                if (indexes.Contains(-1))
                    throw new StatementException(207, "Invalid column name '{0}'.", columns[Array.IndexOf(indexes, -1)]);
                string name = m.Groups[2].Success ? Value(m.Groups[2].Value, args) : null;
                return answer.Table(columns, indexes.Select(i => i == 1 ? 0 : i == 0 ? 128 : 60).ToArray(),
                    Databases().Where(d => name == null || Is((string)d[0], name)).Select(d => indexes.Select(i => d[i]).ToArray()).ToList());
            }
            if ((m = MasterFile.Match(sql)).Success)
            {
                string name = Value(m.Groups[1].Value, args);
                bool data = Exists(name) && m.Groups[2].Value == "0";
                return answer.Table(new[] { "physical_name" }, new[] { 260 }, data ? new[] { new object[] { DatabaseFile(name) } } : new object[0][]);
            }
            if ((m = Backup.Match(sql)).Success)
                return BackupDatabase(m, args, answer, Options(m.Groups[4].Value, BackupOptions) ?? Unknown(sql));
            if ((m = FileList.Match(sql)).Success)
            {
                bool list = Is(m.Groups[1].Value, "FILELISTONLY");
                string[] header = ReadBackup(Value(m.Groups[2].Value, args), list ? "RESTORE FILELIST" : "VERIFY DATABASE").Key;
                if (list)
                    return answer.Table(new[] { "LogicalName", "PhysicalName", "Type" }, new[] { 128, 260, 1 }, new[] { new object[] { header[2], header[3], "D" } });
                answer.Info(3262, "The backup set on file 1 is valid.");
                return -1;
            }
            if ((m = Restore.Match(sql)).Success)
                return RestoreDatabase(m, args, answer, Options(m.Groups[4].Value, RestoreOptions) ?? Unknown(sql));
            if ((m = UserAccess.Match(sql)).Success)
            {
                if (m.Groups[1].Success)
                {
                    bool holds = Exists(Value(m.Groups[1].Value, args));
                    if (holds && m.Groups[2].Success)
                        holds = Is(Property(Value(m.Groups[2].Value, args), Value(m.Groups[3].Value, args)), Value(m.Groups[4].Value, args));
                    if (!holds)
                        return -1;
                }
                string name = Name(m.Groups[5].Value);
                if (!Exists(name))
                    throw new StatementException(5011, "User does not have permission to alter database '{0}', the database does not exist, or the database is not in a state that allows access checks.", name)
                        .Then(5069, "ALTER DATABASE statement failed.");
                if (m.Groups[6].Value.StartsWith("SINGLE_USER", StringComparison.OrdinalIgnoreCase))
                    singleUser.Add(name);
                else
                    singleUser.Remove(name);
                return -1;
            }
            return Unknown(sql).Count;
        }
    }

    // BACKUP: the database file, behind the header, to the backup file.
    private long BackupDatabase(Match m, IDictionary<string, object> args, Tokens answer, List<Match> options)
    {
        string verb = "BACKUP " + m.Groups[1].Value.ToUpperInvariant();
        string name = Name(m.Groups[2].Value);
        string path = Value(m.Groups[3].Value, args);
        if (!Exists(name))
            throw new StatementException(911, "Database '{0}' does not exist. Make sure that the name is entered correctly.", name)
                .Then(3013, "{0} is terminating abnormally.", verb);
        byte[] bytes = File.ReadAllBytes(DatabaseFile(name));
        var watch = Stopwatch.StartNew();
        try
        {
            using (FileStream output = File.Create(path))
            {
                byte[] header = Encoding.UTF8.GetBytes(string.Join("\t", Format, m.Groups[1].Value.ToUpperInvariant(), name, DatabaseFile(name), bytes.Length) + "\n");
                output.Write(header, 0, header.Length);
                Copy(bytes, output, options, answer);
            }
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
        {
            throw DeviceError(path, e, verb);
        }
        Processed(answer, verb, name, name, bytes.Length, watch);
        return -1;
    }

    // RESTORE DATABASE|LOG: the backup's bytes to the database file.
    private long RestoreDatabase(Match m, IDictionary<string, object> args, Tokens answer, List<Match> options)
    {
        string verb = "RESTORE " + m.Groups[1].Value.ToUpperInvariant();
        string name = Name(m.Groups[2].Value);
        KeyValuePair<string[], byte[]> backup = ReadBackup(Value(m.Groups[3].Value, args), verb);
        var watch = Stopwatch.StartNew();
        using (FileStream output = File.Create(DatabaseFile(name)))
            Copy(backup.Value, output, options, answer);
        if (options.Any(o => o.Groups["norecovery"].Success))
            restoring.Add(name);
        else
            restoring.Remove(name);
        Processed(answer, verb, name, backup.Key[2], backup.Value.Length, watch);
        return -1;
    }

    // Writes the bytes, with a "N percent processed." message at each step of the STATS option.
    private static void Copy(byte[] bytes, Stream output, List<Match> options, Tokens answer)
    {
        int stats = options.Where(o => o.Groups["stats"].Success).Select(o => int.Parse(o.Groups["stats"].Value)).LastOrDefault();
        int next = stats;
        for (int at = 0; ; )
        {
            int length = Math.Min(65536, bytes.Length - at);
            output.Write(bytes, at, length);
            at += length;
            long percent = bytes.Length == 0 ? 100 : at * 100L / bytes.Length;
            for (; stats > 0 && next <= percent; next += stats)
                answer.Info(3211, "{0} percent processed.", next);
            if (at == bytes.Length)
                return;
        }
    }

    private static void Processed(Tokens answer, string verb, string database, string file, int length, Stopwatch watch)
    {
        int pages = (length + 8191) / 8192;
        double seconds = Math.Max(watch.Elapsed.TotalSeconds, 0.001);
        answer.Info(4035, "Processed {0} pages for database '{1}', file '{2}' on file 1.", pages, database, file);
        answer.Info(3014, "{0} successfully processed {1} pages in {2:0.000} seconds ({3:0.000} MB/sec).", verb, pages, seconds, length / 1048576.0 / seconds);
    }

    // A backup file's header (format, kind, database, file, length) and its bytes.
    private static KeyValuePair<string[], byte[]> ReadBackup(string path, string verb)
    {
        byte[] bytes;
        try
        {
            bytes = File.ReadAllBytes(path);
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
        {
            throw DeviceError(path, e, verb);
        }
        int end = Array.IndexOf(bytes, (byte)'\n');
        string[] header = end < 0 ? new string[0] : Encoding.UTF8.GetString(bytes, 0, end).Split('\t');
        int length;
        if (header.Length != 5 || header[0] != Format || !int.TryParse(header[4], out length) || length != bytes.Length - end - 1)
            throw new StatementException(3241, "The media family on device '{0}' is incorrectly formed. SQL Server cannot process this media family.", path)
                .Then(3013, "{0} is terminating abnormally.", verb);
        var content = new byte[length];
        Array.Copy(bytes, end + 1, content, 0, length);
        return new KeyValuePair<string[], byte[]>(header, content);
    }

    private static StatementException DeviceError(string path, Exception e, string verb)
    {
        return new StatementException(3201, "Cannot open backup device '{0}'. Operating system error: {1}", path, e.Message)
            .Then(3013, "{0} is terminating abnormally.", verb);
    }

    // The databases of the folder: name, id, state and recovery model.
    private IEnumerable<object[]> Databases()
    {
        int next = 5;
        foreach (string name in Directory.GetFiles(folder, "*.mdf").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToList())
        {
            int system = Array.FindIndex(SystemDatabases, s => Is(s, name));
            yield return new object[] { name, system >= 0 ? system + 1 : next++, restoring.Contains(name) ? "RESTORING" : "ONLINE",
                system >= 0 && system != 2 ? "SIMPLE" : "FULL" };
        }
    }

    private bool Exists(string name)
    {
        return name != null && File.Exists(DatabaseFile(name));
    }

    private string DatabaseFile(string name)
    {
        return Path.Combine(folder, name + ".mdf");
    }

    // DATABASEPROPERTYEX: UserAccess of a database there is; else null.
    private string Property(string name, string property)
    {
        return Exists(name) && Is(property, "UserAccess") ? (singleUser.Contains(name) ? "SINGLE_USER" : "MULTI_USER") : null;
    }

    // The options of a WITH list, each of one of the forms; null when one is of none.
    private static List<Match> Options(string list, string forms)
    {
        var option = new Regex(@"\G\s*(?:" + forms + @")\s*(?:,|$)", RegexOptions.IgnoreCase);
        var result = new List<Match>();
        for (int at = 0; at < list.Length; at += result[result.Count - 1].Length)
        {
            Match m = option.Match(list, at);
            if (!m.Success)
                return null;
            result.Add(m);
        }
        return result;
    }

    // A statement of no known form: SQL Server's error for it.
    private static List<Match> Unknown(string sql)
    {
        Match name = Regex.Match(sql, @"^\s*(\[[^\]]*\]|[\w.#]+)\s*$");
        if (name.Success)
            throw new StatementException(2812, "Could not find stored procedure '{0}'.", Name(name.Groups[1].Value));
        throw new StatementException(102, "Incorrect syntax near '{0}'.", Regex.Match(sql, @"[^\s(]+").Value);
    }

    // A value: a parameter's, or a string literal's.
    private static string Value(string token, IDictionary<string, object> args)
    {
        if (!token.StartsWith("@"))
            return token.Substring(token.IndexOf('\'') + 1, token.Length - token.IndexOf('\'') - 2).Replace("''", "'");
        object value;
        if (!args.TryGetValue(token, out value))
            throw new StatementException(137, "Must declare the scalar variable \"{0}\".", token);
        return value as string;
    }

    private static string Name(string token)
    {
        return token.StartsWith("[") ? token.Substring(1, token.Length - 2).Replace("]]", "]") : token;
    }

    private static bool Is(string a, string b)
    {
        return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    private static Regex Form(string form)
    {
        return new Regex(@"^\s*" + form + @"\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    }
}
