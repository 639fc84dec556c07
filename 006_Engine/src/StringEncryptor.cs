/*
 * Turns strings into base64 text and back with the symmetric algorithm that CryptoFactory
 * supplies, keyed by a password. The one-argument forms use globalPassword, which is
 * EngineSettings.CommonAppDataPath. Encrypt runs UTF-8 bytes through a CryptoStream and
 * base64-encodes the result, and Decrypt reverses those steps.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Utils.Options;
using TorbeRo.Base.Encryption;
using Product = TorbeRo.Backup.Product;

public static class StringEncryptor
{
    internal static string Encrypt(string input)
    {
     return Encrypt(input, globalPassword);
    }

    internal static string Decrypt(string input)
    {
        // Null or empty input gives an empty string without any decryption being tried.
        if (string.IsNullOrEmpty(input))
        {
            return string.Empty;
        }

        return Decrypt(input, globalPassword);
    }

    private static byte[] Encrypt(byte[] clearData, string Password)
    {
        SymmetricAlgorithm alg = CryptoFactory.GetSymmetricAlgorithm();
        // Both directions derive a 16-byte key from the password without salt and use the same
        // 16-byte IV. The algorithm must accept that key and block size, and a value decrypts only
        // with the password it was encrypted with.
        ICryptoTransform trans = alg.CreateEncryptor(new PasswordDeriveBytes(Password, null).GetBytes(16), new byte[16]);
        MemoryStream stm = new MemoryStream();
        CryptoStream cs = new CryptoStream(stm, trans, CryptoStreamMode.Write);
        cs.Write(clearData, 0, clearData.Length);
        // FlushFinalBlock writes the padded last block; without it the output would be cut short.
        cs.FlushFinalBlock();
        return stm.ToArray();
    }
    private static string Encrypt(string input, string password)
    {
        return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(input), password));
    }
    private static string Decrypt(string input, string password)
    {
        CryptoStream sourceStream = Decrypt(Convert.FromBase64String(input), password);
        var sr = new StreamReader(sourceStream);
        return sr.ReadToEnd();
    }
    private static CryptoStream Decrypt(byte[] data, string Password)
    {
        SymmetricAlgorithm alg = CryptoFactory.GetSymmetricAlgorithm();
        ICryptoTransform trans = alg.CreateDecryptor(new PasswordDeriveBytes(Password, null).GetBytes(16), new byte[16]);
        MemoryStream stm = new MemoryStream(data);
        return new CryptoStream(stm, trans, CryptoStreamMode.Read);
    }

    public static EncryptionSettings ToEncryptionSettings(IEncryptionSettings settings)
    {
        // Server-side encryption is on when the settings ask for it, or when DefaultUseSSE is true
        // while AllowSSE is false.
        return new EncryptionSettings(settings.UseEncryption, settings.EncryptionPassword, settings.EncryptionAlgorithm, settings.EncryptionKeySize)
                   {UseServerSideEncryption = settings.UseServerSideEncryption || (Product.Resources.DefaultUseSSE && !Product.Resources.AllowSSE) };
    }

    private static readonly string globalPassword = EngineSettings.CommonAppDataPath;
}
