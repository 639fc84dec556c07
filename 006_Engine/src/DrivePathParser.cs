using System;

/// <summary>
/// Splits local Windows paths into drive letter and the rest ("C:\Docs\a.txt": drive "C", rest
/// "\Docs\a.txt"); UNC paths ("\\server\share\...") have no drive letter.
/// </summary>
public static class DrivePathParser
{
    public static bool HasDriveLetter(string path)
    {
        return !string.IsNullOrEmpty(path) && path.Length >= 2 && path[1] == ':' && char.IsLetter(path[0]);
    }

    /// <summary>
    /// True for "C:" and "C:\" alone.
    /// </summary>
    public static bool IsDriveRootPath(string path)
    {
        return HasDriveLetter(path) && (path.Length == 2 || (path.Length == 3 && (path[2] == '\\' || path[2] == '/')));
    }

    public static bool IsUncPath(string path)
    {
        return !string.IsNullOrEmpty(path) && (path.StartsWith(@"\\") || path.StartsWith("//")) && !path.StartsWith(@"\\?\");
    }

    /// <summary>
    /// The drive letter without its colon ("C"), or an empty string when the path has none.
    /// </summary>
    public static string GetDriveLetter(string path)
    {
        return HasDriveLetter(path) ? path.Substring(0, 1) : string.Empty;
    }

    /// <summary>
    /// The path after "X:"; a drive root gives an empty string. A path without a drive letter is
    /// returned as it is.
    /// </summary>
    public static string GetPathWithoutDrive(string path)
    {
        if (!HasDriveLetter(path))
            return path;
        if (IsDriveRootPath(path))
            return string.Empty;
        return path.Substring(2);
    }
}
