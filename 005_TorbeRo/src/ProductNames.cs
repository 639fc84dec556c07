using TorbeRo.Backup.Product;

internal class ProductNames
{
    public static string GetServiceName()
    {
        return Resources.ServiceName;
    }

    public static string GetApplicationDataFolder()
    {
        // The MSP check takes precedence over the edition, so an MSP build always uses the default
        // folder.
        if (ProductFeatures.IsDisabled())
            return Resources.ApplicationDataFolder;

        switch (ProductFeatures.GetProductEdition())
        {
            case ProductFeatures.ProductEdition.TypeA:
                return Resources.ApplicationDataFolderEE;
            case ProductFeatures.ProductEdition.TypeI:
                return Resources.ApplicationDataFolderSystemImage;
            case ProductFeatures.ProductEdition.TypeF:
                return Resources.ApplicationDataFolderSQL;
            case ProductFeatures.ProductEdition.TypeB:
            // Both Basic editions share one folder. Editions not listed fall back to the default.
            case ProductFeatures.ProductEdition.TypeH:
                return Resources.ApplicationDataFolderSE;
            case ProductFeatures.ProductEdition.TypeC:
                return Resources.ApplicationDataFolderExchange;
            default:
                return Resources.ApplicationDataFolder;
        }
    }

    public static string GetLogFileName()
    {
        if (ProductFeatures.IsDisabled())
            return Resources.LogFileName;

        // Same precedence and mapping as the data folder, so log names and folders stay paired per
        // edition.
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

    public static string BuildDisplayIdentifier()
    {
        // OEM takes precedence over every edition and over the MSP flag.
        if (ProductFeatures.IsProductTypeG())
            return LocalizedStrings.DisplayIdentifierOem;

        if (!ProductFeatures.IsDisabled() && ProductFeatures.GetProductEdition() == ProductFeatures.ProductEdition.Unspecified)
        {
            string format = LocalizedStrings.DisplayIdentifierFormat;
            // Substring throws ArgumentOutOfRangeException if a part is too short. Part1 needs at
            // least 10 characters (2 + 8), Part2 at least 18 (14 + 4), and Part3 at least 15 (3 +
            // 12).
            return string.Format(format,
                LocalizedStrings.DisplayIdentifierPart1.Substring(2, 8),
                LocalizedStrings.DisplayIdentifierPart2.Substring(14, 4),
                LocalizedStrings.DisplayIdentifierPart2.Substring(8, 4),
                LocalizedStrings.DisplayIdentifierPart2.Substring(2, 4),
                LocalizedStrings.DisplayIdentifierPart3.Substring(3, 12));
        }

        return LocalizedStrings.DisplayIdentifierDefault;
    }
}
