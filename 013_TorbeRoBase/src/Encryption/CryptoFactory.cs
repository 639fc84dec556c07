using System;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace TorbeRo.Base.Encryption
{
    /// <summary>Ciphers and password hashes of the program.</summary>
    public static class CryptoFactory
    {
        /// <summary>The cipher for short secrets: AES (Rijndael with a 128-bit block), CBC, PKCS7.</summary>
        public static SymmetricAlgorithm GetSymmetricAlgorithm()
        {
            return GetSymmetricAlgorithm(EncryptionAlgorithm.AesCbcPkcs7);
        }

        /// <summary>The cipher of an algorithm, in CBC mode with PKCS7 padding.</summary>
        public static SymmetricAlgorithm GetSymmetricAlgorithm(EncryptionAlgorithm algorithm)
        {
            SymmetricAlgorithm result;
            switch (algorithm)
            {
                case EncryptionAlgorithm.AesCbcPkcs7:
                case EncryptionAlgorithm.Rijndael:
                    // Both choices give the same cipher. A 128-bit block makes Rijndael equal AES,
                    // so data from one decrypts with the other under the same key and IV.
                    result = new RijndaelManaged { BlockSize = 128 };
                    break;
                case EncryptionAlgorithm.TripleDES:
                    result = new TripleDESCryptoServiceProvider();
                    break;
                case EncryptionAlgorithm.Rc2:
                    result = new RC2CryptoServiceProvider();
                    break;
                case EncryptionAlgorithm.Blowfish:
                    result = new BlowfishAlgorithm();
                    break;
                default:
                    throw new NotSupportedException(algorithm.ToString());
            }
            // Blowfish's Transform always runs CBC with PKCS7 and ignores Mode and Padding.
            // Changing these two lines changes only the .NET ciphers.
            result.Mode = CipherMode.CBC;
            result.Padding = PaddingMode.PKCS7;
            return result;
        }

        /// <summary>
        /// A key of <paramref name="keySizeBits"/> bits from a password: PBKDF2 (HMAC-SHA1) with the
        /// given salt (at least 8 bytes) and iteration count.
        /// </summary>
        public static byte[] CreateHash(string password, int keySizeBits, byte[] salt, int iterations)
        {
            // Rfc2898DeriveBytes throws on a salt shorter than 8 bytes or an iteration count below
            // 1. keySizeBits / 8 truncates: 256 bits gives 32 bytes, and 130 bits gives 16.
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, iterations))
                return pbkdf2.GetBytes(keySizeBits / 8);
        }

        /// <summary>Blowfish (which .NET lacks) from BouncyCastle, as a SymmetricAlgorithm.</summary>
        private sealed class BlowfishAlgorithm : SymmetricAlgorithm
        {
            public BlowfishAlgorithm()
            {
                BlockSizeValue = 64;
                FeedbackSizeValue = 64;
                KeySizeValue = 128;
                LegalBlockSizesValue = new[] { new KeySizes(64, 64, 0) };
                // Keys run from 32 to 448 bits in 8-bit steps, with 128 bits as the default.
                LegalKeySizesValue = new[] { new KeySizes(32, 448, 8) };
            }

            public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
            {
                return new Transform(true, rgbKey, rgbIV);
            }

            public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
            {
                return new Transform(false, rgbKey, rgbIV);
            }

            public override void GenerateIV()
            {
                // The IV is one 8-byte Blowfish block.
                var iv = new byte[8];
                using (var rng = RandomNumberGenerator.Create())
                    rng.GetBytes(iv);
                IVValue = iv;
            }

            public override void GenerateKey()
            {
                var key = new byte[KeySizeValue / 8];
                using (var rng = RandomNumberGenerator.Create())
                    rng.GetBytes(key);
                KeyValue = key;
            }
        }

        /// <summary>One block at a time through a BouncyCastle CBC/PKCS7 cipher.</summary>
        private sealed class Transform : ICryptoTransform
        {
            private readonly IBufferedCipher cipher;

            public Transform(bool encrypt, byte[] key, byte[] iv)
            {
                // Each transform builds its own cipher, so an encryptor and a decryptor never
                // share state.
                cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new BlowfishEngine()), new Pkcs7Padding());
                cipher.Init(encrypt, new ParametersWithIV(new KeyParameter(key), iv));
            }

            public int InputBlockSize { get { return 8; } }
            public int OutputBlockSize { get { return 8; } }
            /// <summary>
            /// With these two set to false, callers such as CryptoStream pass one 8-byte block at a
            /// time and make a new transform for each stream.
            /// </summary>
            public bool CanTransformMultipleBlocks { get { return false; } }
            public bool CanReuseTransform { get { return false; } }

            public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
            {
                // The buffered cipher holds back a block until more input or DoFinal arrives, so
                // this may return 0. Only the returned count is written to outputBuffer.
                return cipher.ProcessBytes(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
            }

            public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
            {
                try
                {
                    // DoFinal emits the held-back block, adding padding when encrypting and
                    // stripping it when decrypting.
                    return cipher.DoFinal(inputBuffer, inputOffset, inputCount);
                }
                catch (InvalidCipherTextException ex)
                {
                    // A wrong key or IV, or damaged data, shows up as bad padding. Rethrowing it
                    // as CryptographicException lets callers catch the same type as with the .NET
                    // ciphers.
                    throw new CryptographicException(ex.Message, ex);
                }
            }

            public void Dispose()
            {
            }
        }
    }
}
