/*
 * Holds event argument types, a guard that sets the Windows thread execution state while it is
 * alive, and a static password source. SleepBlocker sets the state in its constructor and restores
 * the previous one on Dispose, so it belongs in a using block on one thread. PasswordProvider
 * yields remembered passwords first and then asks subscribed handlers for more until one gives an
 * empty answer. TryDecryptWithPasswords tries each candidate in turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using TorbeRo.Backup.Engine;
using TorbeRo.Base.Encryption;
using Obfuscated.Strings;

public class TextEventArgs : EventArgs
{
    public string Text { get; private set; }

    public TextEventArgs(string text)
    {
        Text = text;
    }
}

public class PayloadEventArgs2 : EventArgs
{
    public BackupItem2 Payload { get; internal set; }

    public PayloadEventArgs2(BackupItem2 payload)
    {
        Payload = payload;
    }

    public BackupItem2 GetItem() { return Payload; }
}

public class StateEventArgs : EventArgs
{
    public BackupVersion State { get; internal set; }

    public StateEventArgs(BackupVersion state)
    {
        State = state;
    }
}

public class SleepPrevention
{
    [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true, EntryPoint = "SetThreadExecutionState")]
    private static extern PlanFeatures SetThreadExecutionState(PlanFeatures flags);

    /// <summary>
    /// SetThreadExecutionState returns the previous state, or zero on failure, so zero is turned
    /// into a Win32Exception with the last error code.
    /// </summary>
    private static PlanFeatures SetExecutionStateChecked(PlanFeatures flags)
    {
        PlanFeatures previous = SetThreadExecutionState(flags);

        if (previous == 0)
        {
            int error = Marshal.GetLastWin32Error();
            throw new Win32Exception(error);
        }

        return previous;
    }

    public static PlanFeatures SetExecutionState(PlanFeatures flags)
    {
        return SetExecutionStateChecked(flags);
    }

    public static SleepBlocker Prevent()
    {
        return new SleepBlocker();
    }
}

public class SleepBlocker : IDisposable
{
    private PlanFeatures previousState;

    public SleepBlocker()
    {
        PlanFeatures flags = PlanFeatures.Legacy | PlanFeatures.Deduplication;

        // One more flag is added only when the OS major version is 6 or higher.
        if (Environment.OSVersion.Version.Major >= 6)
        {
            flags |= PlanFeatures.Encryption;
        }

        // The returned previous state is kept so that Dispose can put it back.
        previousState = SleepPrevention.SetExecutionState(flags);
        Log2.Info3(StringTable.km());
    }

    public void Dispose()
    {
        SleepPrevention.SetExecutionState(previousState);
        Log2.Info3(StringTable.kN());
    }
}

public static class PasswordProvider
{
    private static EventHandler<PasswordRequestEventArgs> passwordRequested;

    /// <summary>
    /// A lock-free add that repeats Delegate.Combine until no other thread has changed the field
    /// between the read and the swap. Removing works the same way.
    /// </summary>
    public static void AddPasswordRequestedHandler(EventHandler<PasswordRequestEventArgs> handler)
    {
        EventHandler<PasswordRequestEventArgs> current;
        EventHandler<PasswordRequestEventArgs> updated;

        do
        {
            current = passwordRequested;
            updated = (EventHandler<PasswordRequestEventArgs>)Delegate.Combine(current, handler);
        }
        while (Interlocked.CompareExchange(ref passwordRequested, updated, current) != current);
    }

    public static void RemovePasswordRequestedHandler(EventHandler<PasswordRequestEventArgs> handler)
    {
        EventHandler<PasswordRequestEventArgs> current;
        EventHandler<PasswordRequestEventArgs> updated;

        do
        {
            current = passwordRequested;
            updated = (EventHandler<PasswordRequestEventArgs>)Delegate.Remove(current, handler);
        }
        while (Interlocked.CompareExchange(ref passwordRequested, updated, current) != current);
    }

    public static bool IsPasswordAccepted { get; set; }

    public static string[] GetRememberedPasswords()
    {
        // Returns a copy, so callers cannot change the stored list through it.
        return rememberedPasswords.ToArray();
    }

    public static void RememberPassword(string password)
    {
        rememberedPasswords.Add(password);
    }

    public static void ForgetPasswords()
    {
        rememberedPasswords.Clear();
    }

    /// <summary>
    /// A lazy sequence: remembered passwords come first, then prompted ones. If requireValidKey is
    /// set and no prompt set IsPasswordAccepted, it throws InvalidKeyException, but only once the
    /// consumer enumerates to the end.
    /// </summary>
    public static IEnumerable<string> EnumeratePasswords(bool requireValidKey = true)
    {
        foreach (string password in rememberedPasswords)
        {
            yield return password;
        }

        string promptedPassword;
        // The loop ends when there is no subscribed handler, when IsPasswordAccepted is already
        // true, or when a handler leaves Password empty, since each of these yields an empty
        // string.
        while (!string.IsNullOrEmpty(promptedPassword = RequestPassword()))
        {
            yield return promptedPassword;
        }

        if (requireValidKey && !IsPasswordAccepted)
        {
            throw new InvalidKeyException(StringTable.kn());
        }
    }

    public static string TryDecryptWithPasswords(string encrypted, out byte[] key)
    {
        // Returns the first successful decryption and swallows errors from wrong passwords. With
        // requireValidKey true, running out of passwords without an accepted one throws instead of
        // reaching the final null.
        foreach (string password in EnumeratePasswords(true))
        {
            try
            {
                return BackupConvert.DecryptText(encrypted, password, out key);
            }
            catch
            {
            }
        }

        key = null;
        return null;
    }

    private static string RequestPassword()
    {
        // Waits for the UI initialization signal before any request is raised.
        EngineSettings.WaitForUIInitialization();

        // The delegate is copied to a local so that a concurrent remove cannot leave it null
        // between the check and the call.
        EventHandler<PasswordRequestEventArgs> handler = passwordRequested;
        if (!IsPasswordAccepted && handler != null)
        {
            PasswordRequestEventArgs args = new PasswordRequestEventArgs();
            handler(null, args);

            // New non-empty answers join the remembered list, so later enumerations try them
            // without prompting.
            if (!string.IsNullOrEmpty(args.Password) && !rememberedPasswords.Contains(args.Password))
            {
                rememberedPasswords.Add(args.Password);
            }

            // The handler's RememberPassword choice becomes IsPasswordAccepted, and a true value
            // stops all later prompts.
            IsPasswordAccepted = args.RememberPassword;
            return args.Password;
        }

        return string.Empty;
    }

    private static readonly List<string> rememberedPasswords = new List<string>();
}

public class PasswordRequestEventArgs : EventArgs
{
    public string Password { get; set; }

    public bool RememberPassword { get; set; }
}
