/*
 * Runs one backup or restore plan from the command line and reports success as a bool. Main first
 * strips the known switches from a copy of the arguments and loads settings. It then loads the
 * plan named by the first remaining argument, sets up logging and exception handlers, and picks a
 * runner class from the plan's runtime type. The runner is kept in a field so the exception
 * handlers can interrupt it from any thread. The finally block disposes it and deletes temporary
 * files whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using TorbeRo.Backup.BackupService;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Plan.Exchange;
using TorbeRo.Backup.Engine.Plan.VM;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Base;
using PlanStatusMessage = WindowsServerClient;
using DatabaseRestorePlan = RestoreDatabasesBasePlan;

internal class CommandLineRunner {
    /// <summary>
    /// Shared with the exception handlers below. It stays null until a plan passes the lock check
    /// and a runner is built, so every use is null-checked.
    /// </summary>
    private BackupPlanRunner2 runner;
    private BasePlan plan;

    /// <summary>
    /// Returns true only when the chosen runner's Run2 reports success. Missing arguments, a plan
    /// locked elsewhere and any exception all give false.
    /// </summary>
    public bool Main(string[] args) {
        bool forceFull;
        BackupType backupType;
        bool restartFailed;
        List<string> arguments;
        StringBuilder message;
        bool result;
        try {
            forceFull = false;
            backupType = BackupType.Full;
            restartFailed = false;
            // Works on a copy so the untouched args can still be used for the error report in the
            // catch block.
            arguments = new List<string>(args);
            // Each switch found is removed so only positional arguments remain. For example,
            // {plan, FullParameterSwitch, folder} becomes {plan, folder}, with index 0 as the plan
            // and index 1 as the settings folder. List.Remove drops only the first occurrence, so
            // a repeated switch stays behind as a positional argument.
            if (arguments.Contains(BasePlan.FullParameterSwitch)) {
                arguments.Remove(BasePlan.FullParameterSwitch);
                forceFull = true;
            }

            if (arguments.Contains(BasePlan.RestartFailedSwitch)) {
                arguments.Remove(BasePlan.RestartFailedSwitch);
                restartFailed = true;
            }

            if (arguments.Contains(BasePlan.DiffBackupSwitch)) {
                arguments.Remove(BasePlan.DiffBackupSwitch);
                backupType = BackupType.Diff;
            }

            // Checked after the diff switch, so when both switches are given the type ends as
            // Incremental. With neither switch the type stays Full.
            if (arguments.Contains(BasePlan.TLogBackupSwitch)) {
                arguments.Remove(BasePlan.TLogBackupSwitch);
                backupType = BackupType.Incremental;
            }

            // Reached when only switches were given or no arguments at all; the run fails before
            // any settings are read.
            if (arguments.Count == 0) {
                Log2.Error(Localization.LogMessages.cJ());
                Console.WriteLine(Localization.LogMessages.cj());
                result = false;
            } else {
                SettingsLoader.Load();
                if (arguments.Count > 1) {
                    // The settings folder override is set after SettingsLoader.Load(); an override
                    // given on the command line replaces the default folder.
                    EngineSettings.DefaultSettingsFolder = arguments[1];
                }

                TordaFenLogger.InMemoryEventListSize = EngineSettings.Instance.LogInMemoryEventListSize;
                TordaFenLogger.LogFileName = EngineSettings.Instance.LogFileName;
                EngineSettings.UIInitWaitNoMoreRequired();
                // The handlers are attached before the plan is loaded. At this point they see a
                // null runner field and only log.
                AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
                System.Windows.Forms.Application.ThreadException += OnThreadException;
                ThreadExceptionHandlers.Add(OnThreadException);
                // The first positional argument identifies the plan. If loading fails, control
                // goes to the catch block and the result is false.
                plan = ConnectionInfo.LoadPlan(arguments[0]);
                EngineRunner.AttachMonitor(new PlanStatusMessage(String.Format(Localization.LogMessages.cK(), plan.ID)));
                // The log file name is set twice: first from settings so early messages have a
                // target, then to the plan-specific file once the plan is known.
                TordaFenLogger.LogFileName = ConnectionInfo.GetLogFileName(plan);
                TordaFenLogger.LoggingLevel = EngineSettings.Instance.LoggingLevel;
                Log2.Info(Localization.LogMessages.ck());
                Log2.Info(Localization.LogMessages.cL(), EngineSettings.ProductName,
                    FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);
                // Only BaseBackupPlan instances carry the force-full flag; for other plan types
                // the switch is only logged.
                if (forceFull) {
                    if (plan is BaseBackupPlan) {
                        (plan as BaseBackupPlan).RuntimeForceFullBackup = true;
                    }

                    Log2.Info(Localization.LogMessages.cl());
                }

                // When the lock on the plan's running-mutex path is held elsewhere, the run ends
                // with false and no runner is created.
                if (InstanceLock.IsHeldElsewhere(plan.GetPlanIsRunningMutexPath())) {
                    Log2.Warn((object) Localization.LogMessages.cM());
                    result = false;
                } else {
                    BackupPlanRunner2.SetPlanFlag(plan);
                    // The first matching type test decides, so a plan that passes more than one
                    // test gets the earlier runner. Any plan type not listed throws
                    // NotImplementedException, which ends in the catch block.
                    if (plan is BaseCloudBackupPlan) {
                        runner = new CloudBackupRunner(plan as BaseCloudBackupPlan);
                    } else if (plan is BackupVirtualMachinesESXiPlan) {
                        runner = new VmBackupJob(plan as BackupVirtualMachinesESXiPlan);
                    } else if (plan is Plan) {
                        runner = new FileBackupTask(plan as Plan);
                    } else if (plan is BackupDatabasePlan) {
                        // Only the SQL database runner receives the backup type derived from the
                        // diff and transaction-log switches.
                        runner = new MssqlDatabaseBackup(plan as BackupDatabasePlan);
                        ((MssqlDatabaseBackup) runner).SetCurrentBackupType(backupType);
                    } else if (plan is RestorePlan) {
                        runner = new RestorePlanWorker(plan as RestorePlan);
                    } else if (plan is BackupExchangePlan) {
                        runner = new ExchangeBackupRunner(plan as BackupExchangePlan);
                    } else if (plan is BackupSystemImagePlan) {
                        runner = new SystemImageBackupEngine(plan as BackupSystemImagePlan);
                    } else if (plan is RestoreDatabaseFilesPlan || plan is RestoreDatabasePlan) {
                        runner = new DatabaseRestoreTask(plan as DatabaseRestorePlan);
                    } else if (plan is RestoreVirtualMachinesESXiPlan) {
                        runner = new VmRestoreRunner(plan as RestoreVirtualMachinesESXiPlan);
                    } else {
                        throw new NotImplementedException(Localization.LogMessages.cm());
                    }

                    // Hands the restart-failed switch to the runner before Run2 starts it.
                    runner.SetMarked(restartFailed);
                    result = runner.Run2();
                }
            }
        } catch (Exception error) {
            // The event log write can itself throw, so its failures are swallowed here to keep the
            // console and Log2 output below.
            try {
                message = new StringBuilder();
                message.AppendFormat(Localization.LogMessages.cN(), (object) string.Join(Localization.LogMessages.cH(), args));
                message.AppendLine();
                message.AppendFormat(Localization.LogMessages.ch(), (object) error.GetType(), (object) error.Message);
                message.AppendLine();
                message.AppendFormat(Localization.LogMessages.cI(), (object) error.StackTrace);
                message.AppendLine();
                EventLog.WriteEntry(Localization.LogMessages.ci(), message.ToString(), EventLogEntryType.Error);
            } catch {
                // ignored
            }

            Console.WriteLine(Localization.LogMessages.cn());
            Log2.Error((object) Localization.LogMessages.cO(), error);
            result = false;
        } finally {
            // Runs on every path, including the early false results, so a runner built before an
            // exception is still disposed and temporary files are always deleted.
            if (runner != null) {
                runner.Dispose();
            }

            MemoryManager.Instance().DeleteAllTemporaryFiles();
        }

        return result;
    }

    /// <summary>
    /// ExceptionObject need not be an Exception, so the two branches log it differently. Both
    /// include the terminating flag, and both then stop a live runner with FatalError.
    /// </summary>
    private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e) {
        if (e.ExceptionObject is Exception) {
            Log2.Error((object) String.Format(Localization.LogMessages.co(), e.IsTerminating), (Exception) e.ExceptionObject);
        } else {
            Log2.Error(Localization.LogMessages.cP(), e.ExceptionObject, e.IsTerminating);
        }

        if (runner != null) {
            runner.Interrupt(EngineInterruptedReason.FatalError);
        }
    }

    /// <summary>
    /// Registered both with Windows Forms and with ThreadExceptionHandlers in Main. It has the same
    /// interrupt effect as OnUnhandledException.
    /// </summary>
    private void OnThreadException(object sender, ThreadExceptionEventArgs e) {
        Log2.Error((object) Localization.LogMessages.cp(), e.Exception);
        if (runner != null) {
            runner.Interrupt(EngineInterruptedReason.FatalError);
        }
    }
}
