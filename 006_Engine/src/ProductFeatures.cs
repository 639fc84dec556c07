/*
 * Answers edition-dependent feature questions by comparing the configured product type string with
 * StringTable entries and by reading licensing and custom-code flags from product resources. The
 * IsProductType predicates overlap. A and the server type also satisfy C and F. C, F, A and H also
 * satisfy B. C, F and A also satisfy I. So one configured type can make many predicates true at
 * once. The Can and Is switches combine these predicates with licensing, custom-code and
 * IsDisabled checks. GetProductEdition and GetShareCountLimit pick one outcome by testing
 * predicates in a fixed order, and every call re-reads the configuration instead of caching it.
 */
using System;
using TorbeRo.Base;
using Obfuscated.Strings;

/// <summary>Product edition dependent feature switches</summary>
public static class ProductFeatures
{
	/// <summary>
	/// Values are fixed explicitly. GetProductEdition returns TypeK for the server type, and no
	/// member corresponds to the D or E predicates.
	/// </summary>
	public enum ProductEdition
	{
		Unspecified = 0,
		TypeB = 1,
		TypeA = 2,
		TypeF = 3,
		TypeC = 4,
		TypeI = 5,
		TypeH = 6,
		TypeG = 7,
		TypeK = 8,
	}

	public static bool IsNotDisabled()
	{
		if( IsDisabled() )
			return false;

		return true;
	}

	/// <summary>Show all computers on backup storage</summary>
	public static bool IsShowAllComputers()
	{
		if( IsDisabled() )
			return true;

		// Both conditions are required: edition A, and the option equal to StringTable.JQ() by
		// exact ordinal comparison, so a value that differs only in case counts as off.
		return IsProductTypeA() && string.CompareOrdinal( SettingsManager.GetGeneralOptions().ShowAllComputersOnBackupStorage, StringTable.JQ() ) == 0;
	}

	public static bool CanUseAdvancedFeatures()
	{
		// Edition F comes first, so it is allowed even on licensed or custom-code builds; because
		// IsProductTypeF also accepts the server type and A, those are allowed too. Every other
		// type is refused for custom-code, licensed, G and H, and allowed otherwise.
		if( IsProductTypeF() )
			return true;

		if( IsCustomCodeBuild() )
			return false;

		if( IsLicensedVersion() )
			return false;

		if( IsProductTypeG() )
			return false;

		if( IsProductTypeH() )
			return false;

		if( IsDisabled() )
			return false;

		return true;
	}

	public static bool CanUseStandardFeatures()
	{
		// Same order as CanUseAdvancedFeatures, but the exempt edition is C, which also covers the
		// server type and A.
		if( IsProductTypeC() )
			return true;

		if( IsCustomCodeBuild() )
			return false;

		if( IsLicensedVersion() )
			return false;

		if( IsProductTypeG() )
			return false;

		if( IsProductTypeH() )
			return false;

		if( IsDisabled() )
			return false;

		return true;
	}

	public static bool CanUseEnterpriseFeatures()
	{
		// Same order again, keyed on edition I, which already includes C, F and A, so those types
		// pass before any restriction is tested.
		if( IsProductTypeI() )
			return true;

		if( IsCustomCodeBuild() )
			return false;

		if( IsLicensedVersion() )
			return false;

		if( IsProductTypeG() )
			return false;

		if( IsProductTypeH() )
			return false;

		if( IsDisabled() )
			return false;

		return true;
	}

	/// <summary>True if navigation should be shown in wizards</summary>
	public static bool IsNavigationInWizardShown()
	{
		// Ordinal comparison: a differently cased option value does not match.
		return string.CompareOrdinal( SettingsManager.GetGeneralOptions().ShowNavigationInWizard, StringTable.JQ() ) == 0;
	}

	public static bool IsBasicOnly()
	{
		// With IsDisabled returning false, this evaluates to false for every product type.
		if( IsDisabled() && !IsProductTypeG() && !IsProductTypeH() )
			return true;

		return false;
	}

	public static bool IsNotRestrictedEdition()
	{
		if( IsDisabled() )
			return false;

		if( IsLicensedVersion() )
			return false;

		if( IsCustomCodeBuild() )
			return false;

		return true;
	}

	public static bool IsNotCustomOrDisabled()
	{
		if( IsDisabled() )
			return false;

		if( IsCustomCodeBuild() )
			return false;

		return true;
	}

	public static bool IsNotLicensed()
	{
		if( IsDisabled() )
			return false;

		// Reads the same VLicensing flag that IsLicensedVersion returns.
		if( TorbeRo.Backup.Product.Resources.VLicensing )
			return false;

		return true;
	}

	/// <summary>Licence activation is offered: as IsNotLicensed.</summary>
	public static bool CanActivate()
	{
		return IsNotLicensed();
	}

	/// <summary>Sending feedback is offered: as IsNotCustomOrDisabled.</summary>
	public static bool IsFeedbackEnabled()
	{
		return IsNotCustomOrDisabled();
	}

	public static bool IsRestrictedEdition()
	{
		if( IsLicensedVersion() )
			return true;

		if( IsCustomCodeBuild() )
			return true;

		return false;
	}

	public static bool IsUnrestricted()
	{
		if( IsDisabled() )
			return false;

		if( IsLicensedVersion() )
			return false;

		if( IsCustomCodeBuild() )
			return false;

		return true;
	}

	public static bool IsNotS3AzureOnly()
	{
		// Unlike most switches here, IsDisabled is not consulted; the S3/Azure-only resource flag,
		// a licensed build or a custom-code build each give false.
		if( TorbeRo.Backup.Product.Resources.OnlyS3AndAzure )
			return false;

		if( IsLicensedVersion() )
			return false;

		if( IsCustomCodeBuild() )
			return false;

		return true;
	}

	public static bool IsLicensingEnabled()
	{
		return TorbeRo.Backup.Product.Resources.VLicensing;
	}

	public static bool CanUseAllFeatures()
	{
		if( IsDisabled() )
			return false;

		if( IsLicensedVersion() )
			return false;

		if( IsCustomCodeBuild() )
			return false;

		return true;
	}

	/// <summary>Get log level by product type</summary>
	public static LoggingLevel GetLoggingLevel()
	{
		// Licensed and custom-code builds log at Min; all others at Normal.
		if( IsLicensedVersion() )
			return LoggingLevel.Min;

		if( IsCustomCodeBuild() )
			return LoggingLevel.Min;

		return LoggingLevel.Normal;
	}

	public static bool IsNotLicensedProduct()
	{
		if( TorbeRo.Backup.Product.Resources.VLicensing )
			return false;

		return true;
	}

	public static bool IsEnabledEdition()
	{
		if( IsDisabled() )
			return false;

		return true;
	}

	public static bool IsLegacyOrDisabled()
	{
		// IsProductTypeB is composite, so this is also true for A, H, C, F and server product
		// types.
		if( IsProductTypeB() || IsDisabled() )
			return true;

		return false;
	}

	public static ProductEdition GetProductEdition()
	{
		if( IsProductTypeA() )
			return ProductEdition.TypeA;

		if( IsProductTypeH() )
			return ProductEdition.TypeH;

		if( IsProductTypeServer() )
			return ProductEdition.TypeK;

		if( IsProductTypeC() )
			return ProductEdition.TypeC;

		if( IsProductTypeF() )
			return ProductEdition.TypeF;

		if( IsProductTypeI() )
			return ProductEdition.TypeI;

		if( IsProductTypeB() )
			return ProductEdition.TypeB;

		if( IsProductTypeG() )
			return ProductEdition.TypeG;

		return ProductEdition.Unspecified;
	}

	/// <summary>Maximum count of shares allowed for the edition</summary>
	public static int GetShareCountLimit()
	{
		// G and H are unlimited before any other rule. D and E use their own resource counts, and
		// A is unlimited. B, which here also catches C, F and the server type because A and H have
		// already returned, gets at least 5. Anything else gets ShareCount.
		if( IsProductTypeG() || IsProductTypeH() )
			return int.MaxValue;

		if( IsProductTypeD() )
			return TorbeRo.Backup.Product.Resources.ShareCountNetwork5;

		if( IsProductTypeE() )
			return TorbeRo.Backup.Product.Resources.ShareCountNetwork20;

		if( IsDisabled() )
			return TorbeRo.Backup.Product.Resources.ShareCount;

		if( IsProductTypeA() )
			return int.MaxValue;

		if( IsProductTypeB() )
		{
			// Raises the floor to 5: ShareCount 3 gives 5, ShareCount 12 gives 12.
			if( TorbeRo.Backup.Product.Resources.ShareCount <= 5 )
				return 5;

			return TorbeRo.Backup.Product.Resources.ShareCount;
		}

		return TorbeRo.Backup.Product.Resources.ShareCount;
	}

	public static bool IsProductTypeServer()
	{
		// Two different strings identify the server type; both comparisons ignore case.
		if( string.Compare( TorbeRo.Backup.Engine.Utils.CalneLixConfig.ProductType, StringTable.Jq(), StringComparison.OrdinalIgnoreCase ) == 0 )
			return true;

		if( string.Compare( TorbeRo.Backup.Engine.Utils.CalneLixConfig.ProductType, StringTable.JR(), StringComparison.OrdinalIgnoreCase ) == 0 )
			return true;

		return false;
	}

	public static bool IsProductTypeA()
	{
		if( string.Compare( TorbeRo.Backup.Engine.Utils.CalneLixConfig.ProductType, StringTable.Jr(), StringComparison.OrdinalIgnoreCase ) == 0 )
			return true;

		return false;
	}

	public static bool IsProductTypeB()
	{
		// Besides its own two strings, B includes A, H, C and F, and through C the server type.
		if( string.Compare( TorbeRo.Backup.Engine.Utils.CalneLixConfig.ProductType, StringTable.JS(), StringComparison.OrdinalIgnoreCase ) == 0 )
			return true;

		if( string.Compare( TorbeRo.Backup.Engine.Utils.CalneLixConfig.ProductType, StringTable.Js(), StringComparison.OrdinalIgnoreCase ) == 0 )
			return true;

		if( IsProductTypeA() )
			return true;

		if( IsProductTypeH() )
			return true;

		if( IsProductTypeC() )
			return true;

		if( IsProductTypeF() )
			return true;

		return false;
	}

	public static bool IsProductTypeC()
	{
		if( string.Compare( TorbeRo.Backup.Engine.Utils.CalneLixConfig.ProductType, StringTable.JT(), StringComparison.OrdinalIgnoreCase ) == 0 )
			return true;

		if( IsProductTypeServer() )
			return true;

		if( IsProductTypeA() )
			return true;

		return false;
	}

	public static bool IsProductTypeD()
	{
		if( string.Compare( TorbeRo.Backup.Engine.Utils.CalneLixConfig.ProductType, StringTable.Jt(), StringComparison.OrdinalIgnoreCase ) == 0 )
			return true;

		return false;
	}

	public static bool IsProductTypeE()
	{
		if( string.Compare( TorbeRo.Backup.Engine.Utils.CalneLixConfig.ProductType, StringTable.JU(), StringComparison.OrdinalIgnoreCase ) == 0 )
			return true;

		return false;
	}

	public static bool IsProductTypeF()
	{
		if( string.Compare( TorbeRo.Backup.Engine.Utils.CalneLixConfig.ProductType, StringTable.Ju(), StringComparison.OrdinalIgnoreCase ) == 0 )
			return true;

		if( IsProductTypeServer() )
			return true;

		if( IsProductTypeA() )
			return true;

		return false;
	}

	/// <summary>
	/// Constant false; every check on it in this class takes its not-disabled branch.
	/// </summary>
	public static bool IsDisabled()
	{
		return false;
	}

	public static bool IsProductTypeG()
	{
		if( string.Compare( TorbeRo.Backup.Engine.Utils.CalneLixConfig.ProductType, StringTable.JV(), StringComparison.OrdinalIgnoreCase ) == 0 )
			return true;

		return false;
	}

	public static bool IsProductTypeH()
	{
		if( string.Compare( TorbeRo.Backup.Engine.Utils.CalneLixConfig.ProductType, StringTable.Jv(), StringComparison.OrdinalIgnoreCase ) == 0 )
			return true;

		return false;
	}

	/// <summary>True for edition G running on Windows 7 / Server 2008 R2</summary>
	public static bool IsWindows7Edition()
	{
		if( !IsProductTypeG() )
			return false;

		// Only version 6.1 matches; 6.0 or 6.2 return false even for edition G.
		if( Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 1 )
			return true;

		return false;
	}

	public static bool IsLicensedVersion()
	{
		return TorbeRo.Backup.Product.Resources.VLicensing;
	}

	public static bool IsCustomCodeBuild()
	{
		// The == operator on strings compares case-sensitively and ordinally.
		return TorbeRo.Backup.Product.Resources.CustomCode == StringTable.JW();
	}

	public static bool IsProductTypeI()
	{
		// Also true for C, F and A, and through C and F for the server type.
		if( string.Compare( TorbeRo.Backup.Engine.Utils.CalneLixConfig.ProductType, StringTable.Js(), StringComparison.OrdinalIgnoreCase ) == 0 )
			return true;

		if( IsProductTypeC() )
			return true;

		if( IsProductTypeF() )
			return true;

		return IsProductTypeA();
	}

	public static bool IsEnabledFlag()
	{
		return !IsDisabled();
	}

	public static bool IsNotLicensedAndEnabled()
	{
		if( IsLicensedVersion() )
			return false;

		return !IsDisabled();
	}

	public static bool IsFeatureOff()
	{
		return false;
	}

	public static bool IsFeatureDisabled()
	{
		return false;
	}
}
