using System;
using System.IO;
using System.Net;
using TorbeRo.Backup.Engine;

namespace TorbeRo.Backup.Console
{
    /// <summary>
    /// Asks the vendor's update service which version of this product is the newest. The address is
    /// the vendor-services setting (WebServiceFactory, default 127.0.0.1), page "update.txt" with the
    /// product id and the running version; the answer's first line is the newest version, the rest
    /// is its description.
    /// </summary>
    public class UpdateChecker
    {
        private static readonly UpdateChecker s_instance = new UpdateChecker();

        public static UpdateChecker Instance
        {
            get { return s_instance; }
        }

        /// <summary>The version of this installation.</summary>
        public string BackupUpdateVersion
        {
            get { return EngineSettings.GetEngineVersion(); }
        }

        /// <summary>The newest version the server offers (null before a successful check).</summary>
        public string UpdateServerVersion { get; private set; }

        /// <summary>The server's description of the newest version.</summary>
        public string UpdateInfo { get; private set; }

        /// <summary>The server offers a version newer than this installation.</summary>
        public bool IsUpdateAvailable { get; private set; }

        /// <summary>The last check answered and this installation may take the update (not in
        /// restore-only mode).</summary>
        public bool IsRightToUpdate { get; private set; }

        /// <summary>Asks the update service; throws when it cannot be reached.</summary>
        public void CheckForUpdate()
        {
            string address = TorbeRo.Backup.Engine.WebService.WebServiceFactory.GetServiceAddress("update.txt?product=" + Uri.EscapeDataString(EngineSettings.ProductID)
                                                                 + "&version=" + Uri.EscapeDataString(BackupUpdateVersion));
            string answer;
            using (var client = new WebClient())
            {
                answer = client.DownloadString(address);
            }

            string version;
            string info;
            using (var reader = new StringReader(answer))
            {
                version = (reader.ReadLine() ?? string.Empty).Trim();
                info = reader.ReadToEnd().Trim();
            }

            Version server;
            if (!Version.TryParse(version, out server))
                throw new InvalidDataException("The update service answered no version: " + version);

            UpdateServerVersion = version;
            UpdateInfo = info.Length > 0 ? info : version;
            Version current;
            IsUpdateAvailable = !Version.TryParse(BackupUpdateVersion, out current) || server > current;
            IsRightToUpdate = !EditionInfo.IsRestoreViewOrRunOnly();
        }
    }
}
