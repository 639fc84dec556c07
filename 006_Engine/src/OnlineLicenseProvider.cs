/*
 * Licence back end in which the licence is an XML document issued by the activation service. The
 * document is kept in a file under the common settings folder and cached in licenseString.
 * Validation checks the optional expiry and the product ID. It then swaps the signature element
 * for one holding this machine's identifier, drops any additional info, and checks the resulting
 * XML against the signature text, which ties the licence to this machine. Activation and
 * ActivateWithExpiry save the XML only after it validates, while a trial request saves it first
 * and checks state afterwards. GetState, GetExpireDate and GetSettings all read the same cached
 * XML.
 */
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Backup.Engine.WebService;
using Obfuscated.Strings;
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Xml;

public class OnlineLicenseProvider : LicenseProvider
{
    /// <summary>
    /// Null until the file is first read or XML is saved. Once it is non-empty, the file is not
    /// read again for the life of this instance.
    /// </summary>
    private string licenseString;

    public override bool ActivateKey(string email, string activateKey, out string errorMessage)
    {
        string licenseKey = LicenseManager.BuildLicenseKey(email, activateKey);
        string machineHash = LicenseManager.GetMachineHash();

        int activationStatus;
        LicenseInfo actData;
        string licenseXml = WebServiceFactory.GetActivationNew().GetLicense(licenseKey, machineHash, out activationStatus, out actData);

        // As in the local provider, bit 128 alone means the service could not verify the licence
        // and is not treated as an error.
        int royalStatus = activationStatus & ~128;
        if (royalStatus > 0)
        {
            errorMessage = LicenseManager.GetActivationErrorMessage((LicenseErrorFlags)activationStatus);
        }
        else
        {
            Log2.InfoFormat4("Feature Set: {0}", actData.FeatureSet);

            if (activationStatus == 128)
                Log2.WarnFormat5("Cannot verify license since Activation Server is not responding. License is issued for Last Version Available: {0}", actData.LastVersionAvailable);
            else
                Log2.InfoFormat2("License is issued for Last Version Available: {0} Currently Activated: {1} Computers Number: {2}", actData.LastVersionAvailable, actData.CurrentlyActivated, actData.ComputerNumber);

            // The XML is written to disk before LicenseData is saved; unlike the local provider,
            // LicenseData.LicenseKey is not set here.
            if (ValidateLicenseXml(licenseXml))
            {
                errorMessage = Resources.strYouSuccessfullyActivatedProduct;
                SaveLicenseXml(licenseXml);
                LicenseData.Instance.UserEmail = email;
                LicenseData.Instance.ActivateKey = activateKey;
                LicenseData.Instance.LicenseExpireDate = actData.ExpireDate;
                LicenseData.Save();

                return true;
            }

            errorMessage = string.Format(Resources.strActivationFailed, EngineSettings.SupportEmail);
        }

        return false;
    }

    public override bool IsActivated
    {
        get
        {
            // Activation is tied to a stored activation key, not to the XML's presence, so an XML
            // file without a saved key counts as not activated.
            string activateKey = LicenseData.Instance.ActivateKey;

            if (!string.IsNullOrEmpty(activateKey))
            {
                string email = LicenseData.Instance.UserEmail;
                string errorMessage;
                // A failed XML check falls back to a full online activation, which can call the
                // service and replace the saved licence.
                return ValidateLicenseXml(LoadLicenseXml()) || ActivateKey(email, activateKey, out errorMessage);
            }
            return false;
        }
    }

    private bool ValidateLicenseXml(string licenseXml)
    {
        // Malformed non-empty text makes LoadXml throw, and that exception reaches the caller;
        // null or empty input returns false first. Clearing XmlResolver stops external resources
        // from being resolved while loading.
        if (string.IsNullOrEmpty(licenseXml)) return false;

        string xmlToCheck = "Cr";
        string activationKey = "Cr";


        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(licenseXml);
        // Without an ActivationKey element, xmlToCheck and activationKey keep their initial
        // values, and those are what get validated.
        XmlNode nodeActivationKey = doc.SelectSingleNode("LicenseData/ActivationKey");
        if (nodeActivationKey != null)
        {
            // Expiry is optional: when present, it must parse (as UTC if no zone is given) and not
            // be in the past, or validation fails.
            XmlNode nodeExpireDate = nodeActivationKey.SelectSingleNode("LicenseExpireDate");
            if (nodeExpireDate != null)
            {
                DateTime licenseExpireDate;
                if (DateTime.TryParse(nodeExpireDate.InnerText, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out licenseExpireDate))
                {
                    if (licenseExpireDate < DateTime.UtcNow)
                        return false;
                }
                else
                    return false;
            }

            XmlNode node = nodeActivationKey.SelectSingleNode("ProductID");
            if (node == null)
                return false;
            // The product ID is compared ordinally and case-insensitively.
            if (string.Compare(node.InnerText, EngineSettings.ProductID, StringComparison.OrdinalIgnoreCase) != 0)
                return false;

            // For example, an ActivationKey holding ProductID, signature S and
            // AdditionalLicenseInfo becomes one holding ProductID followed by CurrentlyUniqueID
            // set to the machine identifier. The whole resulting document is then checked against
            // S.
            XmlElement appendedNode = doc.CreateElement("CurrentlyUniqueID");
            appendedNode.InnerText = LicenseManager.GetMachineId();
            XmlNode sig = nodeActivationKey.SelectSingleNode("signature");
            if (sig != null)
            {
                activationKey = sig.InnerText;
                nodeActivationKey.ReplaceChild(appendedNode, sig);
                XmlNode additionalInfo = nodeActivationKey.SelectSingleNode("AdditionalLicenseInfo");
                if (additionalInfo != null)
                    nodeActivationKey.RemoveChild(additionalInfo);
                // The modified document is only used to build this string; the stored licence text
                // is left as it was.
                xmlToCheck = doc.InnerXml;
            }
        }

        if (string.IsNullOrEmpty(xmlToCheck))
            return false;
        bool res = LicenseKeyGenerator.ValidateKey(xmlToCheck, activationKey);
        return res;
    }

    public override bool ActivateWithExpiry(string email, string key, string license, DateTime? expireDate)
    {
        // Here the supplied key is not checked, only the XML; the given expiry is stored as
        // passed, not read from the XML.
        if (ValidateLicenseXml(license))
        {
            LicenseData.Instance.UserEmail = email;
            LicenseData.Instance.ActivateKey = key;
            LicenseData.Instance.LicenseExpireDate = expireDate;
            LicenseData.Save();
            SaveLicenseXml(license);
            return true;
        }

        return false;
    }

    public override LicenseErrorFlags ReleaseKey()
    {
        Log2.ErrorFormat5("Releasing license key for: {0}", LicenseData.Instance.UserEmail);

        // The release key is rebuilt from the stored e-mail and activation key, as in the local
        // provider.
        string licenseKey = LicenseManager.BuildLicenseKey(LicenseData.Instance.UserEmail, LicenseData.Instance.ActivateKey);

        int releaseResult = WebServiceFactory.GetActivationNew().ReleaseLicense(licenseKey, string.Format(AppStrings.StringTable.ReleaseIdentFormat(), EngineSettings.GetEngineVersion()));
        LicenseErrorFlags actResult = (LicenseErrorFlags)releaseResult;

        switch (actResult)
        {
            // Success and InvalidKeyForProduct clear the stored keys, while the licence file and
            // the cache are left untouched.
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
        email = email.Trim();

        int internalErrorCode;
        LicenseInfo licenseInfo;

        // The trial request uses a licence key built with an empty account key; requestId is
        // passed to the service.
        string licenseXml = WebServiceFactory.GetActivationNew().GetTrialLicense(LicenseManager.BuildLicenseKey(email, string.Empty), LicenseManager.GetMachineHash(), requestId, out internalErrorCode, out licenseInfo);
        if (internalErrorCode != 0)
        {
            Log2.ErrorFormat5("Internal Error Code: {0}", internalErrorCode);
            if ((internalErrorCode & 1) == 1)
                errorMessage = string.Format(Resources.strTrialKeyHasBeenAlreadyRequested, SettingsManager.GetSupportEmail());
            else
                errorMessage = string.Format(Resources.strWeEncounteredAnError, SettingsManager.GetSupportEmail());
            return false;
        }

        // The XML is saved before validation, so a rejected trial licence stays on disk and in the
        // cache.
        SaveLicenseXml(licenseXml);

        LicenseData.Instance.UserEmail = email;
        LicenseData.Save();
        // State is read from this instance, not through LicenseManager's provider.
        LicenseState trialStatus = GetState();
        if (trialStatus == LicenseState.KeyActivated)
            return true;

        errorMessage = string.Format(Resources.strTrialRequestFailed, SettingsManager.GetSupportEmail());
        Log2.ErrorFormat3(AppStrings.StringTable.TrialRequestFailedLog(), licenseXml, GetExpireDate().ToLocalTime(), email);

        return false;
    }

    public override DateTime GetExpireDate()
    {
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        // With no stored XML, LoadXml throws. A missing or unparseable expiry returns
        // DateTime.MinValue, which GetState treats as expired, so a valid licence with no expiry
        // element reports TrialIsExpired.
        doc.LoadXml(LoadLicenseXml());
        XmlNode node = doc.SelectSingleNode("LicenseData/ActivationKey/LicenseExpireDate");
        DateTime dt;
        if (node != null && DateTime.TryParse(node.InnerText, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out dt))
            return dt;

        return DateTime.MinValue;
    }

    public override LicenseState GetState()
    {
        // The machine identifier is checked first because validation depends on it; an empty
        // identifier reports MachineGUIDNotSet even when a licence file exists.
        if (string.IsNullOrEmpty(LicenseManager.GetMachineId()))
        {
            Log2.Error3(AppStrings.StringTable.UnableToReadActivationKey());
            return LicenseState.MachineGUIDNotSet;
        }

        string licenseXml = LoadLicenseXml();
        if (string.IsNullOrEmpty(licenseXml))
        {
            return LicenseState.NotActivated;
        }

        bool valid = ValidateLicenseXml(licenseXml);

        if (!valid)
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

    private string LicenseFilePath
    {
        get
        {
            // Folder and file name are joined by plain concatenation, so CommonSettingsFolder must
            // end with a path separator.
            return EngineSettings.CommonSettingsFolder + AppStrings.StringTable.LicenseFileName();
        }
    }

    public string LoadLicenseXml()
    {
        // An empty cached string counts as not loaded, so the file is read again each time. With
        // no file, the method returns null.
        if (!string.IsNullOrEmpty(licenseString))
            return licenseString;

        if (FileHelper.Exists(LicenseFilePath))
            licenseString = FileHelper.ReadAllText(LicenseFilePath);

        return licenseString;
    }

    public void SaveLicenseXml(string licenseXml)
    {
        // The file is written first, so if the write throws, the cache keeps its previous value.
        FileHelper.WriteAllText(LicenseFilePath, licenseXml);
        this.licenseString = licenseXml;
    }

    public override NameValueCollection GetSettings()
    {
        NameValueCollection result = new NameValueCollection();
        // The XML is loaded twice, and the second call returns the cached string.
        if (LoadLicenseXml() != null)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(LoadLicenseXml());
            XmlNode node = doc.SelectSingleNode(AppStrings.StringTable.AdditionalLicenseInfoPath());
            if (node != null)
            {
                string info = node.InnerText;
                // Entries are separated by ';' and split at the first '='; entries with no '=' or
                // a leading '=' are skipped. So "n=3;x;=y;a=b=c" yields n to "3" and a to "b=c".
                // Add appends repeated keys, and the indexer then returns their values joined by
                // commas.
                foreach (string pair in info.Split(new[] { ';' }))
                {
                    if (!string.IsNullOrEmpty(pair) && pair.IndexOf('=') > 0)
                        result.Add(pair.Substring(0, pair.IndexOf('=')), pair.Substring(pair.IndexOf('=') + 1));
                }
            }
        }
        return result;
    }

    public override string GetWebsitePurchaseUrl()
    {
        int databaseCount = PlanRepository.CountDatabasesForHost(string.Empty, null);
        string parameters = string.Empty;
        // The database count is sent only when IsFeatureOff is true and at least one database
        // exists; otherwise the parameters stay empty.
        if (ProductFeatures.IsFeatureOff() && databaseCount > 0)
            parameters = string.Format(AppStrings.StringTable.PurchaseUrlParametersFormat(), databaseCount);

        return WebServiceFactory.GetActivationNew().GetPurchaseUrl(EngineSettings.ProductID, parameters, LicenseManager.GetMachineHash());
    }
}
