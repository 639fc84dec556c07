using TorbeRo.Base.Encryption;

namespace TorbeRo.Backup.Engine.Utils.Options
{
    /// <summary>
    /// What StringEncryptor.ToEncryptionSettings turns into the client's EncryptionSettings.
    /// </summary>
    public interface IEncryptionSettings
    {
        bool UseEncryption { get; set; }
        string EncryptionPassword { get; set; }
        EncryptionAlgorithm EncryptionAlgorithm { get; set; }
        int EncryptionKeySize { get; set; }
        bool UseServerSideEncryption { get; set; }
    }
}
