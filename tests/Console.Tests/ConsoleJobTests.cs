using System;
using System.IO;
using System.Windows.Forms;
using TorbeRo.Backup.Console;
using TorbeRo.Backup.Console.Controls.Options;
using TorbeRo.Backup.Console.Dialogs.ImportSettings;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using Xunit;

public class ConsoleJobTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "console-jobs-" + Guid.NewGuid().ToString("N"));
    private readonly string previousFolder = EngineSettings.DefaultSettingsFolder;

    public ConsoleJobTests()
    {
        Directory.CreateDirectory(folder);
        // A main window left by an earlier test is closed; plan events must not go to it.
        ConsoleActions.SetMainControlView(null);
        UseSettingsFolder(Path.Combine(folder, "settings"));
    }

    public void Dispose()
    {
        EngineSettings.DefaultSettingsFolder = previousFolder;
        PlanRepository.ReloadPlans();
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }

    private static void UseSettingsFolder(string settings)
    {
        Directory.CreateDirectory(settings);
        EngineSettings.DefaultSettingsFolder = settings;
        PlanRepository.ReloadPlans();
    }

    private static void Click(Form form, string button)
    {
        form.BeginInvoke(new MethodInvoker(ConsoleStartTests.Field<Button>(form, button).PerformClick));
    }

    // Import removes every plan before it reads the archive, so OK (or Enter) does nothing until a
    // file has been chosen: a saved plan outlives OK on the fresh dialog.
    [Fact]
    public void ImportDoesNothingBeforeAFileIsChosen()
    {
        var plan = new Plan { ID = Guid.NewGuid(), Name = "Documents of Ada", ConnectionID = Guid.NewGuid() };
        PlanRepository.SavePlan(plan);
        PlanRepository.ReloadPlans();

        object result;
        ConsoleStartTests.RunUi(() => new ImportForm().ShowDialog(), form =>
        {
            Click(form, "btnOK");
            return true;
        }, out result);

        Assert.NotEqual(DialogResult.OK, result);
        Assert.True(File.Exists(PlanRepository.GetPlanFilePath(plan)));
    }

    // The settings export writes the plan file and the settings holding the plan's account to the
    // archive. (Reading it back through the import dialog brings nothing back: the importer keeps
    // only entries named by two hidden strings, which here are their own names.)
    [Fact]
    public void ExportWritesThePlanAndItsAccountToTheArchive()
    {
        var account = new FileSystemConnection { DisplayName = "Ada's disk", Path = Directory.CreateDirectory(Path.Combine(folder, "storage")).FullName };
        EngineSettings.Instance.AddBackupAccount(account);
        var plan = new Plan { ID = Guid.NewGuid(), Name = "Documents of Ada", ConnectionID = account.ID };
        PlanRepository.SavePlan(plan);
        PlanRepository.ReloadPlans();
        string archive = Path.Combine(folder, "export.zip");

        object ignored;
        ConsoleStartTests.RunUi(() => new ExportForm().ShowDialog(), form =>
        {
            Assert.IsType<ExportForm>(form);
            ConsoleStartTests.Field<TextBox>(form, "txtPath").Text = archive;
            Click(form, "btnOK");
            return true;
        }, out ignored);

        using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(archive))
        {
            Assert.NotNull(zip.GetEntry(Path.GetFileName(PlanRepository.GetPlanFilePath(plan))));
            var settings = zip.GetEntry(Path.GetFileName(EngineSettings.FileName));
            using (var reader = new StreamReader(zip.GetInputStream(settings)))
                Assert.Contains(account.ID.ToString(), reader.ReadToEnd());
        }
    }

    // /installdiskdriver without /mainwindow gives the install an owner wrapping no window: the driver
    // stand-in refuses, and the refusal shows in a message box of no owner before the install fails.
    [Fact]
    public void DiskDriverRefusalShowsWithoutAnOwner()
    {
        var owner = new OwnerWindow();
        owner.SetHandle(IntPtr.Zero);

        object installed;
        string shown = ConsoleStartTests.RunUi(() => new VirtualDiskOptions().TryInstallDriver(owner),
            form => form.Owner == null ? form.GetType().Name : null, out installed);

        Assert.Equal("MessageBoxForm", shown);
        Assert.Equal(false, installed);
    }
}
