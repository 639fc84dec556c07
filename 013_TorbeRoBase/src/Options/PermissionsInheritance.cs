namespace TorbeRo.Base.Options
{
    /// <summary>Whether a copy or move takes the inheritable security permissions of its source.</summary>
    public enum PermissionsInheritance
    {
        CopyInheritableSecurityPermissions = 0,
        DoNotCopyInheritableSecurityPermissions = 1,
    }
}
