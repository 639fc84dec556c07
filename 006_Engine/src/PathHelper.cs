using System;
using System.IO;

/// <summary>
/// Path building of the engine (global, as its callers import no TorbeRo.Base namespace).
/// </summary>
public static class PathHelper
{
    private static readonly char[] Separators = { '\\', '/' };

    public static string CombinePath(string folder, object name)
    {
        return Path.Combine(folder, Convert.ToString(name));
    }

    /// <summary>Joins two parts with one backslash between them.</summary>
    public static string ConcatenateByDelimeter(string first, string second)
    {
        return first.TrimEnd('\\') + "\\" + second.TrimStart('\\');
    }

    /// <summary>The folder part of a custom path's label: all up to and with its last backslash.</summary>
    public static string GetRootNameForCustomPath(string label)
    {
        int index = label.LastIndexOf('\\');
        return index < 0 ? string.Empty : label.Substring(0, index + 1);
    }

    /// <summary>The file name of a path, with either separator.</summary>
    public static string GetFileName(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return path;
        }
        int index = path.LastIndexOfAny(Separators);
        return index < 0 ? path : path.Substring(index + 1);
    }

    public static string GetFileNameWithoutDir(string path)
    {
        return GetFileName(path);
    }

    public static string GetExtension(string path)
    {
        string name = GetFileName(path);
        int index = name.LastIndexOf('.');
        return index < 0 ? string.Empty : name.Substring(index);
    }

    /// <summary>The folder of a path, with either separator; empty for a bare name.</summary>
    public static string GetDirectoryName(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return path;
        }
        int index = path.TrimEnd(Separators).LastIndexOfAny(Separators);
        return index < 0 ? string.Empty : path.Substring(0, index);
    }

    public static string GetDirectoryPath(string path)
    {
        return GetDirectoryName(path);
    }

    /// <summary>
    /// A path in the case its file system compares names in: lower case where names ignore case
    /// (Windows), as given where they don't, so the path still names the same folder or file.
    /// </summary>
    public static string ToFileSystemCase(string path)
    {
        return Path.DirectorySeparatorChar == '\\' ? path.ToLower() : path;
    }

    /// <summary>
    /// The folder of the program of a command line: a quoted program path, else the longest
    /// leading part that names a file, else the part before the first space.
    /// </summary>
    public static string Get_ParentFolder(string commandLine)
    {
        if (string.IsNullOrEmpty(commandLine))
        {
            return string.Empty;
        }
        string program = commandLine.Trim();
        if (program.StartsWith("\""))
        {
            int end = program.IndexOf('"', 1);
            program = end < 0 ? program.Substring(1) : program.Substring(1, end - 1);
        }
        else if (!File.Exists(program))
        {
            string candidate = program;
            int space;
            while ((space = candidate.LastIndexOf(' ')) > 0)
            {
                candidate = candidate.Substring(0, space);
                if (File.Exists(candidate))
                {
                    break;
                }
            }
            program = File.Exists(candidate) ? candidate : program.Split(' ')[0];
        }
        try
        {
            return Path.GetDirectoryName(program);
        }
        catch (ArgumentException)
        {
            return string.Empty;
        }
    }

    /// <summary>The computer of a UNC path ("\\srv\share\a" gives "srv"), or empty for any other path (the console's share dialogs).</summary>
    public static string GetUncComputer(string path)
    {
        if (!DrivePathParser.IsUncPath(path))
            return string.Empty;
        string[] parts = path.Substring(2).Split(Separators);
        return parts[0];
    }

    public static string GetHostFromPath(string path)
    {
        return GetUncComputer(path);
    }

    /// <summary>The share a path lies on ("\\srv\share"): of a UNC path, or the share a network drive is mapped to; empty otherwise.</summary>
    public static string GetNetworkSharePath(string path)
    {
        if (DrivePathParser.IsUncPath(path))
        {
            string[] parts = path.Substring(2).Split(Separators);
            if (parts.Length < 2 || parts[1].Length == 0)
                return string.Empty;
            return @"\\" + parts[0] + @"\" + parts[1];
        }
        if (DrivePathParser.HasDriveLetter(path) && DrivePathResolver.IsNetworkDrive(path))
            return DrivePathResolver.ResolveMappedPath(path.Substring(0, 2));
        return string.Empty;
    }

    /// <summary>True for a non-empty path without characters a path may not hold.</summary>
    public static bool IsValid(string path)
    {
        return !string.IsNullOrEmpty(path) && path.IndexOfAny(Path.GetInvalidPathChars()) < 0;
    }

    public static bool IsUncPath(string path) { return DrivePathParser.IsUncPath(path); }
    public static bool IsUnc(string path) { return DrivePathParser.IsUncPath(path); }
    // The worker's name for the file check.
    public static bool FileExists(string path) { return FileHelper.Exists(path); }
}
