/*
 * Event data carrying an optional BackupItem2, which is null when the args are built without one.
 * GetInfoText and GetFileName return its FileName, or an empty string when it is absent.
 */
using System;

public class InfoEventArgs : EventArgs
{
    private BackupItem2 m_info;

    public BackupItem2 Info
    {
        get { return m_info; }
    }

    internal void SetInfo(BackupItem2 info)
    {
        m_info = info;
    }

    public bool HasInfo
    {
        get { return Info != null; }
    }

    public string GetInfoText()
    {
        if (HasInfo)
        {
            return Info.FileName;
        }
        return string.Empty;
    }

    public InfoEventArgs() : this(null)
    {
    }

    public InfoEventArgs(BackupItem2 info)
    {
        SetInfo(info);
    }

    public string GetFileName() { return GetInfoText(); }
}
