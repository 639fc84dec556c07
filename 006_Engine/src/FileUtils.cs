using System.IO;

/// <summary>
/// File operations as the worker and the scheduler call them (FileUtils): the engine's FileHelper,
/// File and FileSystemHelper2 do the work.
/// </summary>
public static class FileUtils
{
    public static bool Exists(string path) { return FileHelper.Exists(path); }

    public static void Delete(string path) { File.Delete(path); }

    public static void WriteStringToFile(string path, string content) { FileHelper.WriteAllText(path, content); }

    public static StreamWriter CreateText(string path) { return File.CreateText(path); }

    public static void Copy(string sourcePath, string targetPath, bool overwrite) { File.Copy(sourcePath, targetPath, overwrite); }

    /// <summary>The files matching the mask in the folder and all its subfolders.</summary>
    public static string[] GetFilesRecursive(string folderPath, string searchPattern) { return Directory.GetFiles(folderPath, searchPattern, SearchOption.AllDirectories); }
}
