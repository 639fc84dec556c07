/*
 * Finds and ends processes through WMI queries on the local machine. KillProcessTree walks
 * parent-child links depth first, ending every descendant before the process itself.
 * FindServiceProcessByPath picks out the engine's service process for a given plan from each
 * process's name and command line.
 */
using System;
using System.Diagnostics;
using System.Management;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Properties;
using Product = TorbeRo.Backup.Product;

public class ProcessHelper
{
    /// <summary>
    /// Kills the specified proc parent id.
    /// </summary>
    /// <param name="procParentId">The proc parent id.</param>
    public static void KillProcessTree(int procParentId)
    {
        // Each child found by ParentProcessID goes through a recursive call first, so
        // grandchildren end before their parents; a failing query is only logged, and the parent
        // is still killed.
        try
        {
            using (var searcher = new ManagementObjectSearcher("Select * From Win32_Process Where ParentProcessID=" + procParentId))
            {
                var procCollection = searcher.Get();
                foreach (ManagementObject mo in procCollection)
                {
                    KillProcessTree(Convert.ToInt32(mo["ProcessID"]));
                }
            }
        }
        catch (Exception e)
        {
            Log2.Error2(Product.Resources.strProcessKillError, e);
        }
        Process proc = null;
        try
        {

            // GetProcessById throws ArgumentException when no process has this ID, such as one
            // already gone, and that case is ignored. An InvalidOperationException, such as a
            // process exiting during Kill, is only logged; any other error is logged and rethrown.
            proc = Process.GetProcessById(procParentId);
            proc.Kill();
        }
        catch (ArgumentException)
        {
            
        }
        catch (Exception e)
        {
            Log2.InfoFormat3(Product.Resources.strProcessNotKilled, proc == null ? string.Empty: proc.ProcessName, procParentId);
            if (!(e is InvalidOperationException))
            {
                throw;
            }
        }
    }
    /// <summary>
    /// Gets the service process by the plan id.
    /// </summary>
    /// <param name="planId">The plan id.</param>
    /// <returns></returns>
    public static Process FindServiceProcess(Guid planId)
    {
        return FindServiceProcessByPath(planId, string.Empty);
    }
    /// <summary>
    /// Gets the service process by the plan id.
    /// </summary>
    /// <param name="planId">The plan id.</param>
    /// <param name="bookmarkName"></param>
    /// <returns></returns>
    public static Process FindServiceProcessByPath(Guid planId, string bookmarkName)
    {
        var wmiClass = Product.Resources.wmiClass;
        var wmiCondition = Product.Resources.wmiCondition;
        string[] wmiItems = { Product.Resources.wmiProcessIdToken, Product.Resources.wmiCommandLineToken, Product.Resources.wmiName };

        var query = new SelectQuery(wmiClass, wmiCondition, wmiItems);
        var scope = new ManagementScope(Product.Resources.cimv2Namespace);
        var searcher = new ManagementObjectSearcher(scope, query);

        var mos = searcher.Get();
        Log2.Debug3(Product.Resources.strGettingProcessByPlanId);
        foreach (ManagementObject o in mos)
        {
            // Processes whose command line cannot be read come back with it null and are skipped.
            if (o[Product.Resources.wmiCommandLineToken] != null)
            {
                var cmdLine = o[Product.Resources.wmiCommandLineToken].ToString();
                var procId = Convert.ToInt32(o[Product.Resources.wmiProcessIdToken]);
                var name = o[Product.Resources.wmiName].ToString();
                var serviceProc = (name.IndexOf(EngineSettings.ServiceExecutableName, StringComparison.CurrentCultureIgnoreCase) >= 0);
                Log2.Debug3(cmdLine);
                // A match needs the service executable name somewhere in the process name,
                // ignoring case, and the plan ID in the command line in the form Guid.ToString
                // writes, lowercase with hyphens; Contains is case-sensitive, so the same ID
                // written in uppercase is not found.
                if ((serviceProc) && cmdLine.Contains(planId.ToString()))
                {
                    if (!string.IsNullOrEmpty(bookmarkName))
                    {
                        // Trailing backslashes are trimmed, so a path given as C:\Data\ still
                        // matches a command line holding C:\Data. The first match is returned;
                        // null means none matched.
                        if (!cmdLine.Contains(bookmarkName.TrimEnd('\\')))
                        {
                            continue;
                        }
                    }
                    Process pr = Process.GetProcessById(procId);
                    return pr;
                }
            }
        }
        Log2.Debug3(Resources.myProcessNotFound);
        return null;
    }
}
