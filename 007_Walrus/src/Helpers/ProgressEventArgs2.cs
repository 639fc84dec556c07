using System;

/// <summary>Progress of a store client's transfer: bytes done out of the whole.</summary>
public class ProgressEventArgs2 : EventArgs
{
    public ProgressEventArgs2(long transferred, long total)
    {
        Transferred = transferred;
        Total = total;
    }

    public long Transferred { get; private set; }

    public long Total { get; private set; }
}
