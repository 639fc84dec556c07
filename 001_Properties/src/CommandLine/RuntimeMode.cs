/// <summary>
/// Which optional commands this edition offers (the worker's EnvironmentChecks plays this part in
/// 002; the command line cannot reference the worker, so it asks the engine's ProductFeatures).
/// </summary>
internal static class RuntimeMode
{
    public static bool IsProxySupported()
    {
        return ProductFeatures.IsNotDisabled();
    }

    public static bool IsSettingsSupported()
    {
        return ProductFeatures.IsNotDisabled();
    }
}
