using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using Obfuscated.Strings;

/// <summary>
/// Exports backup plans and settings to an archive
/// </summary>
public class SettingsExporter
{
    /// <summary>
    /// List of configured plans.
    /// </summary>
    [XmlIgnore]
    public List<BasePlan> Plans
    {
        get
        {
            return this.plans;
        }

        private set
        {
            this.plans = value;
        }
    }

    /// <summary>
    ///     Gets value indicating whether encryption passwords are blanked in exported plans.
    /// </summary>
    public bool GetSavedFlag()
    {
        return this.savedFlag;
    }

    /// <summary>
    ///     Sets value indicating whether encryption passwords are blanked in exported plans.
    /// </summary>
    public void SetSavedFlag(bool value)
    {
        this.savedFlag = value;
    }

    /// <summary>
    ///     Sets whether encryption passwords are kept in exported plans (the saved flag's opposite).
    /// </summary>
    public void SetPasswordOption(bool includePasswords)
    {
        SetSavedFlag(!includePasswords);
    }

    /// <summary>
    /// Gets the settings prefix in storage.
    /// </summary>
    public static string GetSettingsPrefix()
    {
        return EngineSettings.S3FolderPrefix + StringTable.kf();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SettingsExporter" /> class.
    /// </summary>
    public SettingsExporter()
    {
        // Plans starts empty; callers fill it with the plans to export.
        this.Plans = new List<BasePlan>();
    }

    /// <summary>
    /// Saves a copy of the current settings to the default settings folder.
    /// </summary>
    public static void CreateDefault()
    {
        var folder = Path.Combine(EngineSettings.DefaultSettingsFolder, StringTable.KJ());
        if (!FileSystemHelper2.DirectoryExists(folder))
        {
            Directory.CreateDirectory(folder);
        }
        
        // The file name comes from the current time, so two calls in the same formatted time unit
        // target the same file.
        var filename = Path.Combine(folder, GetTimestamp());

        var e = new SettingsExporter();
        e.Plans.AddRange(PlanRepository.GetPlans());
        e.SetSavedFlag(false);
        e.Export(filename);

        Log2.InfoFormat4(StringTable.kG(), filename);
    }

    /// <summary>
    /// Saves selected plans to settings file
    /// </summary>
    /// <param name="settingsFile">Path to settings file.</param>
    /// <exception cref="System.Exception">
    ///   Condition.
    /// </exception>
    public void Export(string settingsFile)
    {
        try
        {
            Log2.InfoFormat4(StringTable.kg(), settingsFile);
            
            // Collects distinct account identifiers used by the selected plans; plans with no
            // connection add nothing.
            var usedConnections = new List<Guid>();
            foreach (var plan in this.Plans)
            {
                var actual = plan.GetActualConnection();
                if (actual == null)
                {
                    continue;
                }

                if (!usedConnections.Contains(actual.ID))
                {
                    usedConnections.Add(actual.ID);
                }
            }

            var zip = new ZipArchiveBuilder();
            {
                // Null when the global settings file is missing or pruning failed; the archive is
                // then written without it.
                var globalSettingsFile = PruneAccounts(usedConnections);
                if (globalSettingsFile != null)
                {
                    zip.AddFile(globalSettingsFile, PathHelper.GetFileName(EngineSettings.FileName));
                }

                // save the selected plans to settings file
                foreach (var p in PlanRepository.GetPlans())
                {
                    if (!this.Plans.Contains(p))
                    {
                        continue;
                    }

                    var planSettings = ResolvePlanPath(p, this.GetSavedFlag());

                    zip.AddFile(planSettings, PathHelper.GetFileName(PlanRepository.GetPlanFilePath(p)));
                }
                
                var currentUiSettings = EngineSettings.UISettings;
                // The UI settings are added unconditionally, so a missing file fails the whole
                // export.
                zip.AddFile(currentUiSettings, PathHelper.GetFileName(currentUiSettings));

                zip.Save(settingsFile);
                
                Log2.InfoFormat4(StringTable.kH(), settingsFile);
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(StringTable.kh(), ex);
            
            // On failure the temporary files stay in the list until the next successful export or
            // explicit cleanup.
            throw;
        }

        CleanupTempFiles();
    }

    /// <summary>
    /// Saves global settings without accounts not in the list
    /// </summary>
    /// <param name="self">Identifiers of the accounts to keep</param>
    /// <returns>Path to new settings file</returns>
    public static string PruneAccounts(List<Guid> self)
    {
        if (!FileHelper.Exists(EngineSettings.FileName))
        {
            return null;
        }

        try
        {
            var set = ContentDeserializer<EngineSettings>.Load(EngineSettings.FileName, null);

            // save settings creation time
            var forDateAndTime = ((FileMetadataBase)new DatabaseFile(EngineSettings.FileName)).GetCreationTime();

            // remove accounts not in the list
            for (var i = set.Accounts.Count - 1; i >= 0; i--)
            {
                if (!self.Contains(set.Accounts[i].ID))
                {
                    set.Accounts.RemoveAt(i);
                }
            }

            var desc = Path.GetTempFileName();
            // Registered before writing so a partly written file is still removed by
            // CleanupTempFiles.
            tempFiles.Add(desc);
            
            ContentDeserializer<EngineSettings>.Save(desc, set, (Type[])null, false);

            // restore creation time
            ((FileMetadataBase)new DatabaseFile(desc)).SetCreationTime(forDateAndTime);
            
            return desc;
        }
        catch (Exception ex)
        {
            Log2.Error2(StringTable.kI(), ex);
            return null;
        }
    }

    /// <summary>
    /// Outputs the backup plan to file
    /// </summary>
    /// <param name="plan">The plan.</param>
    /// <param name="zeroPassword">if set to <c>true</c> outputs plan file with blank password.</param>
    /// <returns>Path to generated file</returns>
    public static string ResolvePlanPath(BasePlan plan, bool zeroPassword)
    {
        var p = PlanRepository.GetPlanFilePath(plan);

        // Plans that are not backup plans, or have no password, are exported from their stored
        // file unchanged.
        if (zeroPassword && plan is BaseBackupPlan && !string.IsNullOrEmpty(((BaseBackupPlan)plan).EncryptionPassword))
        {
            // save settings creation time
            var forDateAndTime = ((FileMetadataBase)new DatabaseFile(p)).GetCreationTime();

            // The plan is reloaded from disk so blanking the password does not alter the in-memory
            // plan.
            var bp = (BaseBackupPlan)PlanRepository.LoadPlan(p);
            bp.EncryptionPassword = string.Empty;

            var desc = Path.GetTempFileName();
            bp.ToXml(desc);

            tempFiles.Add(desc);
            p = desc;

            // restore creation time
            ((FileMetadataBase)new DatabaseFile(p)).SetCreationTime(forDateAndTime);
        }

        return p;
    }
    
    /// <summary>
    /// Gets the name of the saved settings.
    /// </summary>
    /// <returns>Name for settings file</returns>
    public static string GetTimestamp()
    {
        return string.Format(StringTable.ki(), BackupConvert.FormatDateTime(DateTime.Now));
    }
    
    /// <summary>
    /// Shared by all instances, so concurrent exports share and clear one list.
    /// </summary>
    private static List<string> tempFiles = new List<string>();

    /// <summary>
    /// Removes the temporary files created on the last save.
    /// </summary>
    public static void CleanupTempFiles()
    {
        foreach (var f in tempFiles)
        {
            try
            {
                // Failures are logged per file and the list is cleared anyway, so a file that
                // could not be deleted is not retried.
                File.Delete(f);
            }
            catch (Exception ex)
            {
                Log2.Error2(StringTable.kJ(), ex);
            }
        }
        tempFiles.Clear();
    }

    /// <summary>
    /// List of plans.
    /// </summary>
    private List<BasePlan> plans;

    /// <summary>
    /// Whether encryption passwords are blanked in exported plans
    /// </summary>
    private bool savedFlag;

    // The names the console's export dialog calls.
    public static string GetDefaultFileName() => GetTimestamp();
    public List<BasePlan> GetBackupPlans() => Plans;
    public void WriteToFile(string settingsFile) => Export(settingsFile);
    // The worker's names (ConnectionPathBuilder) for the calls above.
    public static void Close() { CleanupTempFiles(); }
    public static string ExportPlan(BasePlan plan, bool zeroPassword) { return ResolvePlanPath(plan, zeroPassword); }
    public static string ExportSettings(List<Guid> self) { return PruneAccounts(self); }
    public static string GetPlanFilePath(BasePlan plan, bool zeroPassword) { return ResolvePlanPath(plan, zeroPassword); }
    public static string GetSettingsFilePath(List<Guid> self) { return PruneAccounts(self); }
    public static string GetPlanXml(BasePlan plan, bool zeroPassword) { return ResolvePlanPath(plan, zeroPassword); }
    public static string GetUISettingsXml(List<Guid> self) { return PruneAccounts(self); }
    public static string A(BasePlan plan, bool zeroPassword) { return ResolvePlanPath(plan, zeroPassword); }
    public static string A(List<Guid> self) { return PruneAccounts(self); }
    public static string GetSerializeFileId(BasePlan plan, bool zeroPassword) { return ResolvePlanPath(plan, zeroPassword); }
    public static string GetSerializeFileId(List<Guid> self) { return PruneAccounts(self); }
}
