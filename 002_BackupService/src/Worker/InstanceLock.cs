using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

/// <summary>
/// Named locks of the worker: the plan's run lock (a second worker of the same plan must not
/// start) and the pause lock that the console and the worker share (LogMessages.LockFilePrefix +
/// plan ID). On Windows a named mutex is seen by every process; Mono's named mutexes are only
/// seen inside one process, so each lock is also a lock file in the temporary folder whose first
/// byte is locked (FileStream.Lock) while held, which other processes see under Mono too (its
/// FileShare.None is not seen by other processes). The named mutex serves the threads of this
/// process (GetMutex).
/// </summary>
internal static class InstanceLock
{
    private static readonly object sync = new object();
    private static readonly Dictionary<string, FileStream> held = new Dictionary<string, FileStream>(StringComparer.OrdinalIgnoreCase);
    private static readonly Dictionary<string, Mutex> mutexes = new Dictionary<string, Mutex>(StringComparer.OrdinalIgnoreCase);

    private static string LockFilePath(string name)
    {
        var chars = name.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            if (Array.IndexOf(Path.GetInvalidFileNameChars(), chars[i]) >= 0 || chars[i] == '\\')
                chars[i] = '_';
        }
        return Path.Combine(Path.GetTempPath(), new string(chars) + ".lock");
    }

    private static FileStream TryLock(string name)
    {
        FileStream stream = null;
        try
        {
            stream = new FileStream(LockFilePath(name), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            stream.Lock(0, 1);
            return stream;
        }
        catch (IOException)
        {
            if (stream != null)
                stream.Dispose();
            return null;
        }
    }

    /// <summary>
    /// Takes the lock for the rest of this process when it is free; true when another process
    /// holds it (the plan is already running).
    /// </summary>
    public static bool IsHeldElsewhere(string name)
    {
        lock (sync)
        {
            if (held.ContainsKey(name))
                return false;
            FileStream stream = TryLock(name);
            if (stream == null)
                return true;
            held[name] = stream;
            return false;
        }
    }

    /// <summary>The process-local mutex of the lock.</summary>
    public static Mutex GetMutex(string name)
    {
        lock (sync)
        {
            Mutex mutex;
            if (!mutexes.TryGetValue(name, out mutex))
            {
                mutex = new Mutex(false, name.Replace('\\', '_'));
                mutexes[name] = mutex;
            }
            return mutex;
        }
    }

    /// <summary>Waits until the lock is free in every process and holds it.</summary>
    public static void Acquire(string name)
    {
        while (true)
        {
            lock (sync)
            {
                if (!held.ContainsKey(name))
                {
                    FileStream stream = TryLock(name);
                    if (stream != null)
                    {
                        held[name] = stream;
                        return;
                    }
                }
            }
            Thread.Sleep(200);
        }
    }

    /// <summary>Lets the lock go; a lock this process does not hold is left alone.</summary>
    public static void Release(string name)
    {
        lock (sync)
        {
            FileStream stream;
            if (held.TryGetValue(name, out stream))
            {
                held.Remove(name);
                stream.Dispose();
            }
        }
    }
}
