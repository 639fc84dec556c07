/*
 * Key-based licence back end, the provider LicenseManager creates. Activation sends a key built
 * from the e-mail, customer key and machine identifier, plus a machine hash, to the activation web
 * service. The key it returns is then checked locally by rebuilding the key data and passing both
 * to LicenseKeyGenerator.ValidateKey. Only a key that passes is stored in LicenseData and saved.
 * Trials store a service-issued trial key and its UTC start date; GetState checks that key against
 * product, machine and start date and allows 15 days. IsActivated reuses the local check and falls
 * back to online activation when it fails.
 */
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Backup.Engine.WebService;
using Obfuscated.Strings;
using System;

public class LocalLicenseProvider : LicenseProvider
{
    public override bool ActivateKey(string email, string customerKey, out string errorMessage)
    {
        int featureSet;
        string expirationDateString;
        DateTime expirationDateTimeUtc;
        int lastVersionAvailable;
        int currentlyActivated;
        DateTime? licenseExpireDate = null;

        // Service exceptions are logged and rethrown, not turned into false;
        // LicenseManager.IsLicensed is the layer that catches them.
        try
        {
            //check values in online service and retrieve activation key if it is OK.
            string licenseKey = LicenseManager.BuildLicenseKey(email, customerKey);
            string machineHash = LicenseManager.GetMachineHash();
            bool actResult = false;

            // The first out value carries the status flags, not a feature set, and
            // ProcessActivationResult reads it that way.
            string activationKey = WebServiceFactory.GetActivation().GetActivationExpiresKey(licenseKey, machineHash, out featureSet, out expirationDateString, out expirationDateTimeUtc, out lastVersionAvailable, out currentlyActivated, out licenseExpireDate);

            actResult = ProcessActivationResult(email, customerKey, featureSet, activationKey, expirationDateString, expirationDateTimeUtc, lastVersionAvailable, currentlyActivated, licenseExpireDate, out errorMessage);

            return actResult;
        }
        catch (Exception ex)
        {
            Log2.Error2(AppStrings.StringTable.ActivationServiceProblem(), ex);
            throw;
        }
    }

    public bool ProcessActivationResult(string email, string customerKey, int featureSetIn, string activationKey, string expirationDateString, DateTime expirationDateTimeUtc, int lastVersionAvailable, int currentlyActivated, DateTime? licenseExpireDate, out string resultMessage)
    {
        // Bit 128 is masked off because on its own it marks an unavailable service, not an error.
        // For example, 128 gives 0 and takes the warning path, while 129 gives 1 and produces an
        // error message built from the full value.
        int errorLevel0 = featureSetIn & ~128;
        if (errorLevel0 > 0)
        {
            //processing error occured, so we update error message variable.
            resultMessage = LicenseManager.GetActivationErrorMessage((LicenseErrorFlags)featureSetIn);
        }
        else
        {
            if (featureSetIn == 128)
                Log2.WarnFormat4("Activation Service isn't available which mean that licensing service cannot validate your activation. Partial key will be created which is active only for {0} {1}", expirationDateString, expirationDateTimeUtc);
            else
                Log2.WarnFormat2(AppStrings.StringTable.ActivationKeyInfo(), new object[] { expirationDateString, expirationDateTimeUtc, lastVersionAvailable, currentlyActivated });

            string licenseKey = activationKey;

            //check obtained validation data and if it is correct - set it to products various properties, otherwise - return error message.
            if (ValidateActivation(email.Trim(), customerKey.Trim(), licenseKey, licenseExpireDate))
            {
                resultMessage = Resources.strYouSuccessfullyActivatedProduct;
                LicenseData.Instance.UserEmail = email;
                LicenseData.Instance.ActivateKey = customerKey;
                LicenseData.Instance.LicenseExpireDate = licenseExpireDate;
                LicenseData.Instance.LicenseKey = licenseKey;
                // All four values are set before one Save, so the stored licence key always goes
                // with the e-mail, key and expiry it was validated against.
                LicenseData.Save();
                return true;
            }

            // Reached when the returned key fails local validation; it gets the same text as the
            // AlreadyActivated flag.
            resultMessage = string.Format(Resources.strActivationFailed, EngineSettings.SupportEmail);
        }

        return false;
    }

    public bool ValidateActivation(string email, string customKey, string license, DateTime? expireDate)
    {
        DateTime? expire = expireDate;
        // A past expiry fails before any key work; a null expiry skips this test and is passed to
        // CreateKey as null.
        if (expire != null && expire < DateTime.UtcNow) return false;

        // The expiry date is part of the rebuilt key data, so the expiry given must be the one the
        // licence key was checked with at activation.
        string keyData = LicenseKeyGenerator.CreateKey(EngineSettings.ProductID, EngineSettings.GetEngineVersion(), email, customKey, LicenseManager.GetMachineId(), expireDate);
        return LicenseKeyGenerator.ValidateKey(keyData, license);
    }

    public override bool IsActivated
    {
        get
        {
            // With no stored licence key, the product counts as not activated and no service call
            // is made.
            string licenseKey = LicenseData.Instance.LicenseKey;
            if (!string.IsNullOrEmpty(licenseKey))
            {
                string email = LicenseData.Instance.UserEmail;
                string activateKey = LicenseData.Instance.ActivateKey;
                string errorMessage;
                // The online ActivateKey runs only when local validation fails. It may contact the
                // service, throw, and on success overwrite the stored licence data.
                return ValidateActivation(email, activateKey, licenseKey, LicenseData.Instance.LicenseExpireDate) || ActivateKey(email, activateKey, out errorMessage);
            }

            return false;
        }
    }

    public override bool ActivateWithExpiry(string email, string key, string license, DateTime? expireDate)
    {
        // Nothing is stored unless the supplied key validates for this machine and is not past its
        // expiry.
        if (ValidateActivation(email, key, license, expireDate))
        {
            LicenseData.Instance.UserEmail = email;
            LicenseData.Instance.ActivateKey = key;
            LicenseData.Instance.LicenseExpireDate = expireDate;
            LicenseData.Instance.LicenseKey = license;
            LicenseData.Save();

            return true;
        }

        return false;
    }

    public override LicenseErrorFlags ReleaseKey()
    {
        Log2.ErrorFormat5("Releasing key for: {0}", LicenseData.Instance.UserEmail);

        // The release key is rebuilt from the stored e-mail and activation key plus the current
        // machine identifier.
        string licenseKey = LicenseManager.BuildLicenseKey(LicenseData.Instance.UserEmail, LicenseData.Instance.ActivateKey);

        int releaseResult = WebServiceFactory.GetActivation().ReleaseActivationKey(licenseKey, string.Format(AppStrings.StringTable.ReleaseIdentFormat(), EngineSettings.GetEngineVersion()));
        LicenseErrorFlags actResult = (LicenseErrorFlags)releaseResult;

        switch (actResult)
        {
            // Success and InvalidKeyForProduct both clear the stored keys. Any other result leaves
            // them in place so the release can be tried again, and the flag is returned in every
            // case.
            case LicenseErrorFlags.Success:
                LicenseData.ClearUserKeys();
                break;
            case LicenseErrorFlags.InvalidKeyForProduct:
                Log2.WarnFormat5("Release Result: {0}", releaseResult);
                LicenseData.ClearUserKeys();
                break;
            default:
                Log2.ErrorFormat5("Release failed: {0}", releaseResult);
                break;
        }

        return actResult;
    }

    public override bool ActivateTrialKey(string email, string requestId, out string errorMessage)
    {
        errorMessage = null;
        // A null e-mail throws here, before the service is called.
        email = email.Trim();
        int internalErrorCode;

        // The same UTC instant goes into the trial request and is stored as the start date, which
        // GetState later needs to rebuild the trial key data.
        DateTime date = DateTime.UtcNow;
        string trialkey = WebServiceFactory.GetTrialActivation().GetTrialKey2(LicenseManager.BuildTrialKey(date), email, out internalErrorCode);

        if (internalErrorCode != 0)
        {
            Log2.ErrorFormat5("Internal Error Code: {0}", internalErrorCode);
            // Bit 1 selects the already-requested message; any other non-zero code gets the
            // generic error.
            if ((internalErrorCode & 1) == 1)
                errorMessage = string.Format(Resources.strTrialKeyHasBeenAlreadyRequested, SettingsManager.GetSupportEmail());
            else
                errorMessage = string.Format(Resources.strWeEncounteredAnError, SettingsManager.GetSupportEmail());
            return false;
        }

        Log2.InfoFormat3("Trial key: {0}, request time: '{1}'", trialkey, date);


        // The trial data is saved before the state check, so a key that then fails validation
        // stays stored.
        LicenseData.Instance.TrialStartDate = date;
        LicenseData.Instance.TrialKey = trialkey;
        LicenseData.Instance.UserEmail = email;
        LicenseData.Save();

        // State is read through LicenseManager, that is, through its shared provider instance
        // rather than necessarily this one.
        LicenseState trialStatus = LicenseManager.GetLicenseState();
        if (trialStatus == LicenseState.KeyActivated)
            return true;

        errorMessage = string.Format(Resources.strTrialRequestFailed, SettingsManager.GetSupportEmail());
        Log2.ErrorFormat3(AppStrings.StringTable.WrongTrialKey(), trialkey, date, email);

        return false;
    }

    public override DateTime GetExpireDate()
    {
        // The trial lasts 15 days from the stored UTC start: a start at 10:00 UTC on day 1 expires
        // at 10:00 UTC on day 16.
        return LicenseData.Instance.TrialStartDate.AddDays(15);
    }

    public override LicenseState GetState()
    {

        // Checks run in order: no trial key, no machine identifier, invalid trial key, expired
        // trial. A trial that passes all four reports KeyActivated.
        if (string.IsNullOrEmpty(LicenseData.Instance.TrialKey))
        {
            Log2.Debug3(AppStrings.StringTable.NotTrialActivated());
            return LicenseState.NotActivated;
        }

        if (string.IsNullOrEmpty(LicenseManager.GetMachineId()))
        {
            Log2.Error3(AppStrings.StringTable.UnableToReadActivationKey());
            return LicenseState.MachineGUIDNotSet;
        }

        Log2.Debug3(AppStrings.StringTable.CheckingTrialExpiration());

        var trialKeyValid = LicenseKeyGenerator.ValidateKey(LicenseKeyGenerator.CreateTrialKeyData(EngineSettings.ProductID, LicenseManager.GetMachineId(), LicenseData.Instance.TrialStartDate), LicenseData.Instance.TrialKey);
        if (!trialKeyValid)
        {
            Log2.Error3(AppStrings.StringTable.TrialLicenseNotValid());
            return LicenseState.InvalidTrialFile;
        }

        Log2.InfoFormat4(AppStrings.StringTable.TrialStartedAt(), LicenseData.Instance.TrialStartDate);
        if (GetExpireDate() < DateTime.UtcNow)
        {
            Log2.Error3(AppStrings.StringTable.TrialHasExpired());
            return LicenseState.TrialIsExpired;
        }

        return LicenseState.KeyActivated;
    }
}
