using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace TorbeRo.Client.Options
{
    /// <summary>
    /// Connection settings of one storage account. Every storage kind has its own subclass; a
    /// client keeps the instance it was created with and the engine compares it with fresh
    /// settings (Compare) to decide whether the client must be rebuilt.
    /// </summary>
    [Serializable]
    public partial class Settings
    {
        private List<ContainerSettings> containerSettings = new List<ContainerSettings>();

        public Settings()
        {
            SettingsGuid = Guid.NewGuid();
            MinUploadPartSize = 5L * 1024 * 1024;
            MaxUploadPartSize = 5L * 1024 * 1024 * 1024;
            DefaultInCloudPartSize = 10L * 1024 * 1024;
            MaxUploadPartCount = 10000;
            DefaultPathDelimiter = "/";
        }

        public string DisplayName { get; set; }

        public Guid SettingsGuid { get; set; }

        public string UserID { get; set; }

        /// <summary>Delimiter between folder names in a path of this storage.</summary>
        public string DefaultPathDelimiter { get; set; }

        public bool UseCompression { get; set; }

        public bool UseFileNameEncryption { get; set; }

        public bool UseShareReadWriteModeOnError { get; set; }

        /// <summary>The storage takes a file in several parts (S3 multipart upload and the like).</summary>
        public virtual bool IsMultipartSupported { get { return false; } }

        public long MinUploadPartSize { get; set; }

        public long MaxUploadPartSize { get; set; }

        public long DefaultInCloudPartSize { get; set; }

        public uint MaxUploadPartCount { get; set; }

        [XmlIgnore]
        public string SharedKey
        {
            get { return Decrypt(SharedKeyEncrypted); }
            set { SharedKeyEncrypted = Encrypt(value); }
        }

        public string SharedKeyEncrypted { get; set; }

        public List<ContainerSettings> ContainerSettingsCollection
        {
            get { return containerSettings; }
            set { containerSettings = value ?? new List<ContainerSettings>(); }
        }

        public void AddContainerSettings(ContainerSettings settings)
        {
            containerSettings.Add(settings);
        }

        /// <summary>Settings of one container (bucket) by name, or null.</summary>
        public ContainerSettings GetContainerSettings(string name)
        {
            foreach (ContainerSettings cs in containerSettings)
            {
                if (string.CompareOrdinal(cs.Name, name) == 0)
                {
                    return cs;
                }
            }
            return null;
        }

        /// <summary>
        /// True when other describes the same account and connection, so that a client built from
        /// this instance can serve it.
        /// </summary>
        public virtual bool Compare(Settings other)
        {
            if (other == null || other.GetType() != GetType())
            {
                return false;
            }
            return UseCompression == other.UseCompression
                && UseFileNameEncryption == other.UseFileNameEncryption
                && string.Equals(SharedKeyEncrypted, other.SharedKeyEncrypted)
                && string.Equals(UserID, other.UserID);
        }

        public virtual Settings Clone()
        {
            var copy = (Settings)MemberwiseClone();
            copy.containerSettings = new List<ContainerSettings>(containerSettings);
            return copy;
        }

        #region Encrypt / Decrypt of stored secrets

        // Secrets are kept in the settings files encrypted with a key bound to this program.
        private static readonly byte[] Entropy = Encoding.UTF8.GetBytes("TorbeRo.Client.Options.Settings");

        private static byte[] DeriveKey(byte[] salt, string password)
        {
            byte[] secret = password == null ? Entropy : Encoding.UTF8.GetBytes(password);
            using (var kdf = new Rfc2898DeriveBytes(secret, salt, 1000))
            {
                return kdf.GetBytes(32);
            }
        }

        /// <summary>
        /// Encrypts a secret for storage in a settings file (base64 of salt + IV + AES-CBC data).
        /// Null and empty stay as they are.
        /// </summary>
        public static string Encrypt(string value)
        {
            return Encrypt(value, null);
        }

        /// <summary>Encrypts value with a key made from password (e.g. the master password).</summary>
        public static string Encrypt(string value, string password)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            byte[] salt = new byte[16];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }
            using (Aes aes = Aes.Create())
            {
                aes.Key = DeriveKey(salt, password);
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(value);
                byte[] data;
                using (ICryptoTransform enc = aes.CreateEncryptor())
                {
                    data = enc.TransformFinalBlock(plain, 0, plain.Length);
                }
                byte[] all = new byte[salt.Length + aes.IV.Length + data.Length];
                Buffer.BlockCopy(salt, 0, all, 0, salt.Length);
                Buffer.BlockCopy(aes.IV, 0, all, salt.Length, aes.IV.Length);
                Buffer.BlockCopy(data, 0, all, salt.Length + aes.IV.Length, data.Length);
                return Convert.ToBase64String(all);
            }
        }

        /// <summary>
        /// Decrypts a value made by Encrypt. Null and empty stay as they are; a value that is not
        /// such a cipher text gives an empty string.
        /// </summary>
        public static string Decrypt(string value)
        {
            return Decrypt(value, null);
        }

        /// <summary>Decrypts a value made by Encrypt(value, password); a wrong password gives an empty string.</summary>
        public static string Decrypt(string value, string password)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            try
            {
                byte[] all = Convert.FromBase64String(value);
                if (all.Length < 48)
                {
                    return string.Empty;
                }
                byte[] salt = new byte[16];
                byte[] iv = new byte[16];
                Buffer.BlockCopy(all, 0, salt, 0, 16);
                Buffer.BlockCopy(all, 16, iv, 0, 16);
                using (Aes aes = Aes.Create())
                {
                    aes.Key = DeriveKey(salt, password);
                    aes.IV = iv;
                    using (ICryptoTransform dec = aes.CreateDecryptor())
                    {
                        byte[] plain = dec.TransformFinalBlock(all, 32, all.Length - 32);
                        return Encoding.UTF8.GetString(plain);
                    }
                }
            }
            catch (FormatException)
            {
                return string.Empty;
            }
            catch (CryptographicException)
            {
                return string.Empty;
            }
        }

        #endregion
    }

    /// <summary>Per-container (bucket) settings.</summary>
    [Serializable]
    public class ContainerSettings
    {
        public string Name { get; set; }
    }

    public enum StorageClassType
    {
        Standard,
        ReducedRedundancyStorage,
        Glacier,
        StandardInfrequentAccess
    }

    [Serializable]
    public class S3ContainerSettings : ContainerSettings
    {
        public StorageClassType StorageClass { get; set; }

        public bool UseServerSideEncryption { get; set; }
    }
}
