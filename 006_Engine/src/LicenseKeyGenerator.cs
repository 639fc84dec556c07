using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The key data that licence and trial checks send or compare. The keys themselves are signed by
/// the vendor's licence service: ValidateKey accepts no key.
/// </summary>
public static class LicenseKeyGenerator
{
    /// <summary>A one-way hash of a value (hex), as the machine key is sent to the licence service.</summary>
    public static string Encrypt(string value)
    {
        using (SHA256 sha = SHA256.Create())
        {
            byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(value ?? string.Empty));
            StringBuilder text = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                text.Append(b.ToString("x2"));
            }
            return text.ToString();
        }
    }

    public static string GetMachineHash()
    {
        return Encrypt(Environment.MachineName);
    }

    /// <summary>The data a licence key is issued for: product, version, e-mail, customer key and machine.</summary>
    public static string CreateLicenseKey(string productId, string version, string email, string accountKey, string machineId)
    {
        return string.Join("|", productId, version, email, accountKey, machineId);
    }

    public static string CreateKey(string productId, string version, string email, string customKey, string machineId, DateTime? expireDate)
    {
        string data = CreateLicenseKey(productId, version, email, customKey, machineId);
        return expireDate.HasValue ? data + "|" + expireDate.Value.ToString("yyyy-MM-dd") : data;
    }

    /// <summary>The data a trial key is issued for: product, machine and trial start date.</summary>
    public static string CreateTrialKeyData(string productId, string machineId, DateTime startDate)
    {
        return string.Join("|", productId, machineId, startDate.ToString("yyyy-MM-dd"));
    }

    public static string CreateTrialKey(string productId, string machineId, DateTime startDate)
    {
        return CreateTrialKeyData(productId, machineId, startDate);
    }

    /// <summary>
    /// Whether the key is the vendor's signature of the data: no key is accepted.
    /// </summary>
    public static bool ValidateKey(string data, string key)
    {
        return false;
    }
}
