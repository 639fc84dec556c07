namespace TorbeRo.Base.Encryption
{
    /// <summary>
    /// Cipher of backed-up data. The values are stored in plans and chunk manifests: a new plan's
    /// default is 3 (Rijndael) with a 128-bit key.
    /// </summary>
    public enum EncryptionAlgorithm
    {
        None = 0,
        NotEncrypted = 1,
        /// <summary>AES in CBC mode with PKCS7 padding, used for file-name and text encryption.</summary>
        AesCbcPkcs7 = 2,
        Rijndael = 3,
        TripleDES = 4,
        Rc2 = 5,
        Blowfish = 6,
    }

    public static class EncryptionAlgorithmExtensions
    {
        /// <summary>The name shown for the algorithm in the plan wizards.</summary>
        public static string GetString(this EncryptionAlgorithm algorithm)
        {
            switch (algorithm)
            {
                case EncryptionAlgorithm.AesCbcPkcs7: return "AES";
                case EncryptionAlgorithm.Rc2: return "RC2";
                case EncryptionAlgorithm.TripleDES: return "3DES";
                default: return algorithm.ToString();
            }
        }
    }
}
