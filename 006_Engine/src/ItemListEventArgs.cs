/*
 * Event data pairing a list of backup subject items with a message, both fixed at construction.
 * IsMessageEmpty treats null and empty text alike.
 */
using System;
using System.Collections.Generic;

public class ItemListEventArgs : EventArgs
{
    private List<BackupSubjectItem> m_items;

    private string m_message;

    public List<BackupSubjectItem> Items
    {
        get
        {
            return this.m_items;
        }
        private set
        {
            this.m_items = value;
        }
    }

    public string Message
    {
        get
        {
            return this.m_message;
        }
        private set
        {
            this.m_message = value;
        }
    }

    public bool IsMessageEmpty
    {
        get
        {
            return string.IsNullOrEmpty(this.Message);
        }
    }

    /// <summary>
    /// The list is kept by reference, so later changes by the caller show through Items.
    /// </summary>
    public ItemListEventArgs(List<BackupSubjectItem> items, string message)
    {
        this.Items = items;
        this.Message = message;
    }
}
