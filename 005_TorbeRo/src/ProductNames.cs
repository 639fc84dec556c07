/*
 * Picks edition-specific resource strings: the application data folder, the log file name and a
 * display identifier, each chosen from the EditionInfo flags and the product edition.
 */
using TorbeRo.Backup.Product;

internal class ProductNames
{
    public static string GetServiceName()
    {
        return Resources.ServiceName;
    }

    public static string GetApplicationDataFolder()
    {
        // The MSP flag wins over any edition and gives the same value as the default branch.
        if (EditionInfo.IsMsp)
            return Resources.ApplicationDataFolder;

        switch (EditionInfo.Edition)
        {
            case EditionInfo.ProductEdition.NetworkEdition:
                return Resources.ApplicationDataFolderEE;
            case EditionInfo.ProductEdition.SystemImage:
                return Resources.ApplicationDataFolderSystemImage;
            case EditionInfo.ProductEdition.Sql:
                return Resources.ApplicationDataFolderSQL;
            case EditionInfo.ProductEdition.BasicEdition:
            // BasicEdition and Basic share one folder; editions not listed fall through to the
            // default folder.
            case EditionInfo.ProductEdition.Basic:
                return Resources.ApplicationDataFolderSE;
            case EditionInfo.ProductEdition.Exchange:
                return Resources.ApplicationDataFolderExchange;
            default:
                return Resources.ApplicationDataFolder;
        }
    }

    public static string GetLogFileName()
    {
        if (EditionInfo.IsMsp)
            return Resources.LogFileName;

        // Follows the same edition mapping as the data folder, so the two switches must be kept in
        // step.
        switch (EditionInfo.Edition)
        {
            case EditionInfo.ProductEdition.NetworkEdition:
                return Resources.LogFileNameEE;
            case EditionInfo.ProductEdition.SystemImage:
                return Resources.LogFileNameSystemImage;
            case EditionInfo.ProductEdition.Sql:
                return Resources.LogFileNameSQL;
            case EditionInfo.ProductEdition.BasicEdition:
            case EditionInfo.ProductEdition.Basic:
                return Resources.LogFileNameSE;
            case EditionInfo.ProductEdition.Exchange:
                return Resources.LogFileNameExchange;
            default:
                return Resources.LogFileName;
        }
    }

    public static string BuildDisplayIdentifier()
    {
        // OEM is checked first, so an OEM build gets its own string whatever its edition or MSP
        // flag.
        if (EditionInfo.IsOemVersion)
            return LocalizedStrings.DisplayIdentifierOem;

        if (!EditionInfo.IsMsp && EditionInfo.Edition == EditionInfo.ProductEdition.Essentials)
        {
            // The Essentials value is built from fixed slices of three strings: 8 characters from
            // index 2 of the first, three 4-character slices of the second from indexes 14, 8 and
            // 2 in that order, and 12 characters from index 3 of the third. Each source string
            // must be long enough for its slice, or Substring throws ArgumentOutOfRangeException.
            string format = LocalizedStrings.DisplayIdentifierFormat;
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
