using System;
using System.Collections.Generic;
using System.IO;
using Renci.SshNet;
using Renci.SshNet.Common;
using Renci.SshNet.Sftp;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;

namespace TorbeRo.Client.SFTP
{
    /// <summary>
    /// An SFTP account, through SSH.NET. Paths use "/"; a path that does not start with "/" is
    /// taken from the login folder; "" is the login folder itself.
    /// </summary>
    public class SftpServerInstance : CloudClient
    {
        private readonly object sync = new object();
        private SftpClient client;

        public SftpServerInstance(SFTPSettings settings)
            : base(settings)
        {
        }

        public SFTPSettings SftpSettings
        {
            get { return (SFTPSettings)Settings; }
        }

        public override string NormalizePath(string path)
        {
            return (path ?? string.Empty).Replace('\\', '/');
        }

        private ConnectionInfo CreateConnectionInfo()
        {
            SFTPSettings s = SftpSettings;
            string host = s.SFTPServer ?? string.Empty;
            // A port of zero or less in the settings means the SSH default, 22.
            int port = s.Port > 0 ? s.Port : 22;
            // Exactly one colon splits "host:port", e.g. "box:2222" gives host "box" and port
            // 2222; a host with more colons stays whole, and a leading colon is not split. A port
            // that is not a number makes int.Parse throw.
            int colon = host.LastIndexOf(':');
            if (colon > 0 && host.IndexOf(':') == colon)
            {
                port = int.Parse(host.Substring(colon + 1));
                host = host.Substring(0, colon);
            }
            AuthenticationMethod method;
            if (s.UsePublicKeyAuthentication)
            {
                // With key authentication the Password setting is the key file's passphrase; when
                // it is empty the key is opened without one.
                PrivateKeyFile key = string.IsNullOrEmpty(s.Password) ? new PrivateKeyFile(s.PrivateKeyFilePath) : new PrivateKeyFile(s.PrivateKeyFilePath, s.Password);
                method = new PrivateKeyAuthenticationMethod(s.UserName, key);
            }
            else
            {
                method = new PasswordAuthenticationMethod(s.UserName, s.Password ?? string.Empty);
            }
            return new ConnectionInfo(host, port, s.UserName, method);
        }

        /// <summary>The connected SFTP session (connects on first use and after a drop).</summary>
        private SftpClient Client
        {
            get
            {
                // One session is shared. The lock keeps two callers from creating or connecting it
                // at once, and a dropped session is reconnected on the next use.
                lock (sync)
                {
                    if (client == null)
                    {
                        client = new SftpClient(CreateConnectionInfo());
                        if (SftpSettings.KeepAlive)
                        {
                            client.KeepAliveInterval = TimeSpan.FromSeconds(30);
                        }
                    }
                    if (!client.IsConnected)
                    {
                        client.Connect();
                    }
                    return client;
                }
            }
        }

        private string Remote(string path)
        {
            path = NormalizePath(path);
            // Trailing slashes are removed except from a lone "/", so "a/b/" becomes "a/b"; an
            // empty path becomes ".", the login folder.
            if (path.Length > 1)
            {
                path = path.TrimEnd('/');
            }
            return path.Length == 0 ? "." : path;
        }

        protected internal override CloudItemInfo GetInfo(string path)
        {
            path = NormalizePath(path);
            // The login folder is answered without asking the server.
            if (path.Length == 0)
            {
                return new CloudItemInfo(string.Empty, true, 0, DateTime.MinValue);
            }
            ISftpFile file;
            try
            {
                file = Client.Get(Remote(path));
            }
            catch (SftpPathNotFoundException)
            {
                return null;
            }
            if (file.IsDirectory)
            {
                return new CloudItemInfo(EnsureFolderPath(path), true, 0, file.LastWriteTimeUtc);
            }
            // A path ending in "/" asks for a folder, so a file found there counts as absent.
            if (path.EndsWith("/", StringComparison.Ordinal))
            {
                return null;
            }
            return new CloudItemInfo(path, false, file.Length, file.LastWriteTimeUtc);
        }

        protected internal override IEnumerable<CloudItemInfo> ListFolder(string folderPath)
        {
            string prefix = EnsureFolderPath(folderPath);
            var result = new List<CloudItemInfo>();
            IEnumerable<ISftpFile> entries;
            try
            {
                entries = Client.ListDirectory(Remote(folderPath));
            }
            catch (SftpPathNotFoundException ex)
            {
                throw new DirectoryNotFoundException(folderPath, ex);
            }
            foreach (ISftpFile entry in entries)
            {
                // Only folders and regular files are listed; links and other entry kinds are left
                // out.
                if (entry.Name == "." || entry.Name == "..")
                {
                    continue;
                }
                if (entry.IsDirectory)
                {
                    result.Add(new CloudItemInfo(prefix + entry.Name + "/", true, 0, entry.LastWriteTimeUtc));
                }
                else if (entry.IsRegularFile)
                {
                    result.Add(new CloudItemInfo(prefix + entry.Name, false, entry.Length, entry.LastWriteTimeUtc));
                }
            }
            return result;
        }

        protected internal override Stream OpenRead(string path)
        {
            return Client.OpenRead(Remote(path));
        }

        protected internal override void WriteObject(string path, Stream content, long length, TransferContext context)
        {
            string parent = GetParentPath(path);
            // Missing parent folders are created before the upload.
            if (parent.Length > 0)
            {
                CreateFolderAt(parent);
            }
            // true lets an existing file be overwritten. The callback gets the running total sent;
            // only its rise over context.Transferred is counted, and a cancel thrown here aborts
            // the upload.
            Client.UploadFile(content, Remote(path), true, uploaded =>
            {
                long added = (long)uploaded - context.Transferred;
                if (added > 0)
                {
                    context.AddBytes(added);
                }
                context.ThrowIfCancelled();
            });
        }

        protected internal override void DeleteObject(string path)
        {
            try
            {
                // A file that is already gone counts as deleted.
                Client.DeleteFile(Remote(path));
            }
            catch (SftpPathNotFoundException)
            {
            }
        }

        protected internal override void DeleteFolder(string path)
        {
            if (GetInfo(EnsureFolderPath(path)) == null)
            {
                return;
            }
            // Contents are removed first, depth first, so the folder is empty when DeleteDirectory
            // runs.
            foreach (CloudItemInfo item in ListFolder(path))
            {
                if (item.IsFolder)
                {
                    DeleteFolder(item.Path);
                }
                else
                {
                    DeleteObject(item.Path);
                }
            }
            Client.DeleteDirectory(Remote(path));
        }

        protected internal override void CreateFolderAt(string path)
        {
            string folder = EnsureFolderPath(path);
            // Stops at the root or at a folder that exists; otherwise missing parents are made
            // first, top down.
            if (folder.Length == 0 || folder == "/" || GetInfo(folder) != null)
            {
                return;
            }
            string parent = GetParentPath(folder);
            if (parent.Length > 0)
            {
                CreateFolderAt(parent);
            }
            Client.CreateDirectory(Remote(folder));
        }
    }

    public class SftpCommandFactory : CommandFactory
    {
        /// <summary>
        /// Create always returns this one shared instance.
        /// </summary>
        private static readonly SftpCommandFactory instance = new SftpCommandFactory();

        public static SftpCommandFactory Create() { return instance; }

        /// <summary>Transfers check the server's replies for errors.</summary>
        public static bool DefaultIsCheckErrors { get; set; }
    }
}
