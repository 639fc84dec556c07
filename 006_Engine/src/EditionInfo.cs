using System;
using TorbeRo.Backup.Engine;

/// <summary>
/// State of the licence as the console shows it (UnregisteredForm, About, Splash, Launcher).
/// Machine: activated for this machine. TrialNotStarted: the local trial runs and has days left.
/// TrialExpired / TrialUsed: the trial is over / was used on this machine. ServerError: the licence
/// service could not be asked. Unknown: no licence and no trial.
/// </summary>
public enum LicenseStatus
{
    Unknown,
    Machine,
    TrialNotStarted,
    TrialExpired,
    TrialUsed,
    ServerError
}

/// <summary>Result of a request to the licence service (release of a key).</summary>
public enum JobStatus
{
    Success,
    NoProductRelatedToBrand,
    Failed
}

/// <summary>
/// The console's and the scheduler's view of the licence: every answer comes from the engine's
/// LicenseManager (its licence provider and LicenseData) or ProductFeatures; nothing here grants a
/// licence. The console's files call these checks under several names.
/// </summary>
public static class EditionInfo
{
    private static string lastError = string.Empty;

    /// <summary>The message of the last failed request to the licence service (empty if none failed).</summary>
    public static string LastError
    {
        get { return lastError; }
    }

    private static bool Remember(bool result, string message)
    {
        if (!result)
            lastError = message ?? string.Empty;
        return result;
    }

    private static void Remember(Exception ex)
    {
        lastError = ex.Message;
    }
    /// <summary>Whether the product is licensed (activated key, or the licence file under VLicensing).</summary>
    public static bool A()
    {
        return LicenseManager.IsLicensed;
    }

    public static bool IsLicensed()
    {
        return A();
    }

    public static bool IsRegistered()
    {
        return A();
    }

    public static bool IsLicenseRegistered()
    {
        return A();
    }

    /// <summary>The licence state of the engine in the console's terms.</summary>
    public static LicenseStatus GetStatus()
    {
        LicenseState state;
        try
        {
            state = LicenseManager.GetLicenseState();
        }
        catch (Exception ex)
        {
            Log2.Error2("GetLicenseState", ex);
            Remember(ex);
            return LicenseStatus.ServerError;
        }
        switch (state)
        {
            case LicenseState.KeyActivated:
            case LicenseState.Valid:
            case LicenseState.Registered:
                return LicenseStatus.Machine;
            case LicenseState.Trial:
                return LicenseStatus.TrialNotStarted;
            case LicenseState.TrialExpired:
            case LicenseState.TrialIsExpired:
                return LicenseStatus.TrialExpired;
            case LicenseState.BlockedByServer:
                return LicenseStatus.TrialUsed;
            default:
                return LicenseStatus.Unknown;
        }
    }

    public static LicenseStatus E()
    {
        return GetStatus();
    }

    public static LicenseStatus GetLicenseStatus()
    {
        return GetStatus();
    }

    /// <summary>Whether the trial is over (expired, used, or the service could not confirm it).</summary>
    public static bool a()
    {
        LicenseStatus status = GetStatus();
        return status == LicenseStatus.TrialExpired || status == LicenseStatus.TrialUsed || status == LicenseStatus.ServerError;
    }

    public static bool IsTrialExceeded()
    {
        return !A() && a();
    }

    public static bool IsTrialExpired()
    {
        return !A() && GetStatus() == LicenseStatus.TrialExpired;
    }

    public static bool IsTrialUsed()
    {
        return GetStatus() == LicenseStatus.TrialUsed;
    }

    public static bool IsTrial()
    {
        return !A() && GetStatus() == LicenseStatus.TrialNotStarted;
    }

    public static bool IsTrialVersion()
    {
        return IsTrial();
    }

    /// <summary>
    /// Restore-only mode: the trial is over (or could not be confirmed) and the user went on with
    /// restores only (UnregisteredForm's "continue with restore only").
    /// </summary>
    public static bool H()
    {
        if (A())
            return false;
        LicenseStatus status = GetStatus();
        return status == LicenseStatus.TrialExpired || status == LicenseStatus.ServerError;
    }

    public static bool IsRestoreViewOrRunOnly()
    {
        return H();
    }

    public static int GetTrialDaysLeft()
    {
        return Math.Max(0, LicenseManager.GetDaysUntilExpiry());
    }

    public static DateTime GetTrialExpirationDate()
    {
        return LicenseManager.GetExpirationDateLocal();
    }

    public static DateTime GetTrialExpireDate()
    {
        return GetTrialExpirationDate();
    }

    /// <summary>Asks the licence service for a trial for the e-mail address.</summary>
    public static bool GetTrialLicense(string email, string requestId, out string message)
    {
        try
        {
            return Remember(LicenseManager.TryActivateTrial(email, requestId, out message), message);
        }
        catch (Exception ex)
        {
            Remember(ex);
            throw;
        }
    }

    public static bool RequestTrial(string email, string requestId, out string message)
    {
        return GetTrialLicense(email, requestId, out message);
    }

    /// <summary>Asks the licence service to activate the key for the e-mail address.</summary>
    public static bool Activate(string email, string key, out string message)
    {
        try
        {
            return Remember(LicenseManager.TryActivate(email, key, out message), message);
        }
        catch (Exception ex)
        {
            Remember(ex);
            throw;
        }
    }

    public static bool ValidateLicense(string email, string key, out string message)
    {
        return Activate(email, key, out message);
    }

    /// <summary>Releases the key of this machine at the licence service.</summary>
    public static JobStatus ReleaseKey()
    {
        LicenseErrorFlags result = LicenseManager.ReleaseLicense();
        if (result == LicenseErrorFlags.Success)
            return JobStatus.Success;
        Remember(false, LicenseManager.GetActivationErrorMessage(result));
        return JobStatus.Failed;
    }

    /// <summary>Whether the machine details a licence request needs can be read.</summary>
    public static bool BuildFromEnvironment()
    {
        return LicenseManager.HasMachineId();
    }

    public static bool IsValidEmail(string email)
    {
        return LicenseManager.IsValidEmail(email);
    }

    public static bool A(string email)
    {
        return IsValidEmail(email);
    }

    public static string BuyNowLink()
    {
        return LicenseManager.GetPurchaseUrl;
    }

    /// <summary>
    /// How many modules the licence covers (About). The engine's limit is unlimited when it does
    /// not fit an int; that gives 0, and About then keeps its own text.
    /// </summary>
    public static int GetLicensedModules()
    {
        long limit = LicenseManager.GetMaxLicenseLimit;
        return limit > int.MaxValue ? 0 : (int)limit;
    }

    /// <summary>Whether this product's edition takes SQL Server plans (the scheduler's SQL instances).</summary>
    public static bool IsAppropriateVersionForSQL()
    {
        return ProductFeatures.IsProductTypeF();
    }

    public static string GetRegistrationUrl() => BuyNowLink();
    public static bool EnsureComIntegrationExtension() => BuildFromEnvironment();
    public static bool IsServerEdition() { return ProductFeatures.IsProductTypeServer(); }

    public static bool IsEnterpriseEdition() { return ProductFeatures.IsProductTypeA(); }

    public static bool IsMsp { get { return ProductFeatures.IsDisabled(); } }

    public static bool IsOemVersion { get { return ProductFeatures.IsProductTypeG(); } }

    public static ProductEdition Edition { get { return (ProductEdition)ProductFeatures.GetProductEdition(); } }

    /// <summary>The scheduler's names of ProductFeatures' editions (the same values).</summary>
    public enum ProductEdition
    {
        Essentials = ProductFeatures.ProductEdition.Unspecified,
        BasicEdition = ProductFeatures.ProductEdition.TypeB,
        NetworkEdition = ProductFeatures.ProductEdition.TypeA,
        Sql = ProductFeatures.ProductEdition.TypeF,
        Exchange = ProductFeatures.ProductEdition.TypeC,
        SystemImage = ProductFeatures.ProductEdition.TypeI,
        Basic = ProductFeatures.ProductEdition.TypeH
    }

    public static LicenseState GetState() { return LicenseManager.GetLicenseState(); }
}
