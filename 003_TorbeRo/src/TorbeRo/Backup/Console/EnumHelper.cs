using System;
using TorbeRo.Client.Options;

namespace TorbeRo.Backup.Console
{
    /// <summary>
    /// Master password check. The stored value (GeneralOptions.MasterPassword) is a random GUID
    /// encrypted with the master password (Controls/Options/GeneralOptions.Save); the password is
    /// right when that value decrypts to a GUID.
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>Returns the stored value when the password opens it; throws otherwise.</summary>
        public static string VerifyMasterPassword(string hashCode, string password)
        {
            Guid guid;
            string plain = Settings.Decrypt(hashCode, password);
            if (string.IsNullOrEmpty(plain) || !Guid.TryParse(plain, out guid))
                throw new UnauthorizedAccessException("VerifyMasterPassword");
            return hashCode;
        }
    }
}
