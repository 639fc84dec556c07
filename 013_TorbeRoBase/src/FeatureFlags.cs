using System;

/// <summary>
/// Build-flavour and edition switches of the console (and one of the Walrus client). Global, as
/// 33 of its 44 caller files import no TorbeRo.Base namespace.
/// Each switch is fixed for a build. This build is the plain product, unpaid: no OEM, MSP, NAS,
/// MBS, partner or single-provider flavour, no simple mode, no beta and no premium edition; every
/// other feature the console offers is available. Account sign-up follows the product resources
/// (SignUpEnabled).
/// What the callers show of the one-letter members: O = the single-storage (MBS) flavour,
/// q = the local-storage flavour (file system and network shares only), o/P = shared folders
/// shown instead of drives, p = no non-admin warning for them, K = the server-share limit
/// (Int32.MaxValue = none), l = the server edition (runs on a server OS, takes over an earlier
/// installation's settings), L = settings of the Exchange, SQL or system-image product are taken
/// over, n/M/R/s = the standard-edition flavours, Q = a second storage-name prefix, J = the
/// pre/post actions step, c = navigation links in wizards, a = a default Content-Type on storage
/// requests. All are off except J (the actions step is a feature, so it is there); K is the
/// product's share count.
/// </summary>
public static class FeatureFlags
{
    /// <summary>The editions a build can be branded for (banner and splash images).</summary>
    public enum ProductEdition
    {
        Unspecified = 0,
        StandardEdition,
        SbsBackup,
        ExchangeEnterprise,
        Exchange,
        SqlServer,
        MSSQL,
        SystemImage,
        SystemState,
        VM,
        Server,
        BackupMonitoring,
        Desktop,
    }

    // ---- flavour and edition of the build: none of them here ----

    public static bool IsSimpleMode { get { return false; } }

    public static bool IsMBS() { return false; }

    public static bool AllowBackupToMBS() { return false; }

    public static bool IsMsp() { return false; }

    public static bool IsNASBackup() { return false; }

    public static bool IsWaWs() { return false; }

    public static bool IsOnlyB2() { return false; }

    public static bool IsOnlyGcs() { return false; }

    public static bool IsPartnerEdition() { return false; }

    public static bool IsConsumerEdition() { return false; }

    public static bool IsBetaVersion() { return false; }

    public static bool IsShellExtension() { return false; }

    public static bool IsDebugEnabled() { return false; }

    public static bool IsProductKeyPresent() { return false; }

    public static bool IsSQLAvailable() { return false; }

    public static bool IsSGAccountAvailable() { return false; }

    public static ProductEdition GetProductKind() { return ProductEdition.Unspecified; }

    public static ProductEdition GetFlavor() { return GetProductKind(); }

    public static bool O() { return false; }

    public static bool q() { return false; }

    public static bool o() { return false; }

    public static bool p() { return false; }

    public static bool P() { return false; }

    public static bool l() { return false; }

    public static bool L() { return false; }

    public static bool n() { return false; }

    public static bool M() { return false; }

    public static bool R() { return false; }

    public static bool s() { return false; }

    public static bool Q() { return false; }

    public static bool c() { return false; }

    public static bool a() { return false; }

    /// <summary>
    /// The most server shares a plan may use; Int32.MaxValue means no limit. It is the product's
    /// ShareCount (1 unless the product resources say otherwise), as the engine's
    /// ProductFeatures.GetShareCountLimit gives it for a product of no named edition.
    /// </summary>
    public static int K() { return TorbeRo.Backup.Product.Resources.ShareCount; }

    // ---- features: all available, the premium edition aside ----

    public static bool IsAccountSignupEnabled() { return TorbeRo.Backup.Product.Resources.SignUpEnabled; }

    public static bool AllowExecActionsBeforeAfter { get { return true; } }

    public static bool J() { return AllowExecActionsBeforeAfter; }

    public static bool IsAwsImportExportFeatureEnable { get { return true; } }

    /// <summary>The premium edition is a purchase: this product is not it.</summary>
    public static bool IsPremium() { return false; }

    public static bool IsAwsSignature4() { return true; }

    public static bool IsSSE() { return true; }

    public static bool IsAllowMySMTP() { return true; }

    public static bool IsCustomSmtpAllowed() { return true; }

    public static bool HasAccess() { return true; }

    public static bool CanExportFrom() { return true; }

    public static bool BackupToGoogleEnabled() { return true; }

    public static bool IsGlacierAvailable() { return true; }

    public static bool IsDatabaseBackupAvailable() { return true; }

    public static bool IsExchangeAvailable() { return true; }

    public static bool IsVMwareAvailable() { return true; }

    public static bool IsEnabled() { return true; }

    public static bool IsCloudBackupEnabled() { return true; }

    public static bool IsSystemImageEnabled() { return true; }

    public static bool IsMssqlEnabled() { return true; }

    public static bool IsExchangeEnabled() { return true; }

    public static bool IsHistoryEnabled() { return true; }

    public static bool IsSqlServerSupported() { return true; }

    public static bool IsExchangeServerSupported() { return true; }

    public static bool IsSystemImageSupported() { return true; }

    public static bool IsVmWareSupported() { return true; }

    public static bool IsWindows() { return true; }

    public static bool IsWindowsServer() { return true; }

    public static bool IsInstalledMSSQL() { return true; }

    public static bool IsMSSQL() { return true; }

    public static bool IsVMWare() { return true; }

    public static bool IsBrowseLocalMachine() { return true; }

    public static bool IsConsoleTarget() { return true; }

    public static bool IsReportIssueEnabled() { return true; }

    public static bool IsSendDiagnosticLogEnabled() { return true; }

    public static bool ShowCEIP() { return true; }
}
