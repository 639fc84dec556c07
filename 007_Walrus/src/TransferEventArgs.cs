/*
 * Carries a name, a position and a length to event handlers; the constructor stores each value
 * once through private setters, so handlers can read them with the public getters but never change
 * them.
 */
using System;

public class TransferEventArgs : EventArgs
{
    private string name;

    private long position;

    private long length;

    public TransferEventArgs(string name, long position, long length)
    {
        // The values are stored as passed, with no checks, so a handler may get a null name or a
        // position outside 0 to length.
        this.SetName(name);
        this.SetPosition(position);
        this.SetLength(length);
    }

    public string GetName()
    {
        return this.name;
    }

    private void SetName(string value)
    {
        this.name = value;
    }

    public long GetPosition()
    {
        return this.position;
    }

    private void SetPosition(long value)
    {
        this.position = value;
    }

    public long GetLength()
    {
        return this.length;
    }

    private void SetLength(long value)
    {
        this.length = value;
    }
}
