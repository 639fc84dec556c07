/*
 * Acts as the static hub of the console UI: it opens backup, restore and account dialogs, runs
 * service and version-deletion work on background threads, and reports results and errors through
 * message boxes. Most methods reach the UI through MainControlView, so SetMainControlView must run
 * before any of them. A timer polls whether the service is running and raises SyncStateChanged on
 * each change, and the task-based service actions refresh that state when they finish. Version
 * deletion passes work between DeleteSelectedVersions, its worker and the progress handler through
 * the shared static fields DeletionProgress and versionsDeleter. In this file BackupPlan is an
 * alias for CloudHistoryDatabase and BackupEntity for BackupItem.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls;
using TorbeRo.Backup.Console.Controls.TabControl;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Dialogs.ArchiveToGlacier;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Plan.Exchange;
using TorbeRo.Backup.Engine.Plan.VM;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Status.Error;
using TorbeRo.Backup.Engine.WindowsServer;
using TorbeRo.Base;
using CloudOperationManager = TransferQueue;
using BackupPlan = CloudHistoryDatabase;
using BackupEntity = BackupItem;
using BrowserContext = DatabaseBase;
using AccountPrivileges = ServiceAccountManager;
using FilePathHelperEx = BackupPaths;

/// <summary>
/// Represents the engine of the console application
/// </summary>
public static class ConsoleActions
{
    /// <summary>
    /// Progress dialog of the running version deletion. DeleteSelectedVersions sets it and clears
    /// it in a finally block, the worker reads its Cancelled flag, and the progress handler writes
    /// into it, so it is null whenever no deletion is running.
    /// </summary>
    private static TorbeRo.Backup.Console.Dialogs.ProgressForm DeletionProgress;
    /// <summary>
    /// Queue that deletes versions of one storage at a time. The worker sets it inside a using
    /// block and clears it afterwards so that versionsDeleter_Progress can read its counts from the
    /// UI thread.
    /// </summary>
    private static CloudOperationManager versionsDeleter;
    /// <summary>
    /// Holds the storage whose versions the deletion loop is currently handling.
    /// </summary>
    private static BackupPlan storageDeleter;
    /// <summary>
    /// The static reference keeps the System.Threading.Timer reachable; an unreferenced timer can
    /// be garbage collected and then stops firing.
    /// </summary>
    private static System.Threading.Timer consoleToolTipTimer;
    /// <summary>
    /// Backup plan list built lazily by BackupPlanFactory and shared by every caller for the life
    /// of the process.
    /// </summary>
    private static PlanList Connections;
    /// <summary>
    /// Restore counterpart of Connections, built lazily by RestorePlanFactory.
    /// </summary>
    private static PlanList RestoreConnections;
    /// <summary>
    /// Progress dialog used while the service account or encryption password is changed;
    /// ChangeGlobalPasswordCommand writes progress events into it.
    /// </summary>
    private static TorbeRo.Backup.Console.Dialogs.ProgressForm ServiceAccountProgress;

    /// <summary>
    /// Runs once, before the first use of any member. It starts service polling, arms the one-shot
    /// account hook and routes SSL certificate problems to a dialog.
    /// </summary>
    static ConsoleActions()
    {
        // The first tick comes after 30 seconds and then every 30 seconds on a thread-pool thread,
        // so SyncStateChanged handlers can run off the UI thread.
        consoleToolTipTimer = new System.Threading.Timer(ConsoleToolTip2Callback, null, 30000, 30000);
        // Polls right away so IsSyncRunning is correct before the first timer tick.
        ConsoleToolTip2Callback(null);

        // Subscribes only while a product key exists and no MBS connection is set;
        // EngineSettings_AccountAdded then runs the quota check the first time an account is
        // added.
        if (FeatureFlags.IsProductKeyPresent() && EngineSettings.Instance.GetMBSConnection() == null)
            EngineSettings.AccountAdded += EngineSettings_AccountAdded;

        EngineSettings.Instance.SslCertificateSubscribe();
        
        // Invalid-certificate events from any thread end up in
        // GlobalsSslCertificateInvalidCallback, which asks the user how to proceed.
        SslCertificateInvalidSingleton.getInstance().subscribe(GlobalsSslCertificateInvalidCallback);
    }

    /// <summary>
    /// Asks the user about an invalid SSL certificate and writes the answer back into the event
    /// args, where the raiser reads it.
    /// </summary>
    private static void GlobalsSslCertificateInvalidCallback(Object sender, SslCertificateInvalidEventArgs @event)
    {
        // Control.Invoke is synchronous, so the raising thread waits until the dialog is closed
        // and the action has been set before it goes on.
        if (ConsoleActions.MainControlView().InvokeRequired)
        {
            ConsoleActions.MainControlView().Invoke(new EventHandler<SslCertificateInvalidEventArgs>(GlobalsSslCertificateInvalidCallback), new Object[] {sender, @event});
            return;
        }

        SSLCertificateActionDialog form = new SSLCertificateActionDialog();
        // The finally block disposes the dialog even when ShowDialog throws.
        try
        {
            form.Certificate = @event.Certificate;
            form.Host = @event.Host;
            form.Issues = @event.Issues;
            DialogResult dialogResult = form.ShowDialog();
            // OK means try again and Ignore means ignore the error; any other result, such as
            // Cancel, leaves the action unset.
            if (dialogResult == DialogResult.OK)
                @event.SetAction(SslCertificateInvalidAction.DoTry);
            else if (dialogResult == DialogResult.Ignore)
                @event.SetAction(SslCertificateInvalidAction.IgnoreError);
        }
        finally
        {
            if(form != null)
                form.Dispose();
        }
    }

    /// <summary>
    /// Occurs when the deleted files of a plan were changed.
    /// </summary>
    public static event EventHandler<StatusEventArgs<Guid>> DeletedFilesChanged;

    /// <summary>
    /// Returns the application icon extracted from resources
    /// </summary>
    public static Icon AppIcon()
    {
        return TorbeRo.Backup.Product.Resources.MainIcon;
    }

    /// <summary>
    /// The first call builds the list of the seven backup plan types; later calls return the same
    /// cached instance.
    /// </summary>
    public static PlanList BackupPlanFactory()
    {
        {
            // Lazy initialization: the list exists only after the first call.
            if (Connections == null)
            {
                Connections =
                    new PlanList(new List<Type>
                                                {
                                                    typeof (TorbeRo.Backup.Engine.Plan.Plan),
                                                    typeof(BackupDatabasePlan),
                                                    typeof(BackupExchangePlan),
                                                    typeof(BackupSystemImagePlan),
                                                    typeof (CloudBackupPlan),
                                                    typeof (Cloud2CloudBackupPlan),
                                                    typeof (BackupVirtualMachinesESXiPlan)
                                                });
            }
            return Connections;
        }
    }

    /// <summary>
    /// Lazily builds and caches the list of the four restore plan types, the same way
    /// BackupPlanFactory does for backup plans.
    /// </summary>
    public static PlanList RestorePlanFactory
    {
        get
        {
            if (RestoreConnections == null)
            {
                RestoreConnections =
                    new PlanList(new List<Type>
                                                {
                                                    typeof (RestorePlan),
                                                    typeof(RestoreDatabasePlan),
                                                    typeof(RestoreDatabaseFilesPlan),
                                                    typeof(RestoreVirtualMachinesESXiPlan)
                                                });
            }
            return RestoreConnections;
        }
    }

    /// <summary>
    /// Main UI
    /// </summary>
    private static MainControl mainControl;

    /// <summary>
    /// Gets the main form.
    /// </summary>
    public static MainControl MainControlView()
    {
        // Returns null until SetMainControlView has been called, and most members of this class
        // dereference it.
        return mainControl;
    }

    /// <summary>
    /// Stores the main control and subscribes to database conversion prompts; each call adds one
    /// more subscription, so the prompt is shown once per call made.
    /// </summary>
    public static void SetMainControlView(TorbeRo.Backup.Console.Controls.MainControl form)
    {
        mainControl = form;

        ConsoleDatabases.SqliteConvertMessage += ConsoleDatabases_SqliteConvertMessage;
    }

    /// <summary>
    /// Asks for the filename encryption password when a database conversion needs it. The action
    /// and the old password are set only when the user presses OK.
    /// </summary>
    private static void ConsoleDatabases_SqliteConvertMessage(object sender, ConvertDatabaseMessageEventArgs eventArgs)
    {
        // Invoke blocks the raising thread, so the converter reads the chosen action only after
        // the dialog has closed.
        if (MainControlView().InvokeRequired)
        {
            MainControlView().Invoke(new EventHandler<ConvertDatabaseMessageEventArgs>(ConsoleDatabases_SqliteConvertMessage), new Object[] {sender, eventArgs});
            return;
        }

        FilenameEncyptionPasswordForm dialog = new FilenameEncyptionPasswordForm();
        // TopLevel is set so the dialog is shown as its own window, owned by the main control.
        dialog.TopLevel = true;
        if (dialog.ShowDialog(MainControlView()) == DialogResult.OK)
        {
            eventArgs.SetAction(dialog.GetAction());
            eventArgs.SetOldPassword(dialog.GetOldPassword());
        }
    }

    /// <summary>
    /// Starts QuotaManager.CalculateAll on a BackgroundWorker. The method first moves itself to the
    /// UI thread, because a BackgroundWorker started there raises RunWorkerCompleted on the UI
    /// thread, where GlobalPasswordWorkedCompleted may show a message box.
    /// </summary>
    public static void RunBackgroundCheck()
    {
        if (MainControlView().InvokeRequired)
        {
            // Re-enters through InvokeOnUi and returns, so the worker is created only on the UI
            // thread.
            MainControlView().InvokeOnUi(new ThreadStart(RunBackgroundCheck));
            return;
        }

        BackgroundWorker worker = new BackgroundWorker();
        worker.DoWork += DoBackgroundCheck;
        worker.RunWorkerAsync();
        worker.RunWorkerCompleted += GlobalPasswordWorkedCompleted;
    }

    /// <summary>
    /// Post processing of the execution
    /// </summary>
    /// <param name="sender">Command Object</param>
    /// <param name="e">Command Result</param>
    private static void GlobalPasswordWorkedCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        // Only a failure is reported; a successful calculation stays silent.
        if(e.Error != null)
            ShowErrorMessageFor(MainControlView(), e.Error.Message);
    }

    /// <summary>
    /// Runs the background quota check only for the first AccountAdded event in the process; the
    /// flag makes every later event a no-op.
    /// </summary>
    private static void EngineSettings_AccountAdded(object sender, EventArgs e)
    {
        if (!mbsStorageSlotCreated)
        {
            mbsStorageSlotCreated = true;
            RunBackgroundCheck();
        }
    }

    /// <summary>
    /// Executes the background check
    /// </summary>
    /// <param name="sender">Command object</param>
    /// <param name="e">Paramters</param>
    public static void DoBackgroundCheck(object sender, DoWorkEventArgs e)
    {
        QuotaManager.CalculateAll();
    }

    /// <summary>
    /// Set by EngineSettings_AccountAdded and never reset in this file.
    /// </summary>
    private static bool mbsStorageSlotCreated;

    /// <summary>
    /// Returns the last polled service state, which can be up to 30 seconds old unless a service
    /// action or a configuration change has refreshed it.
    /// </summary>
    public static bool IsSyncRunning()
    {
        return serviceExecuting;
    }

    /// <summary>
    /// Checks that the service is registered on a thread-pool task and passes it the owner window
    /// handle for the elevated path. A failure is logged and shown on the UI thread, and the
    /// service state is polled again once the task ends.
    /// </summary>
    public static void ShowProgressInBackground()
    {
        // FromCurrentSynchronizationContext throws when no synchronization context is current, so
        // this must be called on the UI thread.
        TaskScheduler ui = TaskScheduler.FromCurrentSynchronizationContext();
        Task bt = Task.Factory.StartNew(CheckServiceInstalledAsync, MainControlView().Owner.Handle);
        bt.ContinueWith(ConsoleEngine_OnError, CancellationToken.None,
            TaskContinuationOptions.OnlyOnFaulted, ui);
        // With no options this continuation runs whether the task succeeded or faulted, on the
        // default scheduler.
        bt.ContinueWith(ConsoleEngine_OnBefore);
    }

    /// <summary>
    /// Uninstalls the service on a background task, using the same error and refresh continuations
    /// as ShowProgressInBackground.
    /// </summary>
    public static void HideProgressInBackground()
    {
        TaskScheduler ui = TaskScheduler.FromCurrentSynchronizationContext();
        Task bt = Task.Factory.StartNew(UninstallServiceAsync, MainControlView().Owner.Handle);
        bt.ContinueWith(RemoveService_OnError, CancellationToken.None,
            TaskContinuationOptions.OnlyOnFaulted, ui);
        bt.ContinueWith(RemoveService_OnBefore);
    }

    /// <summary>
    /// Makes sure the tray process is running, on a background task with the same error and refresh
    /// pattern as the service actions.
    /// </summary>
    public static void RefreshInBackground()
    {
        TaskScheduler taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();

        Task startTask = Task.Factory.StartNew(CheckAndStartTrayIfClosedAsync, MainControlView().Owner.Handle);
        startTask.ContinueWith(CheckAndStartTrayIfClosedOnError, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, taskScheduler);
        startTask.ContinueWith(CheckAndStartTrayIfClosedOnBefore);
    }

    /// <summary>
    /// Raised with a null sender whenever the polled service state flips; it may be raised on the
    /// timer thread.
    /// </summary>
    public static event EventHandler SyncStateChanged;

    private static bool serviceExecuting = false;

    /// <summary>
    /// Compares the current service state with the cached one and raises SyncStateChanged only on a
    /// change, so repeated polls with the same state stay silent.
    /// </summary>
    private static void ConsoleToolTip2Callback(object i)
    {
        bool serviceRunning = AccountPrivileges.IsServiceRunning();
        if (serviceRunning != serviceExecuting)
        {
            serviceExecuting = serviceRunning;
            if (SyncStateChanged != null)
                SyncStateChanged.Invoke(null, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Configures the service logon through UacElevation when elevation is required, otherwise
    /// in-process. Any exception is logged and shown, and false is returned.
    /// </summary>
    public static bool ConfigureServiceLogon(bool serviceNowInstalled)
    {
        try
        {
            if (ButtonStyler.IsElevationRequired())
            {
                return UacElevation.ConfigureServiceLogon(MainControlView().Owner, serviceNowInstalled);
            }
            return ConfigureServiceLogonForWindow(MainControlView().Owner, serviceNowInstalled);
        }
        catch (Exception exception)
        {
            Log.ErrorWithException(Resources.strErrorConfiguringServiceLogon, exception);
            ShowError(exception);
            return false;
        }
    }

    /// <summary>
    /// Shows the service password dialog and, on OK, runs the change in a progress form. On an
    /// account change the worker is ChangeHostAccount with the account, password and local-system
    /// flag; otherwise it is ChangeEncPassword with the password alone. It returns true only when
    /// no error is recorded on the progress form.
    /// </summary>
    public static bool ConfigureServiceLogonForWindow(IWin32Window owner, bool serviceNowInstalled)
    {
        ServicePassword servicePasswordForm = new ServicePassword(serviceNowInstalled);
        if (servicePasswordForm.ShowDialog(owner) == DialogResult.OK)
        {
            try
            {
                ServiceAccountProgress = new TorbeRo.Backup.Console.Dialogs.ProgressForm();
                // Forwards engine progress into the dialog; the finally block unsubscribes it, so
                // repeated calls do not stack handlers.
                AccountPrivileges.ProgressChanged += ChangeGlobalPasswordCommand;
                ServiceAccountProgress.Text = ProductTitle();
                
                if (serviceNowInstalled)
                {
                    ServiceAccountProgress.DoWork = ChangeHostAccount;
                    // ChangeHostAccount reads this array by position: 0 is the account, 1 the
                    // password, and 2 the flag as "True" or "False" for Boolean.Parse.
                    ServiceAccountProgress.Argument = new []{servicePasswordForm.Account, servicePasswordForm.Password, servicePasswordForm.IsLocalSystem.ToString()};
                }
                else
                {
                    ServiceAccountProgress.DoWork = ChangeEncPassword;
                    ServiceAccountProgress.Argument = servicePasswordForm.Password;
                }
                ServiceAccountProgress.HideCancelButton();
                ServiceAccountProgress.UpdateProgress(0, Resources.strInitializing);
                ServiceAccountProgress.ShowProgress(owner);
                
                // Error is read after ShowProgress returns; a recorded error shows its message and
                // reports failure.
                if (ServiceAccountProgress.Error != null)
                {
                    ShowErrorMessageFor(owner, ServiceAccountProgress.Error.Message);
                    return false;
                }

                // Polls right away so listeners see the new service state without waiting for the
                // timer.
                ConsoleToolTip2Callback(null);
                return true;
            }
            catch (Exception exception)
            {
                Log.Error2(Resources.strErrorChangingServiceAccount);
                ShowError(exception);
            }
            finally
            {
                AccountPrivileges.ProgressChanged -= ChangeGlobalPasswordCommand;
            }
        }

        return false;
    }

    /// <summary>
    /// Runs on the progress form's worker; the argument is the bare password string set in
    /// ConfigureServiceLogonForWindow.
    /// </summary>
    private static void ChangeEncPassword(Object sender, DoWorkEventArgs args)
    {
        AccountPrivileges.ChangeEncryptionPassword((String) args.Argument);
    }

    /// <summary>
    /// Splits the account into domain and name and switches the service to it with the password at
    /// index 1; when the flag at index 2 is true it switches to Local System and ignores the
    /// account and password.
    /// </summary>
    private static void ChangeHostAccount(Object sender, DoWorkEventArgs args)
    {
        String account = ((String[])args.Argument)[0];
        bool isLocalSystem = Boolean.Parse(((String[])args.Argument)[2]);
        if (!isLocalSystem)
        {
            string accountDomain, accountName;
            AccountPrivileges.ConvertAccountNameToDomainAccountName(account, out accountDomain, out accountName);
            AccountPrivileges.ChangeServiceAccount(accountDomain, accountName, ((String[])args.Argument)[1]);
        }
        else
        {
            AccountPrivileges.ChangeServiceAccountToLocalSystem();
        }
    }

    /// <summary>
    /// Relays engine progress to the open dialog; the null check covers events that arrive before
    /// the dialog exists.
    /// </summary>
    private static void ChangeGlobalPasswordCommand(object sender, AccountPrivileges.ProgressEventArgs e)
    {
        if (ServiceAccountProgress != null)
            ServiceAccountProgress.UpdateProgress(e.Progress, e.Message);
    }

    /// <summary>
    /// Builds the description of the running plans for the tray
    /// </summary>
    /// <returns>Returns description for tooltip</returns>
    public static string BuildTrayText(bool forToolTip)
    {
        // Counts running plans and keeps the last one found; the text is chosen by the count:
        // none, exactly one, or several.
        int runningCount = 0;
        OverviewPlanPresenter runningPlan = null;
        // Every node in the snapshot is cast to OverviewPlanPresenter, so the backup list must
        // hold only that presenter type.
        foreach (PlanPresenter node in BackupPlanFactory().GetSnapshot())
        {
            OverviewPlanPresenter plan = (OverviewPlanPresenter)node;
            if ((plan.Plan.Status != null) && (plan.Plan.Status.Mode == ExecutionStatus.Running))
            {
                runningPlan = plan;
                runningCount++;
            }
        }

        if (runningCount == 0)
            return Resources.strTrayTextNoRunningPlans;

        if (runningCount == 1)
        {
            if (forToolTip)
            {
                // The TimeSpan is rebuilt from whole days, hours, minutes and seconds, which drops
                // fractions; for example 1:02:03.750 is shown as 1:02:03.
                return string.Format(Resources.strTrayShortTextPlanRunning,
                                            runningPlan.Plan.Status.Progress,
                                            new TimeSpan(runningPlan.Plan.Status.TimeLeft.Days, runningPlan.Plan.Status.TimeLeft.Hours,
                                                         runningPlan.Plan.Status.TimeLeft.Minutes, runningPlan.Plan.Status.TimeLeft.Seconds),
                                            SizeFormatter.ByteTransferSpeed(runningPlan.Plan.Status.Speed));
            }
            // The long form adds the plan name and elapsed time. Time left is built as
            // hours:minutes:seconds with only the seconds zero-padded and the days left out, so 1
            // hour 5 minutes 7 seconds reads "1:5:07".
            return string.Format(Resources.strTrayTextPlanRunning,
                                        runningPlan.Plan.Name,
                                        runningPlan.Plan.Status.Progress,
                                        new TimeSpan(runningPlan.Plan.Status.ElapsedTime.Days, runningPlan.Plan.Status.ElapsedTime.Hours,
                                                     runningPlan.Plan.Status.ElapsedTime.Minutes,
                                                     runningPlan.Plan.Status.ElapsedTime.Seconds),
                                        runningPlan.Plan.Status.TimeLeft.Hours + ":" +
                                        runningPlan.Plan.Status.TimeLeft.Minutes + ":" +
                                        runningPlan.Plan.Status.TimeLeft.Seconds.ToString("00"),
                                        SizeFormatter.ByteTransferSpeed(runningPlan.Plan.Status.Speed)
                            );
        }
        // Two or more running plans give only the count, for example 2.
        return string.Format(Resources.strTrayShortTextPlansAreRunning, runningCount);
    }

    /// <summary>
    /// Refuses to open while a synchronization runs; otherwise it opens the repository update
    /// wizard modally with the given account, which defaults to null.
    /// </summary>
    public static void ShowUpdateRepository(TorbeRo.Backup.Engine.Cloud.Connection.BaseConnection account = null)
    {
        if (SyncEventHub.IsSynchronizing())
        {
            ShowErrorMessage(Resources.messageSynchronizationsIsInProgress);
            return;
        }

        UpdateRepository wizard = new UpdateRepository(account);
        wizard.ShowDialog(MainControlView().Owner);
    }

    /// <summary>
    /// Opens the creation wizard for a backup plan type. The checks run in this order: trial
    /// expiry, feature support, optional precheck, then creating the plan and wizard. The
    /// registration table is rebuilt on every call, so the feature flags are read fresh each time.
    /// </summary>
    public static void OpenPlanDialog(System.Type planType, params object[] args)
    {
        var types = new Dictionary<Type, PlanDialogRegistration>();
        types.Add(typeof(TorbeRo.Backup.Engine.Plan.Plan), new PlanDialogRegistration { DialogType = typeof(BackupPlanWizard), Initializer = InitializeBackupPlanWizard });
        types.Add(typeof(BackupDatabasePlan), new PlanDialogRegistration { DialogType = typeof(BackupDatabasePlanWizard), IsSupported = FeatureFlags.IsSqlServerSupported(), NotSupportedFormType = typeof(NotSupportedForm)});
        types.Add(typeof(BackupExchangePlan), new PlanDialogRegistration { DialogType = typeof(BackupExchangeWizard), IsSupported = FeatureFlags.IsExchangeServerSupported(), NotSupportedFormType = typeof(NotSupportedExchange)});
        types.Add(typeof(BackupSystemImagePlan), new PlanDialogRegistration { DialogType = typeof(CreateSystemImagePlanWizard), IsSupported = FeatureFlags.IsSystemImageSupported(), NotSupportedFormType = typeof(NotSupportedSystemState), Precheck = CheckIfSystemImageApplicable});
        
        types.Add(typeof(CloudBackupPlan), new PlanDialogRegistration { DialogType = typeof(CreateCloudBackupPlanWizard) });
        types.Add(typeof(Cloud2CloudBackupPlan), new PlanDialogRegistration {DialogType = typeof (CloudToCloudBackupPlanWizard)});
        types.Add(typeof(BackupVirtualMachinesESXiPlan), new PlanDialogRegistration { DialogType = typeof(VMwareBackupPlanWizard), IsSupported = FeatureFlags.IsVmWareSupported(), NotSupportedFormType = typeof(NotSupportedVMware) });

        // The indexer throws KeyNotFoundException for a type with no registration, for example any
        // restore plan type.
        var type = types[planType];

        if (EditionInfo.IsTrialExceeded())
        {
            TrialExpired.Show(MainControlView().Owner);
        }
        else if (type.IsSupported.HasValue && !type.IsSupported.Value)
        {
            // Each NotSupportedFormType must derive from NotSupportedForm and have a parameterless
            // constructor, or the cast or the creation fails.
            NotSupportedForm frm = (NotSupportedForm)Activator.CreateInstance(type.NotSupportedFormType);
            frm.MyInitializeComponents();
            System.Media.SystemSounds.Asterisk.Play();
            frm.ShowDialog(MainControlView().Owner);
        }
        else if (type.Precheck != null && !type.Precheck())
        {
        }
        else
        {
            // The plan type needs a parameterless constructor, and the wizard type a constructor
            // that takes the plan.
            BaseBackupPlan plan = (BaseBackupPlan) Activator.CreateInstance(planType);
            BackupPlanWizardBase wizard = (BackupPlanWizardBase) Activator.CreateInstance(type.DialogType, plan);

            // Only the file backup registration has an initializer; it may switch the wizard to
            // local backup from args.
            if(type.Initializer != null)
                type.Initializer(wizard, args);

            if (wizard.ShowWizard(MainControlView().Owner) != DialogResult.OK)
                return;

            // The new plan is looked up in the cached backup list; if it is not found, the run is
            // skipped and an error is logged.
            if (wizard.RunBackupNow)
            {
                var plan2 = BackupPlanFactory().FindPlanItem(wizard.Plan) as OverviewPlanPresenter;
                if (plan2 != null)
                {
                    plan2.StartPlan(MainControlView().Owner, false, false);
                }
                else
                {
                    Log.Error2(Resources.strBackupWasNotRun);
                }
            }

            // The tab switches after any OK, whether or not the plan was started.
            SwitchTab(MainControlTab.BackupPlans);
        }
    }

    /// <summary>
    /// Confirms, deletes the selected versions in a progress dialog, reports the outcome and
    /// refreshes the version view. The worker reads the list and the shared DeletionProgress field.
    /// </summary>
    public static void DeleteSelectedVersions(List<BackupEntity> selectedItems)
    {
        ConsoleDatabases.SuppressBackupRepositoryRefresh(false);

        // An empty selection only shows a notice; selectedItems[0] below needs at least one item.
        if (selectedItems.Count == 0)
        {
            MessageBox.Show(MainControlView().Owner, Resources.strNoItemsSelected, ProductTitle(), MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }

        // A single stored version whose Label() array is not empty has those entries added to the
        // selection, and their count appears in the confirmation text.
        if (selectedItems.Count == 1 && selectedItems[0] is StoredVersion && ((StoredVersion)selectedItems[0]).Label().Length > 0)
        {
            StoredVersion[] dependants = ((StoredVersion)selectedItems[0]).Label();
            // The caller's list is changed in place, so the caller sees the added versions
            // afterwards.
            selectedItems.AddRange(dependants);

            DialogResult result = MessageBox.Show(MainControlView().Owner,
                                    string.Format(Resources.strDoYouWantToDeleteVersionWithDependants, dependants.Length),
                                    ProductTitle(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            // Button2 makes No the default answer, so pressing Enter does not delete.
            if (result != DialogResult.Yes)
                return;
        }
        else
        {
            if (MessageBox.Show(MainControlView().Owner,
                                Resources.strDoYouWantToDeleteAllItems,
                                ProductTitle(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;
        }

        try
        {
            // The first item's connection names the storage in the summary, even when the
            // selection spans several databases.
            var conn = selectedItems[0].Database.GetConnection();
            DeletionProgress = new TorbeRo.Backup.Console.Dialogs.ProgressForm();
            DeletionProgress.Text = ProductTitle();
            DeletionProgress.DoWork = delete_WorkerOnDoWork;
            DeletionProgress.Argument = selectedItems;
            DeletionProgress.UpdateProgress(0, Resources.strInitializing);
            DialogResult res = DeletionProgress.ShowProgress(MainControlView().Owner);

            // Cancel shows a notice. Otherwise an Exception result shows its message, an int
            // result is the deleted count, and any other result reports zero.
            if (res == DialogResult.Cancel)
                MessageBox.Show(MainControlView().Owner, Resources.strOperationWasCancelled, ProductTitle(), MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
            {
                if (DeletionProgress.Result is Exception)
                    MessageBox.Show(MainControlView().Owner, ((Exception)DeletionProgress.Result).Message, ProductTitle(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {
                    int deletedCount = 0;
                    if (DeletionProgress.Result is int)
                        deletedCount = (int)DeletionProgress.Result;
                    MessageBox.Show(MainControlView().Owner,
                                    string.Format(Resources.strFilesRemovedFromStorage, deletedCount,
                                                  conn.CloudStorageDisplayName), ProductTitle(), MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);
                }
            }
        }
        finally
        {
            // Clearing the field makes versionsDeleter_Progress ignore late events from the
            // deletion queue.
            DeletionProgress = null;
        }

        // The refresh runs after success, cancellation and error alike, but not when an exception
        // escapes.
        MainControlView().versionControlPage.RefreshSelectedFolder();
    }

    /// <summary>
    /// Shows the deleted-files dialog for a plan and, if the user changed anything, raises
    /// DeletedFilesChanged with the dialog as sender and the plan's ConnectionID. Errors are logged
    /// and shown.
    /// </summary>
    public static void ShowDeletedFiles(Plan plan)
    {
        try
        {
            TorbeRo.Backup.Console.Dialogs.DeletedFiles dlg = new TorbeRo.Backup.Console.Dialogs.DeletedFiles(plan);
            dlg.ShowDialog(MainControlView().Owner);
            if (dlg.SomeActionHappened)
            {
                if (DeletedFilesChanged != null)
                    DeletedFilesChanged(dlg, new StatusEventArgs<Guid>(plan.ConnectionID));
            }
        }
        catch (Exception ex)
        {
            Log.ErrorWithException(Resources.strFailedToReadDeletedFileList, ex);
            ShowError(ex);
        }
    }

    /// <summary>
    /// Walks the selection breadth-first and groups the versions by database, then deletes each
    /// group with its own queue while polling for cancellation. For example, a folder with two
    /// files of three versions each and one subfolder adds six versions and queues the subfolder.
    /// </summary>
    private static void delete_WorkerOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
    {
        int deletedCount = 0;
        Queue<BackupEntity> needToSearch = new Queue<BackupEntity>((List<BackupEntity>)doWorkEventArgs.Argument);
        Dictionary<DatabaseBase, List<StoredVersion>> connectionsToRemove = new Dictionary<DatabaseBase, List<StoredVersion>>();

        while (needToSearch.Count > 0)
        {
            BackupEntity item = needToSearch.Dequeue();
            // A bucket is created for every database seen, even if nothing is added to it, so that
            // database still gets a deletion pass.
            if (!connectionsToRemove.ContainsKey(item.Database))
            {
                connectionsToRemove.Add(item.Database, new List<StoredVersion>());
            }

            // Loads folder children first when they are not loaded and filenames are not
            // encrypted; item.Database must be a CloudHistoryDatabase for this cast.
            if ((item is FolderNode) && !((CloudHistoryDatabase)item.Database).IsEncryptFilenames && !((FolderNode)item).CanLoad)
            {
                ((FolderNode)item).GetAllChildren();
            }

            // Stored versions go in directly, version lists add all their versions, and folders
            // add their files' versions and queue their subfolders; other item types add nothing.
            if (item is StoredVersion)
            {
                connectionsToRemove[item.Database].Add((StoredVersion)item);
            }
            else if (item is BackupVersionList)
            {
                // add versions to list of 
                if (((BackupVersionList)item).GetVersions().Count > 0)
                    connectionsToRemove[item.Database].AddRange(((BackupVersionList)item).GetVersions());
                else
                    Log.ErrorFormat4(Resources.strOperationWasCancelled, item.Path);
            }
            else if (item is FolderNode)
            {
                // add versions to list of 
                foreach (BackupVersionList items in ((FolderNode)item).GetFiles())
                    connectionsToRemove[item.Database].AddRange(items.GetVersions());

                // add sub items to scan and delete batch
                foreach (FolderNode newItem in ((FolderNode)item).GetFolders())
                    needToSearch.Enqueue(newItem);
            }
        }
        if (connectionsToRemove.Count > 0)
        {
            try
            {
                // foreach casts each DatabaseBase key to BackupPlan (CloudHistoryDatabase), and a
                // key of another type throws InvalidCastException.
                foreach (BackupPlan storage in connectionsToRemove.Keys)
                {
                    storageDeleter = storage;
                    // The using block disposes each queue; the static field lets the UI-side
                    // progress handler read the active one.
                    using (versionsDeleter = new CloudOperationManager(storage))
                    {
                        versionsDeleter.Progress += versionsDeleter_Progress;
                        versionsDeleter.DeleteFilesFromVersions(storage.Account, connectionsToRemove[storage]);

                        // Polls every 500 ms until the queue stops; once the user cancels,
                        // CancelDelete is called on every poll.
                        while (versionsDeleter.IsExecuting())
                        {
                            if (DeletionProgress.Cancelled)
                            {
                                versionsDeleter.CancelDelete();
                            }
                            System.Threading.Thread.Sleep(500);
                        }

                        // Counts add up across databases, for example 4 in one and 3 in another
                        // gives 7.
                        deletedCount += versionsDeleter.CountDeleted();
                        // A non-null ErrorAmount replaces Result; with several databases the last
                        // non-null one is kept.
                        if (versionsDeleter.ErrorAmount != null)
                            doWorkEventArgs.Result = versionsDeleter.ErrorAmount;
                    }
                }
            }
            finally
            {
                versionsDeleter = null;
            }
        }
        // The count becomes the result only when no error was recorded.
        if (doWorkEventArgs.Result == null)
            doWorkEventArgs.Result = deletedCount;
    }

    /// <summary>
    /// Moves queue progress onto the dialog's UI thread and shows either a cancelling message or
    /// deleted and total counts.
    /// </summary>
    static void versionsDeleter_Progress(object sender, EventArgs e)
    {
        try
        {
            if (DeletionProgress == null || DeletionProgress.Disposing)
                return;

            if (DeletionProgress.InvokeRequired)
            {
                // Invoke re-enters this handler on the UI thread and blocks the queue's thread
                // until the update is done.
                DeletionProgress.Invoke(
                     new EventHandler(versionsDeleter_Progress),
                     new object[] { sender, e }
                     );
            }
            else
            {
                if (versionsDeleter != null)
                {
                    if (DeletionProgress.Cancelled)
                    {
                        DeletionProgress.UpdateProgress(versionsDeleter.GetProgress(), Resources.strCancelling);
                    }
                    else
                    {
                        string message = string.Format(Resources.strDeletingFilesAndVersionsWithProgress,
                                                        versionsDeleter.CountDeleted(), versionsDeleter.TotalToDelete());
                        DeletionProgress.UpdateProgress(versionsDeleter.GetProgress(), message);
                    }
                }
            }
        }
        catch
        { }
    }

    /// <summary>
    /// Shows the inner exception's message when there is one, one level deep; for a Task's
    /// AggregateException that is the message of its first inner exception.
    /// </summary>
    public static void ShowError(Exception ex)
    {
        string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
        ShowErrorMessage(message);
    }

    public static void ShowErrorFor(IWin32Window owner, Exception ex)
    {
        string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
        ShowErrorMessageFor(owner, message);
    }

    /// <summary>
    /// The box is owned by the main control's Owner and titled with the product name.
    /// </summary>
    public static void ShowErrorMessage(string message)
    {
        MessageBox.Show(MainControlView().Owner, message, ProductTitle(), MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    public static void ShowErrorMessageFor(IWin32Window owner, string message)
    {
        MessageBox.Show(owner, message, ProductTitle(), MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    /// <summary>
    /// Opens the restore wizard with no selection; DateTime.MaxValue makes RestoreSelection choose
    /// the latest version.
    /// </summary>
    public static void RestoreLatest()
    {
        RestoreSelection(null, DateTime.MaxValue, RestorePlanType.Default);
    }

    /// <summary>
    /// Opens the restore wizard for an existing restore plan
    /// </summary>
    /// <param name="plan">Restore plan to edit</param>
    public static void RunRestorePlan(BaseRestorePlan plan)
    {
        try
        {
            // An unknown connection leaves templates null, and the wizard is opened without it.
            BaseConnection account = EngineSettings.Instance.GetAccountByID(plan.ConnectionID);
            BackupPlan templates = null;
            if (account != null)
            {
                templates = new BackupPlan(account, true, false);
            }

            RestoreWizard wizard = new RestorePlanWizard(templates, plan, null);
            if (wizard.ShowWizard(MainControlView().Owner) != DialogResult.OK)
                return;

            if (wizard.RunBackupNow)
            {
                PlanPresenter plan2 = RestorePlanFactory.FindPlanItem(wizard.Plan);
                if (plan2 != null)
                {
                    plan2.StartPlan(MainControlView().Owner, false, false);
                }
                else
                {
                    Log.Error2(Resources.strBackupWasNotRun);
                }
            }

            SwitchTab(MainControlTab.RestorePlans);
        }
        catch(Exception ex )
        {
            // Failures are only logged; the user sees no message.
            Log.ErrorWithException(Resources.strErrorInRestoreWizard, ex);
        }
    }

    /// <summary>
    /// Opens the restore wizard for the selected storage items
    /// </summary>
    /// <param name="selectedItems">Item to restore</param>
    /// <param name="restorePoint"></param>
    /// <param name="restorePlanType"></param>
    public static void RestoreSelection(List<BackupEntity> selectedItems, DateTime restorePoint, RestorePlanType restorePlanType)
    {
        // The wizard is not opened while a synchronization is running.
        if (SyncEventHub.IsSynchronizing())
        {
            ShowErrorMessage(Resources.messageSynchronizationsIsInProgress);
            return;
        }

        try
        {
            BrowserContext account = null; 

            // The first selected item's database stands for the whole selection.
            if (selectedItems != null && selectedItems.Count > 0)
            {
                account = selectedItems[0].Database;
            }

            RestoreWizard wizard;

            // An empty or null selection opens the plain wizard with a null database.
            if (selectedItems == null || selectedItems.Count == 0)
            {
                wizard = new RestoreWizard(account);
            }
            else
            {
                //restoring from storage
                RestorePlan plan = new RestorePlan();
                // Stored versions are restored by path and modification time; version lists and
                // folders by path; any other item type is skipped.
                foreach (BackupEntity item in selectedItems)
                {
                    if (item is StoredVersion)
                        plan.Versions.Add(new VersionInfo(item.GetPath(), ((StoredVersion)item).ModifyDateUTC));
                    else if (item is BackupVersionList)
                        plan.Items.Add(item.Path);
                    else if (item is FolderNode) 
                        plan.Items.Add(item.Path);
                }
                wizard = new RestorePlanWizard(account, plan, null);
            }

            wizard.SetPointInTime(restorePoint);

            // DateTime.MaxValue marks "latest"; any other value restores the version at that point
            // in time.
            if (restorePoint == DateTime.MaxValue)
                wizard.SetRestoreType(RestoreType.LatestVersion);
            else
                wizard.SetRestoreType(RestoreType.Specific);

            // Default keeps the wizard's own data type; any other value overrides it.
            if (restorePlanType != RestorePlanType.Default)
                wizard.SetPlanDataType(restorePlanType);

            if (wizard.ShowWizard(MainControlView().Owner) != DialogResult.OK)
                return;

            if (wizard.RunBackupNow)
            {
                PlanPresenter plan2 = RestorePlanFactory.FindPlanItem(wizard.Plan);
                if (plan2 != null)
                {
                    plan2.StartPlan(MainControlView().Owner, false, false);
                }
                else
                {
                    Log.Error2(Resources.strBackupWasNotRun);
                }
            }

            SwitchTab(MainControlTab.RestorePlans);
        }
        catch (Exception ex)
        {
            Log.ErrorWithException(Resources.strErrorInRestoreWizard, ex);
        }
    }

    /// <summary>
    /// Opens a restore wizard prefilled from a backup plan, choosing the factory by plan type. A
    /// missing account or an unsupported type throws, and the catch below only logs it.
    /// </summary>
    public static void RunPlanRestore(BasePlan plan)
    {
        if (SyncEventHub.IsSynchronizing())
        {
            ShowErrorMessage(Resources.messageSynchronizationsIsInProgress);
            return;
        }

        try
        {
            BaseConnection account = EngineSettings.Instance.GetAccountByID(plan.ConnectionID);
            if (account == null)
                throw new Exception(Resources.strAccountNotSetted);

            BackupPlan templates = new BackupPlan(account, true, false);
            RestoreWizard wizard;
            // The type checks run in this order, so the first matching type decides the wizard.
            if (plan is Plan)
            {
                wizard = CreateRestoreFromPlan((Plan)plan, templates);
            }
            else if (plan is BackupExchangePlan)
            {
                wizard = CreateRestoreFromExchange(((BackupExchangePlan)plan), templates);
            }
            else if (plan is BackupSystemImagePlan)
            {
                wizard = CreateRestoreFromSystemImage(((BackupSystemImagePlan)plan), templates);
            }
            else if (plan is BackupDatabasePlan)
            {
                wizard = CreateRestoreFromDatabase((BackupDatabasePlan)plan, templates);
            }
            else if (plan is BackupVirtualMachinesESXiPlan)
            {
                wizard = CreateRestoreFromEsxi((BackupVirtualMachinesESXiPlan)plan, templates);
            }
            else
                throw new NotSupportedException("Not implemened");

            if (wizard.ShowWizard(MainControlView().Owner) != DialogResult.OK)
                return;

            if (wizard.RunBackupNow)
            {
                PlanPresenter plan2 = RestorePlanFactory.FindPlanItem(wizard.Plan);
                if (plan2 != null)
                {
                    plan2.StartPlan(MainControlView().Owner, false, false);
                }
                else
                {
                    Log.Error2(Resources.strBackupWasNotRun);
                }
            }

            SwitchTab(MainControlTab.RestorePlans);
        }
        catch (Exception ex)
        {
            Log.ErrorWithException(Resources.strErrorInRestoreWizard, ex);
        }
    }

    /// <summary>
    /// Restores the plan's item paths with trailing separators removed, for example "C:\Data\"
    /// becomes "C:\Data".
    /// </summary>
    public static RestorePlanWizard CreateRestoreFromPlan(Plan plan, BackupPlan connection)
    {
        RestorePlan bPlan = new RestorePlan();
        bPlan.Items.AddRange(plan.Items.Select(i => i.Path.TrimEnd('\\', '/')));
        return new RestorePlanWizard(connection, bPlan, plan);
    }

    public static RestorePlanWizard CreateRestoreFromExchange(BackupExchangePlan plan, BackupPlan connection)
    {
        BackupExchangePlan eplan = plan;
        RestorePlan planExchange;

        planExchange = new RestorePlan();
        planExchange.RestorePlanType = RestorePlanType.Default;
        // Each database path is built from the instance name and database name with
        // GetNtPathFromStripByInstanceType, then mapped through GetLocalPathFromHistory.
        planExchange.Items.AddRange(eplan.Databases.Select(database => HistoryPathHelper.GetLocalPathFromHistory(FilePathHelperEx.GetNtPathFromStripByInstanceType(true, eplan.InstanceName, database.Name))));

        return new RestorePlanWizard(connection, planExchange, eplan);
    }

    public static RestorePlanWizard CreateRestoreFromSystemImage(BackupSystemImagePlan plan, BackupPlan connection)
    {
        var bPlan = new RestorePlan();

        // Only SystemStateOnly maps to a system state restore; every other kind maps to bare
        // metal.
        if (plan.SystemImageBackupKind == SystemImageBackupKinds.SystemStateOnly)
            bPlan.RestorePlanType = RestorePlanType.SystemState;
        else
            bPlan.RestorePlanType = RestorePlanType.BareMetal;

        return new RestorePlanWizard(connection, bPlan, plan);
    }

    /// <summary>
    /// Copies the instance and credentials and adds one database entry per backed-up name, all
    /// aimed at the same instance.
    /// </summary>
    public static RestorePlanWizard CreateRestoreFromDatabase(BackupDatabasePlan plan, BackupPlan connection)
    {
        var bPlan = new RestoreDatabasePlan();
        bPlan.DestinationInstanceName = plan.InstanceName;
        bPlan.WindowsAuthentication = plan.WindowsAuthentication;
        bPlan.UserName = plan.UserName;
        bPlan.Password = plan.Password;
        bPlan.RestorePlanType = RestorePlanType.Sql;
        foreach (string db in plan.Databases)
        {
            var eRestore = new RestoreDatabase();
            eRestore.DatabaseName = db;
            eRestore.InstanceName = plan.InstanceName;
            ((IMssqlDatabaseSelection)bPlan).Databases.Add(eRestore);
        }

        return new RestorePlanWizard(connection, bPlan, plan);
    }

    public static RestorePlanWizard CreateRestoreFromEsxi(BackupVirtualMachinesESXiPlan plan, BackupPlan connection)
    {
        var bPlan = new RestoreVirtualMachinesESXiPlan();
        ((IVirtualMachineSelection)bPlan).VirtualMachines.AddRange(plan.VirtualMachines.Select(m => new RestoredVirtualMachine(plan.Host, m)));

        return new RestorePlanWizard(connection, bPlan, plan);
    }

    /// <summary>
    /// Opens the online help
    /// </summary>
    public static void RefreshView()
    {
        // Opens the online help; a failure is logged and not shown to the user.
        try
        {
            MainControlView().OpenOnlineHelp();
        }
        catch (Exception ex)
        {
            Log.ErrorWithException(Resources.couldNotOpenUserGuide, ex);
        }
    }

    /// <summary>
    /// Opens the online web access site
    /// </summary>
    public static void OpenOnlineWebAccess()
    {
        try
        {
            // A failure is logged under the user-guide message and not shown to the user.
            MainControlView().OpenUrl(EngineSettings.OnlineWebAccessSite);
        }
        catch (Exception ex)
        {
            Log.ErrorWithException(Resources.couldNotOpenUserGuide, ex);
        }
    }

    /// <summary>
    /// Executes when user need to manage their account
    /// </summary>
    /// <param name="type">Type of cloud computing</param>
    public static void ShowStorageAccount(CloudType type)
    {
        try
        {
            // Security gateway accounts have their own dialog; every other type opens the storage
            // account list on that type's tab, owned by the control's form.
            if (type == CloudType.SecurityGateway)
            {
                SecurityGatewayAccount ccount = new SecurityGatewayAccount();
                ccount.ShowDialog(MainControlView().Owner);
            }
            else
            {
                TorbeRo.Backup.Console.Dialogs.Account.StorageAccounts accounts = new TorbeRo.Backup.Console.Dialogs.Account.StorageAccounts();
                accounts.SelectCloudTab(type);
                accounts.ShowDialog(MainControlView().FindForm());
            }
        }
        catch (Exception ex)
        {
            Log.ErrorWithException(Resources.strErrorInAccountManagement, ex);
            ShowError(ex);
        }
    }

    public static void SwitchTab(MainControlTab tab)
    {
        MainControlView().SelectTab(tab);
    }

    public static void SelectHistoryPlan(PlanPresenter plan)
    {
        MainControlView().historyPage.SelectedPlan = plan;
    }

    public static void ShowHistoryPlan(PlanPresenter plan)
    {
        MainControlView().historyPage.ForceSelectedPlanReread(plan);
    }

    public static string ProductTitle()
    {
        return EngineSettings.ProductName;
    }

    #region Database Import

    /// <summary>
    /// Without import settings the status is reported as Failed; otherwise it is read by the import
    /// JobID.
    /// </summary>
    public static ImportStatus GetImportStatus(Plan plan)
    {
        if (plan.ImportSettings == null)
        {
            Log.Error2(Resources.strNoInportInformation);
            return ImportStatus.Failed;
        }

        return SqliteDatabaseAccessor.BaseDatabaseUtil.GetImportStatus(plan.ImportSettings.JobID);
    }

    /// <summary>
    /// Without import settings DateTime.MaxValue is returned in place of a date.
    /// </summary>
    public static DateTime GetImportTime(Plan plan)
    {
        if (plan.ImportSettings == null)
        {
            Log.Error2(Resources.strNoInportInformation);
            return DateTime.MaxValue;
        }

        return SqliteDatabaseAccessor.BaseDatabaseUtil.GetLastImportDate(plan.ImportSettings.JobID);
    }


    public static void SetImportStatus(Plan plan, ImportStatus state)
    {
        if (plan.ImportSettings == null)
        {
            Log.Error2(Resources.CAV_31_Error__PLAN_HAS_NOT_IMPORT_SETTINGS_);
            return;
        }

        // Stores the new status under the job ID, then clears only an import error from the plan's
        // status.
        SqliteDatabaseAccessor.BaseDatabaseUtil.InsertImportStatus(plan.ImportSettings.JobID, state);

        // Other kinds of error stay in place; only an ImportError is cleared, and the status is
        // saved as Creation.
        if (plan.Status != null && plan.Status.Error is ImportError)
        {
            plan.Status.Error = null;
            plan.Status.Save(ExecutionStatus.Creation);
        }
    }

    #endregion

    #region Quota

    /// <summary>
    /// Scans the accounts in order and wraps the match in a new CloudHistoryDatabase on every call;
    /// returns null when no ID matches.
    /// </summary>
    public static BackupPlan FindConnection(Guid accountId)
    {
        foreach (BaseConnection account in EngineSettings.Instance.Accounts)
        {
            if (accountId == account.ID)
                return new BackupPlan(account, true, false);
        }

        return null;
    }

    /// <summary>
    /// Fills each estimate with the matching versions and hands it to action. An unknown connection
    /// is logged, and action is never called.
    /// </summary>
    public static void ForEachRetentionEstimate(Guid connectionId, List<RetentionEstimate> needToFind,
                                                Action<RetentionEstimate> action)
    {
        BackupPlan connection = FindConnection(connectionId);

        if (connection == null)
        {
            Log.Error2(Resources.strCouldNotFindAccount);
            return;
        }

        // The locally deleted files are read once and every estimate gets the same list; files kept
        // from deletion (keep-all) are skipped.
        List<BackupVersionList> currentBucketCloudSizes = connection.GetAllSizes();

        foreach (RetentionEstimate fileRule in needToFind)
        {
            foreach (BackupVersionList size in currentBucketCloudSizes)
            {
                if (size.IsKeepAll)
                    continue;

                // AddVersion keeps only versions whose history path belongs to the estimate's
                // plan.
                fileRule.AddVersion(size);
            }

            // action runs once per estimate in list order, even when nothing matched, in which
            // case HasVersions is false.
            action(fileRule);
        }
    }

    /// <summary>
    /// assume that plan was not running
    /// </summary>
    public static Dictionary<BackupVersionList, TimeSpan> GetVersionExpiry(Plan plan, bool twoDays)
    {
        Dictionary<BackupVersionList, TimeSpan> timeLeft = new Dictionary<BackupVersionList, TimeSpan>();

        // When deletion of locally deleted files is off, the result is empty.
        if (!plan.DeleteCloudVersionIfDeletedLocally) //check if version deletion is enabled for current plan
            return timeLeft;

        BackupPlan connection = FindConnection(plan.ConnectionID);

        if (connection == null)
        {
            Log.Error2(Resources.strCouldNotFindAccount);
            return timeLeft;
        }

        List<BackupVersionList> sizes = connection.GetAllSizes();

        foreach (BackupVersionList size in sizes)
        {
            // Only versions under the plan's paths are included.
            if (plan.IsPathBelongsToPlan(size.HistoryPath, true))
            {
                DateTime lastModify = size.ExpirationTime;
                // Time left equals the local deletion date plus the retention days minus now, e.g.
                // deleted 10 days ago with 30 days retention gives about 20 days; it turns
                // negative once overdue.
                TimeSpan lastModifyInterval = lastModify.AddDays(plan.DeleteIfDeletedLocallyAfter).Subtract(DateTime.Now);

                // A version list met again keeps the smaller, sooner interval.
                if (timeLeft.ContainsKey(size))
                {
                    if (lastModifyInterval < timeLeft[size])
                        timeLeft[size] = lastModifyInterval;
                }
                else
                {
                    // Files kept from deletion (keep-all) are left out unless twoDays is true.
                    if (!size.IsKeepAll || twoDays)
                        timeLeft.Add(size, lastModifyInterval);
                }
            }
        }

        return timeLeft;
    }

    /// <summary>
    /// Releases the license after a confirmation and returns true only on success. Unregistered
    /// copies, a No answer, a failed status and any exception all return false; the last two show
    /// an error.
    /// </summary>
    public static bool ReleaseLicense(IWin32Window owner, string message)
    {
        if (!EditionInfo.IsRegistered())
        {
            Log.Error2(Resources.strTrialVersionReleaseMessage);
            return false;
        }
            
        // A null or empty message falls back to the standard release prompt.
        if (string.IsNullOrEmpty(message))
            message = Resources.strReleaseLicenseMessage;

        if (MessageBox.Show(owner, message, Resources.strReleasingLicenseCaption, 
            MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            return false;

        try
        {
            JobStatus status = EditionInfo.ReleaseKey();

            // NoProductRelatedToBrand counts as success along with Success.
            if (status == JobStatus.Success || status == JobStatus.NoProductRelatedToBrand)
            {
                return true;
            }

            MessageBox.Show(owner, string.Format(Resources.strReleasingLicenseError, AppSettingsStore.GetLastErrorMessage()), Resources.strReleasingLicenseCaption, 
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        catch (Exception ex)
        {
            Log.ErrorWithException(Resources.strMessageBoxReleasingLicense, ex);
            MessageBox.Show(owner, ex.Message, Resources.strReleasingLicenseCaption, 
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        return false;
    }

    #endregion

    #region Support

    /// <summary>
    /// Registers the event log source of the product if it is missing
    /// </summary>
    public static void EnsureEventSource()
    {
        Log.Info2(Resources.strOpeningSupport);
        // The event source is created under the product name only if it does not exist, so
        // repeated calls do nothing more.
        if (!System.Diagnostics.EventLog.SourceExists(EngineSettings.ProductName))
        {
            System.Diagnostics.EventLog.CreateEventSource(EngineSettings.ProductName, Resources.strSupportPageName);
        }
    }

    /// <summary>
    /// Offers to reuse an existing backup path found in the bucket when an account is being
    /// created. It runs only if the setting allows it, the account is not yet registered, and the
    /// bucket holds paths not used by other matching accounts.
    /// </summary>
    public static void OfferRecoverBackupPaths(IWin32Window owner, string backupPath, BaseConnection account)
    {
        if (!AppSettingsStore.GetConsoleSettings().ShowRecoverDialogOnAccountCreation)
            return;

        if (EngineSettings.Instance.GetAccountByID(account.ID) != null)
            return; //console settings already configured

        // A null or empty list means no plan configuration exists in the bucket, so nothing is
        // offered.
        string[] backup = account.GetAllBackupPaths(account.Bucket);if (backup == null || backup.Length == 0) //current bucket don't have plan configuration
            return;

        List<string> backupPaths = new List<string>(backup);

        //extract used backups path (excluding current account)
        foreach (BaseConnection anotherAccount in EngineSettings.Instance.Accounts)
        {
            if (anotherAccount.ID == account.ID)
                continue;

            // The clone takes this account's BackupPath so that IsEqual compares everything except
            // the path.
            var cloned = anotherAccount.Clone();
            cloned.BackupPath = account.BackupPath;
            if (cloned.IsEqual(account))
            {
                if (backupPaths.Contains(anotherAccount.BackupPath))
                    backupPaths.Remove(anotherAccount.BackupPath);
            }
        }

        // For example, with bucket paths A and B, another matching account on A and this account
        // on C, only B is offered; if C were already listed, no dialog appears.
        if (backupPaths.Count > 0 && !backupPaths.Contains(account.BackupPath))
        {
            var dlg = new TorbeRo.Backup.Console.Dialogs.AccountCreateEventForm(account.BackupPath, backupPaths.ToArray());
            dlg.Text = backupPath;
            if (dlg.ShowDialog(owner) == DialogResult.OK)
            {
                // With IgnorePlanConfigurationFiles set, the account keeps its current path.
                if(!dlg.IgnorePlanConfigurationFiles)
                    account.BackupPath = dlg.SelectedBackupPath;

                // "Don't ask again" is saved whichever choice was made.
                if (dlg.NotAskAnyMore)
                {
                    AppSettingsStore.GetConsoleSettings().ShowRecoverDialogOnAccountCreation = false;
                    AppSettingsStore.SaveConsoleSettings();
                }
            }
        }
    }

    #endregion

    public static void ShowGlacierArchiveSettings()
    {
        try
        {
            ArchiveToGlacierSettings archivingToGlacierDlg = new ArchiveToGlacierSettings();
            // Failures are only logged.
            archivingToGlacierDlg.ShowDialog(MainControlView().Owner);
        }
        catch (Exception e)
        {
            Log.ErrorWithException(Resources.strErrorInArchivingToGlacierWizard, e);
        }
    }

    public static void RefreshVersionControl()
    {
        MainControlView().versionControlPage.RefreshAll(null);
    }

    /// <summary>
    /// The argument is the owner window handle boxed as an IntPtr; the elevated call uses it as the
    /// owner of its prompt.
    /// </summary>
    private static void CheckServiceInstalledAsync(object o)
    {
        if (ButtonStyler.IsElevationRequired())
        {
            if (!UacElevation.CheckServiceRegistered((IntPtr)o))
                return;
        }
        else
        {
            AccountPrivileges.CheckServiceRegistered(true);
        }
    }

    /// <summary>
    /// Runs on the UI scheduler only when the task faulted; t.Exception is an AggregateException,
    /// so its first inner message is shown.
    /// </summary>
    private static void ConsoleEngine_OnError(Task t)
    {
        Log.ErrorWithException(Resources.strErrorOnCheckTask, t.Exception);
        ShowError(t.Exception);
    }

    /// <summary>
    /// Runs after every outcome and polls the service state again.
    /// </summary>
    private static void ConsoleEngine_OnBefore(Task t)
    {
        ConsoleToolTip2Callback(null);
    }

    private static void UninstallServiceAsync(object o)
    {
        if (ButtonStyler.IsElevationRequired())
        {
            if (!UacElevation.UninstallService((IntPtr)o))
                return;
        }
        else
        {
            AccountPrivileges.UninstallService(true);
        }
    }

    private static void RemoveService_OnError(Task t)
    {
        Log.ErrorWithException(Resources.strErrorOnUninstallService, t.Exception);
        ShowError(t.Exception);
    }

    private static void RemoveService_OnBefore(Task t)
    {
        ConsoleToolTip2Callback(null);
    }

    private static void CheckAndStartTrayIfClosedAsync(object o)
    {
        if (ButtonStyler.IsElevationRequired())
        {
            if (!UacElevation.CheckAndStartTrayIfClosed((IntPtr)o))
                return;
        }
        else
        {
            AccountPrivileges.CheckAndStartTrayIfClosed();
        }
    }

    private static void CheckAndStartTrayIfClosedOnError(Task t)
    {
        Log.ErrorWithException(Resources.strErrorOnStartTray, t.Exception);
        ShowError(t.Exception);
    }

    private static void CheckAndStartTrayIfClosedOnBefore(Task t)
    {
        ConsoleToolTip2Callback(null);
    }

    /// <summary>
    /// Ignores null or empty args and a non-bool first argument; the cast to BackupPlanWizard holds
    /// because only the file backup registration uses this initializer.
    /// </summary>
    private static void InitializeBackupPlanWizard(BackupPlanWizardBase wizard, object[] args)
    {
        if (args == null)
            return;

        if (args.Length < 1)
            return;

        if (args[0] is bool)
            ((BackupPlanWizard)wizard).SetLocalBackup((bool)args[0]);
    }

    /// <summary>
    /// Shows the error without an owner window and returns false, which stops OpenPlanDialog before
    /// a plan is created.
    /// </summary>
    private static bool CheckIfSystemImageApplicable()
    {
        if (!ProcessorInfo.IsVssSupported())
        {
            MessageBox.Show(Resources.ConsoleEngine_OpenBackupSystemWizard_This_feature_requires_Windows_Server_2008_or_higher_, ProductTitle(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        return true;
    }

    /// <summary>
    /// One entry per backup plan type in OpenPlanDialog; a null IsSupported means no feature check,
    /// and null delegates are skipped.
    /// </summary>
    private class PlanDialogRegistration
    {
        public Type DialogType;
        public Type NotSupportedFormType;
        public PlanPrecheck Precheck;
        public PlanDialogInitializer Initializer;
        public Boolean? IsSupported = null;
    }

    /// <summary>
    /// Collects the time left before deletion for a plan's versions and lazily derives the soonest
    /// value and how many fall within one day of it. The results are cached at the first read, so
    /// versions added later are not counted.
    /// </summary>
    public class RetentionEstimate
    {
        private readonly Plan plan;

        private bool counted = false;
        private TimeSpan minTimeLeft;
        private int countExpired;
        private List<TimeSpan> currentFileGroupItems;
        private object tag;

        public RetentionEstimate(Plan plan)
        {
            this.plan = plan;
            this.currentFileGroupItems = new List<TimeSpan>();
        }

        /// <summary>
        /// For example, values of 5 h and 30 h give a shortest of 5 h and a one-day limit of 29 h,
        /// so one value counts; values of -2 days, 5 h and 30 h give a shortest of zero, because
        /// negatives are clamped, and two values count.
        /// </summary>
        private void CountProperties()
        {
            // With no values both results are zero.
            if (this.currentFileGroupItems.Count == 0)
            {
                minTimeLeft = TimeSpan.Zero;
                countExpired = 0;
            }
            else
            {
                minTimeLeft = TimeSpan.MaxValue;
                foreach (TimeSpan t in currentFileGroupItems)
                {
                    if (t < minTimeLeft)
                    {
                        if (t < TimeSpan.Zero)
                            minTimeLeft = TimeSpan.Zero;
                        else
                            minTimeLeft = t;
                    }
                }

                TimeSpan lastDay = minTimeLeft.Add(TimeSpan.FromDays(1));
                foreach (TimeSpan t in currentFileGroupItems)
                {
                    if (t < lastDay)
                        countExpired++;
                }
            }

            counted = true;
        }

        public void AddVersion(BackupVersionList item)
        {
            if (plan.IsPathBelongsToPlan(item.HistoryPath, true))
            {
                DateTime lastModify = item.ExpirationTime;
                // Same formula as GetVersionExpiry: expiration time plus the plan's retention days
                // minus now, negative once overdue.
                TimeSpan lastModify2 = lastModify.AddDays(plan.DeleteIfDeletedLocallyAfter).Subtract(DateTime.Now);
                this.currentFileGroupItems.Add(lastModify2);
            }
        }

        /// <summary>
        /// The first read triggers CountProperties; later reads return the cached value.
        /// </summary>
        public TimeSpan Shortest
        {
            get
            {
                if (!counted)
                    CountProperties();

                return minTimeLeft;
            }
        }

        /// <summary>
        /// Counts values within one day of Shortest, computed on first read like Shortest.
        /// </summary>
        public int CountWithinDay
        {
            get
            {
                if (!counted)
                    CountProperties();

                return countExpired;
            }
        }

        /// <summary>
        /// Reads the list directly, so it reflects versions added after the cached values were
        /// computed.
        /// </summary>
        public bool HasVersions
        {
            get { return currentFileGroupItems.Count > 0; }
        }

        /// <summary>
        /// Opaque caller data that this class never reads.
        /// </summary>
        public object Tag
        {
            get { return this.tag; }
            set { this.tag = value; }
        }

        public void SetTag(object value) => Tag = value;
    }

    /// <summary>
    /// Returns false to stop OpenPlanDialog before any plan is created.
    /// </summary>
    public delegate bool PlanPrecheck();
    /// <summary>
    /// Receives the new wizard and the extra arguments passed to OpenPlanDialog.
    /// </summary>
    public delegate void PlanDialogInitializer(BackupPlanWizardBase wizard, params Object[] args);

    // The names the restore wizard and the overview page call.
    public static void AddSyncStateChanged(EventHandler<StatusEventArgs<Guid>> handler) => DeletedFilesChanged += handler;
    /// <summary>
    /// Handlers may run on the timer's thread-pool thread.
    /// </summary>
    public static void AddSyncStateChanged(EventHandler handler) => SyncStateChanged += handler;
    /// <summary>
    /// Forwards to ShowUpdateRepository, so the synchronization check applies here too.
    /// </summary>
    public static void A(TorbeRo.Backup.Engine.Cloud.Connection.BaseConnection account) => ShowUpdateRepository(account);
    /// <summary>
    /// Forwards to ShowErrorMessageFor with the given owner.
    /// </summary>
    public static void A(IWin32Window owner, string message) => ShowErrorMessageFor(owner, message);
}
