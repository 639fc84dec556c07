/*
 * Describes one installed product as found by ProductInstallation: its product code, name and
 * parsed version.
 */
using System;

namespace Cyleno.Backup.Notifier
{
    internal class ProductInfo
    {
        public string ProductCode { get; private set; }

        public string ProductName { get; private set; }

        public Version ProductVersion { get; private set; }

        /// <summary>
        /// All three values are required; a blank code or name or a null version throws
        /// ArgumentNullException, which ProductInstallation logs and skips.
        /// </summary>
        public ProductInfo(string productCode, string productName, Version productVersion)
        {
            if (string.IsNullOrWhiteSpace(productCode))
            {
                throw new ArgumentNullException(@"productCode");
            }

            if (string.IsNullOrWhiteSpace(productName))
            {
                throw new ArgumentNullException(@"productName");
            }

            if (productVersion == null)
            {
                throw new ArgumentNullException(@"productVersion");
            }

            ProductCode = productCode;
            ProductName = productName;
            ProductVersion = productVersion;
        }
    }
}
