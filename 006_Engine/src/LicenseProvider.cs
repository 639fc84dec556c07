/*
 * Defines the contract every licence back end meets: key activation, activation from a supplied
 * licence with expiry, release, trial request, expiry date and licence state. Subclasses must
 * implement those. Settings and the purchase link have overridable defaults, so a provider with no
 * extra licence data works unchanged with LicenseManager.GetActivationCount and GetPurchaseUrl.
 */
using TorbeRo.Backup.Engine;
using Obfuscated.Strings;
using System;
using System.Collections.Specialized;

public abstract class LicenseProvider
{
    /// <summary>
    /// Activates a license
    /// </summary>
    public abstract bool ActivateKey(string email, string activateKey, out string errorMessage);

    /// <summary>
    /// Checks whether the product is activated
    /// </summary>
    public abstract bool IsActivated { get; }

    /// <summary>
    /// Sets specified license
    /// </summary>
    public abstract bool ActivateWithExpiry(string email, string key, string license, DateTime? expireDate);

    /// <summary>
    /// Releases current key
    /// </summary>
    public abstract LicenseErrorFlags ReleaseKey();

    /// <summary>
    /// Requests trial key
    /// </summary>
    public abstract bool ActivateTrialKey(string email, string requestId, out string errorMessage);

    /// <summary>
    /// Returns expiration date
    /// </summary>
    public abstract DateTime GetExpireDate();

    /// <summary>
    /// Returns license state
    /// </summary>
    public abstract LicenseState GetState();

    /// <summary>
    /// The default has no entries, so lookups such as the allowed-activations count in
    /// LicenseManager find nothing and fall back to their own defaults.
    /// </summary>
    public virtual NameValueCollection GetSettings()
    {
        return new NameValueCollection();
    }

    /// <summary>
    /// The link is the product website followed by an edition-specific postfix; any edition not
    /// listed, including one added later to the enum, gets the default postfix.
    /// </summary>
    public virtual string GetWebsitePurchaseUrl()
    {
        switch (ProductFeatures.GetProductEdition())
        {
            case ProductFeatures.ProductEdition.TypeB:
                return EngineSettings.Website + AppStrings.StringTable.PurchaseUrlPostfixTypeB();
            case ProductFeatures.ProductEdition.TypeA:
                return EngineSettings.Website + AppStrings.StringTable.PurchaseUrlPostfixTypeA();
            case ProductFeatures.ProductEdition.TypeF:
                return EngineSettings.Website + AppStrings.StringTable.PurchaseUrlPostfixTypeF();
            case ProductFeatures.ProductEdition.TypeC:
                return EngineSettings.Website + AppStrings.StringTable.PurchaseUrlPostfixTypeC();
            case ProductFeatures.ProductEdition.TypeI:
                return EngineSettings.Website + AppStrings.StringTable.PurchaseUrlPostfixTypeI();
            case ProductFeatures.ProductEdition.TypeH:
                return EngineSettings.Website + AppStrings.StringTable.PurchaseUrlPostfixTypeH();
            case ProductFeatures.ProductEdition.TypeG:
                return EngineSettings.Website + AppStrings.StringTable.PurchaseUrlPostfixTypeG();
            default:
                return EngineSettings.Website + AppStrings.StringTable.PurchaseUrlPostfixDefault();
        }
    }
}
