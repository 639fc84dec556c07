/// <summary>
/// Text of the engine's messages by key. Its resource file is not part of the project, so each
/// text is its own key.
/// </summary>
public static class AppResource
{
    public static string GetString(string key)
    {
        return key;
    }
}
