using System;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Named locks the console holds while it overwrites plan files (RestoreBackupPlan): AddMutex waits for the named
/// mutex and keeps it, ReleaseMutex lets it go; both are called on the same thread. Under Mono a named mutex is
/// seen inside this process only.
/// </summary>
public static class MutexLocker
{
    private static readonly Dictionary<string, Mutex> Held = new Dictionary<string, Mutex>(StringComparer.OrdinalIgnoreCase);

    public static void AddMutex(string name)
    {
        Mutex mutex = new Mutex(false, name);
        try
        {
            mutex.WaitOne();
        }
        catch (AbandonedMutexException)
        {
        }
        lock (Held)
        {
            Held[name] = mutex;
        }
    }

    public static void ReleaseMutex(string name)
    {
        Mutex mutex;
        lock (Held)
        {
            if (!Held.TryGetValue(name, out mutex))
            {
                return;
            }
            Held.Remove(name);
        }
        mutex.ReleaseMutex();
        mutex.Close();
    }

    /// <summary>
    /// Lets go of every lock still held, e.g. from an earlier restore, before new ones are taken;
    /// a lock another thread holds can only be closed here.
    /// </summary>
    public static void ReleaseAll()
    {
        List<Mutex> held;
        lock (Held)
        {
            held = new List<Mutex>(Held.Values);
            Held.Clear();
        }
        foreach (Mutex mutex in held)
        {
            try
            {
                mutex.ReleaseMutex();
            }
            catch (ApplicationException)
            {
            }
            mutex.Close();
        }
    }
}
