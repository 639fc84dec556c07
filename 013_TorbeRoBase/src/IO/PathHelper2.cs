using System.IO;
using System.Text;

/// <summary>
/// Path building of the console and command line. Global, as most callers import no TorbeRo.Base
/// namespace. a is Combine under its other name; c gives the text of a path to show shortened.
/// </summary>
public static class PathHelper2
{
    public static string Combine(string path1, string path2)
    {
        return Path.Combine(path1, path2);
    }

    public static string a(string path1, string path2)
    {
        return Combine(path1, path2);
    }

    /// <summary>
    /// A mutex name for a file in a folder: the full path, case-folded, with the characters a
    /// mutex name may not hold replaced, so every process locking that file uses the same name.
    /// </summary>
    public static string GenerateMutexName(string folder, string fileName)
    {
        string full = Path.Combine(folder ?? string.Empty, fileName ?? string.Empty).ToLowerInvariant();
        var sb = new StringBuilder(full.Length);
        foreach (char ch in full)
            sb.Append(ch == '\\' || ch == '/' || ch == ':' ? '_' : ch);
        return sb.ToString();
    }

    /// <summary>The path as shown: without trailing separators.</summary>
    public static string c(string path)
    {
        if (string.IsNullOrEmpty(path))
            return string.Empty;
        string trimmed = path.TrimEnd('\\', '/');
        return trimmed.Length == 0 ? path : trimmed;
    }
}
