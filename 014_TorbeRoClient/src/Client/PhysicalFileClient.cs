using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Client.Options;

namespace TorbeRo.Client
{
    /// <summary>
    /// A folder on this machine or a network share. Paths use the engine's delimiter "\" (a
    /// folder path ends with it); "" is the top (the drives). Where the system's separator is "/",
    /// "\" stands for it, so "\tmp\backup\" is the folder /tmp/backup.
    /// </summary>
    public class PhysicalFileClient : CloudClient
    {
        /// <summary>
        /// True where the system's separator is "/"; engine paths are then turned into "/" paths
        /// before the file system sees them.
        /// </summary>
        private static readonly bool UnixPaths = Path.DirectorySeparatorChar == '/';

        /// <summary>
        /// A null settings object gets default PhysicalFileSettings, so the base class always
        /// receives settings.
        /// </summary>
        public PhysicalFileClient(Settings settings)
            : base(settings ?? new PhysicalFileSettings())
        {
        }

        public override string Delimiter
        {
            get { return "\\"; }
        }

        public override string NormalizePath(string path)
        {
            // Null and "" both name the top, the list of drives.
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            // Callers may use "/"; the engine form is "\", so "C:/data/a.txt" becomes
            // "C:\data\a.txt".
            return path.Replace('/', '\\');
        }

        /// <summary>The path as the file system takes it.</summary>
        public string ToSystemPath(string path)
        {
            path = NormalizePath(path);
            if (UnixPaths)
            {
                path = path.Replace('\\', '/');
                // The root "/" stays as it is; other folders lose the trailing "/", so
                // "\tmp\backup\" becomes "/tmp/backup/" and then "/tmp/backup".
                return path.Length > 1 ? path.TrimEnd('/') : path;
            }
            // Keep "C:\" and "\\server\share\" whole; drop the trailing delimiter of others.
            if (path.Length > 3 && path.EndsWith("\\", StringComparison.Ordinal))
            {
                return path.TrimEnd('\\');
            }
            return path;
        }

        private string FromSystemPath(string systemPath, bool isFolder)
        {
            string path = NormalizePath(systemPath);
            // Folder paths always end in the delimiter, as the engine expects.
            if (isFolder && !path.EndsWith("\\", StringComparison.Ordinal))
            {
                path += "\\";
            }
            return path;
        }

        protected internal override CloudItemInfo GetInfo(string path)
        {
            path = NormalizePath(path);
            if (path.Length == 0)
            {
                // The top is reported as a folder with size 0 and no date.
                return new CloudItemInfo(string.Empty, true, 0, DateTime.MinValue);
            }
            string system = ToSystemPath(path);
            // A path ending in "\" names a folder, so the file test is skipped for it.
            if (!path.EndsWith("\\", StringComparison.Ordinal) && File.Exists(system))
            {
                var file = new FileInfo(system);
                return new CloudItemInfo(path, false, file.Length, file.LastWriteTimeUtc);
            }
            if (Directory.Exists(system))
            {
                // The path is rebuilt from the system path to get the trailing delimiter:
                // "/tmp/backup" comes back as "\tmp\backup\".
                return new CloudItemInfo(FromSystemPath(system, true), true, 0, Directory.GetLastWriteTimeUtc(system));
            }
            // Null means nothing exists at the path; this is not an error.
            return null;
        }

        protected internal override IEnumerable<CloudItemInfo> ListFolder(string folderPath)
        {
            folderPath = NormalizePath(folderPath);
            var result = new List<CloudItemInfo>();
            if (folderPath.Length == 0)
            {
                if (UnixPaths)
                {
                    // On "/" systems the top holds one folder, the root, listed as "\".
                    result.Add(new CloudItemInfo("\\", true, 0, Directory.GetLastWriteTimeUtc("/")));
                }
                else
                {
                    foreach (DriveInfo drive in DriveInfo.GetDrives())
                    {
                        // Drive names already end in "\" ("C:\"), so they are folder paths as they
                        // stand.
                        result.Add(new CloudItemInfo(drive.Name, true, 0, DateTime.MinValue));
                    }
                }
                return result;
            }
            var dir = new DirectoryInfo(ToSystemPath(folderPath));
            if (!dir.Exists)
            {
                // Listing a missing folder throws, while GetInfo returns null for it.
                throw new DirectoryNotFoundException(folderPath);
            }
            string prefix = EnsureFolderPath(folderPath);
            foreach (DirectoryInfo sub in dir.GetDirectories())
            {
                // Subfolders get a trailing "\" and files do not, so a listed path shows its kind.
                result.Add(new CloudItemInfo(prefix + sub.Name + "\\", true, 0, sub.LastWriteTimeUtc));
            }
            foreach (FileInfo file in dir.GetFiles())
            {
                result.Add(new CloudItemInfo(prefix + file.Name, false, file.Length, file.LastWriteTimeUtc));
            }
            return result;
        }

        protected internal override Stream OpenRead(string path)
        {
            // Other processes may still write or delete the file while it is being read.
            return new FileStream(ToSystemPath(path), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        }

        protected internal override void WriteObject(string path, Stream content, long length, TransferContext context)
        {
            string system = ToSystemPath(path);
            string dir = Path.GetDirectoryName(system);
            // The parent folders are created first so a write into a new folder works; a root has
            // no parent to create.
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // FileMode.Create truncates an existing file; FileShare.None keeps others out until
            // the copy ends.
            using (var output = new FileStream(system, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                context.Copy(content, output);
            }
        }

        protected internal override void DeleteObject(string path)
        {
            string system = ToSystemPath(path);
            // A missing file is not an error.
            if (File.Exists(system))
            {
                // File.Delete fails on a read-only file, so its attributes are cleared first.
                File.SetAttributes(system, FileAttributes.Normal);
                File.Delete(system);
            }
        }

        protected internal override void DeleteFolder(string path)
        {
            string system = ToSystemPath(path);
            if (Directory.Exists(system))
            {
                // Recursive: the folder goes with everything in it.
                Directory.Delete(system, true);
            }
        }

        protected internal override void CreateFolderAt(string path)
        {
            // Creates missing parents too, and does nothing if the folder exists.
            Directory.CreateDirectory(ToSystemPath(path));
        }
    }
}
