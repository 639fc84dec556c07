using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

/// <summary>
/// Locks of the engine: waits on a plan's mutex, named locks around shared files, and the
/// read-only flag lifted for a copy and put back after it.
/// </summary>
public static class FileLockHelper
{
    private static readonly Dictionary<string, Mutex> NamedLocks = new Dictionary<string, Mutex>(StringComparer.OrdinalIgnoreCase);
    private static readonly Dictionary<string, FileAttributes> ReadOnlyFiles = new Dictionary<string, FileAttributes>(StringComparer.OrdinalIgnoreCase);

    /// <summary>Waits until the mutex is free and takes it; a mutex left by a dead holder counts as taken.</summary>
    public static void WaitMutex(Mutex mutex)
    {
        try
        {
            mutex.WaitOne();
        }
        catch (AbandonedMutexException)
        {
        }
    }

    public static void Wait(Mutex mutex)
    {
        WaitMutex(mutex);
    }

    /// <summary>Releases the mutex if this thread holds it.</summary>
    public static void ReleaseMutex(Mutex mutex)
    {
        try
        {
            mutex.ReleaseMutex();
        }
        catch (ApplicationException)
        {
        }
    }

    public static void Release(Mutex mutex)
    {
        ReleaseMutex(mutex);
    }

    /// <summary>The mutex that guards the files under a path (the same for every caller of that path).</summary>
    public static Mutex GetRepoMutex(string path)
    {
        return new Mutex(false, ToMutexName(path));
    }

    /// <summary>Takes the named lock, waiting while another holder has it.</summary>
    public static void Lock(string name)
    {
        Mutex mutex;
        lock (NamedLocks)
        {
            if (!NamedLocks.TryGetValue(name, out mutex))
            {
                mutex = new Mutex(false, ToMutexName(name));
                NamedLocks[name] = mutex;
            }
        }
        WaitMutex(mutex);
    }

    public static void Unlock(string name)
    {
        Mutex mutex;
        lock (NamedLocks)
        {
            if (!NamedLocks.TryGetValue(name, out mutex))
            {
                return;
            }
        }
        ReleaseMutex(mutex);
    }

    /// <summary>Waits until no other writer holds the file, and holds it until UnlockWaitForFile.</summary>
    public static void WaitForFile(string fileName)
    {
        Lock(fileName);
    }

    public static void UnlockWaitForFile(string fileName)
    {
        Unlock(fileName);
    }

    /// <summary>Lifts the read-only flag of a file; RestoreReadOnly puts it back.</summary>
    public static void RemoveReadOnly(string path)
    {
        if (!File.Exists(path))
        {
            return;
        }
        FileAttributes attributes = File.GetAttributes(path);
        if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
        {
            lock (ReadOnlyFiles)
            {
                ReadOnlyFiles[path] = attributes;
            }
            File.SetAttributes(path, attributes & ~FileAttributes.ReadOnly);
        }
    }

    public static void RestoreReadOnly(string path)
    {
        lock (ReadOnlyFiles)
        {
            if (!ReadOnlyFiles.ContainsKey(path))
            {
                return;
            }
            ReadOnlyFiles.Remove(path);
        }
        if (File.Exists(path))
        {
            File.SetAttributes(path, File.GetAttributes(path) | FileAttributes.ReadOnly);
        }
    }

    private static string ToMutexName(string path)
    {
        StringBuilder name = new StringBuilder();
        foreach (char ch in (path ?? string.Empty).ToLowerInvariant())
        {
            name.Append(ch == '\\' || ch == '/' || ch == ':' ? '_' : ch);
        }
        return name.ToString();
    }
}
