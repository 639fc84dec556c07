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
using TorbeRo.Wizard;
using Xunit;

// The backup plan wizards as the main window offers them, driven step by step on the window's thread.
public class BackupPlanWizardTests : IClassFixture<BackupPlanWizardTests.MainWindow>, IDisposable
{
    private readonly string folder;
    private readonly Form main;

    // One main window for the class, on a thread of its own as the console's start opens it behind
    // the licence gate, over one settings folder; it stays hidden when done (its pages keep handlers
    // on the engine's static events).
    public sealed class MainWindow : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "console-wizards-" + Guid.NewGuid().ToString("N"));
        public readonly Form Form;
        private readonly string previousFolder = EngineSettings.DefaultSettingsFolder;

        public MainWindow()
        {
            EngineSettings.DefaultSettingsFolder = Directory.CreateDirectory(Path.Combine(Folder, "settings")).FullName + "/";
            MethodInfo run = typeof(ConsoleForm).Assembly.GetType("Launcher", true).GetMethod("RunMainForm", BindingFlags.Static | BindingFlags.NonPublic);
            var ui = new Thread(() =>
            {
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
            Form.Invoke(new MethodInvoker(Form.Hide));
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
        Ui(main, () => EngineSettings.Instance.AddBackupAccount(account));
        Control overview = Ui(main, () => Controls(main).First(c => c.GetType().Name == "OverviewPage"));
        main.BeginInvoke(new MethodInvoker(() => Handler(overview, "lnkBackupPlan_LinkClicked")));

        BaseWizardForm wizard = Next(Next(null, "Welcome"), "SelectStorage");
        Ui(wizard, () => Controls(Controls(wizard.CurrentStep).First(c => c.Name == "FS")).OfType<RadioButton>().Single().PerformClick());
        Next(wizard, "PlanNameStep");
        Ui(wizard, () => Field<TextBox>(wizard.CurrentStep, "txtPlanName").Text = "Ada documents");
        Next(wizard, "BackupModeFolderBrowser");
        Next(wizard, "BackupSource");
        TreeView tree = Ui(wizard, () => Controls(wizard.CurrentStep).OfType<TreeView>().Single());
        TreeNode node = null;
        foreach (string name in new[] { "" }.Concat(source.Split('/').Skip(1)))
        {
            TreeNodeCollection nodes = node == null ? tree.Nodes : node.Nodes;
            for (DateTime end = DateTime.Now.AddSeconds(10); Ui(tree, () => (node = nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == name)) == null) && DateTime.Now < end; )
                Thread.Sleep(100);
            Assert.True(node != null, "no folder " + name + " in the tree");
            Ui(tree, node.Expand);
        }
        // the space bar ticks the selected folder, as the tree's key handler does
        Ui(tree, () => { tree.SelectedNode = node; Handler(tree.Parent, "NavigateTreeKeyDown", tree, new KeyEventArgs(Keys.Space)); });
        Next(wizard, "FilesForBackup");
        Next(wizard, "FilesForCompress");
        Next(wizard, "Purge");
        Next(wizard, "Schedule");
        DateTime runAt = DateTime.Today.AddDays(1).AddHours(21);
        Ui(wizard, () =>
        {
            Control schedule = Field<Control>(wizard.CurrentStep, "scheduleControl");
            Field<RadioButton>(schedule, "rbSpecificDate").Checked = true;
            Field<DateTimePicker>(schedule, "dtpDate").Value = runAt;
            Field<DateTimePicker>(schedule, "dtpSpecificTime").Value = runAt;
        });
        Next(wizard, "PrePostActions");
        Next(wizard, "Notification");
        Ui(wizard, () => Field<TextBox>(wizard.CurrentStep, "txtEmail").Text = "ada@example.org");
        Next(wizard, "Summary");
        Next(wizard, "Finish");
        Ui(wizard, () => Field<CheckBox>(wizard.CurrentStep, "checkBox").Checked = false);
        Next(wizard, null);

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
        Ui(main, () => EngineSettings.Instance.AddBackupAccount(account));
        Ui(main, () => ConsoleActions.MainControlView().SelectTab(TorbeRo.Backup.Console.Controls.TabControl.MainControlTab.BackupPlans));
        var plan = new Plan { Name = "Ada photos", ConnectionID = account.ID };
        plan.Items.Add(new PlanItem(source));
        PlanRepository.SavePlan(plan);

        Control tile = null;
        for (DateTime end = DateTime.Now.AddSeconds(10); tile == null && DateTime.Now < end; Thread.Sleep(200))
            tile = Ui(main, () => Controls(ConsoleActions.MainControlView().backupPlansPage).OfType<TorbeRo.Backup.Console.Controls.BasePlanControl>().FirstOrDefault(c => c.PlanName == plan.Name));
        Assert.True(tile != null, "the plans page does not list the saved plan");
        main.BeginInvoke(new MethodInvoker(() => Handler(tile, "OpenPlanFromLink")));

        BaseWizardForm wizard = Next(Next(null, "Welcome"), "SelectStorage");
        Assert.Equal(account.ID, Ui(wizard, () => ((TorbeRo.Backup.Console.Wizard.Common.SelectStorage)wizard.CurrentStep).Connection.ID));
        Next(wizard, "PlanNameStep");
        Assert.Equal(plan.Name, Ui(wizard, () => Field<TextBox>(wizard.CurrentStep, "txtPlanName").Text));
        Next(wizard, "BackupModeFolderBrowser");
        Next(wizard, "BackupSource");
        var step = (TorbeRo.Backup.Console.Wizard.CreateBackupPlan.BackupSource)Ui(wizard, () => wizard.CurrentStep);
        string selected = null;
        for (DateTime end = DateTime.Now.AddSeconds(10); selected != source && DateTime.Now < end; Thread.Sleep(200))
            selected = Ui(wizard, () => string.Join(";", step.SelectedItems.Select(i => i.Path)));
        Assert.Equal(source, selected);
    }

    // Presses Next (unless wizard is null) and waits for the named step, or for the wizard to close.
    private static BaseWizardForm Next(BaseWizardForm wizard, string step)
    {
        if (wizard != null)
        {
            Assert.True(Ui(wizard, () => wizard.btnNext.Enabled), "Next is disabled on " + Ui(wizard, () => wizard.CurrentStep.GetType().Name));
            wizard.BeginInvoke(new MethodInvoker(wizard.btnNext.PerformClick));
        }
        for (DateTime end = DateTime.Now.AddSeconds(15); DateTime.Now < end; Thread.Sleep(100))
        {
            Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.IsHandleCreated && f.Visible);
            if (step == null && !(top is BaseWizardForm))
                return null;
            var shown = top as BaseWizardForm;
            if (shown != null && Ui(shown, () => shown.CurrentStep.GetType().Name) == step)
                return shown;
        }
        throw new TimeoutException("the wizard did not reach " + (step ?? "its end"));
    }

    private static T WaitFor<T>() where T : Form
    {
        for (DateTime end = DateTime.Now.AddSeconds(15); DateTime.Now < end; Thread.Sleep(200))
        {
            T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.IsHandleCreated && f.Visible);
            if (form != null)
                return form;
        }
        throw new TimeoutException("no " + typeof(T).Name);
    }

    private static T Ui<T>(Control control, Func<T> act)
    {
        return (T)control.Invoke(act);
    }

    private static void Ui(Control control, Action act)
    {
        control.Invoke(act);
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
