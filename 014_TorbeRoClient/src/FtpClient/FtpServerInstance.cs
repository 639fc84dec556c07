using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using FluentFTP;
using FluentFTP.Exceptions;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;

namespace TorbeRo.Client.FtpClient
{
    /// <summary>
    /// An FTP account, through FluentFTP. Paths use "/"; a path that does not start with "/" is
    /// taken from the login folder; "" is the login folder itself. UseSSL asks for explicit TLS.
    /// </summary>
    public class FtpServerInstance : CloudClient
    {
        private readonly object sync = new object();
        private FluentFTP.FtpClient client;

        public FtpServerInstance(Settings settings)
            : base(settings)
        {
        }

        public FtpSettings FtpSettings
        {
            get { return (FtpSettings)Settings; }
        }

        public override string NormalizePath(string path)
        {
            // Null becomes the login folder ""; "\" is turned into "/".
            return (path ?? string.Empty).Replace('\\', '/');
        }

        private FluentFTP.FtpClient CreateClient()
        {
            FtpSettings s = FtpSettings;
            string host = s.FtpServer ?? string.Empty;
            // A port of 0 or less means 21.
            int port = s.Port > 0 ? s.Port : 21;
            if (host.StartsWith("ftp://", StringComparison.OrdinalIgnoreCase))
            {
                host = host.Substring(6);
            }
            host = host.TrimEnd('/');
            int colon = host.LastIndexOf(':');
            if (colon > 0 && host.IndexOf(':') == colon)
            {
                port = int.Parse(host.Substring(colon + 1));
                host = host.Substring(0, colon);
            }
            // An empty user name logs in as "anonymous".
            var ftp = new FluentFTP.FtpClient(host, new NetworkCredential(string.IsNullOrEmpty(s.UserName) ? "anonymous" : s.UserName, s.Password ?? string.Empty), port);
            ftp.Config.DataConnectionType = s.UsePassive ? FtpDataConnectionType.AutoPassive : FtpDataConnectionType.AutoActive;
            ftp.Config.EncryptionMode = s.UseSSL ? FtpEncryptionMode.Explicit : FtpEncryptionMode.None;
            ftp.Config.ValidateAnyCertificate = s.UseSSL;
            if (s.KeepAlive)
            {
                ftp.Config.SocketKeepAlive = true;
            }
            // The client is connected before it is returned.
            ftp.Connect();
            return ftp;
        }

        /// <param name="retry">False where the action reads a stream that a failed try has consumed.</param>
        private T Do<T>(Func<FluentFTP.FtpClient, T> action, bool retry = true)
        {
            // All commands share one connection; the lock runs them one at a time.
            lock (sync)
            {
                // A dropped connection is replaced before the action runs.
                if (client == null || !client.IsConnected)
                {
                    if (client != null)
                    {
                        client.Dispose();
                    }
                    client = CreateClient();
                }
                try
                {
                    try
                    {
                        return action(client);
                    }
                    catch (Exception ex) when (retry && (ex is TimeoutException || ex is IOException))
                    {
                        // a kept control connection that stopped answering: once more on a new one
                        client.Dispose();
                        client = CreateClient();
                        return action(client);
                    }
                }
                catch (FtpCommandException ex)
                {
                    // Error replies from the server surface as FtpLightWebException, including
                    // those from the second try; other exceptions pass through unchanged.
                    throw new FtpLightWebException(ex.Message, ex);
                }
            }
        }

        private static string Remote(string path)
        {
            // "/" stays whole and "/a/b/" becomes "/a/b"; "" becomes ".", the login folder.
            if (path.Length > 1)
            {
                path = path.TrimEnd('/');
            }
            return path.Length == 0 ? "." : path;
        }

        protected internal override CloudItemInfo GetInfo(string path)
        {
            path = NormalizePath(path);
            if (path.Length == 0)
            {
                return new CloudItemInfo(string.Empty, true, 0, DateTime.MinValue);
            }
            string remote = Remote(path);
            return Do(ftp =>
            {
                // A trailing "/" names a folder, so the file test is skipped.
                if (!path.EndsWith("/", StringComparison.Ordinal) && ftp.FileExists(remote))
                {
                    long size = ftp.GetFileSize(remote);
                    DateTime modified = ftp.GetModifiedTime(remote);
                    // MinValue means the server gave no time, so it is kept as it is instead of
                    // being converted.
                    return new CloudItemInfo(path, false, size, modified == DateTime.MinValue ? modified : modified.ToUniversalTime());
                }
                if (ftp.DirectoryExists(remote))
                {
                    return new CloudItemInfo(EnsureFolderPath(path), true, 0, DateTime.MinValue);
                }
                return null;
            });
        }

        protected internal override IEnumerable<CloudItemInfo> ListFolder(string folderPath)
        {
            string prefix = EnsureFolderPath(folderPath);
            string remote = Remote(NormalizePath(folderPath));
            return Do(ftp =>
            {
                if (!ftp.DirectoryExists(remote))
                {
                    // Listing a missing folder throws, while GetInfo returns null for it.
                    throw new DirectoryNotFoundException(folderPath);
                }
                var result = new List<CloudItemInfo>();
                foreach (FtpListItem item in ftp.GetListing(remote))
                {
                    // Some servers list these entries; they are not children.
                    if (item.Name == "." || item.Name == "..")
                    {
                        continue;
                    }
                    DateTime modified = item.Modified == DateTime.MinValue ? item.Modified : item.Modified.ToUniversalTime();
                    // Only files and folders are listed; entries of any other type are left out.
                    if (item.Type == FtpObjectType.Directory)
                    {
                        result.Add(new CloudItemInfo(prefix + item.Name + "/", true, 0, modified));
                    }
                    else if (item.Type == FtpObjectType.File)
                    {
                        result.Add(new CloudItemInfo(prefix + item.Name, false, item.Size, modified));
                    }
                }
                return result;
            });
        }

        /// <summary>Reads over a connection of its own, closed with the stream.</summary>
        protected internal override Stream OpenRead(string path)
        {
            // A connection of its own lets a long read go on without holding the shared lock.
            FluentFTP.FtpClient own = CreateClient();
            try
            {
                return new OwningStream(own.OpenRead(Remote(NormalizePath(path))), own);
            }
            catch
            {
                // Opening failed, so no stream owns the connection; it is disposed here.
                own.Dispose();
                throw;
            }
        }

        protected internal override void WriteObject(string path, Stream content, long length, TransferContext context)
        {
            string remote = Remote(NormalizePath(path));
            // Not retried: a failed try has already consumed part of content.
            FtpStatus status = Do(ftp => ftp.UploadStream(content, remote, FtpRemoteExists.Overwrite, true, progress =>
            {
                // The library reports running totals, so only the increase is added: 4096 reported
                // with 1024 already counted adds 3072.
                long added = progress.TransferredBytes - context.Transferred;
                if (added > 0)
                {
                    context.AddBytes(added);
                }
            }), false);
            // UploadStream can report failure through its status instead of throwing.
            if (status == FtpStatus.Failed)
            {
                throw new FtpLightWebException("Upload of " + path + " failed");
            }
        }

        protected internal override void DeleteObject(string path)
        {
            string remote = Remote(NormalizePath(path));
            Do(ftp =>
            {
                // A missing file is not an error.
                if (ftp.FileExists(remote))
                {
                    ftp.DeleteFile(remote);
                }
                return true;
            });
        }

        protected internal override void DeleteFolder(string path)
        {
            string remote = Remote(NormalizePath(path));
            Do(ftp =>
            {
                if (ftp.DirectoryExists(remote))
                {
                    ftp.DeleteDirectory(remote);
                }
                return true;
            });
        }

        protected internal override void CreateFolderAt(string path)
        {
            string remote = Remote(NormalizePath(path));
            // True also creates missing parent folders.
            Do(ftp => ftp.CreateDirectory(remote, true));
        }
    }

    public class FtpCommandFactory : CommandFactory
    {
        private static readonly FtpCommandFactory instance = new FtpCommandFactory();

        public static FtpCommandFactory Create() { return instance; }

        /// <summary>Transfers check the server's replies for errors.</summary>
        public static bool DefaultIsCheckErrors { get; set; }
    }

    /// <summary>A request to the FTP server failed.</summary>
    public class FtpLightWebException : Exception
    {
        public FtpLightWebException(string message, Exception inner = null) : base(message, inner) { }
    }

    /// <summary>A listing of the FTP server could not be read.</summary>
    public class FtpParseException : Exception
    {
        public FtpParseException(string message, Exception inner = null) : base(message, inner) { }
    }
}
