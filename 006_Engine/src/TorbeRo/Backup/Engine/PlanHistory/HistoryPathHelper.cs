/*
 * Converts between local file paths and the backslash-separated history paths used by plan
 * history, and classifies history paths by their first segment. A custom path starts with "::". In
 * a local disk path the first segment ends with a colon, a remote share has "computer:share" as
 * its first segment, and a local share has no colon at all. GetHistoryPathFromLocal builds the
 * history form and GetLocalPathFromHistory maps it back, each with a branch for non-Windows paths.
 * The folder-name properties put EngineSettings.S3FolderPrefix in front of fixed names.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using TorbeRo.Backup.Engine.Options;

namespace TorbeRo.Backup.Engine.PlanHistory
{
    public static class HistoryPathHelper
    {
        /// <summary>
        /// Example: "a\b\c.txt" gives "c.txt"; a path without a backslash is returned whole.
        /// </summary>
        public static string GetFileNameFromHistoryPath(string historyPath)
        {
            int inx = historyPath.LastIndexOf('\\');

            if (inx >= 0)
            {
                return historyPath.Substring(inx + 1);
            }
            else
            {
                return historyPath;
            }
        }

        /// <summary>
        /// Example: "a\b\c.txt" gives "a\b"; with no backslash the whole input comes back, not an
        /// empty string.
        /// </summary>
        public static string GetHistoryFolderNameFromHistoryPath(string historyPath)
        {
            int inx = historyPath.LastIndexOf('\\');

            if (inx >= 0)
            {
                return historyPath.Substring(0, inx);
            }
            else
            {
                return historyPath;
            }
        }

        public static string ReplaceSlashToBackSlash(this string path)
        {
            return path.Replace('/', '\\');
        }

        public static string ReplaceBackSlashToSlash(this string path)
        {
			return path.Replace('\\', '/');
        }

        /// <summary>
        /// Cuts through the first "//": "region//container/x" becomes "container/x". A path without
        /// "//" is returned unchanged.
        /// </summary>
        public static string RemoveOpenstackRegionFromPath(this string path)
        {
            if (path.Contains("//"))
            {
                return path.Substring(path.IndexOf("//", StringComparison.Ordinal)+2);
            }
            return path;
        }

        public static string GetHistoryPathFromLocal(string path, string customPath = null, string rootPathForTrim = null)
        {
            // Off Windows a local path "/home/x/a.txt" takes the history form of a folder on this
            // machine, "home\\x\\a.txt" (GetLocalPathFromHistory turns it back).
            if (Path.DirectorySeparatorChar == '/' && path.StartsWith("/"))
            {
                path = path.TrimStart('/').ReplaceSlashToBackSlash();
                rootPathForTrim = rootPathForTrim?.TrimStart('/').ReplaceSlashToBackSlash();
            }

			if (customPath != null)
            {
                // Example: root "C:\a\b\" is trimmed to "C:\a\" (length 5), so path "C:\a\b\x.txt"
                // becomes "b\x.txt", keeping the root folder's own name. The path must start with
                // the root. A root with no backslash, or whose only backslash is at index 0, is
                // not trimmed.
                if (!string.IsNullOrEmpty(rootPathForTrim))
                {
                    rootPathForTrim = rootPathForTrim.TrimEnd('\\');
                    var index = rootPathForTrim.LastIndexOf('\\');
                    if (index > 0)
                    {
                        rootPathForTrim = rootPathForTrim.Substring(0, index + 1);
                        path = path.Substring(rootPathForTrim.Length);
                    }
                }

				// Example: customPath "Docs" with the path above gives "::\Docs\b\x.txt"; an empty
				// customPath gives "::\b\x.txt".
				return string.Format("::\\{0}{1}", string.IsNullOrEmpty(customPath) ? string.Empty : customPath.TrimEnd('\\') + '\\', path);
            }

            // Only paths DrivePathParser reports as having a drive letter are rewritten; any other
            // path is returned as it came in.
            if (DrivePathParser.HasDriveLetter(path))
            {
                if (DrivePathParser.IsDriveRootPath(path))//in case 'C:\' we remove slash from history
                {
                    path = string.Format("{0}:{1}", DrivePathParser.GetDriveLetter(path), DrivePathParser.GetPathWithoutDrive(path));
                }
                else
                {
                    path = DrivePathParser.GetPathWithoutDrive(path);
                }
            }

            return path;
        }

        public static bool IsCustomPath(string historyPath)
        {
            return historyPath.StartsWith("::");
        }

        /// <summary>
        /// Example: "server:share\dir" has first segment "server:share", with a colon that is not
        /// at the end, so it is a remote share; "C:\dir" is not.
        /// </summary>
        public static bool IsRemoteSharePath(string historyPath)
        {
			if (IsCustomPath(historyPath))
                return false;

            historyPath = (historyPath.IndexOf('\\') >= 0)
                              ? historyPath.Substring(0, historyPath.IndexOf('\\'))
                              : historyPath;

            return historyPath.Contains(":") && !historyPath.EndsWith(":");
        }

        /// <summary>
        /// "BackupHistory\TordaFen.2014-01-22-15-34.BackupHistory"
        /// </summary>
        public static bool IsLocalDisk(string historyPath)
        {
			// Only the first segment is checked: "C:\Data" gives "C:", which ends with a colon.
			if (IsCustomPath(historyPath))
                return false;

            historyPath = (historyPath.IndexOf('\\') >= 0)
                              ? historyPath.Substring(0, historyPath.IndexOf('\\'))
                              : historyPath;


            return historyPath.EndsWith(":");
        }

        /// <summary>
        /// A colon anywhere rules out a local share, so custom, disk and remote share paths all
        /// return false.
        /// </summary>
        public static bool IsLocalShare(string historyPath)
        {
            return !historyPath.Contains(":");
        }

        public static string GetLocalPathFromHistory(string shareName)
        {
            if (string.IsNullOrEmpty(shareName))
                return string.Empty;
            if (IsCustomPath(shareName))
            {
                // Drops the three-character "::\" prefix: "::\Docs\b" gives "Docs\b".
                return shareName.Substring(3);
            }

            // Cloud paths lose the prefix and any leading backslashes, then switch to forward
            // slashes.
            if (shareName.StartsWith(CloudFolderName, StringComparison.Ordinal))
                return shareName.Substring(CloudFolderName.Length).TrimStart('\\').ReplaceBackSlashToSlash();

            // Off Windows this is a folder on this machine: "home\\x" is "/home/x".
            if (IsLocalShare(shareName) && Path.DirectorySeparatorChar == '/')
                return "/" + shareName.ReplaceBackSlashToSlash();

            // On Windows, "Public\docs" becomes "\\<this machine's name>\Public\docs".
            if (IsLocalShare(shareName))
                return string.Format(@"\\{0}\{1}", Environment.MachineName, shareName);

            var inx = shareName.IndexOf(':');

            if (inx > 0)
            {
                var firstFolderName = shareName.IndexOf('\\') > 0 ? shareName.Substring(0, shareName.IndexOf('\\')) : shareName;

                if (firstFolderName.EndsWith(":"))//local path had no local disk 
                {
                    return shareName;
                }
                else
                {
                    // Example: "server:share\dir" becomes "\\server\share\dir".
                    return string.Format(@"\\{0}\{1}", shareName.Substring(0, inx), shareName.Substring(inx + 1));
                }
            }
            else
            {
                // Reached only when the colon is the first character, because colon-free paths
                // have already returned above.
                return string.Format(@"\\{0}\{1}", Environment.MachineName, shareName);
            }
        }

        public static string GetLocalShareNameFromHistoryPath(string historyPath)
        {
            if (!IsLocalShare(historyPath))
                return string.Empty;

            // Example: "Public\docs" gives "Public"; a path with a colon gives an empty string.
            return historyPath.Contains("\\") ? historyPath.Substring(0, historyPath.IndexOf('\\')) : historyPath;
        }

        public static string GetComputerNameFromHistoryPath(string historyPath)
        {
            if (!IsRemoteSharePath(historyPath))
                return string.Empty;

            // Example: "server:share\dir" gives "server".
            return historyPath.Substring(0, historyPath.IndexOf(':'));
        }

        public static string GetShareNameFromHistoryPath(string historyPath)
        {
            if (!IsRemoteSharePath(historyPath))
                return string.Empty;

            if (historyPath.Contains("\\"))
            {
                historyPath = (historyPath.IndexOf('\\') >= 0)
                                  ? historyPath.Substring(0, historyPath.IndexOf('\\'))
                                  : historyPath;
            }

            // Example: after cutting to the first segment "server:share", the text after the
            // colon, "share", is returned.
            return historyPath.Substring(historyPath.IndexOf(':') + 1);
        }

        public static string SystemImageFolderName
        {
            get { return string.Format("{0}SystemImage", EngineSettings.S3FolderPrefix); }
        }

        public static string ConfigurationFolderName
        {
            get
            {
                return string.Format("{0}Configuration", EngineSettings.S3FolderPrefix);
            }
        }

        public static string ReportFolderName
        {
            get
            {
                return string.Format("{0}Report", EngineSettings.S3FolderPrefix);
            }
        }

        public static string ExchangeFolderName
        {
            get
            {
                return string.Format("{0}Exchange", EngineSettings.S3FolderPrefix);
            }
        }

        /// <summary>
        /// Gets database folder name
        /// </summary>
        public static string DatabaseFolderName { get { return string.Format("{0}Database", EngineSettings.S3FolderPrefix); } }

        /// <summary>
        /// Gets file backup section default folder name
        /// </summary>
        public static string CloudFolderName { get { return string.Format("{0}Cloud", EngineSettings.S3FolderPrefix); } }

        /// <summary>
        /// Gets File backup section default folder name
        /// </summary>
        public static string VMFolderName { get { return string.Format("{0}VM", EngineSettings.S3FolderPrefix); } }

        /// <summary>
        /// Replaces invalid GCE folder splitter. '$' is replaced by ':'
        /// </summary>
        internal static string ReplaceInvalidFolderSplitterInHistoryPat(string str, string delimeter)
        {
            // First pass: a '$' directly followed by the delimiter and exactly 14 digits becomes
            // ':'. The delimiter is escaped with a backslash so characters such as '/' match
            // literally. With "/", "host$/12345678901234" gives "host:/12345678901234".
            var pattern = string.Format(@"\$(?=\{0}\d{{14,14}})", delimeter);

            var re = new Regex(pattern);

            str = re.Replace(str, ":");

            // Second pass: a '$' preceded by "CBB_", a segment, the delimiter and another segment
            // becomes ':'. With "/", "CBB_a/b$c" gives "CBB_a/b:c".
            pattern = string.Format(@"(?<=CBB_[^\{0}]+\{0}[^\{0}]+)\$", delimeter);

            re = new Regex(pattern);

            str = re.Replace(str, ":");

            return str;

        }
    }
}
