/*
 * Answers whether the product may run, supplies machine identifiers and key strings, and turns
 * activation error flags into user messages. Most activation, release, trial and state calls are
 * forwarded to one LicenseProvider, created as a LocalLicenseProvider in the static constructor.
 * When ProductResources.VLicensing is set, the licensed check goes to LicenseManager2 instead. The
 * machine identifier is read from the registry once and cached in a static field. Every key
 * builder folds it in, so a failed registry read gives keys built from an empty identifier.
 * CheckLicense combines these steps: IsLicensed first, then either LicenseManager2 verification or
 * the provider's licence state.
 */
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Properties;
using Microsoft.Win32;
using Obfuscated.Strings;
using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using ProductResources = TorbeRo.Backup.Product.Resources;

/// <summary>
/// Licensing related functions
/// </summary>
public static class LicenseManager
{
    // Caches the machine GUID read from the registry.
    private static string machineGuid = string.Empty;

    /// <summary>
    /// Provider that every activation, release, expiry and state call below is forwarded to; it is
    /// assigned only in the static constructor, so all callers share one instance.
    /// </summary>
    private static LicenseProvider activationClient;

    /// <summary>
    /// Checks whether application is licensed
    /// </summary>
    public static bool CheckLicense(out string validationMessage, out bool showRenewOption)
    {
        // Out parameters must be assigned on every path; these defaults mean no message and no
        // renew option, which is what a licensed product returns.
        validationMessage = string.Empty;
        showRenewOption = false;

        if (IsLicensed)
            return true;

        // With the licensing feature on, LicenseManager2.EnsureLicensed reports failure only by
        // throwing, so the exception text becomes the validation message and returning normally
        // counts as licensed.
        if (ProductFeatures.IsLicensingEnabled())
        {
            //try to verify key
            try
            {
                LicenseManager2.EnsureLicensed();
            }
            catch (Exception ex)
            {
                validationMessage = ex.Message;
                return false;
            }
        }
        else if (GetLicenseState() != LicenseState.KeyActivated)
        {
            // Reached only when the licensing feature is off and the provider state is not
            // KeyActivated; only an expired trial gets the renew option, and every other state
            // gets the not-activated text.
            if (GetLicenseState() == LicenseState.TrialIsExpired)
            {
                validationMessage = AppStrings.StringTable.TrialExpired();
                showRenewOption = true;
            }
            else
            {
                validationMessage = AppStrings.StringTable.NotActivated();
            }

            // LicenseData is re-initialised after the message is chosen and the licence is tested
            // again, so this can return true while validationMessage still holds the failure text.
            LicenseData.Init();
            if (IsLicensed || GetLicenseState() == LicenseState.KeyActivated)
                return true;
            return false;
        }

        // Reached when EnsureLicensed returned without throwing, or when the provider state was
        // already KeyActivated.
        return true;
    }

    /// <summary>
    /// Runs once, before the first use of any member, so activationClient is never null when the
    /// public methods run.
    /// </summary>
    static LicenseManager()
    {
        machineGuid = string.Empty;
        activationClient = new LocalLicenseProvider();
    }

    /// <summary>
    /// Checks product license.
    /// </summary>
    public static bool IsLicensed
    {
        get
        {
            bool result = false;

            // Any exception from either check, including network errors the provider's activation
            // retry rethrows, is logged and turned into false rather than passed to the caller.
            try
            {
                if (ProductResources.VLicensing)
                {
                    return LicenseManager2.IsLicensed();
                }

                return activationClient.IsActivated;
            }
            catch (Exception ex)
            {
                Log2.Error2("Not able to Check Product License.", ex);
            }

            return result;
        }
    }

    /// <summary>
    /// IsLicensingOff and IsLicenseFree below both return exactly the inverse of
    /// ProductResources.VLicensing.
    /// </summary>
    public static bool IsLicensingOff
    {
        get
        {
            if (ProductResources.VLicensing)
                return false;

            return true;
        }
    }

    public static bool IsLicenseFree
    {
        get
        {
            if (ProductResources.VLicensing)
                return false;

            return true;
        }
    }

    /// <summary>
    /// The machine key is the registry machine identifier passed through
    /// LicenseKeyGenerator.Encrypt; with an unreadable identifier, the empty string is what gets
    /// encrypted.
    /// </summary>
    public static string GetHashedMachineKey()
    {
        return LicenseKeyGenerator.Encrypt(GetMachineId());
    }

    public static string GetMachineId()
    {
        // An empty cache means the value is not yet read or a previous read failed, so failed
        // reads are retried on every call until one succeeds.
        if (string.IsNullOrEmpty(machineGuid))
        {
            try
            {
                // The subkey path is made by inserting the product GUID from GetPlatformId into a
                // format string, and the key is opened read-only.
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(string.Format(AppStrings.StringTable.MachineIdRegistryKeyFormat(), GetPlatformId()), false);
                if (registryKey == null)
                {
                    Log2.Error3("Can't open registry with generated Machine GUID key.");
                    return string.Empty;
                }

                // A missing value returns empty without touching the cache, so the next call tries
                // the registry again.
                if (registryKey.GetValue("MachineGuid") == null)
                {
                    Log2.Error3("Can't open not find key (MachineGuid) in registry.");
                    return string.Empty;
                }

                machineGuid = registryKey.GetValue("MachineGuid").ToString();

                // An empty value is stored but only logged; since the cache test treats empty as
                // unread, the registry is read again next time.
                if (string.IsNullOrEmpty(machineGuid))
                {
                    Log2.Error3("Machine GUID is empty.");
                }

                registryKey.Close();
            }
            catch (Exception ex)
            {
                // Registry exceptions are logged, not thrown, and the method then returns the
                // cached value, which is still empty here.
                Log2.Error2("Can't open registry with generated Machine GUID key.", ex);
            }
        }

        return machineGuid;
    }

    public static string GetPlatformId()
    {
        return ProductInfo.GetProductGuid();
    }

    /// <summary>
    /// Flags are tested in a fixed order and the first match sets the message. For example,
    /// InvalidEmailAddress combined with LicenseExpired yields the invalid-email text. A value with
    /// none of the listed flags gets the generic message with the flag value formatted into it.
    /// </summary>
    public static string GetActivationErrorMessage(LicenseErrorFlags actResult)
    {
        Log2.ErrorFormat5("Activation Result: {0}", actResult);
        string resultMessage = string.Empty;

        if (actResult.HasFlag(LicenseErrorFlags.InvalidEmailAddress))
        {
            resultMessage = Resources.strActivationFailed_InvalidEmail;
        }
        else if (actResult.HasFlag(LicenseErrorFlags.AlreadyActivated))
        {
            resultMessage = string.Format(Resources.strActivationFailed, EngineSettings.SupportEmail);
        }
        else if (actResult.HasFlag(LicenseErrorFlags.ResetLimitReached))
        {
            resultMessage = string.Format(Resources.strActivationFailedResetLimit, EngineSettings.SupportEmail);
        }
        else if (actResult.HasFlag(LicenseErrorFlags.InvalidActivateKey) || actResult.HasFlag(LicenseErrorFlags.ActivateKeyNotExists) || actResult.HasFlag(LicenseErrorFlags.ActivateHashMismatch))
        {
            resultMessage = string.Format(Resources.strActivationFailed2, EngineSettings.SupportEmail);
        }
        else if (actResult.HasFlag(LicenseErrorFlags.LicenseExpired))
        {
            resultMessage = string.Format(Resources.strActivationFailed3, EngineSettings.SupportEmail);
        }
        else if (actResult.HasFlag(LicenseErrorFlags.TrialExpired))
        {
            resultMessage = string.Format(AppStrings.StringTable.TrialExpiredActivation());
        }
        else
        {
            resultMessage = string.Format(AppStrings.StringTable.ActivationFailedWithResult(), actResult);
        }

        return resultMessage;
    }

    public static bool TryActivate(string email, string activateKey, out string errorMessage)
    {
        return activationClient.ActivateKey(email, activateKey, out errorMessage);
    }

    /// <summary>Registers the product with its serial number (the console's registration
    /// dialog): the licence service activates the key for the e-mail address.</summary>
    public static bool Register(string userName, string email, string serialNumber)
    {
        // Only the boolean from TryActivate is returned; the provider's error message is
        // discarded.
        string errorMessage;
        return TryActivate(email, serialNumber, out errorMessage);
    }

    /// <summary>The data a registered key is requested for: product, version, e-mail, user name
    /// and machine.</summary>
    public static string RegisteredKeyRequest(string userName, string email)
    {
        // Same call as BuildLicenseKey, but userName goes in the account-key position, so the
        // result equals BuildLicenseKey(email, userName).
        return LicenseKeyGenerator.CreateLicenseKey(EngineSettings.ProductID, EngineSettings.GetEngineVersion(), email, userName, GetMachineId());
    }

    public static LicenseErrorFlags ReleaseLicense()
    {
        return activationClient.ReleaseKey();
    }

    public static bool ActivateLicenseKey(string email, string key, string licenseXml, DateTime? licenseExpireDateUtc)
    {
        return activationClient.ActivateWithExpiry(email, key, licenseXml, licenseExpireDateUtc);
    }

    public static DateTime GetExpirationDateUtc()
    {
        return activationClient.GetExpireDate();
    }

    public static LicenseState GetLicenseState()
    {
        return activationClient.GetState();
    }

    public static bool TryActivateTrial(string email, string requestId, out string errorMessage)
    {
        return activationClient.ActivateTrialKey(email, requestId, out errorMessage);
    }

    public static DateTime GetExpirationDateLocal()
    {
        // The provider's expiry is treated as UTC; for LocalLicenseProvider, that is the trial
        // start plus 15 days.
        return GetExpirationDateUtc().ToLocalTime();
    }

    public static int GetDaysUntilExpiry()
    {
        // The cast truncates toward zero: 1.9 days left gives 1, and 0.5 days past expiry gives 0,
        // so 0 covers both sides of the expiry moment.
        return (int)GetExpirationDateLocal().Subtract(DateTime.Now).TotalDays;
    }

    public static bool HasMachineId()
    {
        return !string.IsNullOrEmpty(GetMachineId());
    }

    public static string BuildLicenseKey(string email, string accountKey)
    {
        return LicenseKeyGenerator.CreateLicenseKey(EngineSettings.ProductID, EngineSettings.GetEngineVersion(), email, accountKey, GetMachineId());
    }

    public static string BuildTrialKey(DateTime date)
    {
        return LicenseKeyGenerator.CreateTrialKey(EngineSettings.ProductID, GetMachineId(), date);
    }

    public static string GetPurchaseUrl
    {
        get
        {
            return activationClient.GetWebsitePurchaseUrl();
        }
    }

    public static long GetMaxLicenseLimit
    {
        get
        {
            // Fixed upper bound; no licence data affects it.
            return long.MaxValue;
        }
    }

    public static bool IsLicenseExpired
    {
        get
        {
            // True only for an unlicensed product whose provider reports TrialIsExpired; other
            // unlicensed states such as NotActivated give false.
            if (IsLicensed)
                return false;

            return (GetLicenseState() == LicenseState.TrialIsExpired);
        }
    }

    public static bool IsValidEmail(string email)
    {
        if (string.IsNullOrEmpty(email))
        {
            return false;
        }
        Regex regex = new Regex(@"^[a-zA-Z][\w\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$", RegexOptions.IgnoreCase);
        return regex.IsMatch(email);
    }

    public static string GetMachineHash()
    {
        // Unlike GetHashedMachineKey, this hash comes entirely from LicenseKeyGenerator and does
        // not go through GetMachineId here.
        return LicenseKeyGenerator.GetMachineHash();
    }

    public static int GetActivationCount()
    {
        // The base LicenseProvider returns an empty collection, so with the local provider this
        // method returns 0. A non-numeric stored value makes int.Parse throw FormatException.
        NameValueCollection output = activationClient.GetSettings();
        string storagesString = output[AppStrings.StringTable.AllowedActivationsKey()];
        if (!string.IsNullOrEmpty(storagesString))
        {
            return int.Parse(storagesString);
        }
        return 0;
    }

    // The console's start-up checks (LicenseManager2): the registry licence, then the licence file.
    public static bool f() { return LicenseManager2.IsLicensedInRegistry(); }
    public static void F() { LicenseManager2.LoadLicenseFromFile(); }
    // The names the console's licence dialogs call.
    public static string GetLicenseUser(string key) => LicenseManager2.GetLicenseValue(key);
    public static DateTime GetLicenseExpireDate() => LicenseManager2.GetExpirationDate();
    public static void Parse(string licenseFilePath) => LicenseManager2.InstallLicenseFile(licenseFilePath);
    public static string GetUserEmail() => LicenseManager2.GetLicenseValue(ResourcesEngine.Backup.VLicensingEmail);
    public static string GetLicenseField(string name) => LicenseManager2.GetLicenseValue(name);
    // The worker's names (LicenseChecker) for the checks above.
    public static bool ValidateLicense(out string validationMessage, out bool showRenewOption) { return CheckLicense(out validationMessage, out showRenewOption); }
    public static bool IsLicenseValid() { return IsLicensed; }
    public static bool IsTrial() { return GetLicenseState() == LicenseState.Trial; }
    public static string GetMachineSerial() { return GetMachineId(); }
    /// <summary>
    /// Reports the bitness of the operating system, not of the running process.
    /// </summary>
    public static bool Is64BitOs() { return Environment.Is64BitOperatingSystem; }
}
