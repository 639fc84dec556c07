using System;
using System.Xml;

using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Console.Properties;

namespace TorbeRo.Backup.Console.Dialogs.Import
{
    /// <summary>
    /// Imports a Google Cloud Storage account (GoogleOptions): access key and secret.
    /// </summary>
    public class ImportGoogleSettings : ImportSettings
    {
        public ImportGoogleSettings()
        {
            pictureBox.Image = Resources.google_32;
            Name = "ImportGoogleSettings";
            Text = "ImportGoogleSettings";
        }

        protected override string[] serviceTypes
        {
            get { return new[] { "Google" }; }
        }

        protected override BaseConnection CreateConnection(string serviceType, XmlNode account, string userName, string password)
        {
            GoogleConnection connection = new GoogleConnection();
            connection.AccessKey = userName;
            connection.DecryptedSecretKey = password;
            return connection;
        }
    }
}
