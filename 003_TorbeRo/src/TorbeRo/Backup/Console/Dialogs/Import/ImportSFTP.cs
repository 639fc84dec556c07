using System;
using System.Xml;

using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Console.Properties;

namespace TorbeRo.Backup.Console.Dialogs.Import
{
    /// <summary>
    /// Imports an SFTP account (SFTPOptions): the FTP values plus Port.
    /// </summary>
    public class ImportSFTP : ImportFTP
    {
        public ImportSFTP()
        {
            pictureBox.Image = Resources.sftp32;
            Name = "ImportSFTP";
            Text = "ImportSFTP";
        }

        protected override string[] serviceTypes
        {
            get { return new[] { "SFTP" }; }
        }

        protected override BaseConnection CreateConnection(string serviceType, XmlNode account, string userName, string password)
        {
            SFTPConnection connection = new SFTPConnection();
            Fill(connection, account, userName, password);
            string port = ReadValue(account, "Port");
            if (port.Length > 0)
            {
                connection.Port = int.Parse(port);
            }
            return connection;
        }
    }
}
