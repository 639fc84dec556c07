/*
 * Runs a Windows Forms wizard that collects restore settings page by page and then builds and
 * saves a restore plan. The constructor adds every page in a fixed order. Event handlers then
 * switch ShowStep on later pages as earlier choices change: storage account, data type, restore
 * type and run-once. SetConnection puts a browsing context in optionsStep, and later handlers read
 * its account, ownership flag and cloud type from it. When the progress page is left,
 * progressStep_BeforeStepChange copies every page's values into RestorePlan and saves it, first
 * replacing it with a plan of matching kind when needed; a failure cancels the move.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Wizard;
using TorbeRo.Backup.Console.Wizard.Common;
using TorbeRo.Backup.Console.Wizard.Restore;
using TorbeRo.Backup.Console.Properties;
using System.Linq;
using TorbeRo.Backup.Console.Wizard.VMWareBackup;
using TorbeRo.Backup.Engine.Plan.VM;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.WindowsServer;
using PlanStore = PlanRepository;
using BackupPlan = CloudHistoryDatabase;
using BrowserContext = DatabaseBase;
using SystemImageCatalog = SystemImageBackupCatalog;
using SqlInstanceLoader = BackupRoot2;

public class RestoreWizard : BackupPlanWizardBase
{
    #region Steps
    /// <summary>
    /// Each page field is assigned once in the constructor; several start hidden and are shown or
    /// hidden later by restoreTypeStep_RestoreTypeChanged and dataTypeStep_ShowStepChanged.
    /// </summary>
    protected readonly RestorePlanName PlanNameStep;
    protected readonly DataTypeStep DataTypeChoice;
    /// <summary>
    /// Holds the restore type and point in time; its RestoreTypeChanged and AfterStepChanged events
    /// decide which kind-specific pages are shown.
    /// </summary>
    protected readonly RestoreTypeStep PointInTimeSelector;
    /// <summary>
    /// Its SelectedInstance feeds the database pages and is written into database plans on save.
    /// </summary>
    protected readonly SqlServerLoginStep SqlInstanceSelector;
    /// <summary>
    /// Supplies Host, VMInstanceWrapper and the login values that the virtual machine pages and the
    /// saved plan read.
    /// </summary>
    protected readonly SelectHost VMwareHostSelector;
    /// <summary>
    /// Holds the checked items, versions, databases or virtual machines that the destination,
    /// database and virtual machine pages read and the plan stores.
    /// </summary>
    protected readonly Source SourceSelector;
    protected readonly Destination DestinationSelector;
    protected readonly DatabasesToRestore DatabaseSelector;
    protected readonly VirtualMachinesToRestore VirtualMachineSelector;
    protected readonly DatabaseRestoreOptions DatabaseOptions;
    protected readonly RestoreVMwareOptions VMwareOptions;
    protected readonly DatabaseFilesRestoreOptions DatabaseFileOptions;
    protected readonly Encryption EncryptionPage;
    protected readonly RestoreScheduleStep SchedulePage;
    protected readonly SmartRestoreStep SmartRestorePage;
    protected readonly Progress ProgressPage;
    #endregion
    /// <summary>
    /// When true, the data type page stays hidden, SkipGlacierFiles keeps its loaded value, and the
    /// source page is pre-checked from RestorePlan.
    /// </summary>
    protected bool IsEditingPlan;
    /// <summary>
    /// When set, its name is added to the summary on the progress page.
    /// </summary>
    protected BasePlan ExistingBackupPlan;

    /// <summary>
    /// Read once when the welcome page's AfterStepChanged fires, and cleared right after.
    /// </summary>
    protected bool IsPlanNameStepPending;
    /// <summary>
    /// The plan that is filled and saved; progressStep_BeforeStepChange may replace it with a new
    /// instance of the chosen kind.
    /// </summary>
    protected BaseRestorePlan RestorePlan;

    /// <summary>
    /// DateTime.MaxValue stands for no point in time, so the selector keeps whatever value it
    /// already has.
    /// </summary>
    public void SetPointInTime(DateTime pointInTime)
    {
        if (pointInTime == DateTime.MaxValue)
        {
            return;
        }

        PointInTimeSelector.PointInTime = pointInTime;
    }

    /// <summary>
    /// The wizard reads this value back through GetRestoreType when it shows pages and builds the
    /// plan.
    /// </summary>
    public void SetRestoreType(RestoreType restoreType)
    {
        PointInTimeSelector.SetRestoreType(restoreType);
    }

    /// <summary>
    /// Forces the data type page visible even if UpdateAllowFlags hid it; a later storage change
    /// runs UpdateAllowFlags again and can reset ShowStep.
    /// </summary>
    public void SetPlanDataType(RestorePlanType planType)
    {
        DataTypeChoice.TypeOfData = planType;
        DataTypeChoice.ShowStep = true;
    }

    /// <summary>
    /// Starts with a new file restore plan, so the schedule and smart restore pages get that plan's
    /// initial values.
    /// </summary>
    public RestoreWizard(BrowserContext owner)
        : this(owner, new RestorePlan())
    {
    }

    /// <summary>
    /// Pages are added in the order the wizard shows them. ShowStep values set here are only
    /// starting points that the handlers change.
    /// </summary>
    public RestoreWizard(BrowserContext owner, BaseRestorePlan restorePlan)
    {
        this.RestorePlan = restorePlan;

        wizardForm.Text = Resources.strRestoreWizard;

        wizardForm.Closing += OnWizardClosing;

        welcomeStep.Title = Resources.strRestoreWelcomeTitle;
        welcomeStep.Description = Resources.strRestoreWelcomeDescription;
        welcomeStep.Picture = Resources.BackupWelcome;
        welcomeStep.AfterStepChanged += welcomeStep_AfterStepChanged;
        wizardForm.AddStep(welcomeStep);

        // The account comes from the owner when one is given. If there is no owner, or its account
        // ID is not found in settings, the default storage account is used instead.
        BaseConnection account = null;
        if (owner != null)
        {
            account = EngineSettings.Instance.GetAccountByID(owner.Account.ID);
            // Builds optionsStep now, so UpdateAllowFlags at the end of the constructor can query
            // catalogs for this account.
            SetConnection(owner.Account);
        }

        if (account == null)
        {
            account = EngineSettings.Instance.GetAccountByID(AppSettingsStore.GetDefaultConnection().DefaultStorageAccount);
            // Clearing the flag means leaving the welcome page follows the normal page order.
            IsPlanNameStepPending = false;
        }

        // The account page is added only when IsWaWs is on and no accounts exist. Its save and
        // completion handlers set the connection and move on past it.
        if (FeatureFlags.IsWaWs() && EngineSettings.Instance.Accounts.Count == 0)
        {
            accountStep = new SGAccount();
            accountStep.Description = Resources.strRestoreSelectStorageDescription;
            accountStep.OnCompleted += OnWAWSAccountCompleted;
            accountStep.BeforeStepChange += SaveWAWSAccount;
            wizardForm.AddStep(accountStep);
        }

        storageStep = new SelectStorage();
        storageStep.Description = Resources.strRestoreSelectStorageDescription;
        storageStep.Connection = account;
        // StorageChanged and BeforeStepChange both rebuild optionsStep and the allow flags, so
        // leaving the page applies the current selection even if no change event fired.
        storageStep.AddStorageChanged(storageStep_StorageChanged);
        storageStep.BeforeStepChange += storageStep_BeforeStepChange;
        wizardForm.AddStep(storageStep);

        PlanNameStep = new RestorePlanName();
        PlanNameStep.BeforeStepChange += planNameStep_BeforeStepChange;
        wizardForm.AddStep(PlanNameStep);

        DataTypeChoice = new DataTypeStep();
        DataTypeChoice.ShowStepChanged += dataTypeStep_ShowStepChanged;
        wizardForm.AddStep(DataTypeChoice);

        PointInTimeSelector = new RestoreTypeStep();
        PointInTimeSelector.RestoreTypeChanged += restoreTypeStep_RestoreTypeChanged;
        PointInTimeSelector.AfterStepChanged += restoreTypeStep_AfterStepChanged;
        wizardForm.AddStep(PointInTimeSelector);

        // Hidden until the restore type handler sees the Database data type.
        SqlInstanceSelector = new SqlServerLoginStep();
        SqlInstanceSelector.RestoreMode = true;
        SqlInstanceSelector.ShowStep = false;
        wizardForm.AddStep(SqlInstanceSelector);

        // Hidden until the data type is VirtualMachinesEsxi.
        VMwareHostSelector = new SelectHost { IsRestoreMode = true };
        VMwareHostSelector.ShowStep = false;
        wizardForm.AddStep(VMwareHostSelector);

        SourceSelector = new Source();
        SourceSelector.AfterStepChanged += sourceStep_AfterStepChanged;
        wizardForm.AddStep(SourceSelector);

        DestinationSelector = new Destination();
        DestinationSelector.AfterStepChanged += destinationStep_AfterStepChanged;
        DestinationSelector.BeforeStepChange += destinationStep_BeforeStepChange;
        wizardForm.AddStep(DestinationSelector);

        DatabaseSelector = new DatabasesToRestore();
        DatabaseSelector.AfterStepChanged += databaseRestoreStep_AfterStepChanged;
        DatabaseSelector.ShowStep = false;
        wizardForm.AddStep(DatabaseSelector);

        VirtualMachineSelector = new VirtualMachinesToRestore();
        VirtualMachineSelector.AfterStepChanged += virtualMachinesRestoreStep_AfterStepChanged;
        VirtualMachineSelector.ShowStep = false;
        wizardForm.AddStep(VirtualMachineSelector);

        DatabaseOptions = new DatabaseRestoreOptions();
        DatabaseOptions.AfterStepChanged += databaseRestoreOptionsStep_AfterStepChanged;
        DatabaseOptions.ShowStep = false;
        wizardForm.AddStep(DatabaseOptions);

        VMwareOptions = new RestoreVMwareOptions();
        VMwareOptions.AfterStepChanged += restoreVMwareOptionsStep_AfterStepChanged;
        VMwareOptions.ShowStep = false;
        wizardForm.AddStep(VMwareOptions);

        DatabaseFileOptions = new DatabaseFilesRestoreOptions();
        DatabaseFileOptions.AfterStepChanged += databaseFilesRestoreOptionStep_AfterStepChanged;
        DatabaseFileOptions.ShowStep = false;
        wizardForm.AddStep(DatabaseFileOptions);

        EncryptionPage = new Encryption();
        EncryptionPage.Description = Resources.strRestoreEncryptionDescription;
        EncryptionPage.CheckBoxText = Resources.strRestoreEncryptionCheckboxText;
        wizardForm.AddStep(EncryptionPage);

        SchedulePage = new RestoreScheduleStep();
        // The schedule and smart restore pages start from the passed plan's values, so an edited
        // plan shows its stored settings.
        SchedulePage.ScheduleObject = restorePlan.Schedule;
        SchedulePage.ForceMissed = restorePlan.ForceMissedSchedule;
        wizardForm.AddStep(SchedulePage);

        SmartRestorePage = new SmartRestoreStep();
        SmartRestorePage.LimitRestore = restorePlan.LimitRestore;
        SmartRestorePage.PeakRetrievalRate = restorePlan.PeakRetrievalRateLimit;

        // optionsStep exists here only when an owner was passed. Otherwise the page keeps its
        // default visibility until a storage is chosen.
        if (optionsStep != null)
        {
            SmartRestorePage.ShowStep = optionsStep.Account.IsRestoreLimitRequired;
        }

        SmartRestorePage.AfterStepChanged += smartRestoreStep_AfterStepChanged;

        wizardForm.AddStep(SmartRestorePage);

        // Works on a Clone() of the global notification settings. The plan's notification objects
        // are copied back only on save, and only if the page is shown.
        notificationStep = new EventLogFailureNotificationStep
                               {
                                   NotificationSettings = (GlobalNotificationSettings)EngineSettings.Instance.NotificationSettings.Clone(),
                                   NotificationObject = Plan.Notification,
                                   IsSupportGenerateDetailedReport = false,
                                   WindowsEventLogNotificationSettings = Plan.WindowsEventLogNotification,
                                   ShowStep = true
                               };

        wizardForm.AddStep(notificationStep);

        ProgressPage = new Progress();
        ProgressPage.AfterStepChanged += progressStep_AfterStepChanged;
        ProgressPage.BeforeStepChange += progressStep_BeforeStepChange;
        wizardForm.AddStep(ProgressPage);

        // The run-now checkbox starts unchecked; planNameStep_BeforeStepChange later sets both its
        // visibility and its state.
        finishStep.Title = Resources.strRestorePlanCreated;
        finishStep.Description = String.Empty;
        finishStep.Checked = false;
        finishStep.CheckBoxText = Resources.strRunRestoreNow;
        finishStep.BeforeStepChange += OnWizardFinished;
        wizardForm.AddStep(finishStep);

        // Must run after all pages exist, because it writes the allow flags and visibility of
        // DataTypeChoice.
        UpdateAllowFlags();
    }


    /// <summary>
    /// Returns the current RestorePlan; progressStep_BeforeStepChange may swap this instance before
    /// saving.
    /// </summary>
    protected override BasePlan GetPlan()
    {
        return RestorePlan;
    }

    #region Private methods

    /// <summary>
    /// Replaces optionsStep with a new browsing context for the account. Local browsing follows
    /// IsBrowseLocalMachine; filtering, mapped drives, cloud browsing and the context menu are off.
    /// Every caller reads optionsStep.Account right after this.
    /// </summary>
    private void SetConnection(BaseConnection account)
    {
        optionsStep = new BackupPlan(account, true, false)
                       {
                           AllowFilter = false,
                           AllowLocal = FeatureFlags.IsBrowseLocalMachine(),
                           AllowLocalMapDrive = false,
                           AllowCloud = false,
                           ContextMenuActivated = false
                       };
    }
    
    protected static RestoreType GetRestoreType(BaseRestorePlan plan)
    {
        return plan.RestoreType;
    }

    /// <summary>
    /// Each data kind is allowed when its feature flag is on. When a connection is known and its
    /// catalog loads with a list, that list decides instead. Example: the Windows Server flag is on
    /// and the catalog holds only VolumeBasedSnapshot items, so allowBareMetal is true and
    /// allowSystemState is false. A null catalog or a null list keeps the flag-only result.
    /// </summary>
    void UpdateAllowFlags()
    {
        bool allowBareMetal = false;
        bool allowSystemState = false;
        if (FeatureFlags.IsWindowsServer())
        {
            allowBareMetal = true;
            allowSystemState = true;

            if (optionsStep != null)
            {
                SystemImageCatalog catalog = SystemImageCatalog.Get(optionsStep.Account, optionsStep.ConnectionOwner);
                if (catalog != null && catalog.ItemList != null)
                {
                    allowBareMetal = catalog.ItemList.Any(i => i.BackupKind == SystemImageBackupKinds.VolumeBasedSnapshot);
                    allowSystemState = catalog.ItemList.Any(i => i.BackupKind == SystemImageBackupKinds.ImageBasedSnapshot);
                }
            }
        }

        bool allowMSSQL = false;
        if (FeatureFlags.IsMSSQL())
        {
            allowMSSQL = true;
            if (optionsStep != null)
            {
                MssqlInstanceSource source = MssqlInstanceSource.GetInfo(optionsStep.Account, optionsStep.ConnectionOwner);
                if (source != null && source.ItemList != null)
                {
                    // An empty instance list turns the database kind off, even with the feature
                    // on.
                    allowMSSQL = source.ItemList.Count > 0;
                }
            }
        }

        bool allowVMware = false;
        if (FeatureFlags.IsVMWare())
        {
            allowVMware = true;

            if (optionsStep != null)
            {
                SqlInstanceLoader loader = SqlInstanceLoader.Get(optionsStep.Account, optionsStep.ConnectionOwner);
                if (loader != null && loader.ItemList != null)
                {
                    // Any item in this list allows the virtual machine kind; an empty list
                    // disallows it.
                    allowVMware = loader.ItemList.Any();
                }
            }
        }

        DataTypeChoice.AllowBareMetal = allowBareMetal;
        DataTypeChoice.AllowSystemState = allowSystemState;
        DataTypeChoice.AllowMSSQL = allowMSSQL;
        DataTypeChoice.AllowVMware = allowVMware;

        // When editing, the data type is fixed, so the page is hidden but the allow flags are
        // still updated.
        if (IsEditingPlan)
        {
            DataTypeChoice.ShowStep = false;
            return;
        }

        // With no kind allowed, the page is hidden and TypeOfData keeps its current value.
        DataTypeChoice.ShowStep = allowBareMetal || allowSystemState || allowMSSQL || allowVMware;
    }

    /// <summary>
    /// Jumps to the plan name page when that was requested. The flag is then cleared, so going back
    /// to the welcome page later does not jump again.
    /// </summary>
    void welcomeStep_AfterStepChanged(object sender, EventArgs e)
    {
        if (IsPlanNameStepPending)
        {
            wizardForm.SkipToStep(PlanNameStep);
        }

        IsPlanNameStepPending = false;
    }

    void SaveWAWSAccount(CancelEventArgs e)
    {
        // Moving on is always cancelled here; the page is left only by OnWAWSAccountCompleted
        // calling SkipToNextStep.
        e.Cancel = true;
        accountStep.Save();     
    }

    void OnWAWSAccountCompleted(object sender, EventArgs e)
    {
        // optionsStep must be rebuilt before IsRestoreLimitRequired is read; otherwise it would be
        // read from the previous context or a missing one.
        SetConnection(accountStep.Connection);

        SmartRestorePage.ShowStep = optionsStep.Account.IsRestoreLimitRequired;

        // Skip select account page
        wizardForm.SkipToNextStep();
    }

    void storageStep_StorageChanged(object sender, EventArgs e)
    {
        // A null connection leaves optionsStep and the allow flags as they were.
        if (storageStep.Connection == null)
        {
            return;
        }

        SetConnection(storageStep.Connection);

        SmartRestorePage.ShowStep = optionsStep.Account.IsRestoreLimitRequired;
        
        UpdateAllowFlags();
    }

    void storageStep_BeforeStepChange(CancelEventArgs e)
    {
        // Reuses the change handler, passing the CancelEventArgs as plain EventArgs; the move is
        // never cancelled here.
        storageStep_StorageChanged(this, e);
    }

    void planNameStep_BeforeStepChange(CancelEventArgs e)
    {
        // A run-once restore has no schedule, so its schedule page is hidden. Editions reported by
        // IsRestoreViewOrRunOnly never see it either.
        SchedulePage.ShowStep = !PlanNameStep.IsRunRestoreOnce;

        if (EditionInfo.IsRestoreViewOrRunOnly())
        {
            SchedulePage.ShowStep = false;
        }

        // For a run-once restore the run-now checkbox is hidden but checked; otherwise it is shown
        // and unchecked.
        finishStep.ShowCheckBox = !PlanNameStep.IsRunRestoreOnce;
        finishStep.Checked = PlanNameStep.IsRunRestoreOnce;
    }

    void dataTypeStep_ShowStepChanged(object sender, EventArgs e)
    {
        // Showing the data type page changes nothing; hiding it also hides the instance and host
        // pages.
        if (DataTypeChoice.ShowStep)
        {
            return;
        }

        SqlInstanceSelector.ShowStep = false;
        VMwareHostSelector.ShowStep = false;
    }

    void restoreTypeStep_AfterStepChanged(object sender, EventArgs e)
    {
        // Manual selection is off for database, database-file and virtual machine restores.
        PointInTimeSelector.SetManualEnabled(DataTypeChoice.TypeOfData != RestorePlanType.Database &&
                                             DataTypeChoice.TypeOfData != RestorePlanType.DatabaseFiles &&
                                             DataTypeChoice.TypeOfData != RestorePlanType.VirtualMachinesEsxi);

        if (optionsStep != null)
        {
            // Extra options appear only for the AmazonS3CloudType cloud type. The restore type
            // handler also runs here, so the dependent pages match the data type chosen earlier
            // even if the restore type never changed.
            PointInTimeSelector.SetExtraOptionsVisible(optionsStep.Account.CloudType == Localization.ResourceKeys.AmazonS3CloudType());
            restoreTypeStep_RestoreTypeChanged(PointInTimeSelector, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Recomputes which kind-specific pages are shown from TypeOfData. Example: Database shows the
    /// instance, database and database options pages and hides the destination; Files, BareMetal
    /// and SystemState keep only the destination. The source page is shown in every case.
    /// </summary>
    void restoreTypeStep_RestoreTypeChanged(object sender, EventArgs e)
    {
        bool showInstance = false;
        bool showDatabases = false;
        bool showDatabaseFiles = false;
        bool showDestination = true;
        bool showVirtualMachines = false;

        if (DataTypeChoice.TypeOfData == RestorePlanType.Database)
        {
            showInstance = true;
            showDatabases = true;
            showDestination = false;
        }
        else if (DataTypeChoice.TypeOfData == RestorePlanType.DatabaseFiles)
        {
            showDatabaseFiles = true;
            showDestination = false;
        }
        else if (DataTypeChoice.TypeOfData == RestorePlanType.VirtualMachinesEsxi)
        {
            showVirtualMachines = true;
            showDestination = false;
        }

        SqlInstanceSelector.ShowStep = showInstance;
        DatabaseSelector.ShowStep = showDatabases;
        DatabaseOptions.ShowStep = showDatabases;
        DatabaseFileOptions.ShowStep = showDatabaseFiles;
        DestinationSelector.ShowStep = showDestination;
        // The host, machine list and virtual machine options pages share one flag.
        VMwareHostSelector.ShowStep = VirtualMachineSelector.ShowStep = VMwareOptions.ShowStep = showVirtualMachines;
        SourceSelector.ShowStep = true;

        // The smart restore page appears when RemoveOldVersions is set or the account uses
        // SmartRestoreCloudType. A new plan then defaults SkipGlacierFiles to true, while an
        // edited plan keeps its stored value.
        if (PointInTimeSelector.RemoveOldVersions || optionsStep.Account.CloudType == Localization.ResourceKeys.SmartRestoreCloudType())
        {
            SmartRestorePage.ShowStep = true;
            if (!IsEditingPlan)
            {
                SmartRestorePage.SkipGlacierFiles = true;
            }
        }
        else
        {
            SmartRestorePage.ShowStep = false;
        }
    }

    void sourceStep_AfterStepChanged(object sender, EventArgs e)
    {
        // Database, database-file and virtual machine restores browse with the file control;
        // bare-metal and system-state restores use the system-state control.
        switch (DataTypeChoice.TypeOfData)
        {
            case RestorePlanType.Files:
            case RestorePlanType.Database:
            case RestorePlanType.DatabaseFiles:
            case RestorePlanType.VirtualMachinesEsxi:
                SourceSelector.ControlType = Source.ControlKind.Files;
                break;
            case RestorePlanType.BareMetal:
            case RestorePlanType.SystemState:
                SourceSelector.ControlType = Source.ControlKind.SystemState;
                // Only a Specific restore type passes the chosen point in time to the system-state
                // browser.
                if (PointInTimeSelector.GetRestoreType() == RestoreType.Specific)
                {
                    SourceSelector.PointInTime = PointInTimeSelector.PointInTime;
                }
                break;
        }

        SourceSelector.Browser = optionsStep;

        // The stored selection is set before LoadItems runs. Each cast relies on RestorePlan being
        // the class that matches its RestorePlanType; the default branch covers file, bare-metal
        // and system-state plans.
        if (IsEditingPlan)
        {
            switch (RestorePlan.RestorePlanType)
            {
                case RestorePlanType.Database:
                case RestorePlanType.DatabaseFiles:
                    SourceSelector.CheckedMSSQLDatabases = ((IMssqlDatabaseSelection)RestorePlan).Data;
                    break;
                case RestorePlanType.VirtualMachinesEsxi:
                    SourceSelector.CheckedVirtualMachines = ((IVirtualMachineSelection)RestorePlan).VirtualMachines;
                    break;
                default:
                    SourceSelector.CheckedPlanItems = ((RestorePlan)RestorePlan).Items;
                    SourceSelector.CheckedPlanVersions = ((RestorePlan)RestorePlan).Versions;
                    SourceSelector.RestoreSourcePrefix = RestorePlan.RestoreSourcePrefix;
                    break;
            }
        }

        SourceSelector.RestoreType = PointInTimeSelector.GetRestoreType();
        SourceSelector.TypeOfData = DataTypeChoice.TypeOfData;
        SourceSelector.LoadItems();
    }

    void destinationStep_AfterStepChanged(object sender, EventArgs e)
    {
        // custom is true when optionsStep has no connection ownership. In that case the remote
        // warning is shown and the path checks are skipped.
        bool useOwnDestination = false;
        bool custom = !optionsStep.ConnectionOwner;

        if (!custom)
        {
            // Each checked item path is mapped to a history path. The first one of an unsupported
            // kind sets useOwnDestination and ends the loop.
            foreach (PlanItem planItem in SourceSelector.CheckedPlanItems)
            {
                if (!IsSupportedHistoryKind(HistoryPathHelper.GetHistoryPathFromLocal(planItem.Path, null, null)))
                {
                    useOwnDestination = true;
                    break;
                }
            }

            // Versions are checked only when no item has already set the flag and a version list
            // exists.
            if (!useOwnDestination && SourceSelector.CheckedPlanVersions != null)
            {
                foreach (VersionInfo versionInfo in SourceSelector.CheckedPlanVersions)
                {
                    if (!IsSupportedHistoryKind(HistoryPathHelper.GetHistoryPathFromLocal(versionInfo.Path, null, null)))
                    {
                        useOwnDestination = true;
                        break;
                    }
                }
            }
        }

        // Bare-metal and system-state data always set the flag, whatever the paths.
        if (DataTypeChoice.TypeOfData == RestorePlanType.BareMetal || DataTypeChoice.TypeOfData == RestorePlanType.SystemState)
        {
            useOwnDestination = true;
        }

        DestinationSelector.SetRemoteWarningVisible(custom);
        DestinationSelector.SetOriginalLocationEnabled(useOwnDestination);

    }
    
    /// <summary>
    /// Returns false for custom paths and for paths that start, ignoring case, with
    /// ExchangeFolderName, DatabaseFolderName or CloudFolderName; any other path counts as
    /// supported.
    /// </summary>
    bool IsSupportedHistoryKind(string basePath)
    {
        if (HistoryPathHelper.IsCustomPath(basePath)) { return false; }
        if (basePath.StartsWith(HistoryPathHelper.ExchangeFolderName, StringComparison.OrdinalIgnoreCase)) { return false; }
        if (basePath.StartsWith(HistoryPathHelper.DatabaseFolderName, StringComparison.OrdinalIgnoreCase)) { return false; }
        if (basePath.StartsWith(HistoryPathHelper.CloudFolderName, StringComparison.OrdinalIgnoreCase)) { return false; }

        return true;
        
    }

    void destinationStep_BeforeStepChange(CancelEventArgs e)
    {
        // The default path is saved first, even if the move is cancelled afterwards.
        if (DestinationSelector.SaveAsDefault)
        {
            DestinationSelector.SaveDefaultRestorePath();
        }

        // The prompt appears only when a specific path is used and it does not exist. No is the
        // default button, and answering No cancels the move.
        if (DestinationSelector.UseOriginalLocaiton || DestinationSelector.PathIsExist) return;

        if (DialogResult.No == MessageBox.Show(wizardForm, Resources.strCreateFolder, wizardForm.Text,
                                               MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
        {
            e.Cancel = true;
        }
    }

    /// <summary>
    /// Refreshes the databases checked on the source page and the instance from the login page
    /// whenever this step's AfterStepChanged fires, so changes made on earlier pages are picked up.
    /// </summary>
    void databaseRestoreStep_AfterStepChanged(object sender, EventArgs e)
    {
        DatabaseSelector.MSSQLDatabases = SourceSelector.CheckedMSSQLDatabases;
        DatabaseSelector.SQLInstance = SqlInstanceSelector.SelectedInstance;
    }

    void databaseRestoreOptionsStep_AfterStepChanged(object sender, EventArgs e)
    {
        DatabaseOptions.SQLInstance = SqlInstanceSelector.SelectedInstance;
    }

    void databaseFilesRestoreOptionStep_AfterStepChanged(object sender, EventArgs e)
    {

    }

    void virtualMachinesRestoreStep_AfterStepChanged(object sender, EventArgs e)
    {
        // Takes the machines checked on the source page, and the host and instance wrapper from
        // the host page.
        VirtualMachineSelector.VirtualMachines = SourceSelector.CheckedVirtualMachines;
        VirtualMachineSelector.Host = VMwareHostSelector.Host;
        VirtualMachineSelector.VMwareInstance = VMwareHostSelector.VMInstanceWrapper;
    }

    void restoreVMwareOptionsStep_AfterStepChanged(object sender, EventArgs e)
    {
        VMwareOptions.Host = VMwareHostSelector.Host;
        VMwareOptions.VMwareInstance = VMwareHostSelector.VMInstanceWrapper;
    }

    void smartRestoreStep_AfterStepChanged(object sender, EventArgs e)
    {
        // The option to skip Glacier files is shown only when the account's cloud type is
        // AmazonS3CloudType.
        SmartRestorePage.SkipGlacierFilesRadiobuttonVisisble = optionsStep.Account.CloudType == Localization.ResourceKeys.AmazonS3CloudType();
    }

    /// <summary>
    /// Builds the summary in wizard page order. Optional pages are listed only when ShowStep is
    /// true, while the plan name, restore type, encryption and schedule texts are always listed.
    /// Bucket and prefix lines are left out when IsWaWs is on.
    /// </summary>
    void progressStep_AfterStepChanged(object sender, EventArgs e)
    {
        var sb = new StringBuilder();
        sb.AppendLine(PlanNameStep.SummaryText);
        if (!FeatureFlags.IsWaWs())
        {
            sb.AppendFormat(Resources.strBucketName, storageStep.Connection.Bucket).AppendLine();
            sb.AppendFormat(Resources.strBackupPrefix, storageStep.Connection.BackupPath).AppendLine();
        }

        if (ExistingBackupPlan != null)
        {
            sb.AppendFormat(Resources.strRestoreBackupPlan, ExistingBackupPlan.Name).AppendLine();
        }

        sb.AppendLine(PointInTimeSelector.SummaryText);
        if (SourceSelector.ShowStep) sb.AppendLine(SourceSelector.SummaryText);
        if (DestinationSelector.ShowStep) sb.AppendLine(DestinationSelector.SummaryText);
        if (SqlInstanceSelector.ShowStep) sb.AppendLine(SqlInstanceSelector.SummaryText);
        if (VMwareHostSelector.ShowStep) sb.AppendLine(VMwareHostSelector.SummaryText);
        if (DatabaseSelector.ShowStep) sb.AppendLine(DatabaseSelector.SummaryText);
        if (VirtualMachineSelector.ShowStep) sb.AppendLine(VirtualMachineSelector.SummaryText);
        if (DatabaseOptions.ShowStep) sb.AppendLine(DatabaseOptions.SummaryText);
        if (VMwareOptions.ShowStep) sb.AppendLine(VMwareOptions.SummaryText);
        if (DatabaseFileOptions.ShowStep) sb.AppendLine(DatabaseFileOptions.SummaryText);
        sb.AppendLine(EncryptionPage.SummaryText);
        sb.AppendLine(SchedulePage.SummaryText);
        if (SmartRestorePage.ShowStep) sb.AppendLine(SmartRestorePage.SummaryText);
        if (notificationStep.ShowStep) sb.AppendLine(notificationStep.SummaryText);

        ProgressPage.Comment = Resources.strClickNextToCreateRestorePlan;
        ProgressPage.SummaryText = sb.ToString();
    }

    /// <summary>
    /// Builds and saves the plan when the progress page is left. Any exception is logged and shown,
    /// and it cancels the move, so the user stays on this page.
    /// </summary>
    void progressStep_BeforeStepChange(CancelEventArgs e)
    {
        try
        {
            // A new plan of the chosen kind replaces RestorePlan when there is none, or when the
            // data type page was shown with a kind different from the stored one. Values not
            // written below then start from the new instance's defaults. With the page hidden, the
            // current instance is kept.
            if (RestorePlan == null || (DataTypeChoice.ShowStep && RestorePlan.RestorePlanType != DataTypeChoice.TypeOfData))
            {
                switch (DataTypeChoice.TypeOfData)
                {
                    case RestorePlanType.Database: RestorePlan = new RestoreDatabasePlan(); break;
                    case RestorePlanType.DatabaseFiles: RestorePlan = new RestoreDatabaseFilesPlan(); break;
                    case RestorePlanType.VirtualMachinesEsxi: RestorePlan = new RestoreVirtualMachinesESXiPlan(); break;
                    default: RestorePlan = new RestorePlan(); break;
                }                        
            }

            // The source page's active browser takes priority; optionsStep is the fallback.
            BrowserContext browser = SourceSelector.GetActiveBrowser();

            if (browser == null)
            {
                browser = optionsStep;
            }

            RestorePlan.ConnectionID = browser.Account.ID;

            // Without connection ownership, the account's backup path becomes the source prefix;
            // with ownership, the prefix is cleared.
            if (!browser.ConnectionOwner)
            {
                RestorePlan.RestoreSourcePrefix = browser.Account.BackupPath;
            }
            else
            {
                RestorePlan.RestoreSourcePrefix = null;
            }

            RestorePlan.Name = PlanNameStep.PlanName;

            // Run-once plans are deleted when they complete, and their SavePlanInCloud value is
            // not touched; other plans are never deleted.
            if (PlanNameStep.IsRunRestoreOnce)
            {
                RestorePlan.DeletePlan = DeletePlan.Completed;
            }
            else
            {
                RestorePlan.SavePlanInCloud = PlanNameStep.SavePlanInCloud;
                RestorePlan.DeletePlan = DeletePlan.Never;
            }

            RestorePlan.RestorePlanType = DataTypeChoice.TypeOfData;
            RestorePlan.RestoreType = PointInTimeSelector.GetRestoreType();
            RestorePlan.PointInTime = PointInTimeSelector.PointInTime;

            // This first switch stores connection data: instance credentials, the checked database
            // files, or host credentials. Page options are added in the second switch.
            switch (RestorePlan.RestorePlanType)
            {
                case RestorePlanType.Database:
                    {
                        var dbPlan = (RestoreDatabasePlan)RestorePlan;

                        dbPlan.DestinationInstanceName = SqlInstanceSelector.SelectedInstance.InstanceName;
                        dbPlan.WindowsAuthentication = SqlInstanceSelector.SelectedInstance.WindowsAuthentication;
                        dbPlan.UserName = SqlInstanceSelector.SelectedInstance.UserName;
                        dbPlan.Password = SqlInstanceSelector.SelectedInstance.Password;

                        break;
                    }
                // For database files, the checked databases come from the source page; Database
                // plans take theirs from DatabaseSelector further down.
                case RestorePlanType.DatabaseFiles:
                    ((IMssqlDatabaseSelection)RestorePlan).Data = SourceSelector.CheckedMSSQLDatabases;
                    break;

                case RestorePlanType.VirtualMachinesEsxi:
                    var vMwarePlan = (IVirtualMachineSelection)RestorePlan;

                    vMwarePlan.Host = VMwareHostSelector.Server;
                    vMwarePlan.UserName = VMwareHostSelector.Login;
                    vMwarePlan.Password = VMwareHostSelector.Password;

                    break;

                default:
                    ((RestorePlan)RestorePlan).Items = SourceSelector.CheckedPlanItems;
                    ((RestorePlan)RestorePlan).Versions = SourceSelector.CheckedPlanVersions;
                    break;
            }

            // Bare-metal and system-state restores use the point in time picked in the source
            // browser, unless the latest version is requested. This overrides the value set above.
            if (DataTypeChoice.TypeOfData == RestorePlanType.BareMetal ||
                DataTypeChoice.TypeOfData == RestorePlanType.SystemState)
            {
                if (PointInTimeSelector.GetRestoreType() != RestoreType.LatestVersion)
                {
                    RestorePlan.PointInTime = SourceSelector.PointInTime;
                }
            }

            // Writes the options of the kind-specific pages into the matching plan class.
            switch (RestorePlan.RestorePlanType)
            {
                case RestorePlanType.Database:
                    {
                        ((IMssqlDatabaseSelection)RestorePlan).Data = DatabaseSelector.MSSQLDatabases;
                        ((RestoreDatabasePlan)RestorePlan).Overwrite = DatabaseSelector.Overwrite;
                        ((RestoreDatabasePlan)RestorePlan).DataPath = DatabaseOptions.DataFilePath;
                        ((RestoreDatabasePlan)RestorePlan).LogPath = DatabaseOptions.LogFilePath;
                        ((RestoreDatabasePlan)RestorePlan).FileMask = DatabaseOptions.FileNameTemplate;
                        ((RestoreDatabasePlan)RestorePlan).CloseConnection = DatabaseOptions.CloseExistingConnections;
                        break;
                    }
                case RestorePlanType.DatabaseFiles:
                    {
                        ((RestoreDatabaseFilesPlan)RestorePlan).Destination = DatabaseFileOptions.BackupFolder;
                        ((RestoreDatabaseFilesPlan)RestorePlan).CreateFolderForEachDatabase = DatabaseFileOptions.CreateFolderForDatabase;
                        ((RestoreDatabaseFilesPlan)RestorePlan).FileNameTemplate = DatabaseFileOptions.BackupFileTemplate;

                        break;
                    }
                case RestorePlanType.VirtualMachinesEsxi:
                    {
                        var plan = (IVirtualMachineSelection)RestorePlan;

                        plan.VirtualMachines = VirtualMachineSelector.VirtualMachines;
                        plan.Overwrite = VirtualMachineSelector.Overwrite;
                        ((RestoreVirtualMachinesESXiPlan)RestorePlan).Datastore = VMwareOptions.Datastore;
                        plan.RestoreBehavior = VMwareOptions.VMRestoreBehavior;
                        plan.PowerOnAfterRestore = VMwareOptions.PowerOnAfterRestore;
                        break;
                    }
                default:
                    {
                        ((RestorePlan)RestorePlan).Destination = DestinationSelector.Path;
                        ((RestorePlan)RestorePlan).RestoreToOriginalLocation = DestinationSelector.UseOriginalLocaiton;
                        ((RestorePlan)RestorePlan).SkipExistingFiles = !DestinationSelector.OverwriteExistedFiles;
                        ((RestorePlan)RestorePlan).OnlyNewFiles = DestinationSelector.RestoreOnlyNewFiles;
                        break;
                    }
            }

            RestorePlan.UseEncryption = EncryptionPage.EncryptionIsEnabled;
            RestorePlan.EncryptionPassword = EncryptionPage.Password;

            // A hidden schedule page, as with run-once plans or view-or-run-only editions,
            // disables the plan's existing schedule object and turns off sync and forced missed
            // runs.
            if (SchedulePage.ShowStep)
            {
                RestorePlan.Schedule = SchedulePage.ScheduleObject;
                RestorePlan.SyncBeforeRun = SchedulePage.IsSynchronizeRepository;
                RestorePlan.ForceMissedSchedule = SchedulePage.ForceMissed;
            }
            else
            {
                RestorePlan.Schedule.Enabled = false;
                RestorePlan.SyncBeforeRun = false;
                RestorePlan.ForceMissedSchedule = false;
            }

            // Without RemoveOldVersions and for other cloud types, LimitRestore is forced on with
            // a zero peak rate. Otherwise a visible smart restore page supplies both values; a
            // hidden one turns LimitRestore off and leaves the rate as it was.
            if (!PointInTimeSelector.RemoveOldVersions && browser.Account.CloudType != Localization.ResourceKeys.SmartRestoreCloudType())
            {
                RestorePlan.LimitRestore = true;
                RestorePlan.PeakRetrievalRateLimit = 0L;
            }
            else if (SmartRestorePage.ShowStep)
            {
                RestorePlan.LimitRestore = SmartRestorePage.LimitRestore;
                RestorePlan.PeakRetrievalRateLimit = SmartRestorePage.PeakRetrievalRate;
            }
            else
            {
                RestorePlan.LimitRestore = false;
            }

            // Notification settings reach the plan only when that page is shown.
            if (notificationStep.ShowStep)
            {
                Plan.Notification = notificationStep.NotificationObject;
                Plan.WindowsEventLogNotification = notificationStep.WindowsEventLogNotificationSettings;
            }

            // Saving happens before RememberPassword, so if the save throws, the password is not
            // remembered.
            PlanStore.Save(RestorePlan);

            VMwareHostSelector.RememberPassword();
        }
        catch (Exception exc)
        {
            Log.ErrorWithException(Localization.ResourceKeys.RestorePlanSaveError(), exc);

            MessageBox.Show(exc.Message, wizardForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            e.Cancel = true;
        }


    }

    /// <summary>
    /// While the progress page runs, closing is always cancelled; answering Yes only disables the
    /// Cancel button. On the last step ShowExitMessage is turned off before the form closes.
    /// </summary>
    void OnWizardClosing(object sender, CancelEventArgs e)
    {
        if (ProgressPage.IsRunning)
        {
            DialogResult dr = MessageBox.Show(wizardForm, Resources.strDoYouWantStopRestoring, wizardForm.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            if (dr == DialogResult.Yes)
            {
                wizardForm.ButtonCancelEnabled = false;
            }

            e.Cancel = true;
            return;
        }

        if (wizardForm.IsLastStep)
        {
            wizardForm.ShowExitMessage = false;
        }
    }

    #endregion
}
