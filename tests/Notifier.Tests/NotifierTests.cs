using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

/// <summary>
/// The notifier as 002 BackupJob runs it: Cyleno.Backup.Notifier.exe started under Mono, a job written to
/// its standard input followed by "(exec)" and "(stop)"; the host's store is the SDK stand-in's XML file
/// in a fresh folder, the installation is the msi.dll stand-in's data file.
/// </summary>
public class NotifierTests : IDisposable
{
    // A job in the shape 006 CylenoReportFormatter.SerializeJob gives a CylenoJob (one line, no declaration).
    const string CreateSessionJob =
        "<job><command group=\"torbero\" name=\"createsession\">" +
        "<logrecord status=\"succeeded\">Uploaded 3 files (1.2 KB) of 3</logrecord>" +
        "<logrecord status=\"warning\">Deleted 1 of 2 files</logrecord>" +
        "<result>warning</result><jobname>Cloud Backup</jobname><initiatorname>CloudBackup</initiatorname>" +
        "<starttime>2024-05-01T10:00:00.1234567+00:00</starttime><endtime>2024-05-01T10:05:00+00:00</endtime>" +
        "</command></job>";

    /// <summary>
    /// Each test instance gets a fresh folder for the notifier's store, which Dispose removes.
    /// </summary>
    readonly string data = Path.Combine(Path.GetTempPath(), "notifier-tests-" + Guid.NewGuid().ToString("N"));
    string msiData;
    string error;

    public void Dispose()
    {
        if (Directory.Exists(data)) Directory.Delete(data, true);
    }

    string Run(string job, bool stop = true)
    {
        // The notifier binaries are looked up in the bin folder beside the test assembly's folder.
        string bin = Path.Combine(Path.GetDirectoryName(typeof(NotifierTests).Assembly.Location), "..", "bin");
        var start = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "Cyleno.Backup.Notifier.exe") + "\"")
        {
            UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
        };
        start.EnvironmentVariables["CYLENO_BACKUP_DATA"] = data;
        if (msiData != null) start.EnvironmentVariables["MSI_STANDIN_DATA"] = msiData;

        using (var process = Process.Start(start))
        {
            // Stderr reading starts before any input is written, so that pipe is drained while the
            // job goes in.
            var errorText = process.StandardError.ReadToEndAsync();
            process.StandardInput.WriteLine(job);
            process.StandardInput.WriteLine("(exec)");
            if (stop) process.StandardInput.WriteLine("(stop)");
            // Closing input sends end-of-file, which is what must end the notifier when "(stop)"
            // is left out.
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEndAsync();
            // A notifier still running after 60 seconds is killed and the test fails.
            bool exited = process.WaitForExit(60000);
            if (!exited) process.Kill();
            Assert.True(exited);
            Assert.Equal(0, process.ExitCode);
            // Stderr is kept in a field so tests can check the error text as well as the answer.
            error = errorText.Result;
            return output.Result;
        }
    }

    XElement[] Sessions()
    {
        string store = Path.Combine(data, "CylenoBackupDb.xml");
        // A missing store file counts as no sessions, which the "stores nothing" test relies on.
        return File.Exists(store) ? XDocument.Load(store).Root.Elements("session").ToArray() : new XElement[0];
    }

    [Fact]
    public void CreateSessionStoresOneSessionWithItsLogRecordsAndAnswersItsId()
    {
        string output = Run(CreateSessionJob);

        // The id answered on output must be the id of the stored session.
        string id = Regex.Match(output, "<sessionid>(.*)</sessionid>").Groups[1].Value;
        Assert.EndsWith("(done)", output.Trim());
        XElement session = Assert.Single(Sessions());
        Assert.Equal(id, (string)session.Attribute("id"));
        // Log record statuses and the result are stored with an "E" prefix: "warning" becomes
        // "EWarning".
        Assert.Equal(new[] { "Cloud Backup", "TordaFen", "EWarning" },
                     new[] { (string)session.Attribute("jobName"), (string)session.Attribute("jobType"), (string)session.Attribute("result") });
        Assert.Equal(new[] { "ESucceeded:Uploaded 3 files (1.2 KB) of 3", "EWarning:Deleted 1 of 2 files" },
                     session.Element("log").Elements("record").Select(r => (string)r.Attribute("status") + ":" + r.Value));
    }

    [Fact]
    public void ClosedInputWithoutStopEndsTheNotifierAfterTheJob()
    {
        // Without "(stop)", the job must still be processed before the notifier ends on closed
        // input.
        Run(CreateSessionJob, stop: false);

        Assert.Single(Sessions());
    }

    [Fact]
    public void PrerequisitesCheckReportsTheInstalledProduct()
    {
        string output = Run("<job><command group=\"Standard\" name=\"PrerequisitesCheck\" /></job>");

        // The "&" in the product name must come out escaped as "&amp;".
        Assert.Contains("<installation id=\"{FAEB6989-0770-433E-8523-E27A7D7BA87D}\"><name>Cyleno Backup &amp; Replication</name><version>1.0.0.0</version></installation>", output);
    }

    [Fact]
    public void CreateSessionWithoutTheProductInstalledAnswersTheErrorAndStoresNothing()
    {
        Directory.CreateDirectory(data);
        msiData = Path.Combine(data, "installed-products.ini");
        // A data file holding only a comment line means no product is installed.
        File.WriteAllText(msiData, "; nothing installed\n");

        string output = Run(CreateSessionJob);

        // The error marker appears on standard output, while the reason is written to stderr.
        Assert.Contains("(error)", output);
        Assert.Contains("is not installed on this computer", error);
        Assert.Empty(Sessions());
    }

    [Fact]
    public void JobNamingAnUnknownCommandAnswersTheError()
    {
        string output = Run("<job><command group=\"torbero\" name=\"deletesession\" /></job>");

        Assert.Contains("(error)", output);
        Assert.Contains("<exception type=\"Cyleno.Backup.Notifier.RuntimeException\">Cannot find command for group 'torbero' and name 'deletesession'</exception>", error);
    }
}
