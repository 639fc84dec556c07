using System;
using System.Diagnostics;
using System.Collections.Generic;
using Cyleno.Backup.Common;

namespace Cyleno.Backup.Notifier
{
    /// <summary>
    /// File installation context.
    /// </summary>
    internal class FileInstallation
    {
        /// <summary>
        /// Holds product code.
        /// </summary>
        private readonly string _productCode;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileInstallation"/> class.
        /// </summary>
        /// <param name="productCode">Product code.</param>
        /// <exception cref="System.ArgumentNullException">Product code is null.</exception>
        private FileInstallation(string productCode)
        {
            // A blank code also throws ArgumentNullException, not ArgumentException.
            if (string.IsNullOrWhiteSpace(productCode))
            {
                throw new ArgumentNullException("productCode");
            }

            _productCode = productCode;
        }

        /// <summary>
        /// Find version info.
        /// </summary>
        /// <param name="componentName">Component name.</param>
        /// <returns>File version info.</returns>
        /// <exception cref="System.ArgumentNullException">Component name is null -or- component name is empty.</exception>
        public FileVersionInfo FindVersion(string componentName)
        {
            Log.Message("[NOTIFIER] Searching for component path (ProductCode='{0}', ComponentName='{1}')", _productCode, componentName);

            // The component name is logged before it is validated, so a blank name still appears
            // in the log.
            if (string.IsNullOrWhiteSpace(componentName))
            {
                throw new ArgumentNullException("componentName");
            }

            MsiComponentPath paths = new MsiComponentPath(_productCode);

            string path = paths[componentName];

            Log.Message("[NOTIFIER] Found component path (Path='{0}')", path);

            // FileVersionInfo.GetVersionInfo throws if the returned path does not exist.
            return FileVersionInfo.GetVersionInfo(path);
        }

        /// <summary>
        /// Finds version info.
        /// </summary>
        /// <param name="productCode">Product code.</param>
        /// <param name="componentNames">Component name list.</param>
        /// <returns>File version info.</returns>
        /// <exception cref="System.ArgumentNullException">Product code is null.</exception>
        public static FileVersionInfo FindVersion(string productCode, IEnumerable<string> componentNames)
        {
            // A blank product code throws here, outside the per-component catch.
            FileInstallation installation = new FileInstallation(productCode);

            // Names are tried in order, and the first that resolves wins. A failure is logged as a
            // warning and the next name is tried.
            foreach (string componentName in componentNames)
            {
                try
                {
                    return installation.FindVersion(componentName);
                }
                catch (System.Exception e)
                {
                    Log.Warning(e.Message);
                }
            }

            // Null means no name resolved, including when the list is empty.
            return null;
        }
    }
}
