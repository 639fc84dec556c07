using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Dialogs.Account;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Base;
using TorbeRo.Base.HttpUtil;
using Xunit;

// Storage account jobs of the console: edit, delete and add through the storage accounts dialog,
// as File > Storage accounts opens it.
public class AccountJobTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "console-accounts-" + Guid.NewGuid().ToString("N"));
    private readonly string previousFolder = EngineSettings.DefaultSettingsFolder;

    public AccountJobTests()
    {
        Directory.CreateDirectory(folder);
        EngineSettings.DefaultSettingsFolder = folder;
    }

    public void Dispose()
    {
        EngineSettings.DefaultSettingsFolder = previousFolder;
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }

    // Edit: the saved folder account, selected on the folder tab and opened with Edit, renamed
    // and confirmed with OK, is saved under its new name with the same ID and path.
    [Fact]
    public void EditRenamesAFolderAccount()
    {
        FileSystemConnection saved = SaveFolderAccount("Ada disk");

        List<string> unexpected = Drive(() => new StorageAccounts(),
            Step<StorageAccounts>(dialog => Click(SelectAccount(dialog, saved, CloudType.FILE_SYSTEM), "btnEdit")),
            Step<EditStorageAccount>(editor => Ui(editor, () =>
            {
                Field<TextBox>(editor.GeneralOptions, "txtDisplayName").Text = "Ada archive";
                Click(editor, "btnOK");
            })));

        Assert.Empty(unexpected);
        EngineSettings.Load();
        var account = Assert.IsType<FileSystemConnection>(EngineSettings.Instance.GetAccountByID(saved.ID));
        Assert.Equal("Ada archive", account.DisplayName);
        Assert.Equal(saved.Path, account.Path);
        Assert.Single(EngineSettings.Instance.Accounts);
    }

    // Edit, SFTP: a new port entered for the saved account and confirmed with OK is saved with it.
    [Fact]
    public void EditSavesTheNewPortOfAnSftpAccount()
    {
        var saved = new SFTPConnection { DisplayName = "Ada sftp", Server = "127.0.0.1", UserName = "ada", Password = "secret", Port = 22 };
        EngineSettings.Instance.UpdateAccounts(saved);

        // (CloudType)35: the SFTP tab, as ProviderRegistry lists it
        List<string> unexpected = Drive(() => new StorageAccounts(),
            Step<StorageAccounts>(dialog => Click(SelectAccount(dialog, saved, (CloudType)35), "btnEdit")),
            Step<EditStorageAccount>(editor => Ui(editor, () =>
            {
                Field<NumericUpDown>(editor.GeneralOptions, "nudPort").Value = 2222;
                Click(editor, "btnOK");
            })));

        Assert.Empty(unexpected);
        EngineSettings.Load();
        Assert.Equal(2222, Assert.IsType<SFTPConnection>(EngineSettings.Instance.GetAccountByID(saved.ID)).Port);
    }

    // Delete: the saved folder account, selected and deleted, with Yes to the question the
    // dialog asks, is gone from the engine's accounts and from the saved settings file.
    [Fact]
    public void DeleteRemovesAFolderAccount()
    {
        FileSystemConnection saved = SaveFolderAccount("Ada disk");

        List<string> unexpected = Drive(() => new StorageAccounts(),
            Step<StorageAccounts>(dialog => Click(SelectAccount(dialog, saved, CloudType.FILE_SYSTEM), "btnDelete")),
            new KeyValuePair<Func<Form, bool>, Action<Form>>(f => f.GetType().Name == "MessageBoxForm", Answer(DialogResult.Yes)));

        Assert.Empty(unexpected);
        Assert.Null(EngineSettings.Instance.GetAccountByID(saved.ID));
        Assert.DoesNotContain(saved.ID.ToString(), File.ReadAllText(EngineSettings.FileName));
    }

    // Add, S3-style: a Walrus account entered in the editor against moto_server on 127.0.0.1; the
    // editor's bucket list (loaded when it drops down) shows the server's bucket, and on OK the
    // account is saved with that endpoint and bucket.
    [Fact]
    public void AddSavesAnS3StyleAccountAgainstTheLocalServer()
    {
        int port = FreePort();
        Process moto = StartMoto(port);
        try
        {
            string endpoint = "127.0.0.1:" + port;
            new WalrusConnection { ServicePoint = endpoint, Key = "testing", SecretKey = "testing", UseSSL = false }.CreateBucket("ada-bucket");
            EditStorageAccount editor = null;
            Control select = null;
            List<string> listed = null;

            List<string> unexpected = Drive(() => new StorageAccounts(),
                Step<StorageAccounts>(dialog => Click(SelectAccount(dialog, null, CloudType.EUCALYPTUS_WALRUS), "btnAdd")),
                Step<EditStorageAccount>(form => Ui(editor = form, () =>
                {
                    Field<TextBox>(editor.GeneralOptions, "txtDisplayName").Text = "Ada S3";
                    Field<TextBox>(editor.GeneralOptions, "txtServicePoint").Text = endpoint;
                    Field<TextBox>(editor.GeneralOptions, "txtQueryID").Text = "testing";
                    Field<TextBox>(editor.GeneralOptions, "txtSecretKey").Text = "testing";
                    select = Field<Control>(editor.GeneralOptions, "selectBucketAndPath");
                    select.BeginInvoke(new MethodInvoker(() => Handler(select, "lnkAdvanced_LinkClicked")));
                })),
                // Advanced: SSL off (moto_server speaks plain HTTP), then back in the editor the
                // bucket list is dropped down, the bucket picked and OK clicked.
                Step<AccountAdvancedSettings>(advanced =>
                {
                    Ui(advanced, () => Field<CheckBox>(advanced, "chkUseSSL").Checked = false);
                    Click(advanced, "btnOK");
                    for (DateTime end = DateTime.Now.AddSeconds(5); Ui(editor, () => editor.Connection.UseSSL) && DateTime.Now < end; )
                        Thread.Sleep(100);
                    ComboBox buckets = Ui(editor, () =>
                    {
                        SynchronizationContext.SetSynchronizationContext(new PostTo(editor));
                        Handler(select, "cmbBuckets_DropDown");
                        return Field<ComboBox>(select, "cmbBuckets");
                    });
                    Func<List<string>> items = () => Ui(editor, () => buckets.Items.Cast<object>().Select(i => i.ToString()).ToList());
                    for (DateTime end = DateTime.Now.AddSeconds(10); !items().Contains("ada-bucket") && DateTime.Now < end; )
                        Thread.Sleep(200);
                    listed = items();
                    Ui(editor, () =>
                    {
                        buckets.DroppedDown = false;
                        buckets.SelectedIndex = listed.IndexOf("ada-bucket");
                        Click(editor, "btnOK");
                    });
                }));

            Assert.Empty(unexpected);
            Assert.Contains("ada-bucket", listed);
            EngineSettings.Load();
            var account = Assert.IsType<WalrusConnection>(EngineSettings.Instance.GetAccountByDisplayName("Ada S3"));
            Assert.Equal(endpoint, account.ServicePoint);
            Assert.Equal("ada-bucket", account.Bucket);
        }
        finally
        {
            moto.Kill();
            moto.WaitForExit(10000);
            moto.Dispose();
        }
    }

    // Add, security gateway: the account dialog (as the console opens it for that storage kind) filled in
    // and confirmed with OK against moto_server; the gateway signs (its key pair set by the test), the
    // storage lists the bucket and the account is saved with it.
    [Fact]
    public void SecurityGatewayDialogSavesTheAccountOnOk()
    {
        int port = FreePort();
        Process moto = StartMoto(port);
        try
        {
            string endpoint = "127.0.0.1:" + port;
            new WalrusConnection { ServicePoint = endpoint, Key = "testing", SecretKey = "testing", UseSSL = false }.CreateBucket("ada-bucket");
            Environment.SetEnvironmentVariable("TORBERO_SG_STORAGE", endpoint + "/ada-bucket");
            SecurityGateway.AccessKeyId = SecurityGateway.SecretAccessKey = "testing";

            List<string> unexpected = Drive(() => new SecurityGatewayAccount(),
                Step<SecurityGatewayAccount>(dialog =>
                {
                    Ui(dialog, () =>
                    {
                        Control page = Field<Control>(dialog, "sgAccount");
                        Field<TextBox>(page, "tbEmail").Text = "ada@example.com";
                        Field<TextBox>(page, "tbPassword").Text = "secret";
                        Field<CheckBox>(page, "chkUseSSL").Checked = false;
                        Button ok = Field<Button>(dialog, "btnOK");
                        Assert.True(ok.Enabled, "btnOK is disabled");
                        SynchronizationContext.SetSynchronizationContext(new PostTo(dialog));
                        ok.PerformClick();
                    });
                    for (DateTime end = DateTime.Now.AddSeconds(15); !dialog.IsDisposed && Ui(dialog, () => dialog.Visible) && DateTime.Now < end; )
                        Thread.Sleep(200);
                }));

            Assert.Empty(unexpected);
            EngineSettings.Load();
            var account = Assert.IsType<SGConnection>(EngineSettings.Instance.GetAccountByDisplayName("ada@example.com"));
            Assert.Equal("ada-bucket", account.Bucket);
        }
        finally
        {
            SecurityGateway.AccessKeyId = SecurityGateway.SecretAccessKey = null;
            Environment.SetEnvironmentVariable("TORBERO_SG_STORAGE", null);
            moto.Kill();
            moto.WaitForExit(10000);
            moto.Dispose();
        }
    }

    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // moto_server (the S3 stand-in) on 127.0.0.1, once its port answers; as tests/Client.Tests/MotoServer.cs.
    private static Process StartMoto(int port)
    {
        Process moto = Process.Start(new ProcessStartInfo("moto_server", "-H 127.0.0.1 -p " + port) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
        moto.OutputDataReceived += delegate { };
        moto.ErrorDataReceived += delegate { };
        moto.BeginOutputReadLine();
        moto.BeginErrorReadLine();
        for (DateTime end = DateTime.Now.AddSeconds(30); ; Thread.Sleep(200))
        {
            try
            {
                using (var client = new TcpClient()) client.Connect(IPAddress.Loopback, port);
                return moto;
            }
            catch (SocketException)
            {
                if (moto.HasExited || DateTime.Now > end)
                    throw new InvalidOperationException("moto_server did not start on port " + port);
            }
        }
    }

    private FileSystemConnection SaveFolderAccount(string name)
    {
        var account = new FileSystemConnection { DisplayName = name, Path = Directory.CreateDirectory(Path.Combine(folder, "storage")).FullName };
        EngineSettings.Instance.UpdateAccounts(account);
        return account;
    }

    // The provider's tab of the dialog, with the account's item selected (none for null).
    private static SettingsTab SelectAccount(StorageAccounts dialog, BaseConnection account, CloudType provider)
    {
        return Ui(dialog, () =>
        {
            TabControl tabs = Field<TabControl>(dialog, "TabProviders");
            TabPage page = tabs.TabPages.Cast<TabPage>().Single(p => (CloudType)p.Tag == provider);
            tabs.SelectedTab = page;
            SettingsTab tab = page.Controls.OfType<SettingsTab>().Single();
            if (account != null)
                tab.lstView.Items.Cast<ListViewItem>().Single(i => i.Tag is BaseConnection && ((BaseConnection)i.Tag).ID == account.ID).Selected = true;
            return tab;
        });
    }

    private static void Click(Control owner, string button)
    {
        Ui(owner, () =>
        {
            Button b = Field<Button>(owner, button);
            Assert.True(b.Enabled, button + " is disabled");
            owner.BeginInvoke(new MethodInvoker(b.PerformClick));
        });
    }

    // Mono's WindowsFormsSynchronizationContext posts through one control made on the first UI
    // thread of the process, which has ended when an earlier test ran the UI; the bucket list's
    // background worker reports back through this context on the test's UI thread instead.
    private sealed class PostTo : SynchronizationContext
    {
        private readonly Control control;
        public PostTo(Control control) { this.control = control; }
        public override void Post(SendOrPostCallback d, object state) { control.BeginInvoke(d, state); }
        public override void Send(SendOrPostCallback d, object state) { control.Invoke(d, state); }
    }

    // Runs a private event handler of the control, as its event would.
    private static void Handler(Control owner, string name)
    {
        owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, new object[] { null, null });
    }

    private static T Ui<T>(Control control, Func<T> act)
    {
        return (T)control.Invoke(act);
    }

    private static void Ui(Control control, Action act)
    {
        control.Invoke(act);
    }

    // Presses the message box's button for the answer.
    private static Action<Form> Answer(DialogResult answer)
    {
        return box => Ui(box, () =>
        {
            Button button = Controls(box).OfType<Button>().FirstOrDefault(b => b.DialogResult == answer);
            if (button != null)
                box.BeginInvoke(new MethodInvoker(button.PerformClick));
            else
                box.DialogResult = answer;
        });
    }

    private static KeyValuePair<Func<Form, bool>, Action<Form>> Step<TForm>(Action<TForm> act) where TForm : Form
    {
        return new KeyValuePair<Func<Form, bool>, Action<Form>>(f => f is TForm, f => act((TForm)f));
    }

    // Opens the dialog (the storage accounts dialog, as the console's File menu does) on an STA thread; a
    // watcher hands each newly shown form to the next step (which uses Ui for the form's thread), closes forms
    // no step expects and lists them, and closes what is left once the steps are done.
    private static List<string> Drive(Func<Form> open, params KeyValuePair<Func<Form, bool>, Action<Form>>[] steps)
    {
        Exception failure = null;
        var ui = new Thread(() =>
        {
            try { using (Form dlg = open()) dlg.ShowDialog(); }
            catch (Exception ex) { failure = ex; }
        });
        ui.SetApartmentState(ApartmentState.STA);
        ui.IsBackground = true;
        ui.Start();
        var unexpected = new List<string>();
        var handled = new HashSet<Form>();
        int next = 0;
        DateTime lastStep = DateTime.Now;
        DateTime end = DateTime.Now.AddSeconds(20);
        while (ui.IsAlive && DateTime.Now < end)
        {
            Thread.Sleep(200);
            Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.IsHandleCreated && f.Visible);
            if (form == null)
                continue;
            if (handled.Contains(form))
            {
                if (next == steps.Length && DateTime.Now > lastStep.AddSeconds(1.5))
                    form.Invoke(new MethodInvoker(form.Close));
                continue;
            }
            Thread.Sleep(300);
            if (next < steps.Length && steps[next].Key(form))
            {
                steps[next].Value(form);
                handled.Add(form);
                next++;
                lastStep = DateTime.Now;
                continue;
            }
            FieldInfo message = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            unexpected.Add(form.GetType().Name + ": " + (message != null ? message.GetValue(form) + " | " : "") + string.Join(" | ", Ui(form, () => Controls(form).Select(c => c.Text).Where(t => !string.IsNullOrEmpty(t)).ToArray())));
            form.Invoke(new MethodInvoker(form.Close));
        }
        Assert.False(ui.IsAlive, "the dialog did not close");
        if (failure != null)
            throw new TargetInvocationException(failure);
        Assert.Equal(steps.Length, next);
        return unexpected;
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

    private static IEnumerable<Control> Controls(Control control)
    {
        foreach (Control child in control.Controls)
        {
            yield return child;
            foreach (Control inner in Controls(child))
                yield return inner;
        }
    }
}
