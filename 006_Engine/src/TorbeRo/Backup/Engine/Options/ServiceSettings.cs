/*
 * XML-backed service settings: the IPC channel, the port and the remote management addresses with
 * their poll interval. Addresses and the interval are stored exactly as entered and read through
 * Get methods that fall back to the class constants when the stored value is empty or, for the
 * interval, not an integer. Load and Save wrap file access between FileLockHelper.WaitForFile and
 * UnlockWaitForFile. Load returns a default instance when the file is missing or unreadable and
 * moves an unreadable file aside; Save logs errors rather than throwing.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Reflection;

using System.Xml.Serialization;

namespace TorbeRo.Backup.Engine.Options
{
	[System.Reflection.Obfuscation]
    [System.Serializable]
	public class ServiceSettings
	{
        #region Const

        public const string DEFAULT_RemoteManagementEndPoint = "net.tcp://management.example:8119/";

        /// <summary>
        /// Default interval (in seconds) for polling management server;
        /// </summary>
        public const int DEFAULT_RemoteManagementPollIntervalSec = 5;

        public const string DEFAULT_RemoteManagementPollEndpoint = "https://management.example/";

        #endregion Const

        public ServiceSettings() { }

        /// <summary>
        /// The "ipc" default applies both to new instances and to files without a Channel element,
        /// because XmlSerializer constructs the object before filling it.
        /// </summary>
        public string Channel { get { return m_channel; } set { m_channel = value; } }
        private string m_channel = "ipc";

        public int Port { get; set; }

        /// <summary>
        /// Gets or sets remote management endpoint
        /// </summary>
        public string RemoteManagementEndPoint { get; set; }

        /// <summary>
        /// Gets connection endpoint
        /// </summary>
        /// <returns>Endpoint.</returns>
        public string GetRemoteManagementEndPoint()
        {
            if (string.IsNullOrEmpty(RemoteManagementEndPoint))
            {
                return DEFAULT_RemoteManagementEndPoint;
            }

            return RemoteManagementEndPoint;
        }

        /// <summary>
        /// Gets or sets DNS identity for connection (server request SSL sertoficate with CN property)
        /// </summary>
        public string RemoteManagementEndPointIdentityDNS { get; set; }

        public string RemoteManagementPollIntervalSec { get; set; }

        public int GetRemoteManagementPollIntervalSec()
        {
            int time;

            // Example: "30" returns 30, while an empty value or "abc" returns 5. Values such as
            // "0" or "-1" parse successfully and are returned unchanged.
            if (!string.IsNullOrEmpty(RemoteManagementPollIntervalSec) 
                && int.TryParse(RemoteManagementPollIntervalSec, out time))
            {
                return time;
            }

            return DEFAULT_RemoteManagementPollIntervalSec;
        }

        /// <summary>
        /// Gets or sets management ARESET end point
        /// </summary>
        public string RemoteManagementPollEndpoint
        {
            get;
            set;
        }

        /// <summary>
        /// Gets management ARESET end point
        /// </summary>
        /// <returns>End point</returns>
        public string GetRemoteManagementPollEndpoint()
        {
            if (string.IsNullOrEmpty(RemoteManagementPollEndpoint))
            {
                return DEFAULT_RemoteManagementPollEndpoint;
            }

            return RemoteManagementPollEndpoint;
        }

        public static ServiceSettings Load(string fileName)
        {
            Log2.Info3(String.Format("Load service settings from: '{0}'", fileName));

            try
            {
                //make sure file is not locked;
                FileLockHelper.WaitForFile(fileName);

                var fileInfo = new FileInfo(fileName);

                if (fileInfo.Exists)
                {
                    // FileShare.Read lets other readers open the file at the same time, but not
                    // writers.
                    using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read,
                                                                  FileShare.Read))
                    {
                        // A missing file skips this block and falls through to the default
                        // instance at the end.
                        XmlSerializer serializer = new XmlSerializer(typeof(ServiceSettings));
                        return (ServiceSettings)serializer.Deserialize(fileStream); ;
                    }
                }
            }
            catch (Exception ex)
            {
                Log2.Error2("Failed to read service settings", ex);

                try
                {
                    // Same backup naming as Serializer.Load: the path, a local timestamp to the
                    // second, then ".bak".
                    string newName = string.Format("{0}.{1:yyyyMMddHHmmss}.bak", fileName, DateTime.Now);

                    var fileInfo = new FileInfo(fileName);

                    if (fileInfo.Exists)
                    {
                        fileInfo.MoveTo(newName);

                        Log2.ErrorFormat5("Bad settings file moved to {0}", newName);
                    }
                }
                catch (Exception ex2)
                {
                    Log2.Error2("Filed to create service settings file", ex2);
                }
            }
            finally
            {
                // Runs on every path: the return from inside the using block, the missing-file
                // path and the error path.
                FileLockHelper.UnlockWaitForFile(fileName);
            }

            // Reached when the file is missing or failed to load. The fresh instance carries only
            // field defaults, so the Get methods supply the constant endpoints and interval.
            return new ServiceSettings();
        }

        public static void Save(ServiceSettings target, string fileName)
        {
            Log2.Info3(String.Format("Save service settings to: '{0}'", fileName));

            try
            {
                //make sure file is not locked;
                FileLockHelper.WaitForFile(fileName);

                // The folder is the text before the last backslash; a path without a backslash
                // ends in the catch below and nothing is written.
                var directoryInfo = new DirectoryInfo(fileName.Substring(0, fileName.LastIndexOf("\\")));

                if (!directoryInfo.Exists)
                    directoryInfo.Create();

                // FileMode.Create truncates an existing file, so the file ends up holding only
                // this serialization.
                using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(ServiceSettings));
                    serializer.Serialize(fileStream, target);
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so callers cannot tell whether the save
                // succeeded.
                Log2.Error2("Failed to save service settings", ex);
            }
            finally
            {
                FileLockHelper.UnlockWaitForFile(fileName);
            }
        }
	}
}
