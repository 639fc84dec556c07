using System.Xml.Serialization;

namespace TorbeRo.Base.Encryption
{
    /// <summary>
    /// How data is encrypted: on or off, the password, the algorithm and the key size in bits.
    /// <see cref="Key"/> is derived from the password for that size (see <see cref="Crypto.DeriveKey"/>).
    /// </summary>
    public class EncryptionSettings
    {
        private string password = string.Empty;
        private int keySize;
        private byte[] key;

        /// <summary>No encryption.</summary>
        public EncryptionSettings()
        {
            Algorithm = EncryptionAlgorithm.NotEncrypted;
        }

        public EncryptionSettings(bool useEncryption, string password, EncryptionAlgorithm algorithm, int keySize)
        {
            UseEncryption = useEncryption;
            Password = password;
            Algorithm = algorithm;
            KeySize = keySize;
        }

        public bool UseEncryption { get; set; }

        public EncryptionAlgorithm Algorithm { get; set; }

        public bool UseServerSideEncryption { get; set; }

        public string Password
        {
            get { return password; }
            set { password = value ?? string.Empty; key = null; }
        }

        /// <summary>Key size in bits.</summary>
        public int KeySize
        {
            get { return keySize; }
            set { keySize = value; key = null; }
        }

        /// <summary>The key derived from the password, KeySize/8 bytes long; computed once.</summary>
        [XmlIgnore]
        public byte[] Key
        {
            get
            {
                if (key == null)
                    key = Crypto.DeriveKey(password, keySize);
                return key;
            }
        }
    }
}
