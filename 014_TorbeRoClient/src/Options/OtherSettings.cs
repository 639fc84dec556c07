using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace TorbeRo.Client.Options
{
    public partial class Settings
    {
        /// <summary>The storage can hold the engine's own container files.</summary>
        public bool SupportsCbFileContainers { get; set; }
    }

    /// <summary>A folder on this machine or a network share.</summary>
    [Serializable]
    public class PhysicalFileSettings : Settings
    {
        public PhysicalFileSettings()
        {
            // Folder paths on this storage use the Windows separator.
            DefaultPathDelimiter = "\\";
        }

        public override bool Compare(Settings other)
        {
            // Equal only to another PhysicalFileSettings whose base settings also match.
            return other is PhysicalFileSettings && base.Compare(other);
        }
    }

    /// <summary>FTP server account.</summary>
    [Serializable]
    public class FtpSettings : Settings
    {
        public FtpSettings()
        {
            // Defaults are the standard FTP control port and passive mode.
            Port = 21;
            UsePassive = true;
        }

        /// <summary>Host, optionally "host:port".</summary>
        public string FtpServer { get; set; }

        public int Port { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// Not written when the settings are serialized to XML, so a loaded FtpSettings has no
        /// password until one is set again; Compare still includes it.
        /// </summary>
        [XmlIgnore]
        public string Password { get; set; }

        public bool UsePassive { get; set; }

        public bool KeepAlive { get; set; }

        public bool UseSSL { get; set; }

        public override bool Compare(Settings other)
        {
            var o = other as FtpSettings;
            // Every connection field takes part, so a change to any of them makes the two settings
            // unequal.
            return o != null && base.Compare(other) && FtpServer == o.FtpServer && Port == o.Port && UserName == o.UserName
                && Password == o.Password && UsePassive == o.UsePassive && KeepAlive == o.KeepAlive && UseSSL == o.UseSSL;
        }
    }

    /// <summary>SFTP server account.</summary>
    [Serializable]
    public class SFTPSettings : Settings
    {
        public SFTPSettings()
        {
            // Defaults to the standard SSH port.
            Port = 22;
        }

        public string SFTPServer { get; set; }

        public int Port { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// Not written to XML; a loaded SFTPSettings has no password until one is set.
        /// </summary>
        [XmlIgnore]
        public string Password { get; set; }

        public bool KeepAlive { get; set; }

        public bool UsePublicKeyAuthentication { get; set; }

        public string PrivateKeyFilePath { get; set; }

        public override bool Compare(Settings other)
        {
            var o = other as SFTPSettings;
            // The key file is compared by its path string only, not by its contents.
            return o != null && base.Compare(other) && SFTPServer == o.SFTPServer && Port == o.Port && UserName == o.UserName
                && Password == o.Password && KeepAlive == o.KeepAlive && UsePublicKeyAuthentication == o.UsePublicKeyAuthentication
                && PrivateKeyFilePath == o.PrivateKeyFilePath;
        }
    }

    public enum OpenStackAuthType
    {
        Swauth,
        KeyStoneTenantID,
        KeyStoneTenantName
    }

    /// <summary>OpenStack Swift account (Swauth or Keystone).</summary>
    [Serializable]
    public class OpenStackSettings : Settings
    {
        public enum AuthTypes
        {
            /// <summary>
            /// Fixed numbers keep casts between this enum and int stable.
            /// </summary>
            Swauth = 0,
            KeyStone = 1
        }

        public enum TenantTypes
        {
            TenantID,
            TenantName
        }

        public OpenStackSettings()
        {
            // With the default separator, "east|docs/a.txt" names container path "docs/a.txt" in
            // region "east".
            RegionSeparator = "|";
        }

        public string UserName { get; set; }

        public string AuthEndpoint { get; set; }

        /// <summary>
        /// Only the encrypted form is kept and serialized; every get decrypts it again.
        /// </summary>
        [XmlIgnore]
        public string ApiKey
        {
            get { return Decrypt(ApiKeyEncrypted); }
            set { ApiKeyEncrypted = Encrypt(value); }
        }

        public string ApiKeyEncrypted { get; set; }

        public AuthTypes AuthType { get; set; }

        public TenantTypes TenantType { get; set; }

        public string Tenant { get; set; }

        public bool UseInternalUrls { get; set; }

        /// <summary>Separates a region name from a path ("region|container/path").</summary>
        public string RegionSeparator { get; set; }

        public override bool IsMultipartSupported { get { return true; } }

        public override bool Compare(Settings other)
        {
            var o = other as OpenStackSettings;
            // The API key is compared in its encrypted form, and RegionSeparator takes no part in
            // the comparison.
            return o != null && base.Compare(other) && UserName == o.UserName && AuthEndpoint == o.AuthEndpoint
                && ApiKeyEncrypted == o.ApiKeyEncrypted && AuthType == o.AuthType && TenantType == o.TenantType
                && Tenant == o.Tenant && UseInternalUrls == o.UseInternalUrls;
        }
    }

    public enum AccountType
    {
        US,
        UK
    }

    [Serializable]
    public class RackSpaceSettings : OpenStackSettings
    {
        public AccountType AccountType { get; set; }
    }

    [Serializable] public class HPCloudSettings : OpenStackSettings { }
    [Serializable] public class HaylixSettings : OpenStackSettings { }
    [Serializable] public class ClodoSettings : OpenStackSettings { }
    [Serializable] public class CloudWattSettings : OpenStackSettings { }
    [Serializable] public class SoftLayerSettings : OpenStackSettings { }

    /// <summary>
    /// Credentials for one network share (\\server\share). Connect maps the share with them,
    /// Disconnect drops that mapping.
    /// </summary>
    [Serializable]
    public class NetworkCredentialsSettings
    {
        public string Share { get; set; }

        public string Login { get; set; }

        [XmlIgnore]
        public string Password
        {
            // Only PasswordEncrypted is serialized; the plain password exists only while this
            // property is read.
            get { return Settings.Decrypt(PasswordEncrypted); }
            set { PasswordEncrypted = Settings.Encrypt(value); }
        }

        public string PasswordEncrypted { get; set; }

        private static bool IsWindows
        {
            // True on every NT-based Windows; other systems report a different platform.
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        /// <summary>
        /// Connects the share with these credentials (Windows networking). Where the system has no
        /// Windows networking, a share that is already reachable as a folder (mounted, "\" standing
        /// for "/") needs no connection; any other throws.
        /// </summary>
        public void Connect()
        {
            if (!IsWindows)
            {
                // "\\srv\share" is checked as "//srv/share", so a share mounted at that path
                // counts as connected.
                if (!string.IsNullOrEmpty(Share) && System.IO.Directory.Exists(Share.Replace('\\', '/')))
                {
                    return;
                }
                throw new PlatformNotSupportedException("Network shares can be connected on Windows only; mount " + Share + " first");
            }
            // Type 1 is RESOURCETYPE_DISK. The trailing backslash is dropped: "\\srv\share\"
            // becomes "\\srv\share".
            var resource = new NetResource { Type = 1, RemoteName = Share.TrimEnd('\\') };
            // With no login, null user name and password let Windows use the current user's
            // credentials. Flags 0 make the mapping last for this logon only.
            int result = WNetAddConnection2(resource, string.IsNullOrEmpty(Login) ? null : Password, string.IsNullOrEmpty(Login) ? null : Login, 0);
            // 1219: already connected with other credentials; the share is usable.
            if (result != 0 && result != 1219)
            {
                throw new Win32Exception(result);
            }
        }

        /// <summary>Drops the connection to the share; nothing happens where it was not connected.</summary>
        public void Disconnect()
        {
            if (!IsWindows || string.IsNullOrEmpty(Share))
            {
                return;
            }
            // Uses the same trimmed name as Connect so that connection is the one matched; force
            // drops it even with files open.
            int result = WNetCancelConnection2(Share.TrimEnd('\\'), 0, true);
            // 2250: not connected.
            if (result != 0 && result != 2250)
            {
                throw new Win32Exception(result);
            }
        }

        /// <summary>
        /// Field order and types follow the Win32 NETRESOURCE structure and must not change.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class NetResource
        {
            public int Scope;
            public int Type;
            public int DisplayType;
            public int Usage;
            public string LocalName;
            public string RemoteName;
            public string Comment;
            public string Provider;
        }

        /// <summary>
        /// Unicode charset binds the wide entry point, matching the Unicode strings in NetResource.
        /// </summary>
        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetAddConnection2(NetResource netResource, string password, string username, int flags);

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetCancelConnection2(string name, int flags, bool force);

        /// <summary>The share path in the form used to compare it with other paths.</summary>
        [XmlIgnore]
        public string ComparableShare
        {
            // Always exactly one trailing backslash: "\\srv\share/" and "\\srv\share" both give
            // "\\srv\share\"; null gives "\".
            get { return (Share ?? string.Empty).TrimEnd('\\', '/') + "\\"; }
        }
    }
}
