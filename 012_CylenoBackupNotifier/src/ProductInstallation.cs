/*
 * Lists installed products that share an upgrade code: MsiProductCodes supplies the product codes,
 * and for each one MsiProductInfo is asked for "ProductName" and "VersionString", which become a
 * ProductInfo. Find is the only way to create an instance; the lookup does not run until the
 * result is enumerated, and each enumeration repeats it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cyleno.Backup.Common;

namespace Cyleno.Backup.Notifier
{
    internal class ProductInstallation : IEnumerable<ProductInfo>
    {
        private readonly string _upgradeCode;

        private ProductInstallation(string upgradeCode)
        {
            if (string.IsNullOrWhiteSpace(upgradeCode))
            {
                throw new ArgumentNullException(@"upgradeCode");
            }

            _upgradeCode = upgradeCode;
        }

        private static ProductInfo GetProductInfo(string productCode)
        {
            if (string.IsNullOrWhiteSpace(productCode))
            {
                throw new ArgumentNullException(@"productCode");
            }

            MsiProductInfo productInfo = new MsiProductInfo(productCode);

            string productName = productInfo[@"ProductName"];
            string productVersion = productInfo[@"VersionString"];
            Version version = Version.Parse(productVersion);

            return new ProductInfo(productCode, productName, version);
        }

        public IEnumerator<ProductInfo> GetEnumerator()
        {
            List<ProductInfo> installation = new List<ProductInfo>();

            Log.Message("[NOTIFIER] Searching for installed products (UpgradeCode='{0}')", _upgradeCode);

            MsiProductCodes productCodes = new MsiProductCodes(_upgradeCode);

            // Enumeration errors from MsiProductCodes arise outside the try block and reach the
            // caller.
            foreach (string productCode in productCodes)
            {
                try
                {
                    Log.Message("[NOTIFIER] Found installed product (ProductCode='{0}')", productCode);
                    
                    ProductInfo productInfo = GetProductInfo(productCode);
                    Log.Message("[NOTIFIER] Installed product (Name='{0}', Version='{1}')", productInfo.ProductName, productInfo.ProductVersion);

                    installation.Add(productInfo);
                }
                catch (Exception ex)
                {
                    // A product whose details fail to load is logged and left out, so the list may
                    // be shorter than the number of codes found.
                    Log.Exception(ex);
                }
            }

            // The list is built in full before it is returned.
            return installation.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public static IEnumerable<ProductInfo> Find(string upgradeCode)
        {
            return new ProductInstallation(upgradeCode);
        }
    }
}
