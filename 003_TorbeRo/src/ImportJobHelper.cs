/// <summary>
/// Texts of an AWS Import/Export job in the plan wizard: each member returns its own name.
/// </summary>
public static class ImportJobHelper
{
    /// <summary>The status link shown while the device is being imported.</summary>
    public static string GetManageDeviceTitle()
    {
        return "GetManageDeviceTitle";
    }
}
