using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TorbeRo.Backup.Console;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Utils.Schedule;
using TorbeRo.Wizard;
using Xunit;

// The backup plan wizards as the main window offers them, driven step by step on the window's thread.
public partial class BackupPlanWizardTests : IClassFixture<BackupPlanWizardTests.MainWindow>, IDisposable
{
    private readonly string folder;
    private readonly Form main;

    // One main window for the class, on a thread of its own as the console's start opens it behind
    // the licence gate, over one settings folder; it is closed when done, so that its message loop ends
    // and the runner can exit.
    public sealed class MainWindow : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "console-wizards-" + Guid.NewGuid().ToString("N"));
        public readonly Form Form;
        // The window thread's own marshalling: a control's Invoke runs the call on the caller's
        // thread while the control has no handle (Mono), and a page made there never gets its calls.
        public static SynchronizationContext Context;
        private readonly string previousFolder = EngineSettings.DefaultSettingsFolder;

        public MainWindow()
        {
            EngineSettings.DefaultSettingsFolder = Directory.CreateDirectory(Path.Combine(Folder, "settings")).FullName + "/";
            MethodInfo run = typeof(ConsoleForm).Assembly.GetType("Launcher", true).GetMethod("RunMainForm", BindingFlags.Static | BindingFlags.NonPublic);
            var ui = new Thread(() =>
            {
                Context = new WindowsFormsSynchronizationContext();
                ConsoleActions.SetMainControlView(null);
                PlanRepository.ReloadPlans();
                run.Invoke(null, null);
            }) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Form = WaitFor<ConsoleForm>();
        }

        public void Dispose()
        {
            Form.Invoke(new MethodInvoker(Form.Close));
            EngineSettings.DefaultSettingsFolder = previousFolder;
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    public BackupPlanWizardTests(MainWindow window)
    {
        folder = Directory.CreateDirectory(Path.Combine(window.Folder, Guid.NewGuid().ToString("N"))).FullName;
        main = window.Form;
    }

    public void Dispose()
    {
        foreach (BaseWizardForm wizard in Application.OpenForms.OfType<BaseWizardForm>().ToArray())
            wizard.Invoke(new MethodInvoker(() => { wizard.ShowExitMessage = false; wizard.Close(); }));
    }

    // The overview's "backup plan" link: a local folder account, a plan name, a source folder ticked
    // in the tree, a date to run, an e-mail for reports; Finish writes the plan file with them.
    [Fact]
    public void FileBackupWizardSavesThePlanWithItsSourceAndAccount()
    {
        string source = Directory.CreateDirectory(Path.Combine(folder, "source")).FullName;
        File.WriteAllText(Path.Combine(source, "notes.txt"), "Ada");
        var account = new FileSystemConnection { DisplayName = "Ada disk", Path = Directory.CreateDirectory(Path.Combine(folder, "storage")).FullName };
        // on the window's thread, as the account dialog adds it: the pages follow the settings
        Ui(() => EngineSettings.Instance.AddBackupAccount(account));
        Control overview = Ui(() => Controls(main).First(c => c.GetType().Name == "OverviewPage"));
        MainWindow.Context.Post(_ => Handler(overview, "lnkBackupPlan_LinkClicked"), null);

        BaseWizardForm wizard = Next(Next(null, "Welcome"), "SelectStorage");
        Ui(() => Controls(Controls(wizard.CurrentStep).First(c => c.Name == "FS")).OfType<RadioButton>().Single().PerformClick());
        Next(wizard, "PlanNameStep");
        Ui(() => Field<TextBox>(wizard.CurrentStep, "txtPlanName").Text = "Ada documents");
        Next(wizard, "BackupModeFolderBrowser");
        Next(wizard, "BackupSource");
        TreeView tree = Ui(() => Controls(wizard.CurrentStep).OfType<TreeView>().Single());
        TreeNode node = null;
        foreach (string name in new[] { "" }.Concat(source.Split('/').Skip(1)))
        {
            TreeNodeCollection nodes = node == null ? tree.Nodes : node.Nodes;
            for (DateTime end = DateTime.Now.AddSeconds(10); Ui(() => (node = nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == name)) == null) && DateTime.Now < end; )
                Thread.Sleep(100);
            Assert.True(node != null, "no folder " + name + " in the tree");
            Ui(node.Expand);
        }
        // the space bar ticks the selected folder, as the tree's key handler does
        Ui(() => { tree.SelectedNode = node; Handler(tree.Parent, "NavigateTreeKeyDown", tree, new KeyEventArgs(Keys.Space)); });
        Next(wizard, "FilesForBackup");
        Next(wizard, "FilesForCompress");
        Next(wizard, "Purge");
        DateTime runAt = ScheduleAndNotify(Next(wizard, "Schedule"), "PrePostActions");

        var plan = Assert.IsType<Plan>(Directory.GetFiles(EngineSettings.DefaultSettingsFolder, "*.plan").Select(PlanRepository.LoadPlan).Single(p => p.Name == "Ada documents"));
        Assert.Equal(account.ID, plan.ConnectionID);
        Assert.Equal(source, Assert.Single(plan.Items).Path);
        Assert.Equal(runAt, plan.Schedule.OnceDate);
        Assert.True(plan.Notification.SendNotification);
    }

    // A files plan saved while the main window is open reaches the plans page; its Edit link opens the
    // edit wizard on the plan's account, name and source folder.
    [Fact]
    public void EditReopensAFilesPlanWithItsValues()
    {
        string source = Directory.CreateDirectory(Path.Combine(folder, "source")).FullName;
        var account = new FileSystemConnection { DisplayName = "Ada photo disk", Path = Directory.CreateDirectory(Path.Combine(folder, "storage")).FullName };
        var plan = new Plan { Name = "Ada photos" };
        plan.Items.Add(new PlanItem(source));
        BaseWizardForm wizard = EditFromPlansPage(account, plan);
        Assert.Equal(account.ID, Ui(() => ((TorbeRo.Backup.Console.Wizard.Common.SelectStorage)wizard.CurrentStep).Connection.ID));
        Next(wizard, "PlanNameStep");
        Assert.Equal(plan.Name, Ui(() => Field<TextBox>(wizard.CurrentStep, "txtPlanName").Text));
        Next(wizard, "BackupModeFolderBrowser");
        Next(wizard, "BackupSource");
        var step = (TorbeRo.Backup.Console.Wizard.CreateBackupPlan.BackupSource)Ui(() => wizard.CurrentStep);
        string selected = null;
        for (DateTime end = DateTime.Now.AddSeconds(10); selected != source && DateTime.Now < end; Thread.Sleep(200))
            selected = Ui(() => string.Join(";", step.SelectedItems.Select(i => i.Path)));
        Assert.Equal(source, selected);
    }

    // Ticking and unticking a file in the source tree keeps the plan's folder under the file's
    // sibling folder whose name starts with the file's (report; reports/2019, not opened in the tree).
    [Fact]
    public void UntickingAFileKeepsTheSavedFolderOfItsSibling()
    {
        string source = Directory.CreateDirectory(Path.Combine(folder, "source")).FullName;
        File.WriteAllText(Path.Combine(source, "report"), "Ada");
        string saved = Directory.CreateDirectory(Path.Combine(source, "reports", "2019")).FullName;
        var account = new FileSystemConnection { DisplayName = "Ada report disk", Path = Directory.CreateDirectory(Path.Combine(folder, "storage")).FullName };
        var plan = new Plan { Name = "Ada reports" };
        plan.Items.Add(new PlanItem(saved));
        BaseWizardForm wizard = Next(Next(Next(EditFromPlansPage(account, plan), "PlanNameStep"), "BackupModeFolderBrowser"), "BackupSource");
        TreeView tree = Ui(() => Controls(wizard.CurrentStep).OfType<TreeView>().Single());
        TreeNode node = null;
        foreach (string name in new[] { "" }.Concat(source.Split('/').Skip(1)).Concat(new[] { "report" }))
        {
            TreeNodeCollection nodes = node == null ? tree.Nodes : node.Nodes;
            for (DateTime end = DateTime.Now.AddSeconds(10); Ui(() => (node = nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == name)) == null) && DateTime.Now < end; )
                Thread.Sleep(100);
            Assert.True(node != null, "no item " + name + " in the tree");
            Ui(node.Expand);
        }
        Ui(() =>
        {
            tree.SelectedNode = node;
            Handler(tree.Parent, "NavigateTreeKeyDown", tree, new KeyEventArgs(Keys.Space));
            Handler(tree.Parent, "NavigateTreeKeyDown", tree, new KeyEventArgs(Keys.Space));
        });
        var step = (TorbeRo.Backup.Console.Wizard.CreateBackupPlan.BackupSource)Ui(() => wizard.CurrentStep);
        Assert.Equal(saved, Ui(() => string.Join(";", step.SelectedItems.Select(i => i.Path))));
    }

    // The plans page's Edit on a system image plan: the scheduler installs the backup feature, then
    // the subjects, a network share as target, a purge rule, a date and an e-mail; Finish saves them.
    [Fact]
    public void SystemImageWizardSavesThePlanThroughTheScheduler()
    {
        Assert.True(scheduler.Value);
        var account = new FileSystemConnection { DisplayName = "Ada image disk", Path = Directory.CreateDirectory(Path.Combine(folder, "storage")).FullName };
        var plan = new BackupSystemImagePlan { Name = "Ada image", SystemImageBackupKind = TorbeRo.Backup.Engine.WindowsServer.SystemImageBackupKinds.BareMetal };
        BaseWizardForm wizard = EditFromPlansPage(account, plan);
        Next(wizard, "PlanNameStep");
        Next(wizard, "InstallBackupFeatureStep");
        Ui(() => Controls(wizard.CurrentStep).OfType<CheckBox>().Single().Checked = true);
        Next(wizard, "SubjectsStep");
        Ui(() => Field<RadioButton>(wizard.CurrentStep, "radioButton_systemState").Checked = true);
        Next(wizard, "LocalDiskStep");
        string share = Directory.CreateDirectory(Path.Combine(folder, "share")).FullName;
        Ui(() =>
        {
            Field<RadioButton>(wizard.CurrentStep, "radioButton_share").Checked = true;
            Field<TextBox>(wizard.CurrentStep, "textBox_path").Text = share;
        });
        Next(wizard, "NetworkSharesStep");
        Next(wizard, "CompressionEncryptionStep");
        Next(wizard, "PurgeOptionsStep");
        Ui(() =>
        {
            Field<RadioButton>(wizard.CurrentStep, "rbCustom").Checked = true;
            Control purge = Field<Control>(wizard.CurrentStep, "purgeOptions");
            Field<CheckBox>(purge, "cbxNumberOfVersions").Checked = true;
            Field<NumericUpDown>(purge, "udNumberOfVersions").Value = 3;
        });
        DateTime runAt = ScheduleAndNotify(Next(wizard, "Schedule"), "PrePostActions");

        var saved = (BackupSystemImagePlan)PlanRepository.LoadPlan(Path.Combine(EngineSettings.DefaultSettingsFolder, plan.ID + ".plan"));
        Assert.Equal(TorbeRo.Backup.Engine.WindowsServer.SystemImageBackupKinds.SystemState, saved.SystemImageBackupKind);
        Assert.Equal(share, saved.TargetPath);
        Assert.Equal(3, saved.RetentionNumberOfVersions);
        Assert.Equal(runAt, saved.Schedule.OnceDate);
        Assert.True(saved.Notification.SendNotification);
    }

    // The plans page's Edit on a VMware plan: the scheduler opens the host (the VMware stand-in,
    // stubs/VM, on free ports) and lists its machines; the one ticked is saved with the plan.
    [Fact]
    public void VMwareWizardSavesTheTickedMachineThroughTheScheduler()
    {
        Assert.True(scheduler.Value);
        int webPort = FreePort(), diskPort = FreePort();
        string bin = Path.Combine(Path.GetDirectoryName(typeof(BackupPlanWizardTests).Assembly.Location), "..", "bin");
        using (var host = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" {2} {3}",
            Path.Combine(bin, "VMware.StandIn.exe"), Path.Combine(bin, "VmHost.xml"), webPort, diskPort)) { UseShellExecute = false, RedirectStandardOutput = true }))
        {
            try
            {
                host.StandardOutput.ReadLine();
                var account = new FileSystemConnection { DisplayName = "Ada machines disk", Path = Directory.CreateDirectory(Path.Combine(folder, "storage")).FullName };
                var plan = new TorbeRo.Backup.Engine.Plan.VM.BackupVirtualMachinesESXiPlan { Name = "Ada machines", Host = "127.0.0.1:" + webPort, Login = "root", Password = "vmware" };
                BaseWizardForm wizard = EditFromPlansPage(account, plan);
                Next(wizard, "PlanNameStep");
                Next(wizard, "SelectHost");
                Next(wizard, "SelectVirtualMachine");
                ListView machines = Ui(() => Field<ListView>(wizard.CurrentStep, "lstMachines"));
                for (DateTime end = DateTime.Now.AddSeconds(10); Ui(() => machines.Items.Count) < 2 && DateTime.Now < end; )
                    Thread.Sleep(100);
                Ui(() =>
                {
                    Field<RadioButton>(wizard.CurrentStep, "rdbSelected").Checked = true;
                    foreach (ListViewItem item in machines.Items)
                        item.Checked = item.Text == "db01";
                });
                Next(wizard, "CompressionAndEncryption");
                Next(wizard, "Purge");
                DateTime runAt = ScheduleAndNotify(Next(wizard, "Schedule"), "FullBackupScheduleStep", "PrePostActions");

                var saved = (TorbeRo.Backup.Engine.Plan.VM.BackupVirtualMachinesESXiPlan)PlanRepository.LoadPlan(Path.Combine(EngineSettings.DefaultSettingsFolder, plan.ID + ".plan"));
                Assert.Equal(plan.Host, saved.Host);
                Assert.Equal(new[] { "db01" }, saved.VirtualMachines);
                Assert.Equal(runAt, saved.Schedule.OnceDate);
            }
            finally
            {
                host.Kill();
            }
        }
    }

    // The schedule step's Recurring opens the recurrence dialog: it lists each kind with its text; Weekly
    // with no day ticked warns and stays open, then with Monday and Wednesday ticked OK saves Weekly.
    [Fact]
    public void RecurrenceDialogSavesWeeklyAfterTheNoDayWarning()
    {
        BaseWizardForm wizard = FilesPlanToSchedule("Ada weekly");
        Control schedule = Ui(() => Field<Control>(wizard.CurrentStep, "scheduleControl"));
        MainWindow.Context.Post(_ => Field<RadioButton>(schedule, "rbRecurring").Checked = true, null);
        var dialog = WaitFor<TorbeRo.Backup.Console.Dialogs.ScheduleRecuringOptions>();
        ComboBox kinds = Ui(() => Field<ComboBox>(dialog, "cmbRecurrence"));
        Assert.Equal(new[] { RecurType.Daily, RecurType.Weekly, RecurType.Monthly, RecurType.DayOfMonth }.Select(OverviewPlanPresenter.RecurTypeText),
            Ui(() => kinds.Items.Cast<object>().Select(kinds.GetItemText).ToArray()));
        Control weekly = Ui(() => Field<Control>(dialog, "ucWeekly"));
        Ui(() =>
        {
            kinds.SelectedIndex = 1;
            foreach (CheckBox day in Controls(weekly).OfType<CheckBox>())
                day.Checked = false;
        });
        MainWindow.Context.Post(_ => Field<Button>(dialog, "btnOK").PerformClick(), null);
        Form warning = WaitFor<Form>(f => f.GetType().Name == "MessageBoxForm");
        Ui(() => Controls(warning).OfType<Button>().Single().PerformClick());
        Closed(warning);
        // The OK handler ends by setting DialogResult.None once the warning returns; a click before that is lost.
        for (DateTime end = DateTime.Now.AddSeconds(10); dialog.DialogResult != DialogResult.None && DateTime.Now < end; )
            Thread.Sleep(100);
        Ui(() =>
        {
            Assert.True(dialog.Visible, "the dialog closed on the warning");
            Field<CheckBox>(weekly, "cbMonday").Checked = Field<CheckBox>(weekly, "cbWe").Checked = true;
        });
        MainWindow.Context.Post(_ => Field<Button>(dialog, "btnOK").PerformClick(), null);
        Closed(dialog);
        // neither form is disposed by its opener; Mono's finalizer would lay out their owners after fonts are gone
        Ui(() => { warning.Dispose(); dialog.Dispose(); });
        Notify(wizard, "PrePostActions");

        BasePlan saved = Directory.GetFiles(EngineSettings.DefaultSettingsFolder, "*.plan").Select(PlanRepository.LoadPlan).Single(p => p.Name == "Ada weekly");
        Assert.Equal(RecurType.Weekly, saved.Schedule.RecurType);
        Assert.Equal("Monday,Wednesday", string.Join(",", saved.Schedule.WeekDays));
    }

    // Instant backup on the schedule step saves a plan that the worker runs as real-time (002
    // BackupJob: Schedule.RecurType == RecurType.RealTime).
    [Fact]
    public void InstantBackupSavesAPlanTheWorkerRunsAsRealTime()
    {
        BaseWizardForm wizard = FilesPlanToSchedule("Ada instant");
        Ui(() => Field<RadioButton>(Field<Control>(wizard.CurrentStep, "scheduleControl"), "rbInstantBackup").Checked = true);
        Notify(wizard, "PrePostActions");

        BasePlan saved = Directory.GetFiles(EngineSettings.DefaultSettingsFolder, "*.plan").Select(PlanRepository.LoadPlan).Single(p => p.Name == "Ada instant");
        Assert.Equal(RecurType.RealTime, saved.Schedule.RecurType);
    }

    // The mapped-drive warning's link on the schedule step takes the user back to the sources step.
    [Fact]
    public void MappedDriveLinkGoesBackToTheSources()
    {
        BaseWizardForm wizard = FilesPlanToSchedule("Ada mapped");
        Ui(() => Handler(wizard.CurrentStep, "warningMappedDrive_LinkClicked"));
        Assert.Equal("BackupSource", Ui(() => wizard.CurrentStep.GetType().Name));
    }

    // A folder account added through File > Storage accounts while the main window shows its welcome
    // page (as it starts with no account) brings up the overview.
    [Fact]
    public void AccountAddedThroughTheDialogBringsUpTheOverview()
    {
        Ui(() =>
        {
            ConsoleActions.MainControlView().SelectTab(TorbeRo.Backup.Console.Controls.TabControl.MainControlTab.Welcome);
            Handler(Field<Control>(ConsoleActions.MainControlView(), "welcomePage"), "Switch", true);
        });
        ToolStripItem item = Ui(() => main.MainMenuStrip.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.Cast<ToolStripItem>()).Single(i => i.Name == "mnuStorageAccounts"));
        MainWindow.Context.Post(_ => item.PerformClick(), null);
        var accounts = WaitFor<TorbeRo.Backup.Console.Dialogs.Account.StorageAccounts>();
        MainWindow.Context.Post(_ =>
        {
            TabControl tabs = Field<TabControl>(accounts, "TabProviders");
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => (TorbeRo.Base.CloudType)p.Tag == TorbeRo.Base.CloudType.FILE_SYSTEM);
            Field<Button>(tabs.SelectedTab.Controls[0], "btnAdd").PerformClick();
        }, null);
        var editor = WaitFor<TorbeRo.Backup.Console.Dialogs.Account.EditStorageAccount>();
        Ui(() =>
        {
            Field<TextBox>(editor.GeneralOptions, "txtDisplayName").Text = "Ada new disk";
            Field<TextBox>(editor.GeneralOptions, "txtPath").Text = Directory.CreateDirectory(Path.Combine(folder, "storage")).FullName;
        });
        MainWindow.Context.Post(_ => Field<Button>(editor, "btnOK").PerformClick(), null);
        Closed(editor);
        Ui(accounts.Close);

        Assert.Contains(Ui(() => Controls(main).ToArray()), c => c.GetType().Name == "OverviewPage");
    }

    // Saves the plan on the account while the main window is open and presses Edit on its tile on
    // the plans page; gives the wizard on its storage step.
    private BaseWizardForm EditFromPlansPage(FileSystemConnection account, BasePlan plan)
    {
        Ui(() => EngineSettings.Instance.AddBackupAccount(account));
        Ui(() => ConsoleActions.MainControlView().SelectTab(TorbeRo.Backup.Console.Controls.TabControl.MainControlTab.BackupPlans));
        plan.ConnectionID = account.ID;
        PlanRepository.SavePlan(plan);
        Control tile = null;
        for (DateTime end = DateTime.Now.AddSeconds(10); tile == null && DateTime.Now < end; Thread.Sleep(200))
            tile = Ui(() => Controls(ConsoleActions.MainControlView().backupPlansPage).OfType<TorbeRo.Backup.Console.Controls.BasePlanControl>().FirstOrDefault(c => c.PlanName == plan.Name));
        Assert.True(tile != null, "the plans page does not list the saved plan");
        MainWindow.Context.Post(_ => Handler(tile, "OpenPlanFromLink"), null);
        return Next(Next(null, "Welcome"), "SelectStorage");
    }

    // On the schedule step: a date to run, then Notify. Gives the date.
    private static DateTime ScheduleAndNotify(BaseWizardForm wizard, params string[] between)
    {
        DateTime runAt = DateTime.Today.AddDays(1).AddHours(21);
        Ui(() =>
        {
            Control schedule = Field<Control>(wizard.CurrentStep, "scheduleControl");
            Field<RadioButton>(schedule, "rbSpecificDate").Checked = true;
            Field<DateTimePicker>(schedule, "dtpDate").Value = runAt;
            Field<DateTimePicker>(schedule, "dtpSpecificTime").Value = runAt;
        });
        Notify(wizard, between);
        return runAt;
    }

    // A files plan on a folder account, opened with Edit on the plans page, taken to its schedule step.
    private BaseWizardForm FilesPlanToSchedule(string name)
    {
        var account = new FileSystemConnection { DisplayName = name + " disk", Path = Directory.CreateDirectory(Path.Combine(folder, "storage")).FullName };
        var plan = new Plan { Name = name };
        plan.Items.Add(new PlanItem(Directory.CreateDirectory(Path.Combine(folder, "source")).FullName));
        BaseWizardForm wizard = Next(Next(EditFromPlansPage(account, plan), "PlanNameStep"), "BackupModeFolderBrowser");
        Next(wizard, "BackupSource");
        for (DateTime end = DateTime.Now.AddSeconds(10); !Ui(() => wizard.btnNext.Enabled) && DateTime.Now < end; )
            Thread.Sleep(200);
        foreach (string step in new[] { "FilesForBackup", "FilesForCompress", "Purge", "Schedule" })
            Next(wizard, step);
        return wizard;
    }

    // Through the named steps to the notification step, an e-mail; then the summary and Finish.
    private static void Notify(BaseWizardForm wizard, params string[] between)
    {
        foreach (string step in between)
            Next(wizard, step);
        Next(wizard, "Notification");
        Ui(() => Field<TextBox>(wizard.CurrentStep, "txtEmail").Text = "ada@example.org");
        Next(wizard, "Summary");
        Next(wizard, "Finish");
        Ui(() => Field<CheckBox>(wizard.CurrentStep, "checkBox").Checked = false);
        Next(wizard, null);
    }

    // Import of settings removes every plan before it reads the file: where the file is no settings
    // archive, the read fails and the plans are put back, so the saved plan outlives the import.
    [Fact]
    public void FailedImportKeepsThePlans()
    {
        Assert.True(scheduler.Value);
        var plan = new Plan { ID = Guid.NewGuid(), Name = "Ada letters", ConnectionID = Guid.NewGuid() };
        Ui(() => { PlanRepository.SavePlan(plan); PlanRepository.ReloadPlans(); });
        string notAnArchive = Path.Combine(folder, "settings.zip");
        File.WriteAllText(notAnArchive, "Ada's letters, not an archive");
        MainWindow.Context.Post(_ => new TorbeRo.Backup.Console.Dialogs.ImportSettings.ImportForm().ShowDialog(main), null);
        Form import = WaitFor<Form>(f => f.GetType().Name == "ImportForm");
        Ui(() =>
        {
            Field<OpenFileDialog>(import, "dOpen").FileName = notAnArchive;
            Field<Button>(import, "btnOK").Enabled = true;
        });
        import.BeginInvoke(new MethodInvoker(Field<Button>(import, "btnOK").PerformClick));
        Form box = WaitFor<Form>(f => f.GetType().Name == "MessageBoxForm");
        Ui(box.Close);
        Closed(box);
        Ui(import.Close);
        Closed(import);

        Assert.True(File.Exists(PlanRepository.GetPlanFilePath(plan)));
    }

    // The scheduler service as the README starts it, on a free port, from the first test that needs it
    // to the end of the run (after the console's client has unsubscribed as the process ends).
    private static readonly Lazy<bool> scheduler = new Lazy<bool>(() =>
    {
        int port = FreePort();
        Environment.SetEnvironmentVariable("TORBERO_SCHEDULER_ADDRESS", "net.tcp://127.0.0.1:" + port + "/");
        string bin = Path.Combine(Path.GetDirectoryName(typeof(BackupPlanWizardTests).Assembly.Location), "..", "bin");
        string lockFile = Path.Combine(Path.GetTempPath(), "scheduler-" + Guid.NewGuid().ToString("N") + ".lock");
        // No remoting setting left from an earlier run: the scheduler takes its own default channel.
        if (File.Exists(TorbeRo.Backup.Engine.Remote.RemotingSettings.FileName))
            File.Delete(TorbeRo.Backup.Engine.Remote.RemotingSettings.FileName);
        var service = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono-service",
            string.Format("--no-daemon \"-l:{0}\" \"-d:{1}\" TorbeRo.Backup.Scheduler.exe", lockFile, bin)) { UseShellExecute = false });
        AppDomain.CurrentDomain.ProcessExit += delegate { service.Kill(); File.Delete(lockFile); };
        for (DateTime end = DateTime.Now.AddSeconds(30); DateTime.Now < end; Thread.Sleep(200))
        {
            try
            {
                using (new System.Net.Sockets.TcpClient("127.0.0.1", port))
                    return true;
            }
            catch (System.Net.Sockets.SocketException)
            {
            }
        }
        throw new TimeoutException("the scheduler does not listen");
    });

    private static int FreePort()
    {
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // Presses Next (unless wizard is null) and waits for the named step, or for the wizard to close.
    private static BaseWizardForm Next(BaseWizardForm wizard, string step)
    {
        if (wizard != null)
        {
            Assert.True(Ui(() => wizard.btnNext.Enabled), "Next is disabled on " + Ui(() => wizard.CurrentStep.GetType().Name));
            wizard.BeginInvoke(new MethodInvoker(wizard.btnNext.PerformClick));
        }
        for (DateTime end = DateTime.Now.AddSeconds(15); DateTime.Now < end; Thread.Sleep(100))
        {
            Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.IsHandleCreated && f.Visible);
            if (step == null && !(top is BaseWizardForm))
                return null;
            var shown = top as BaseWizardForm;
            if (shown != null && Ui(() => shown.CurrentStep.GetType().Name) == step)
                return shown;
        }
        throw new TimeoutException("the wizard did not reach " + (step ?? "its end"));
    }

    // Waits for a modal form to leave its loop: Mono ends it at the next window message (as after a
    // user's click), and a call queued before that runs inside it, under the handler that opened it.
    private static void Closed(Form form)
    {
        for (DateTime end = DateTime.Now.AddSeconds(10); form.Visible && DateTime.Now < end; )
            Thread.Sleep(100);
    }

    private static T WaitFor<T>(Func<T, bool> which = null) where T : Form
    {
        for (DateTime end = DateTime.Now.AddSeconds(15); DateTime.Now < end; Thread.Sleep(200))
        {
            T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.IsHandleCreated && f.Visible && (which == null || which(f)));
            if (form != null)
                return form;
        }
        throw new TimeoutException("no " + typeof(T).Name);
    }

    // Runs the call on the window's thread, where the console's controls live.
    private static T Ui<T>(Func<T> act)
    {
        T result = default(T);
        MainWindow.Context.Send(_ => result = act(), null);
        return result;
    }

    private static void Ui(Action act)
    {
        MainWindow.Context.Send(_ => act(), null);
    }

    // Runs a private event handler of the control, as its event would.
    private static void Handler(Control owner, string name, params object[] args)
    {
        owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, args.Length == 0 ? new object[] { null, null } : args);
    }

    private static T Field<T>(object owner, string name)
    {
        for (Type type = owner.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (field != null)
                return (T)field.GetValue(owner);
        }
        throw new MissingFieldException(owner.GetType().Name, name);
    }

    private static System.Collections.Generic.IEnumerable<Control> Controls(Control control)
    {
        foreach (Control child in control.Controls)
        {
            yield return child;
            foreach (Control inner in Controls(child))
                yield return inner;
        }
    }
}
