using System;
using System.Collections.Generic;
using Properties = TorbeRo.Backup.Engine.Properties;
using TorbeRo.Client.Command;

/// <summary>
/// Child class which encapsulate upload one file for restore command
/// </summary>
public class RestorePathItem : BackupVersion3
{
    /// <summary>
    /// Gets the local folder.
    /// </summary>
    /// <value>
    /// The local folder.
    /// </value>
    public new string Connection { get; private set; }

    /// <summary>
    /// Holds only the last path segment, taken from the stored version's history path in the
    /// constructor.
    /// </summary>
    private string fileName;
    /// <summary>
    /// Gets the name of the file.
    /// </summary>
    /// <value>
    /// The name of the file.
    /// </value>
    public new string HistoryPath 
    {
        get { return fileName; }
    }

    /// <summary>
    /// Sets the name of the file.
    /// </summary>
    /// <param name="value">The name of the file.</param>
    public void SetFileName(string value)
    {
        fileName = value;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RestorePathItem"/> class.
    /// </summary>
    /// <param name="localFolder">The local folder.</param>
    /// <param name="historyPath">The history path.</param>
    /// <param name="histCmd">The hist CMD.</param>
    public RestorePathItem(string localFolder, string historyPath, StoredVersion histCmd)
        : base(string.Format(@"{0}\{1}", localFolder.TrimEnd('\\'), ((BackupItem)histCmd).Label), historyPath, histCmd)
    {
        this.Connection = localFolder;
        // Keeps only the text after the last backslash; "a\b\c.txt" gives "c.txt", and a path with
        // no backslash is kept whole.
        SetFileName(histCmd.HistoryPath.Contains(@"\") ? histCmd.HistoryPath.Substring(histCmd.HistoryPath.LastIndexOf('\\') + 1) : histCmd.HistoryPath);
    }

    /// <summary>
    /// Gets the file name.
    /// </summary>
    public new string RemotePath
    {
        // Joins the local folder and the file name with a single backslash; "C:\Out" and "x.txt"
        // give "C:\Out\x.txt", as does "C:\Out\".
        get
        {
            if (!String.IsNullOrEmpty(Connection) && !String.IsNullOrEmpty(HistoryPath))
            {
                string path;
                if (Connection.Trim().EndsWith(@"\"))
                    path = Connection.Trim();
                else
                    path = Connection.Trim() + @"\";
                path += HistoryPath;
                return path;
            }
            // Empty when either the folder or the file name is missing, so callers never get a
            // half-built path.
            return string.Empty;
        }
    }

    /// <summary>
    /// Execute current command
    /// </summary>
    /// <returns></returns>
    public override List<BackupCommand> GetRestoreOperations()
    {
        // The casts reach the base connection and path, because this class hides Connection and
        // HistoryPath with string values.
        CommandEventArgs ea = ((BackupItem2)this).Connection.GetDownloadCommandEventArgs(this);
        return ((BackupItem2)this).Connection.FactoryInstance.Execute(ea);
    }

    /// <summary>
    /// Gets the current command info.
    /// </summary>
    /// <returns></returns>
    public override string GetDescription()
    {
        // Only a FileVersionNode carries differential data; other versions use the shorter format
        // with no differential fields.
        if(Version is FileVersionNode)
        {
            FileVersionNode histCmd = (FileVersionNode)Version;
            return string.Format(Properties.Resources.RestoreFileInfo, ((BackupItem2)this).HistoryPath, IsSimple, histCmd.Id().IsDifferential, ModifyDate,
                                 histCmd.Id().DifferentialParent == null ? string.Empty :
                                 string.Format(Properties.Resources.BaseVersionIs, histCmd.Id().DifferentialParent.ModifyDateUTC),
                                 CompressedSize);
        }
        else
            return string.Format(Properties.Resources.RestoreFileInfoNoHistory, ((BackupItem2)this).HistoryPath, IsSimple, ModifyDate, CompressedSize);
    }
}
