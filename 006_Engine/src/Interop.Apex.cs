/*
 * Holds identifiers for a COM licensing component: three GUID strings as constants and three Guid
 * values parsed from string-table entries when the type is first used.
 */
using System;
using Obfuscated.Strings;

public static class LicenseClassIds
{
    #region Constants
    public const string licenseProductGuid = "D2F9C954-FF26-453F-B8DD-590C83B5B0DE";
    public const string iUnknownGuid = "00000001-0000-0000-C000-000000000046";
    public const string licenseClassGuid = "57004E72-7F0B-4A9E-8DDD-8120921C9E14";
    #endregion

    #region Fields
    public static readonly Guid licenseFactoryClassId = new Guid(StringTable.ko());
    public static readonly Guid licenseFactoryInterfaceId = new Guid(StringTable.kP());
    public static readonly Guid licenseComponentInterfaceId = new Guid(StringTable.kp());
    #endregion
}
