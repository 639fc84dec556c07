/*
 * Enumerates the product codes of installed products that share an upgrade code, calling
 * MsiEnumRelatedProductsW once per index until it reports that no items remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace Cyleno.Backup.Notifier
{
    internal class MsiProductCodes : IEnumerable<string>
    {
        /// <summary>
        /// 38 characters: 32 hex digits, four hyphens and two braces, the B format of a product
        /// code.
        /// </summary>
        private static readonly int PRODUCT_CODE_LENGTH = Guid.Empty.ToString(@"B").Length;

        private readonly string _upgradeCode;
        private uint _index;

        public MsiProductCodes(string upgradeCode)
        {
            if (string.IsNullOrWhiteSpace(upgradeCode))
            {
                throw new ArgumentNullException(@"upgradeCode");
            }

            _upgradeCode = upgradeCode;
        }

        public IEnumerator<string> GetEnumerator()
        {
            StringBuilder product = new StringBuilder(PRODUCT_CODE_LENGTH);

            while (true)
            {
                // The index advances after each call; the iterator is lazy, so no call is made
                // until the caller starts enumerating.
                uint error = Win32Native.MsiEnumRelatedProductsW(_upgradeCode, 0, _index++, product);

                switch (error)
                {
                    case Win32Native.ERROR_SUCCESS:
                        yield return product.ToString();
                        break;
                    case Win32Native.ERROR_NO_MORE_ITEMS:
                        yield break;
                    default:
                        // Any other status code surfaces as a Win32Exception carrying that code.
                        throw new Win32Exception((int) error);
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
