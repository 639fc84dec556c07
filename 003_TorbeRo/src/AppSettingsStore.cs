using System;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Options;

/// <summary>
/// The console's settings as the console calls them: the general options of the settings file
/// (006 SettingsManager, Engine.Options.GeneralOptions) under the several names the console's
/// files use, their saving, and the path of the licence file.
/// </summary>
public static class AppSettingsStore
{
    /// <summary>The general options of the settings file.</summary>
    public static GeneralOptions Instance
    {
        get { return SettingsManager.GetGeneralOptions(); }
    }

    public static GeneralOptions Current()
    {
        return SettingsManager.GetGeneralOptions();
    }

    public static GeneralOptions GetConsoleSettings()
    {
        return SettingsManager.GetGeneralOptions();
    }

    public static GeneralOptions GetRegistry()
    {
        return SettingsManager.GetGeneralOptions();
    }

    public static GeneralOptions GetGlobal()
    {
        return SettingsManager.GetGeneralOptions();
    }

    public static GeneralOptions GetInstance()
    {
        return SettingsManager.GetGeneralOptions();
    }

    public static GeneralOptions GetSettings()
    {
        return SettingsManager.GetGeneralOptions();
    }

    public static GeneralOptions GetDefaultConnection()
    {
        return SettingsManager.GetGeneralOptions();
    }

    /// <summary>Writes the settings file.</summary>
    public static void Save()
    {
        SettingsManager.SaveSettings();
    }

    public static void SaveConsoleSettings()
    {
        SettingsManager.SaveSettings();
    }

    public static void SaveGlobal()
    {
        SettingsManager.SaveSettings();
    }

    /// <summary>Puts the proxy of the settings in force for this process (before any web request).</summary>
    public static void ApplyProxySettings()
    {
        SettingsManager.ApplyProxySettings();
    }

    /// <summary>
    /// True when no settings file exists yet (first start): the background quota check and the
    /// plan preload are then skipped (Launcher.RunMainForm).
    /// </summary>
    public static bool IsFirstStart()
    {
        return !SettingsManager.SettingsFileExists();
    }

    /// <summary>Path of the licence file in the settings folder.</summary>
    public static string d()
    {
        return LicenseData.FileName;
    }

    /// <summary>The page of the vendor's site about the repository update, which UpdateRepository
    /// shows as its link (a hidden text: it returns its own name).</summary>
    public static string D()
    {
        return "D";
    }

    /// <summary>Deletes every plan (before an import of settings replaces them).</summary>
    public static void RemoveAllPlans()
    {
        foreach (var plan in new System.Collections.Generic.List<TorbeRo.Backup.Engine.Plan.BasePlan>(PlanRepository.GetPlans()))
            PlanRepository.DeletePlan(plan);
    }

    /// <summary>The message of the last failed request to the licence service.</summary>
    public static string GetWebClientLastError()
    {
        return EditionInfo.LastError;
    }

    public static string GetLastErrorMessage()
    {
        return EditionInfo.LastError;
    }

    public static string GetSystemEnvironment()
    {
        return EditionInfo.LastError;
    }

    /// <summary>The support address of the product.</summary>
    public static string SupportAddress()
    {
        return SettingsManager.GetSupportEmail();
    }

    /// <summary>Drops the cached settings, so a restored settings file is read anew.</summary>
    public static void IncreaseCounter()
    {
        SettingsManager.ClearSerializerCache();
    }
}
