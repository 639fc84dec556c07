/// <summary>
/// Constants of the console's assembly: the registry key of the product under HKLM, the one the
/// wizard's Summary step reads as well.
/// </summary>
public static class AssemblyConstants
{
    public const string BaseRegistryPath = @"SOFTWARE\Fenvatra";
}
