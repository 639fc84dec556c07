/// <summary>
/// Text of the engine's messages by key: each text is its own key.
/// </summary>
public static class AppResource
{
    public static string GetString(string key)
    {
        return key;
    }
}
