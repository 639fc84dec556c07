using System;
using System.Diagnostics;

/// <summary>
/// Object to check process status
/// </summary>
public class TrackedProcess : IEquatable<TrackedProcess>
{
    private readonly object _locker = new object();

    private EventHandler _stopped;

    /// <summary>
    /// Create object to check process status
    /// </summary>
    /// <param name="id">Guid of backup</param>
    /// <param name="name">Name of backup</param>
    public TrackedProcess(Guid id, string name)
    {
        Id = id;
        Path = PathHelper.ToFileSystemCase(name).TrimEnd('\\');
    }

    /// <summary>
    /// Id of backup
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    /// Name of Backup
    /// </summary>
    public string Path { get; private set; }

    public PlanRunFlags Source { get; set; }

    public PlanRunFlags Destination { get; set; }

    private Process _process = null;

    public void AddStopped(EventHandler handler)
    {
        _stopped += handler;
    }

    public void RemoveStopped(EventHandler handler)
    {
        _stopped -= handler;
    }

    /// <summary>
    /// Return process id
    /// </summary>
    public int ProcessId
    {
        get
        {
            lock (_locker)
            {
                return _process == null
                    ? 0
                    : _process.Id;
            }
        }
    }

    /// <summary>
    /// Check if backup is running
    /// </summary>
    public bool IsRunning { get; set; }

    public bool IsSuspended { get; set; }

    /// <summary>
    /// Method to start process
    /// </summary>
    /// <param name="process">Process object to control</param>
    public void AttachProcess(Process process)
    {
        IsRunning = true;
        LogFacade.LogInfoFormat(LocalizedStrings.BackupTaskStarted, Id, process.Id);

        lock (_locker)
        {
            _process = process;

            _process.Exited += RunTaskCompleted;
            _process.EnableRaisingEvents = true;
        }
    }

    void RunTaskCompleted(object sender, EventArgs e)
    {
        LogFacade.LogInfoFormat(LocalizedStrings.BackupTaskCompeleted, Id);
        IsRunning = false;

        lock (_locker)
        {
            _process.Exited -= RunTaskCompleted;
            _process.Dispose();
            _process = null;
        }

        if (_stopped != null)
        {
            _stopped(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Compare object using backup id and name
    /// </summary>
    /// <param name="other"></param>
    /// <returns>true if equal</returns>
    public bool Equals(TrackedProcess other)
    {
        if (Id != other.Id)
        {
            return false;
        }

        if (string.Compare(Path, other.Path, true) != 0)
        {
            return false;
        }

        return true;
    }

    public override int GetHashCode()
    {
        return Id.GetHashCode() ^ Path.GetHashCode();
    }
}
