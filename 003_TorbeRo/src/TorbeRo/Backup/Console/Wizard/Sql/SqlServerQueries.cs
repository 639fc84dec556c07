using System;
using System.Data.SqlClient;
using System.IO;
using TorbeRo.Backup.MSSQL.Server;

/// <summary>
/// The queries the SQL wizard steps run on a server besides those of the client (015): the login's
/// sysadmin role and the default data and log folders. They connect as the client does: its data
/// source and login details.
/// </summary>
public static class SqlServerQueries
{
    public static bool IsSysadmin(this ISqlServer server)
    {
        return Convert.ToInt32(Scalar(server, "SELECT IS_SRVROLEMEMBER('sysadmin')", null)) == 1;
    }

    /// <summary>The folder of the given database's data file, or (null) the instance's default data folder.</summary>
    public static string GetDefaultDataFolder(this ISqlServer server, string databaseName)
    {
        return GetFolder(server, databaseName, 0, "InstanceDefaultDataPath");
    }

    /// <summary>The folder of the given database's log file, or (null) the instance's default log folder.</summary>
    public static string GetDefaultLogFolder(this ISqlServer server, string databaseName)
    {
        return GetFolder(server, databaseName, 1, "InstanceDefaultLogPath");
    }

    private static string GetFolder(ISqlServer server, string databaseName, int fileType, string serverProperty)
    {
        object value = string.IsNullOrEmpty(databaseName)
            ? Scalar(server, "SELECT CAST(SERVERPROPERTY('" + serverProperty + "') AS nvarchar(260))", null)
            : Scalar(server, "SELECT TOP 1 physical_name FROM sys.master_files WHERE database_id = DB_ID(@name) AND type = " + fileType, databaseName);
        string path = value as string;
        if (string.IsNullOrEmpty(path))
            return string.Empty;
        return string.IsNullOrEmpty(databaseName) ? path : Path.GetDirectoryName(path);
    }

    private static object Scalar(ISqlServer server, string sql, string name)
    {
        var builder = new SqlConnectionStringBuilder();
        builder.DataSource = ((SqlServerClient)server).DataSource;
        builder.InitialCatalog = "master";
        builder.IntegratedSecurity = server.IsWindowsAuthentication;
        if (!server.IsWindowsAuthentication)
        {
            builder.UserID = server.Login ?? string.Empty;
            builder.Password = server.Password ?? string.Empty;
        }
        builder.Pooling = false;
        using (var connection = new SqlConnection(builder.ConnectionString))
        using (var command = new SqlCommand(sql, connection))
        {
            if (name != null)
                command.Parameters.AddWithValue("@name", name);
            connection.Open();
            object result = command.ExecuteScalar();
            return result == DBNull.Value ? null : result;
        }
    }
}
