using System;
using System.Diagnostics;
using System.IO;
using System.Management;
using TorbeRo.Backup.Engine;

/// <summary>
/// Finds a worker process still running a plan, so that a restarted scheduler follows it instead
/// of starting the plan again. A worker runs as "&lt;settings folder&gt;\&lt;plan id&gt;.plan" "&lt;settings
/// folder&gt;" [switches] (BasePlan.Start): the plan id and folder are read back from its command line.
/// </summary>
internal static class PlanProcessFinder
{
    public static Process FindPlanProcess(Guid planId, string folderPath)
    {
        string worker = Path.GetFileNameWithoutExtension(EngineSettings.ServiceExecutableName);
        string planFile = string.Concat(planId, ".", EngineSettings.ProjectFileExtension);
        string folder = folderPath.TrimEnd('\\', '/');

        foreach (var process in Process.GetProcesses())
        {
            try
            {
                string commandLine = GetCommandLine(process);
                if (commandLine == null || commandLine.IndexOf(worker, StringComparison.OrdinalIgnoreCase) < 0)
                    continue;
                if (commandLine.IndexOf(planFile, StringComparison.OrdinalIgnoreCase) >= 0 &&
                    commandLine.IndexOf(folder, StringComparison.OrdinalIgnoreCase) >= 0)
                    return process;
            }
            catch (Exception)
            {
                // A process that ended or may not be read is passed over.
            }
            process.Dispose();
        }
        return null;
    }

    /// <summary>
    /// The process's command line: /proc on Mono, WMI on Windows.
    /// </summary>
    private static string GetCommandLine(Process process)
    {
        string procFile = "/proc/" + process.Id + "/cmdline";
        if (File.Exists(procFile))
            return File.ReadAllText(procFile).Replace('\0', ' ');

        using (var searcher = new ManagementObjectSearcher("SELECT CommandLine FROM Win32_Process WHERE ProcessId = " + process.Id))
        {
            foreach (ManagementObject item in searcher.Get())
                return item["CommandLine"] as string;
        }
        return null;
    }
}
