using System;
using System.Security.Cryptography;
using System.Text;

namespace TorbeRo.Base.Encryption
{
    /// <summary>
    /// Keys from passwords and key checks. A key of a given size in bits is PBKDF2 over the
    /// password (<see cref="CryptoFactory.CreateHash"/>); its SHA-256 hash is stored beside
    /// encrypted data so a wrong password is found before any data is read.
    /// GetKey, TakeHash and IsEqual are the same operations under their other names.
    /// </summary>
    public static class Crypto
    {
        private static readonly byte[] KeySalt = Encoding.ASCII.GetBytes("TorbeRo.Base.Encryption");
        private const int KeyIterations = 10000;

        public static byte[] DeriveKey(string password, int keySizeBits)
        {
            return CryptoFactory.CreateHash(password ?? string.Empty, keySizeBits, KeySalt, KeyIterations);
        }

        public static byte[] GetKey(string password, int keySizeBits)
        {
            return DeriveKey(password, keySizeBits);
        }

        public static byte[] ComputeHash(byte[] key)
        {
            using (SHA256 sha = SHA256.Create())
                return sha.ComputeHash(key);
        }

        public static byte[] TakeHash(byte[] key)
        {
            return ComputeHash(key);
        }

        /// <summary>Compares two hashes in constant time.</summary>
        public static bool HashEquals(byte[] a, byte[] b)
        {
            if (a == null || b == null || a.Length != b.Length)
                return false;
            int diff = 0;
            for (int i = 0; i < a.Length; i++)
                diff |= a[i] ^ b[i];
            return diff == 0;
        }

        public static bool IsEqual(byte[] a, byte[] b)
        {
            return HashEquals(a, b);
        }
    }
}
