using System;
using System.IO;
using TorbeRo.Client.Options;

/// <summary>
/// Checks that a network share can be reached (network shares step, network credentials dialog).
/// </summary>
public static class ConnectionTester
{
    /// <summary>
    /// Connects the share with the given credentials when connect is set (an already reachable
    /// share needs none otherwise) and checks that its folder can be listed. Returns the error
    /// message, or an empty string when the share is reachable. settingsFile names the settings
    /// the check runs for (logged).
    /// </summary>
    public static string TestNetworkConnection(string share, string login, string password, bool connect, string settingsFile)
    {
        try
        {
            if (connect)
            {
                var credentials = new NetworkCredentialsSettings { Share = share, Login = login, Password = password };
                credentials.Connect();
            }
            string folder = Path.DirectorySeparatorChar == '\\' ? share : share.Replace('\\', '/');
            if (!Directory.Exists(folder))
                throw new DirectoryNotFoundException(share);
            Directory.GetFileSystemEntries(folder);
            return string.Empty;
        }
        catch (Exception ex)
        {
            Log.WarnFormat3("Network share {0} ({1}): {2}", share, settingsFile, ex.Message);
            return ex.Message;
        }
    }
}
