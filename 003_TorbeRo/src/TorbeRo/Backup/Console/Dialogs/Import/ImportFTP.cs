using System;
using System.Xml;

using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Console.Properties;

namespace TorbeRo.Backup.Console.Dialogs.Import
{
    /// <summary>
    /// Imports an FTP account (FTPOptions); Server, Path and UsePassive are read from elements of those names.
    /// </summary>
    public class ImportFTP : ImportSettings
    {
        public ImportFTP()
        {
            pictureBox.Image = Resources.ftp32;
            Name = "ImportFTP";
            Text = "ImportFTP";
        }

        protected override string[] serviceTypes
        {
            get { return new[] { "FTP" }; }
        }

        protected override BaseConnection CreateConnection(string serviceType, XmlNode account, string userName, string password)
        {
            FTPConnection connection = new FTPConnection();
            Fill(connection, account, userName, password);
            return connection;
        }

        /// <summary>
        /// The values an FTP account shares with an SFTP one.
        /// </summary>
        protected static void Fill(FTPConnection connection, XmlNode account, string userName, string password)
        {
            connection.Server = ReadValue(account, "Server");
            connection.Path = ReadValue(account, "Path");
            connection.UserName = userName;
            connection.Password = password;
            string usePassive = ReadValue(account, "UsePassive");
            if (usePassive.Length > 0)
            {
                connection.UsePassive = bool.Parse(usePassive);
            }
        }
    }
}
