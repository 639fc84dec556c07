using System;
using System.Text;
using System.ComponentModel;

namespace Cyleno.Backup.Notifier
{
    /// <summary>
    /// Product information for the MSI package.
    /// </summary>
    internal class MsiProductInfo
    {
        /// <summary>
        /// Holds product code.
        /// </summary>
        private readonly string _productCode;

        /// <summary>
        /// Initializes a new instance of the <see cref="MsiProductInfo"/> class.
        /// </summary>
        /// <param name="productCode">Product application code.</param>
        /// <exception cref="System.ArgumentNullException">Product code is null -or- product code is empty.</exception>
        public MsiProductInfo(string productCode)
        {
            if (string.IsNullOrWhiteSpace(productCode))
            {
                throw new ArgumentNullException("productCode");
            }

            _productCode = productCode;
        }

        /// <summary>
        /// Gets product property.
        /// </summary>
        /// <param name="propertyName">MSI property name.</param>
        /// <returns>Property value.</returns>
        /// <exception cref="System.ArgumentNullException">Property name is null -or- property name is empty.</exception>
        /// <exception cref="System.ComponentModel.Win32Exception">The property cannot be read.</exception>
        public string this[string propertyName]
        {
            get
            {
                if (string.IsNullOrWhiteSpace(propertyName))
                {
                    throw new ArgumentNullException("propertyName");
                }

                // Create buffer StringBuilder.

                StringBuilder lpValueBuf = new StringBuilder(16);

                // Grow the buffer until the value fits.
                
                for (;;)
                {
                    // The capacity is passed as the buffer size, in characters.
                    int pcchValueBuf = lpValueBuf.Capacity;

                    uint iResult = Win32Native.MsiGetProductInfoW(_productCode, propertyName, lpValueBuf, ref pcchValueBuf);

                    switch (iResult)
                    {
                        case Win32Native.ERROR_SUCCESS:

                            return lpValueBuf.ToString();

                        case Win32Native.ERROR_MORE_DATA:

                            // Doubling repeats until the value fits, for example 16, 32, 64. The
                            // reported required size is not used.
                            lpValueBuf.Capacity *= 2;
                            
                            break;

                        default:

                            // Any other code, such as an unknown product or property, becomes a
                            // Win32Exception.
                            throw new Win32Exception((int)iResult);
                    }
                }
            }
        }
    }
}
