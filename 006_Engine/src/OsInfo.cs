using System.Reflection;

/// <summary>
/// Facts about the operating system the engine runs on.
/// </summary>
public static class OsInfo
{
    /// <summary>
    /// The architecture of the operating system (not of this process).
    /// </summary>
    public static ProcessorArchitecture ProcessorArchitecture
    {
        get { return ProcessorInfo.GetArchitecture(); }
    }
}
