/*
 * Picks product-specific resource strings: the service name, plus an application data folder and a
 * log file name chosen by product edition. Both fall back to the base resources when product
 * features are disabled or the edition has no dedicated entry. GetProductGuid returns one of three
 * StringTable-based values, depending on product type and edition.
 */
using TorbeRo.Backup.Product;
using Obfuscated.Strings;

internal class ProductInfo
{
	public static string GetServiceName()
	{
		return Resources.ServiceName;
	}

	public static string GetApplicationDataFolder()
	{
		// With product features disabled the edition is never queried, and the base resource is
		// returned.
		if (ProductFeatures.IsDisabled())
		{
			return Resources.ApplicationDataFolder;
		}

		switch (ProductFeatures.GetProductEdition())
		{
			case ProductFeatures.ProductEdition.TypeA:
				return Resources.ApplicationDataFolderEE;
			case ProductFeatures.ProductEdition.TypeI:
				return Resources.ApplicationDataFolderSystemImage;
			case ProductFeatures.ProductEdition.TypeF:
				return Resources.ApplicationDataFolderSQL;
			case ProductFeatures.ProductEdition.TypeB:
			// TypeB and TypeH share the same SE resources.
			case ProductFeatures.ProductEdition.TypeH:
				return Resources.ApplicationDataFolderSE;
			case ProductFeatures.ProductEdition.TypeC:
				return Resources.ApplicationDataFolderExchange;
			// Editions without their own case, including the enum's default value, get the base
			// folder.
			default:
				return Resources.ApplicationDataFolder;
		}
	}

	public static string GetLogFileName()
	{
		if (ProductFeatures.IsDisabled())
		{
			return Resources.LogFileName;
		}
		switch (ProductFeatures.GetProductEdition())
		{
			case ProductFeatures.ProductEdition.TypeA:
				return Resources.LogFileNameEE;
			case ProductFeatures.ProductEdition.TypeI:
				return Resources.LogFileNameSystemImage;
			case ProductFeatures.ProductEdition.TypeF:
				return Resources.LogFileNameSQL;
			case ProductFeatures.ProductEdition.TypeB:
			case ProductFeatures.ProductEdition.TypeH:
				return Resources.LogFileNameSE;
			case ProductFeatures.ProductEdition.TypeC:
				return Resources.LogFileNameExchange;
			default:
				return Resources.LogFileName;
		}
	}

	public static string GetProductGuid()
	{
		// TypeG is checked first, so it takes priority even when product features are disabled.
		if (ProductFeatures.IsProductTypeG())
		{
			return StringTable.jq();
		}
		// This branch runs only when features are enabled and the edition equals the enum's
		// default value. The result is formatted from fixed-offset substrings of table strings;
		// every other case returns the single jT string.
		if (!ProductFeatures.IsDisabled() && ProductFeatures.GetProductEdition() == default(ProductFeatures.ProductEdition))
		{
			return string.Format(StringTable.jR(),
				StringTable.jr().Substring(2, 8),
				StringTable.jS().Substring(14, 4),
				StringTable.jS().Substring(8, 4),
				StringTable.jS().Substring(2, 4),
				StringTable.js().Substring(3, 12));
		}
		return StringTable.jT();
	}
}
