/// <summary>
/// Text of the engine's messages by key: each text is its own key, followed by " {0}" where
/// callers format a value into it (strWatcherEventHandlerException: the changed path).
/// </summary>
public static class AppResource
{
    public static string GetString(string key)
    {
        return key == "strWatcherEventHandlerException" ? key + " {0}" : key;
    }
}
