using System;
using System.IO;
using System.Xml.Serialization;

// The remoting contract between the scheduler service (005, server) and the console (003, client):
// both ends must use the same types, so they live in the engine that both reference.
namespace TorbeRo.Backup.Engine.Remote
{
    /// <summary>The account the service runs under, as the console asks it over remoting.</summary>
    [Serializable]
    public class GlobalCredentials
    {
        public string Domain { get; set; }
        public string UserName { get; set; }
        public string MachineName { get; set; }

        /// <summary>The SQL login step's name for UserName.</summary>
        public string GetUserName() { return UserName; }
    }

    public interface IRemoteServer
    {
        GlobalCredentials GetRemoteCredentials();
    }

    public interface ISQLInstanceBase
    {
    }

    public interface IRemoteMSSQLServer
    {
        ISQLInstanceBase CreateMSSQLInstance(string name);
    }

    /// <summary>
    /// Stand-in: a SQL Server instance reached through the service; it holds only the instance name.
    /// </summary>
    public class SQLInstanceRemote : MarshalByRefObject, ISQLInstanceBase
    {
        public SQLInstanceRemote(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// How the service offers its remoting server: the channel ("tcp", otherwise IPC) and the TCP
    /// port it got. Kept in the common settings folder, where the console reads it. Off Windows the
    /// channel is "tcp" by default: Mono's IPC channel cannot be secured (it has no IsSecured).
    /// </summary>
    [Serializable]
    public class RemotingSettings
    {
        private static RemotingSettings s_current;

        public string Channel { get; set; } = Environment.OSVersion.Platform == PlatformID.Win32NT ? null : "tcp";

        public int Port { get; set; }

        public static string FileName
        {
            get { return Path.Combine(EngineSettings.CommonSettingsFolder, "remotingsettings.xml"); }
        }

        public static RemotingSettings GetCurrent()
        {
            if (s_current == null)
            {
                if (File.Exists(FileName))
                {
                    using (var stream = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        s_current = (RemotingSettings)new XmlSerializer(typeof(RemotingSettings)).Deserialize(stream);
                    }
                }
                else
                {
                    s_current = new RemotingSettings();
                }
            }
            return s_current;
        }

        public static void Save()
        {
            Directory.CreateDirectory(EngineSettings.CommonSettingsFolder);
            using (var stream = new FileStream(FileName, FileMode.Create, FileAccess.Write))
            {
                new XmlSerializer(typeof(RemotingSettings)).Serialize(stream, GetCurrent());
            }
        }
    }
}
