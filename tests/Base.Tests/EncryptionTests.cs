using System;
using System.IO;
using System.Linq;
using System.Text;
using TorbeRo.Base.Encryption;
using Xunit;

public class EncryptionTests
{
    /// <summary>Each algorithm the plan wizard offers, at one of its key sizes.</summary>
    public static TheoryData<EncryptionAlgorithm, int> Offered()
    {
        return new TheoryData<EncryptionAlgorithm, int>
        {
            { EncryptionAlgorithm.Rijndael, 256 }, { EncryptionAlgorithm.Rc2, 64 }, { EncryptionAlgorithm.TripleDES, 192 },
            { EncryptionAlgorithm.AesCbcPkcs7, 128 }, { EncryptionAlgorithm.Blowfish, 128 },
        };
    }

    [Theory]
    [MemberData(nameof(Offered))]
    public void SettingsRoundTripThroughStreams(EncryptionAlgorithm algorithm, int keySize)
    {
        // 23 characters repeated 100 times gives 2300 bytes, so the cipher spans many blocks.
        byte[] plain = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("backup data 0123456789 ", 100)));
        var settings = new EncryptionSettings(true, "secret", algorithm, keySize);

        byte[] cipher = ReadAll(new EncryptingStream(new MemoryStream(plain), settings));
        // Only a prefix of the same length is compared, so the check cannot pass on length alone
        // when padding makes the cipher longer.
        Assert.NotEqual(plain, cipher.Take(plain.Length).ToArray());

        // The decryption gets new settings, so the round trip cannot rest on state held by the
        // encrypting settings object.
        Assert.Equal(plain, ReadAll(new DecryptingStream(new MemoryStream(cipher), new EncryptionSettings(true, "secret", algorithm, keySize))));
        // A wrong password fails the padding check (InvalidKeyException) or, rarely, yields other bytes.
        byte[] wrong = null;
        try { wrong = ReadAll(new DecryptingStream(new MemoryStream(cipher), new EncryptionSettings(true, "wrong", algorithm, keySize))); }
        catch (InvalidKeyException) { }
        // When the padding check throws, wrong stays null and still differs from plain.
        Assert.NotEqual(plain, wrong);
    }

    private static byte[] ReadAll(Stream stream)
    {
        using (stream)
        using (var output = new MemoryStream())
        {
            stream.CopyTo(output);
            return output.ToArray();
        }
    }
}
