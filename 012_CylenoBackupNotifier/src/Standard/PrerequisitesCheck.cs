/*
 * Checks that a supported installation is present and reports it as XML. It picks the highest
 * installed version among products with the fixed upgrade code, reads the file version of the
 * running assembly and the file version found for the installation's shell components, and fails
 * when the shell is older than this program. CreateSession runs this check before writing
 * anything.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Cyleno.Backup.Common;

namespace Cyleno.Backup.Notifier.Standard
{
    [Command(@"Standard", @"PrerequisitesCheck")]
    internal class PrerequisitesCheck : Command, ICommand
    {
        private const string UpgradeCode = @"{546BF212-A131-437F-9582-E30D933C1F4F}";

        /// <summary>
        /// Windows Installer component ids handed, in this order, to FileInstallation.FindVersion.
        /// </summary>
        private const string CylenoBackupShellExe32 = @"{225AC9E9-9C89-CD80-E431-71060F9D985D}";
        private const string CylenoBackupShellExe64 = @"{2CDD18CA-A371-D3D1-4D8B-6B0619D2C569}";

        public PrerequisitesCheck()
        {
            Log.Message("[NOTIFIER] Creating command (TypeName='{0}')", GetType().FullName);
        }

        private static IEnumerable<string> ShellComponentIds
        {
            get
            {
                yield return CylenoBackupShellExe32;
                yield return CylenoBackupShellExe64;
            }
        }

        public string Execute()
        {
            Log.Message("[NOTIFIER] Executing command (TypeName='{0}')", GetType().FullName);

            CommandAttribute attribute = CommandAttribute.Extract(GetType());

            Log.Message("[NOTIFIER] Prerequisites checking...");

            ProductInfo productInfo = ProductInstallation.Find(UpgradeCode).OrderByDescending(e => e.ProductVersion).FirstOrDefault();

            if (productInfo == null)
            {
                Log.Error("[NOTIFIER] Cyleno Backup & Replication cannot be found on this computer.");

                throw new RuntimeException(@"[TBD]Cyleno Backup & Replication is not installed on this computer.");
            }

            Log.Message("[NOTIFIER] Found latest installed product (ProductCode='{0}', ProductName='{1}', ProductVersion='{2}')",
                        productInfo.ProductCode, productInfo.ProductName, productInfo.ProductVersion);

            Assembly assembly = Assembly.GetExecutingAssembly();
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);

            // The file version must parse as a Version, or Version.Parse throws.
            Version thisVersion = Version.Parse(fileVersionInfo.FileVersion);

            Log.Message(@"[NOTIFIER] 'Cyleno.Backup.Notifier.exe' file version is '{0}'", thisVersion);

            FileVersionInfo shellVersionInfo = FileInstallation.FindVersion(productInfo.ProductCode, ShellComponentIds);

            if (shellVersionInfo == null)
            {
                throw new RuntimeException(@"[TBD]Cannot find a version for 'Cyleno.Backup.Shell.exe' file.");
            }

            Version shellVersion = Version.Parse(shellVersionInfo.FileVersion);

            Log.Message(@"[NOTIFIER] 'Cyleno.Backup.Shell.exe' file version is '{0}'", shellVersion);

            if (shellVersion.CompareTo(thisVersion) < 0)
            {
                Log.Error("[NOTIFIER] Installed version of Cyleno Backup & Replication is not supported.");
                throw new RuntimeException(string.Format(@"[TBD]Cyleno Backup & Replication {0} is not supported.", shellVersion));
            }

            // The reported version is the shell file version, not the product version; the output
            // is one line such as <result group="Standard" name="PrerequisitesCheck"><installation
            // id="..."><name>...</name><version>...</version></installation></result>.
            XElement result = new XElement(@"result",
                                           new XAttribute(@"group", attribute.Group),
                                           new XAttribute(@"name", attribute.Name),
                                           new XElement(@"installation",
                                                        new XAttribute(@"id", productInfo.ProductCode),
                                                        new XElement(@"name", productInfo.ProductName),
                                                        new XElement(@"version", shellVersion)));

            return result.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// The command takes no parameters, so the element is ignored.
        /// </summary>
        public void Load(XElement element)
        {
        }
    }
}
