using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;

/// <summary>
/// The console's background quota check (ConsoleActions.DoBackgroundCheck, at start and when the
/// first account is added): works out the space each account's backups take on its storage from
/// the account's history and logs it; an account that fails is logged and skipped.
/// </summary>
public static class QuotaManager
{
    public static void CalculateAll()
    {
        foreach (BaseConnection account in new List<BaseConnection>(EngineSettings.Instance.Accounts))
        {
            try
            {
                long size = new CloudHistoryDatabase(account, true, false).GetTotalCompressedSize();
                Log.InfoFormat3("Space used on {0}: {1}", account.DisplayName, SizeFormatter.FormatSize(size));
            }
            catch (Exception ex)
            {
                Log.ErrorWithException("Quota check failed for " + account.DisplayName, ex);
            }
        }
    }
}
