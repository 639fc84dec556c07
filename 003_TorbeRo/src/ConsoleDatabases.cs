using System;

/// <summary>
/// Asks the console how to go on when a history database has to be converted and its file-name
/// encryption password is needed: the handler fills in the choice and the old password.
/// </summary>
public class ConvertDatabaseMessageEventArgs : EventArgs
{
    private bool m_action;
    private string m_oldPassword;

    public bool GetAction()
    {
        return m_action;
    }

    public void SetAction(bool value)
    {
        m_action = value;
    }

    public string GetOldPassword()
    {
        return m_oldPassword;
    }

    public void SetOldPassword(string value)
    {
        m_oldPassword = value;
    }
}

/// <summary>
/// The console's hooks on the history databases. The engine has no history-database conversion,
/// so nothing raises SqliteConvertMessage yet; the refresh switch is only recorded (nothing reads it yet).
/// </summary>
public static class ConsoleDatabases
{
    private static bool s_suppressBackupRepositoryRefresh;

    public static event EventHandler<ConvertDatabaseMessageEventArgs> SqliteConvertMessage;

    public static void SuppressBackupRepositoryRefresh(bool value)
    {
        s_suppressBackupRepositoryRefresh = value;
    }
}
