/*
 * Provider that runs the backup as an external process and lists local fixed drives as backup
 * items. StartBackup reports 0% progress when the cancel argument is a ScanOptions. It then runs
 * the process with redirected output, forwards every output and error line to OutputReceived
 * handlers while collecting them, throws on a non-zero exit code, and reports 100% only after a
 * clean exit. ConvertSubjects maps communication subjects to concrete system-state and bare-metal
 * subjects, and WaitForCancellation is not supported.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

using TorbeRo.Backup.Engine.WindowsServer;
using TorbeRo.Backup.Engine.WindowsServer.BackupSubjects;
using Obfuscated.Strings;
using TorbeRo.Base.StreamImpl;

internal class ProcessBackupProvider : BackupProvider
{
    #region local variables

    /// <summary>
    /// The object ReleaseResources releases; Dispose reaches it through the base class.
    /// </summary>
    protected EmptyReleasable releasable;

    #endregion

    #region Public methods

    public ProcessBackupProvider(EmptyReleasable subscriber)
    {
        releasable = subscriber;
        // Installs the default factory, so GetSubjectFactory is non-null for this provider.
        SetSubjectFactory(new DefaultBackupSubjectFactory());
    }

    #region Overrides

    public override List<BackupSubjectBase> ConvertSubjects(List<BackupSubjectBase> backupSubjects)
    {
        // Each input subject yields exactly one output subject, in the same order, or the whole
        // call throws.
        var backupSubs = new List<BackupSubjectBase>(backupSubjects.Count);

        foreach (var subscription in backupSubjects)
        {
            // Only system-state and bare-metal communication subjects are accepted. Any other
            // subject throws an Exception whose message ends with that subject's string form, and
            // no partial list is returned.
            if (subscription is BackupSubjectSystemStateCommunication)
            {
                backupSubs.Add(new SystemStateBackupSubject());
            }
            else if (subscription is BackupSubjectBareMetalCommunication)
            {
                backupSubs.Add(new BareMetalBackupSubject());
            }
            else
            {
                throw new Exception(StringTable.Cf() + subscription);
            }
        }

        return backupSubs;
    }

    public override void ReleaseResources()
    {
        // Dispose on the base class also ends here.
        releasable.Release();
    }

    public override void PrepareBackup()
    {
    }

    public override void StartBackup(List<BackupSubjectBase> backupSubscriptions,
        WindowsBackupTargets backupTarget,
        string driveName,
        string backupPath,
        string backupName,
        ICancelable cancelArgs)
    {
        double currentPercent = 0;

        // Progress is reported only when the cancel argument is also a ScanOptions; for null or
        // any other ICancelable, the backup runs without progress reports.
        var jprov = cancelArgs as ScanOptions;
        if (jprov != null)
        {
            jprov.ReportProgress(new ScanProgressEventArgs((long)currentPercent, 100));
        }

        var backupArguments = StringTable.Cg();

        var processStartInfo = new ProcessStartInfo(StringTable.CG(), backupArguments);

        // Redirecting standard output and error requires UseShellExecute to be false.
        processStartInfo.UseShellExecute = false;
        processStartInfo.RedirectStandardError = true;
        processStartInfo.RedirectStandardOutput = true;
        processStartInfo.CreateNoWindow = true;

        if (cancelArgs != null)
        {
            cancelArgs.WasCancelled += (sender, e) => { };
        }

        // Serializes the two output callbacks with each other and with the final reads of the
        // builders; the callbacks run on other threads and StringBuilder is not thread-safe.
        var processLock = new object();
        var errorBuilder = new StringBuilder();
        var outputBuilder = new StringBuilder();

        // The lock is held while handlers are attached and reading starts, so no callback touches
        // a builder before the Monitor.Exit below.
        lock (processLock)
        {
            using (var process = Process.Start(processStartInfo))
            {
                process.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs e)
                {
                    lock (processLock)
                    {
                        if (e.Data != null) errorBuilder.AppendLine(e.Data);
                        // Forwarded even when e.Data is null, which marks the end of the stream,
                        // so handlers can receive a RetryEventArgs built from null.
                        OnOutputReceived(this, new RetryEventArgs(e.Data));
                    }
                };

                process.OutputDataReceived += delegate(object sender, DataReceivedEventArgs e)
                {
                    lock (processLock)
                    {
                        if (e.Data != null) outputBuilder.AppendLine(e.Data);
                        OnOutputReceived(this, new RetryEventArgs(e.Data));
                    }
                };

                process.BeginErrorReadLine();
                process.BeginOutputReadLine();
                // Releases the lock taken by the lock statement so callbacks can run during the
                // wait. The finally re-enters it, so the lock statement's own exit stays balanced
                // even if WaitForExit throws.
                Monitor.Exit(processLock);
                try
                {
                    // The parameterless WaitForExit also waits for the asynchronous output reads
                    // to finish, so both builders are complete after it returns.
                    process.WaitForExit();
                }
                finally
                {
                    Monitor.Enter(processLock);
                }
                // The message starts as a fixed prefix plus the exit code. Collected stderr
                // replaces that message, and collected stdout is appended after a newline. For
                // example, exit code 2 with one stderr line E and one stdout line O gives E, then
                // an empty line, then O; with no output at all, it is the prefix followed by 2.
                if (process.ExitCode != 0)
                {
                    var errorMessage = errorBuilder.ToString();
                    var outputMessage = outputBuilder.ToString();

                    var exceptionMessage = StringTable.CH() + process.ExitCode;

                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        exceptionMessage = errorMessage;
                    }

                    if (!string.IsNullOrEmpty(outputMessage))
                    {
                        exceptionMessage += Environment.NewLine;
                        exceptionMessage += outputMessage;
                    }

                    throw new Exception(exceptionMessage);
                }
            }
        }

        // Reached only when the process exits with code 0.
        Log2.Info3(StringTable.Ch());

        currentPercent = 100;
        if (jprov != null)
        {
            jprov.ReportProgress(new ScanProgressEventArgs((long)currentPercent, 100));
        }
    }

    /// <summary>
    /// An iterator, so drives are queried when the result is enumerated, not when the method is
    /// called. Each fixed drive becomes an item named by its root. An item is included only if its
    /// drive is ready and its format, lower-cased, is not fat32. A drive that is not ready gets 0
    /// for both sizes, because its size properties cannot be read.
    /// </summary>
    public override IEnumerable<BackupItem3> EnumerateItems(ICancelable cancelArgs)
    {
        // Find individual drives.
        foreach (var drive in new List<DriveInfo>(DriveInfo.GetDrives()).FindAll(ei => ei.DriveType == DriveType.Fixed))
        {
            yield return new SimpleBackupItem(drive.Name, drive.IsReady && drive.DriveFormat.ToLower() != "fat32",
                drive.IsReady ? drive.AvailableFreeSpace : 0, drive.IsReady ? drive.TotalSize : 0);
        }
    }

    #endregion

    #region Not supported

    public override void WaitForCancellation(ICancelable cancelArgs)
    {
        // Always throws, so callers of this provider must not rely on waiting for cancellation.
        throw new NotSupportedException();
    }
    #endregion

    #endregion
}
