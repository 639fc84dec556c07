/*
 * Runs two external commands in turn, each one fixed executable started hidden without the shell,
 * with its name put into the arguments through a format string. The second starts only after the
 * first exits with code 0. A nonzero code throws, and a cancellation, when an ICancelable is
 * given, kills the running process and throws OperationCanceledException.
 */
using System;
using System.Diagnostics;
using TorbeRo.Base.StreamImpl;
using Obfuscated.Strings;

public static class ProcessRunner
{
    private static void Run(string name, ICancelable cancelable)
    {
        ProcessStartInfo psi2 =
            new ProcessStartInfo(AppStrings.StringTable.CT(), String.Format(AppStrings.StringTable.Ct(), name));

        psi2.UseShellExecute = false;
        psi2.CreateNoWindow = true;

        EventHandler eventHandler = null;
        System.Diagnostics.Process p = null;

        if (cancelable != null)
        {
            cancelable.WasCancelled += eventHandler = delegate
            {
                if (p != null) p.Kill();
            };
        }

        p = System.Diagnostics.Process.Start(psi2);
        p.WaitForExit();

        if (cancelable != null)
        {
            // Unhooked before the checks, so a later cancellation no longer reaches this finished
            // process.
            cancelable.WasCancelled -= eventHandler;
        }

        if (cancelable != null && cancelable.Cancelled)
        {
            throw new OperationCanceledException();
        }
        if (p.ExitCode != 0)
        {
            throw new System.Exception(String.Format(AppStrings.StringTable.CU(), name, p.ExitCode));
        }
    }

    public static void RunCommands(ICancelable cancelable)
    {
        Log2.Info3(AppStrings.StringTable.Cu());
        Run(AppStrings.StringTable.CV(), cancelable);
        Log2.Info3(AppStrings.StringTable.Cv());
        Run(AppStrings.StringTable.CW(), cancelable);
    }
}
