using System.IO;

/// <summary>
/// File operations as the worker and the scheduler call them (FileUtils): the engine's FileHelper
/// and Directory do the work.
/// </summary>
public static class FileUtils
{
    public static bool Exists(string path) { return FileHelper.Exists(path); }

    public static void WriteStringToFile(string path, string content) { FileHelper.WriteAllText(path, content); }

    /// <summary>The files matching the mask in the folder and all its subfolders.</summary>
    public static string[] GetFilesRecursive(string folderPath, string searchPattern) { return Directory.GetFiles(folderPath, searchPattern, SearchOption.AllDirectories); }
}
