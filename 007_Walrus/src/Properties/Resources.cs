namespace TorbeRo.WalrusClient.Properties
{
    /// <summary>
    /// The Walrus client's messages: each string is its own key, followed by " {0}" ... where callers
    /// format values into it.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Each message text is its own key, so renaming a property changes the text that callers
        /// see. The number of {n} placeholders in a text is the number of values a caller must
        /// format into it.
        /// </summary>
        internal static string strAccessKeyIDCannotBeBlank { get { return "strAccessKeyIDCannotBeBlank"; } }

        internal static string strAllUsers { get { return "strAllUsers"; } }

        internal static string strAllUsersDescription { get { return "strAllUsersDescription"; } }

        /// <summary>
        /// This message takes one value. Passing it to string.Format with no arguments throws
        /// FormatException.
        /// </summary>
        internal static string strAlreadyAdded { get { return "strAlreadyAdded {0}"; } }

        internal static string strAuthenticatedUsers { get { return "strAuthenticatedUsers"; } }

        internal static string strAuthenticatedUsersDescription { get { return "strAuthenticatedUsersDescription"; } }

        internal static string strBucketNameIsNotValidforVHost { get { return "strBucketNameIsNotValidforVHost"; } }

        internal static string strCalculatingMD5HashForNonSeakableStreamIsNotImplmented { get { return "strCalculatingMD5HashForNonSeakableStreamIsNotImplmented"; } }

        internal static string strCalculedMD5 { get { return "strCalculedMD5 {0}"; } }

        internal static string strEmpty { get { return "strEmpty"; } }

        internal static string strFaildParseACL { get { return "strFaildParseACL"; } }

        internal static string strFaildParseLocationConstraint { get { return "strFaildParseLocationConstraint"; } }

        internal static string strFailedParseCopyObjectResult { get { return "strFailedParseCopyObjectResult"; } }

        internal static string strFailedParsListBucketResult { get { return "strFailedParsListBucketResult"; } }

        internal static string strFolderDoesNotExist { get { return "strFolderDoesNotExist {0}"; } }

        /// <summary>
        /// This message takes three values, {0} through {2}. string.Format with fewer than three
        /// throws FormatException, and any extra values are dropped silently.
        /// </summary>
        internal static string strFormaMD5MisMatch { get { return "strFormaMD5MisMatch {0} {1} {2}"; } }

        /// <summary>
        /// This message takes two values.
        /// </summary>
        internal static string strFormatByteLenthMisMatch { get { return "strFormatByteLenthMisMatch {0} {1}"; } }

        internal static string strFormatInvalidChunkSizekB { get { return "strFormatInvalidChunkSizekB {0}"; } }

        internal static string strImpossibleSetRequestPayProperly { get { return "strImpossibleSetRequestPayProperly"; } }

        internal static string strInvalidDecryptionPassword { get { return "strInvalidDecryptionPassword {0}"; } }

        internal static string strLogDelivery { get { return "strLogDelivery"; } }

        internal static string strLogDeliveryDescription { get { return "strLogDeliveryDescription"; } }

        internal static string strPropertyIsAvailableOnBucketOnly { get { return "strPropertyIsAvailableOnBucketOnly"; } }

        internal static string strPropertyIsAvailableOnExternalBucketOnly { get { return "strPropertyIsAvailableOnExternalBucketOnly"; } }

        internal static string strRoot { get { return "strRoot"; } }

        internal static string strSecretAccessKeyCannotBeBlank { get { return "strSecretAccessKeyCannotBeBlank"; } }

        internal static string strUploadLimitWarning { get { return "strUploadLimitWarning {0}"; } }

        internal static string strYouAreOwner { get { return "strYouAreOwner"; } }
    }
}
