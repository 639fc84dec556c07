/// <summary>
/// The engine's messages: each returns its own name, with the values callers format into it.
/// </summary>
public static class EngineMessages
{
    public static string MessageAccountNotDefined()
    {
        return "MessageAccountNotDefined";
    }

    public static string ErrorOccurredDuringBackup()
    {
        return "ErrorOccurredDuringBackup {0}";
    }
}
