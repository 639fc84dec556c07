using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TorbeRo.Backup.Console;
using TorbeRo.Backup.Console.Controls.TabControl;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Dialogs.Account;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using Xunit;

public class ConsoleStartTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "console-tests-" + Guid.NewGuid().ToString("N"));
    private readonly string previousFolder = EngineSettings.DefaultSettingsFolder;
    private static readonly Type Launcher = typeof(ConsoleForm).Assembly.GetType("Launcher", true);

    public ConsoleStartTests()
    {
        Directory.CreateDirectory(folder);
        EngineSettings.DefaultSettingsFolder = folder;
    }

    public void Dispose()
    {
        EngineSettings.DefaultSettingsFolder = previousFolder;
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }

    // Runs the program's own code on an STA thread while a watcher waits for the first open form,
    // hands it to inspect on the form's thread, then closes every form until the code returns.
    internal static T RunUi<T>(Func<object> start, Func<Form, T> inspect, out object result)
    {
        object returned = null;
        Exception failure = null;
        var ui = new Thread(() => { try { returned = start(); } catch (Exception ex) { failure = ex; } });
        ui.SetApartmentState(ApartmentState.STA);
        ui.IsBackground = true;
        ui.Start();
        T seen = default(T);
        bool inspected = false;
        DateTime end = DateTime.Now.AddSeconds(15);
        while (ui.IsAlive && DateTime.Now < end)
        {
            Thread.Sleep(200);
            Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.IsHandleCreated && f.Visible);
            if (form == null)
                continue;
            if (!inspected)
            {
                Thread.Sleep(500);
                seen = (T)form.Invoke(new Func<T>(() => inspect(form)));
                inspected = true;
            }
            form.Invoke(new MethodInvoker(form.Close));
        }
        Assert.False(ui.IsAlive, "the program's thread did not end");
        if (failure != null)
            throw new TargetInvocationException(failure);
        result = returned;
        return seen;
    }

    // The licence form's own buttons decide: Enter and the OK button it inherits from its base
    // dialog do not pass the gate, and closing the form then ends the start without the main window.
    [Fact]
    public void LicenceFormEnterOrInheritedOkDoesNotOpenTheMainWindow()
    {
        MethodInfo main = Launcher.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
        MethodInfo processDialogKey = typeof(Form).GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic);
        ConsoleActions.SetMainControlView(null);

        object exitCode;
        RunUi(() => main.Invoke(null, new object[] { new string[0] }), form =>
        {
            form.BeginInvoke(new MethodInvoker(Field<Button>(form, "btnOK").PerformClick));
            form.BeginInvoke(new MethodInvoker(() => processDialogKey.Invoke(form, new object[] { Keys.Enter })));
            return 0;
        }, out exitCode);

        Assert.Equal(0, exitCode);
        Assert.Null(ConsoleActions.MainControlView());
    }

    // A stored master password is asked for before the licence gate: a wrong one shows a message and
    // the prompt stays for another try; the right one leads on to the licence form.
    [Fact]
    public void WrongMasterPasswordKeepsThePromptAndTheRightOneLeadsToTheLicenceGate()
    {
        MethodInfo main = Launcher.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
        AppSettingsStore.Instance.MasterPassword = TorbeRo.Client.Options.Settings.Encrypt(Guid.NewGuid().ToString(), "secret");
        try
        {
            object exitCode = null;
            var ui = new Thread(() => exitCode = main.Invoke(null, new object[] { new string[0] }));
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            var typed = new List<string>();
            var seen = new List<Type>();
            for (DateTime end = DateTime.Now.AddSeconds(20); ui.IsAlive && DateTime.Now < end; Thread.Sleep(300))
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.IsHandleCreated && f.Visible);
                if (form == null)
                    continue;
                Thread.Sleep(300);
                seen.Add(form.GetType());
                form.Invoke(new MethodInvoker(() =>
                {
                    if (form is AskMasterPassword && typed.Count < 2)
                    {
                        typed.Add(typed.Count == 0 ? "wrong" : "secret");
                        Field<TextBox>(form, "txtMasterPassword").Text = typed.Last();
                        form.BeginInvoke(new MethodInvoker(Field<Button>(form, "btnOK").PerformClick));
                    }
                    else
                    {
                        form.Close();
                    }
                }));
            }

            Assert.False(ui.IsAlive, "the start did not end");
            Assert.Equal(new[] { "wrong", "secret" }, typed);
            Assert.Contains(typeof(UnregisteredForm), seen);
            Assert.Equal(0, exitCode);
        }
        finally
        {
            AppSettingsStore.Instance.MasterPassword = null;
        }
    }

    // Behind the gate: the main window opens and its backup plans page shows a tile for the plan
    // saved in the settings folder, with the plan's name.
    [Fact]
    public void MainWindowListsTheSavedBackupPlan()
    {
        PlanRepository.SavePlan(new Plan { ID = Guid.NewGuid(), Name = "Documents of Ada", ConnectionID = Guid.NewGuid() });
        // as the start loads the plans before the main window (and no window of an earlier test gets their events)
        ConsoleActions.SetMainControlView(null);
        PlanRepository.ReloadPlans();
        MethodInfo runMainForm = Launcher.GetMethod("RunMainForm", BindingFlags.Static | BindingFlags.NonPublic);

        // The window stays on its thread, hidden, for the rest of the run: its pages keep handlers on
        // the engine's static events, which Invoke onto that thread (as in the console's one process).
        var ui = new Thread(() => runMainForm.Invoke(null, null)) { IsBackground = true };
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        Form form = null;
        for (int i = 0; i < 75 && form == null; i++)
        {
            Thread.Sleep(200);
            form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is ConsoleForm && f.IsHandleCreated && f.Visible);
        }
        Assert.NotNull(form);
        Thread.Sleep(500);
        List<string> texts = (List<string>)form.Invoke(new Func<List<string>>(() =>
        {
            ConsoleActions.MainControlView().SelectTab(MainControlTab.BackupPlans);
            Application.DoEvents();
            List<string> shown = Texts(ConsoleActions.MainControlView().backupPlansPage).ToList();
            form.Hide();
            return shown;
        }));

        Assert.Contains(texts, t => t.StartsWith("Documents of Ada"));
    }

    // A local folder account entered in the console's account editor (as the storage accounts
    // dialog opens it for "add") is saved to the engine's accounts when OK is clicked.
    [Fact]
    public void AccountEditorSavesANewFolderAccount()
    {
        string storage = Directory.CreateDirectory(Path.Combine(folder, "storage")).FullName;

        object result;
        RunUi(() => EditStorageAccount.CreateForProvider(typeof(FileSystemConnection)).ShowDialog(), form =>
        {
            var page = ((EditStorageAccount)form).GeneralOptions;
            Field<TextBox>(page, "txtDisplayName").Text = "Ada's disk";
            Field<TextBox>(page, "txtPath").Text = storage;
            form.BeginInvoke(new MethodInvoker(Field<Button>(form, "btnOK").PerformClick));
            return 0;
        }, out result);

        Assert.Equal(DialogResult.OK, result);
        var account = Assert.IsType<FileSystemConnection>(EngineSettings.Instance.GetAccountByDisplayName("Ada's disk"));
        Assert.Equal(storage, account.Path);
    }

    internal static T Field<T>(object owner, string name)
    {
        for (Type type = owner.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (field != null)
                return (T)field.GetValue(owner);
        }
        throw new MissingFieldException(owner.GetType().Name, name);
    }

    private static IEnumerable<string> Texts(Control control)
    {
        foreach (Control child in control.Controls)
        {
            yield return child.Text;
            foreach (string text in Texts(child))
                yield return text;
        }
    }
}
