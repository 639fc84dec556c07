using System;
using System.Collections.Generic;
using System.IO;
using System.Management;

/// <summary>
/// A disk folder this computer shares on the network (the console's file tree lists them in place
/// of drives). GetName() is the share's name, GetDriveRoot() the drive its folder lies on
/// ("C:\", upper case).
/// </summary>
public class LocalShare
{
    private readonly string name;
    private readonly string folder;

    public LocalShare(string name, string folder)
    {
        this.name = name;
        this.folder = folder ?? string.Empty;
    }

    /// <summary>The share's name.</summary>
    public string GetName()
    {
        return name;
    }

    /// <summary>The root of the drive the shared folder lies on, upper case.</summary>
    public string GetDriveRoot()
    {
        return (Path.GetPathRoot(folder) ?? string.Empty).ToUpper();
    }

    /// <summary>
    /// The disk shares of this computer (Win32_Share of type 0); hidden administrative shares
    /// (type 0x80000000) are not of that type and are left out.
    /// </summary>
    public static List<LocalShare> GetAll()
    {
        var shares = new List<LocalShare>();
        using (var searcher = new ManagementObjectSearcher("SELECT Name, Path FROM Win32_Share WHERE Type = 0"))
        {
            foreach (ManagementObject share in searcher.Get())
            {
                shares.Add(new LocalShare((string)share["Name"], (string)share["Path"]));
            }
        }
        return shares;
    }
}
