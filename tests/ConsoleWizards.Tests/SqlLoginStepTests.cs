using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Threading;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.MSSQL.Server;
using TorbeRo.Backup.Engine.Remote;
using TorbeRo.Backup.Scheduler;
using TorbeRo.Wizard;
using Xunit;

public class SqlLoginStepTests : IDisposable
{
    public void Dispose()
    {
        foreach (var channel in ChannelServices.RegisteredChannels)
            ChannelServices.UnregisterChannel(channel);
    }

    // The SQL Server login step shows the service's account for Windows authentication: the console
    // asks the scheduler's remoting server (005) through IdentityProvider, over the engine's contract.
    [Fact]
    public void LoginStepGetsTheServiceAccountFromTheScheduler()
    {
        // No remoting setting left from an earlier run: the server takes its own default channel.
        if (File.Exists(RemotingSettings.FileName))
            File.Delete(RemotingSettings.FileName);
        new RemoteServer().StartServer();

        var server = (IRemoteServer)IdentityProvider.GetInstance().GetRemoteServer();

        Assert.Equal(Environment.UserName, server.GetRemoteCredentials().UserName);
    }
}

// The SQL Server plan wizard, among the other wizard tests (one main window).
public partial class BackupPlanWizardTests
{
    // The overview's SQL Server link, with SQL Server authentication against the stand-in: a wrong
    // password is refused at the login step with the server's message; with the right one the next
    // step lists the server's databases, and Finish saves the plan with the server and the ticked one.
    [Fact]
    public void SqlServerWizardSavesThePlanWithTheTickedDatabase()
    {
        string databases = Directory.CreateDirectory(Path.Combine(folder, "databases")).FullName;
        File.WriteAllText(Path.Combine(databases, "master.mdf"), "master");
        File.WriteAllText(Path.Combine(databases, "Ada.mdf"), "Ada");
        Process server = StartSqlServer(databases);
        try
        {
            var account = new FileSystemConnection { DisplayName = "Ada SQL disk", Path = Directory.CreateDirectory(Path.Combine(folder, "storage")).FullName };
            Ui(() => EngineSettings.Instance.AddBackupAccount(account));
            Ui(() => ConsoleActions.MainControlView().SelectTab(TorbeRo.Backup.Console.Controls.TabControl.MainControlTab.Welcome));
            Control overview = Ui(() => Controls(main).First(c => c.GetType().Name == "OverviewPage"));
            MainWindow.Context.Post(_ => Handler(overview, "lnkBackupMSSQLServer_LinkClicked"), null);
            BaseWizardForm wizard = Next(Next(null, "Welcome"), "SelectStorage");
            Ui(() => ((TorbeRo.Backup.Console.Wizard.Common.SelectStorage)wizard.CurrentStep).Connection = account);
            Next(wizard, "PlanNameStep");
            Ui(() => Field<TextBox>(wizard.CurrentStep, "txtPlanName").Text = "Ada database");
            Next(wizard, "SqlServerLoginStep");
            Ui(() =>
            {
                Field<AuthenticationModeComboBox>(wizard.CurrentStep, "cbInstanceHost").UseWindowsAuthentication = false;
                Field<ComboBox>(wizard.CurrentStep, "cbLogin").Text = "sa";
                Field<TextBox>(wizard.CurrentStep, "txtPassword").Text = "Ada-wrong";
            });
            wizard.BeginInvoke(new MethodInvoker(wizard.btnNext.PerformClick));
            Form box = null;
            for (DateTime end = DateTime.Now.AddSeconds(15); box == null && DateTime.Now < end; Thread.Sleep(100))
                box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
            Assert.True(box != null, "the login step shows no message");
            Assert.Contains("Login failed for user 'sa'.", Ui(() => Field<string>(box, "msgbox_text")));
            Ui(box.Close);
            Ui(() => Field<TextBox>(wizard.CurrentStep, "txtPassword").Text = "Ada-pw");
            Next(wizard, "SelectDatabase");
            ListView list = Ui(() => Field<ListView>(wizard.CurrentStep, "lstDatabases"));
            for (DateTime end = DateTime.Now.AddSeconds(10); !Ui(() => list.CheckBoxes) && DateTime.Now < end; )
                Thread.Sleep(100);
            Assert.Equal(new[] { "Ada", "master" }, Ui(() => list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray()));
            Ui(() =>
            {
                Field<RadioButton>(wizard.CurrentStep, "rdbSelectedDatabases").Checked = true;
                list.Items[0].Checked = true;
            });
            Next(Next(Next(wizard, "CompressionAndEncryption"), "PurgeOptionsStep"), "ScheduleOptions");
            // once, at the date the wizard proposes
            Ui(() => Field<RadioButton>(Field<Control>(wizard.CurrentStep, "scheduleControl"), "rbSpecificDate").Checked = true);
            Next(Next(wizard, "PrePostActions"), "DatabaseBackupNotificationStep");
            Ui(() => Field<TextBox>(wizard.CurrentStep, "txtEmail").Text = "ada@example.org");
            Next(Next(wizard, "Summary"), "Finish");
            Ui(() => Field<CheckBox>(wizard.CurrentStep, "checkBox").Checked = false);
            Next(wizard, null);

            var plan = Directory.GetFiles(EngineSettings.DefaultSettingsFolder, "*.plan").Select(PlanRepository.LoadPlan).OfType<BackupDatabasePlan>().Single(p => p.Name == "Ada database");
            Assert.Equal(Environment.MachineName, plan.InstanceName);
            Assert.False(plan.WindowsAuthentication);
            Assert.Equal("sa", plan.UserName);
            Assert.Equal(new[] { "Ada" }, plan.Databases);
        }
        finally
        {
            server.Kill();
        }
    }

    // The SQL Server stand-in (stubs/MSSQL) on a free port over the folder of databases, login sa with
    // the password Ada-pw; the client's address setting points at it.
    internal static Process StartSqlServer(string databases)
    {
        int port = FreePort();
        string bin = Path.Combine(Path.GetDirectoryName(typeof(BackupPlanWizardTests).Assembly.Location), "..", "bin");
        Process server = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" {1} \"{2}\" sa Ada-pw",
            Path.Combine(bin, "SqlServer.StandIn.exe"), port, databases)) { UseShellExecute = false, RedirectStandardOutput = true });
        server.StandardOutput.ReadLine();
        Environment.SetEnvironmentVariable("TORBERO_SQLSERVER_ADDRESS", "127.0.0.1," + port);
        return server;
    }
}

// 015's client against the stand-in, as the worker's SQL Server backup calls it.
public class SqlServerClientTests
{
    // A database backed up to a file (with the progress the server reports), then the file's
    // logical files read back.
    [Fact]
    public void BackupWritesAFileWhoseLogicalFileIsListed()
    {
        string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sqlserver-" + Guid.NewGuid().ToString("N"))).FullName;
        string databases = Directory.CreateDirectory(Path.Combine(folder, "databases")).FullName;
        File.WriteAllText(Path.Combine(databases, "Ada.mdf"), "Ada's rows");
        Process server = BackupPlanWizardTests.StartSqlServer(databases);
        try
        {
            var client = new SqlServerClient("ADA") { IsWindowsAuthentication = false, Login = "sa", Password = "Ada-pw" };
            var progress = new List<int>();
            var cancellation = new CancellationController();
            cancellation.AddProgressHandler((sender, e) => progress.Add(e.GetProgress()));
            string file = Path.Combine(folder, "Ada.bak");
            client.GetDatabases().Single(d => d.GetName() == "Ada").Backup(BackupType.Full, file, client.SupportsCompression(), true, false, cancellation);
            Assert.Equal(100, progress.Last());

            LogicalFile logical = Assert.Single(client.GetLogicalNames(file, null));
            Assert.Equal("Ada", logical.LogicalName);
            Assert.Equal(Path.Combine(databases, "Ada.mdf"), logical.PhysicalName);
            Assert.Equal(FileKind.Data, logical.Type);
        }
        finally
        {
            server.Kill();
            Directory.Delete(folder, true);
        }
    }
}
