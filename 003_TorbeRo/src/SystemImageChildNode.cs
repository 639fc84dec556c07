/*
 * A virtual list row for one system image backup. It holds the backup entry as its value and turns
 * it into five column texts: kind, local date and time, size, compressed size and total size.
 */
using System;
using TorbeRo.Backup.Engine.WindowsServer;
using BackupItemInfo = SystemImageBackupEntry;

/// <summary>
///     List item of a system image backup
/// </summary>
public class SystemImageChildNode : VirtualListItem
{
    /// <summary>
    ///     Backup information of this item
    /// </summary>
    public new BackupItemInfo GetParentNode()
    {
        return (BackupItemInfo)itemValue;
    }

    public override string[] GetSubItems()
    {
        DateTime date = GetParentNode().GetDate().ToLocalTime();
        string dateText = date.ToShortDateString()
                          + Localization.ResourceKeys.DateTimeSeparator()
                          + date.ToShortTimeString();

        // Any kind other than BareMetal gets the system state label; VirtualListViewManager
        // indexes the columns in the order given here.
        return new string[]
                   {
                       GetParentNode().GetKind() == SystemImageBackupKinds.BareMetal
                           ? TorbeRo.Backup.Console.Properties.Resources.strSystemImageBackupTypeBareMetal
                           : TorbeRo.Backup.Console.Properties.Resources.strSystemImageBackupTypeSystemState,
                       dateText,
                       SizeFormatter.Format(GetParentNode().GetSize()),
                       SizeFormatter.Format(GetParentNode().GetCompressedSize()),
                       SizeFormatter.Format(GetParentNode().GetTotalSize())
                   };
    }

    public SystemImageChildNode(BackupItemInfo info)
        : base(info)
    {
        // Rows start with image index 0.
        imageIndex = 0;
    }

    /// <summary>Checks the item for a state of 1, clears it for 0.</summary>
    public void A(int state) => SetChecked(state != 0);
}
