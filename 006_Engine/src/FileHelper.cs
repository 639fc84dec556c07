using System;
using System.IO;
using System.Threading;

/// <summary>
/// File operations of the engine (global, as its callers import no TorbeRo.Base namespace).
/// </summary>
public static class FileHelper
{
    private const int ReadRetries = 3;

    public static bool Exists(string path)
    {
        return !string.IsNullOrEmpty(path) && File.Exists(path);
    }

    public static bool FileExists(string path)
    {
        return Exists(path);
    }

    public static bool CheckIfFileExists(string path)
    {
        return Exists(path);
    }

    public static FileStream OpenRead(string path)
    {
        return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
    }

    public static FileStream CreateForWriting(string path)
    {
        return new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
    }

    public static byte[] GetFileContent(string path)
    {
        using (FileStream stream = OpenRead(path))
        {
            byte[] content = new byte[stream.Length];
            int offset = 0;
            int read;
            while (offset < content.Length && (read = stream.Read(content, offset, content.Length - offset)) > 0)
            {
                offset += read;
            }
            return content;
        }
    }

    public static string ReadAllText(string path)
    {
        using (FileStream stream = OpenRead(path))
        using (StreamReader reader = new StreamReader(stream))
        {
            return reader.ReadToEnd();
        }
    }

    /// <summary>
    /// Reads a file that another process may be writing (a log): a failed read is tried again
    /// after a short wait, and the last failure is thrown.
    /// </summary>
    public static string FileReadAllTextWithRetry(string path)
    {
        for (int attempt = 1; ; attempt++)
        {
            try
            {
                return ReadAllText(path);
            }
            catch (IOException)
            {
                if (attempt >= ReadRetries)
                {
                    throw;
                }
                Thread.Sleep(500);
            }
        }
    }

    public static void WriteAllText(string path, string content)
    {
        File.WriteAllText(path, content);
    }
}
