/*
 * SFTP variant of the FTP connection. It adds a port, public-key authentication and a key file
 * path, and keeps its own SFTPSettings cache. Path handling, splitting and history mapping come
 * from FTPConnection. Two adapter classes let an SGConnection act as an SFTP or FTP connection by
 * forwarding settings, validity, account and type to it. They derive Path from its bucket and
 * build the backup prefix from the base folder and that connection's default prefix.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using TorbeRo.Client;
using TorbeRo.Client.Options;
using TorbeRo.Client.SFTP;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Product;
using Obfuscated.Strings;
using TorbeRo.Client.Command;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [Serializable]
    [System.Reflection.Obfuscation]
    public class SFTPConnection : FTPConnection
    {
        /// <summary>
        /// A separate cache from the one in FTPConnection. UsePassive and UseSSL are not part of
        /// its rebuild check.
        /// </summary>
        private SFTPSettings m_settings;

        public SFTPConnection()
        {
            // Port 22 and keep-alive on, on top of the FTP defaults set by the base constructor.
            Port = 22;
            KeepAlive = true;
        }

        public int Port { get; set; }

        public bool UsePublicKeyAuthentication { get; set; }

        public string PrivateKeyFilePath { get; set; }

        public override Settings GetSettings()
        {
            if (m_settings == null ||
                m_settings.SFTPServer != Server ||
                m_settings.UserName != UserName ||
                m_settings.Password != Password ||
                m_settings.Port != Port ||
                m_settings.KeepAlive != KeepAlive ||
                m_settings.UsePublicKeyAuthentication != UsePublicKeyAuthentication ||
                m_settings.PrivateKeyFilePath != PrivateKeyFilePath
                )
            {
                m_settings = new SFTPSettings();
                m_settings.SFTPServer = Server;
                m_settings.UserName = UserName;
                m_settings.Password = Password;
                m_settings.KeepAlive = KeepAlive;
                m_settings.Port = Port;
                m_settings.UsePublicKeyAuthentication = UsePublicKeyAuthentication;
                m_settings.PrivateKeyFilePath = PrivateKeyFilePath;
                ((Settings)m_settings).SupportsCbFileContainers = true;
            }
            return m_settings;
        }

        public override bool IsSupportSSL
        {
            get { return false; }
        }

        public override CloudClient CreateCloudInstance()
        {
            // The cast needs GetSettings to return SFTPSettings.
            return new SftpServerInstance((SFTPSettings)GetSettings());
        }

        protected override CommandFactory GetCommandFactory()
        {
            // Assigns a static default for all SFTP factories created afterwards.
            SftpCommandFactory.DefaultIsCheckErrors = true;
            return SftpCommandFactory.Create();
        }

        [XmlIgnore]
        public override string CloudType
        {
            get
            {
                return "SFTP";
            }
        }

        public override BaseConnection CreateInstance()
        {
            return new SFTPConnection();
        }

        /// <summary>
        /// Adds the three SFTP fields, then copies the FTP fields through the base; con must be an
        /// SFTPConnection.
        /// </summary>
        public override void CopyTo(BaseConnection con)
        {
            ((SFTPConnection)con).Port = Port;
            ((SFTPConnection)con).UsePublicKeyAuthentication = UsePublicKeyAuthentication;
            ((SFTPConnection)con).PrivateKeyFilePath = PrivateKeyFilePath;
            base.CopyTo(con);
        }

        public override bool IsEqual(BaseConnection con)
        {
            SFTPConnection scon = con as SFTPConnection;
            if (scon == null)
                return false;
            if (scon.Port != Port)
                return false;
            // The key file path is compared ignoring case; the FTP comparisons then follow.
            if (String.Compare(scon.PrivateKeyFilePath, PrivateKeyFilePath, StringComparison.OrdinalIgnoreCase) != 0)
                return false;
            if (scon.UsePublicKeyAuthentication != UsePublicKeyAuthentication)
                return false;
            return base.IsEqual(con);
        }

        /// <summary>
        /// Replaces the FTP check entirely. Only the credential for the chosen mode is required:
        /// the key file path with public-key authentication, otherwise the user name. Server and
        /// Path are not checked.
        /// </summary>
        public override bool IsCloudAccountValid()
        {
            if (UsePublicKeyAuthentication && String.IsNullOrEmpty(PrivateKeyFilePath))
                return false;
            if (!UsePublicKeyAuthentication && String.IsNullOrEmpty(UserName))
                return false;
            return true;
        }
    }
}

/// <summary>
/// Presents an SGConnection as an SFTP connection; settings and identity come from the wrapped
/// connection.
/// </summary>
internal class SFTPConnectionAdapter : SFTPConnection
{
    private SGConnection cons;
    public SFTPConnectionAdapter(SGConnection con)
    {
        cons = con;
        // A bucket that already starts with the folder mark prefix gives an empty Path; any other
        // bucket gets the prefix put in front. Bucket must be non-null.
        Path = con.Bucket.StartsWith(StringTable.GetFolderMarkPrefix()) ? (string.Empty) : (StringTable.GetFolderMarkPrefix() + con.Bucket);
    }

    public  override Settings GetSettings()
    {
        return cons.GetSettings();
    }

    public override bool IsCloudAccountValid()
    {
        return cons.IsCloudAccountValid();
    }

    public override string AccountID
    {
        get
        {
            return cons.AccountID;
        }
    }

    public override string CloudType
    {
        get
        {
            return cons.CloudType;
        }
    }

    public override string GetBackupPrefix(bool encrypt)
    {
        // Combines the base folder path and the wrapped connection's default prefix through the
        // format from StringTable.
        return String.Format(StringTable.GetBackupPrefixFormat(), GetBaseFolderPath(), cons.GetDefaultBackupPrefix(encrypt));
    }
}

/// <summary>
/// Same adaptation as the SFTP adapter, but over the plain FTP connection.
/// </summary>
internal class FTPConnectionAdapter : FTPConnection
{
    private SGConnection cons;
    public FTPConnectionAdapter(SGConnection con)
    {
        cons = con;
        // Same Path rule as the SFTP adapter: empty when the bucket already carries the folder
        // mark prefix.
        Path = con.Bucket.StartsWith(StringTable.GetFolderMarkPrefix()) ? (string.Empty) : (StringTable.GetFolderMarkPrefix() + con.Bucket);
    }

    public override Settings GetSettings()
    {
        return cons.GetSettings();
    }

    public override bool IsCloudAccountValid()
    {
        return cons.IsCloudAccountValid();
    }

    public override string AccountID
    {
        get
        {
            return cons.AccountID;
        }
    }

    public override string CloudType
    {
        get
        {
            return cons.CloudType;
        }
    }

    public override string GetBackupPrefix(bool encrypt)
    {
        return String.Format(StringTable.GetBackupPrefixFormat(), GetBaseFolderPath(), cons.GetDefaultBackupPrefix(encrypt));
    }
}
