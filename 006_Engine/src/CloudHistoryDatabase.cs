/*
 * Wraps a backup history for browsing, sizing and restore. When base.GetEnabled() is true, files,
 * sizes and searches come from the history database returned by base.GetDatabase(); otherwise the
 * folder tree is read through the connection. LoadRootFolder builds the root folder once and
 * caches it in rootFolder, and FindFolderByPath resolves paths by walking down from it one segment
 * at a time. A set of boolean switches decides which top-level folder names IsAllowedDataFolder
 * and IsAllowedHistoryFolder let through. Reset and its aliases reload the cached tree and clear
 * the database cache, and many console and worker method names simply forward to these members.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Base.StreamImpl;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;
using static TorbeRo.Backup.Engine.PlanHistory.SqliteDatabaseAccessor;
using TorbeRo.Backup.Engine.Properties;
using Obfuscated.Strings;

public class CloudHistoryDatabase : DatabaseBase
{
  /// <summary>
  /// Cached root of the tree, built on first load and then reused; Reset reloads its contents but
  /// keeps the same object.
  /// </summary>
  private FolderNode rootFolder;
  /// <summary>
  /// Cached result of CustomFolder; while it is null, the next call searches again.
  /// </summary>
  private FolderNode trialFolder;
  private bool localOnly;
  private bool backupFolderIncluded;
  private bool configFolderIncluded;
  private bool dataFolderIncluded;
  private bool vmFolderIncluded;
  private bool exchangeFolderIncluded;
  private bool databaseFolderIncluded;
  private bool systemImageFolderIncluded;

  /// <summary>
  /// Hides the base GetEnabled and returns the local-only flag; inside this class,
  /// base.GetEnabled() is the database switch used elsewhere.
  /// </summary>
  public new bool GetEnabled()
  {
    return this.localOnly;
  }

  public void IsLocalOnly(bool value)
  {
    this.localOnly = value;
  }

  /// <summary>
  /// Hides the base GetConnection and returns the backup-folder switch; the connection itself comes
  /// from base.GetConnection().
  /// </summary>
  public new bool GetConnection()
  {
    return this.backupFolderIncluded;
  }

  public void IsBackupFolderIncluded(bool value)
  {
    this.backupFolderIncluded = value;
  }

  /// <summary>
  /// Hides the base GetDatabase and returns the configuration-folder switch, which
  /// IsAllowedHistoryFolder reads to decide on the configuration and report folders.
  /// </summary>
  public new bool GetDatabase()
  {
    return this.configFolderIncluded;
  }

  public void IsConfigFolderIncluded(bool value)
  {
    this.configFolderIncluded = value;
  }

  public bool IsDataFolderIncluded()
  {
    return this.dataFolderIncluded;
  }

  public void IsDataFolderIncluded(bool value)
  {
    this.dataFolderIncluded = value;
  }

  public bool IsVmFolderIncluded()
  {
    return this.vmFolderIncluded;
  }

  public void IsVmFolderIncluded(bool value)
  {
    this.vmFolderIncluded = value;
  }

  public bool IsExchangeFolderIncluded()
  {
    return this.exchangeFolderIncluded;
  }

  public void IsExchangeFolderIncluded(bool value)
  {
    this.exchangeFolderIncluded = value;
  }

  public bool IsDatabaseFolderIncluded()
  {
    return this.databaseFolderIncluded;
  }

  public void IsDatabaseFolderIncluded(bool value)
  {
    this.databaseFolderIncluded = value;
  }

  /// <summary>
  /// What a console view over this history may offer (the restore wizard sets them): a filter,
  /// the local machine and its mapped drives, other storage, a context menu.
  /// </summary>
  public bool AllowFilter { get; set; }

  public bool AllowLocal { get; set; }

  public bool AllowLocalMapDrive { get; set; }

  public bool AllowCloud { get; set; }

  public bool ContextMenuActivated { get; set; }

  public bool IsSystemImageFolderIncluded()
  {
    return this.systemImageFolderIncluded;
  }

  public void IsSystemImageFolderIncluded(bool value)
  {
    this.systemImageFolderIncluded = value;
  }

  /// <summary>
  /// A name is allowed when the data-folder switch is on, or when it matches, ignoring case,
  /// neither the metadata folder name nor the system image root path; so with the switch off, only
  /// those two names are refused.
  /// </summary>
  public bool IsAllowedDataFolder(string i)
  {
    if (!(this.IsDataFolderIncluded() || (string.Compare(BackupPaths.GetMetadataFolderName(), i, StringComparison.OrdinalIgnoreCase) != 0 && string.Compare(SystemImagePaths.GetRootPath(), i, StringComparison.OrdinalIgnoreCase) != 0)))
      return false;
    return true;
  }

  /// <summary>
  /// Each refusal is independent. With the configuration switch (read through GetDatabase) off, the
  /// configuration and report folder names are refused, and each of the database, Exchange, VM and
  /// system image folder names is refused while its own switch is off; every other name is allowed.
  /// </summary>
  public bool IsAllowedHistoryFolder(string i)
  {
    if (!(this.GetDatabase() || string.Compare(HistoryPathHelper.ConfigurationFolderName, i, StringComparison.OrdinalIgnoreCase) != 0 && string.Compare(HistoryPathHelper.ReportFolderName, i, StringComparison.OrdinalIgnoreCase) != 0))
      return false;
    if (!this.IsDatabaseFolderIncluded() && string.Compare(HistoryPathHelper.DatabaseFolderName, i, StringComparison.OrdinalIgnoreCase) == 0)
      return false;
    if (!this.IsExchangeFolderIncluded() && string.Compare(HistoryPathHelper.ExchangeFolderName, i, StringComparison.OrdinalIgnoreCase) == 0)
      return false;
    if (!this.IsVmFolderIncluded() && string.Compare(HistoryPathHelper.VMFolderName, i, StringComparison.OrdinalIgnoreCase) == 0)
      return false;
    if (!this.IsSystemImageFolderIncluded() && string.Compare(HistoryPathHelper.SystemImageFolderName, i, StringComparison.OrdinalIgnoreCase) == 0)
      return false;
    return true;
  }

  /// <summary>
  /// The base constructor runs first with init set to true, and only then is the guid stored as the
  /// database file name.
  /// </summary>
  public CloudHistoryDatabase(BaseConnection connection, bool isLocal, string guid)
    : this(connection, true, isLocal)
  {
    this.databaseFile = guid;
  }

  /// <summary>
  /// Only the backup-folder and data-folder switches start on; the configuration, VM, Exchange,
  /// database and system image folders stay off until set.
  /// </summary>
  public CloudHistoryDatabase(BaseConnection connection, bool init = true, bool isLocal = false)
    : base(init, connection)
  {
    this.IsLocalOnly(isLocal);
    this.IsBackupFolderIncluded(true);
    this.IsDataFolderIncluded(true);
  }

  public DateTime HistoryTimestamp()
  {
    // Without a database there is no stored timestamp, so the current local time is returned.
    if (base.GetEnabled())
      return BaseDatabaseUtil.GetDatabaseTimestamp(base.GetConnection());
    return DateTime.Now;
  }

  public void FlushDatabase()
  {
    if (!base.GetEnabled())
      return;
    BaseDatabaseUtil.FlushDatabase(base.GetConnection());
  }

  /// <summary>
  /// Sums the compressed size of every stored version. With a database the total comes straight
  /// from it; otherwise the whole tree is loaded and walked, so versions sized 100, 250 and 50 give
  /// 400. The checked sum throws OverflowException past long.MaxValue, and any failure is logged
  /// and rethrown.
  /// </summary>
  public long GetTotalCompressedSize()
  {
    try
    {
      if (base.GetEnabled())
        return base.GetDatabase().GetTotalCompressedSize();
      long totalCompressedFilesSize = 0L;
      FolderNode rootFolder = this.LoadRootFolder();
      List<BackupVersionList> files = rootFolder.GetAllFiles();
      foreach (BackupVersionList file in files)
      {
        foreach (StoredVersion version in file.GetVersions())
          totalCompressedFilesSize = checked (totalCompressedFilesSize + version.CompressedSize);
      }
      return totalCompressedFilesSize;
    }
    catch (Exception ex)
    {
      Log2.Error2(StringTable.De(), ex);
      throw;
    }
  }

  /// <summary>
  /// The connection is checked before the cache, so an invalid connection throws even when a root
  /// is already cached. A database-backed root is a HistoryFolderNode with an empty history path;
  /// otherwise the storage folder at the connection's root path is fetched and tied to this object.
  /// Either way it is marked populated and labelled with the connection's backup path.
  /// </summary>
  private FolderNode LoadRootFolder()
  {
    if (!base.GetConnection().IsValid())
      throw new Exception(Resources.messageAccountIsNotDefined);
    if (this.rootFolder != null)
      return this.rootFolder;
    if (base.GetEnabled())
    {
      this.rootFolder = new HistoryFolderNode(base.GetDatabase(), string.Empty, this, 0, 0);
    }
    else
    {
      string path = base.GetConnection().GetRootFolderPath(false);
      this.rootFolder = base.GetConnection().GetFolder(path);
      this.rootFolder.Database = this;
      this.rootFolder.HistoryPath = string.Empty;
    }
    this.rootFolder.SetPopulated(true);
    ((BackupItem) this.rootFolder).Label = base.GetConnection().BackupPath;
    return this.rootFolder;
  }

  /// <summary>
  /// Scans the top-level folders for the first whose DisplayName() equals ProductType2.Trial and
  /// caches it; when none matches, it returns null and scans again on the next call.
  /// </summary>
  private FolderNode CustomFolder()
  {
    if (this.trialFolder == null)
    {
      foreach (FolderNode folder in this.AllFolders())
      {
        if (folder.DisplayName() == ProductType2.Trial)
        {
          this.trialFolder = folder;
          break;
        }
      }
    }
    return this.trialFolder;
  }

  public FolderNode RootFolder()
  {
    return this.LoadRootFolder();
  }

  /// <summary>
  /// The lock on this makes concurrent first calls load the root once; RootFolder takes no lock.
  /// </summary>
  public FolderNode SynchronizedRootFolder()
  {
    lock (this)
    {
      if (this.rootFolder == null)
        this.rootFolder = this.LoadRootFolder();
      return this.rootFolder;
    }
  }

  public List<FolderNode> AllFolders()
  {
    // Returns a new list, so callers can change it without affecting the list the root returned.
    return new List<FolderNode>(this.SynchronizedRootFolder().GetFolders());
  }

  /// <summary>
  /// Only the file ids from GetFileDates are used, and ids the database cannot resolve to a file
  /// are skipped. Each file becomes a FileNode carrying its local path; without a database the list
  /// is empty.
  /// </summary>
  public List<BackupVersionList> GetHistoryFiles()
  {
    if (base.GetEnabled())
    {
      Dictionary<int, DateTime> fileDates = base.GetDatabase().GetFileDates();
      List<BackupVersionList> files = new List<BackupVersionList>();
      foreach (KeyValuePair<int, DateTime> entry in fileDates)
      {
        File file = base.GetDatabase().GetFileById(entry.Key);
        if (file != null)
        {
          FileNode node = new FileNode(base.GetDatabase(), file, true, HistoryPathHelper.GetLocalPathFromHistory(file.HistoryPath), this);
          files.Add(node);
        }
      }
      return files;
    }
    return new List<BackupVersionList>();
  }

  /// <summary>
  /// The files of the history that are gone from their sources (a deleted date is recorded), with
  /// their versions: the ones a plan purges once its delay for locally deleted files has passed.
  /// Without an enabled database the list is empty.
  /// </summary>
  public List<BackupVersionList> GetAllSizes()
  {
    List<BackupVersionList> files = new List<BackupVersionList>();
    foreach (BackupVersionList file in this.GetHistoryFiles())
    {
      if (file.ExpirationTime != DateTime.MinValue)
        files.Add(file);
    }
    return files;
  }

  /// <summary>
  /// Whether the history holds only encrypted names, so a folder's sub-items cannot be listed by
  /// name. The history keeps names in plain (only storage names carry a name IV), so never.
  /// </summary>
  public bool IsEncryptFilenames
  {
    get { return false; }
  }

  /// <summary>Reloads the history before a purge (Reset).</summary>
  public void Prepare()
  {
    Reset();
  }

  public void BeginUpdate()
  {
    Reset();
  }

  public void BeginCleanup()
  {
    Reset();
  }

  /// <summary>
  /// Reloads the root only if it was already built, clears the database cache, and forgets the
  /// cached custom folder so CustomFolder searches again.
  /// </summary>
  public override void Reset()
  {
    if (this.rootFolder != null)
      this.rootFolder.Load();
    if (base.GetEnabled())
      base.GetDatabase().ClearCache();
    this.trialFolder = null;
  }

  /// <summary>
  /// Splits at the last separator from StringTable.BL(): the head is resolved as a folder and the
  /// trimmed tail names a child of it. A file match from Id wins over a subfolder of the same
  /// display name, which is compared ignoring case. An empty tail returns the folder itself, and a
  /// path with no separator, or with its only one at position 0, is resolved whole as a folder.
  /// </summary>
  public BackupItem FindItemByPath(string i)
  {
    int num = i.LastIndexOf(StringTable.BL(), StringComparison.Ordinal);
    if (num > 0)
    {
      FolderNode folder = this.FindFolderByPath(i.Substring(0, num));
      if (folder == null)
        return null;
      string str = i.Substring(checked (num + 1)).Trim();
      if (string.IsNullOrEmpty(str))
        return folder;
      BackupItem file1 = folder.Id(str);
      if (file1 != null)
        return file1;
      foreach (FolderNode folder1 in folder.GetFolders())
      {
        if (string.Compare(((BackupItem) folder1).DisplayName, str, StringComparison.OrdinalIgnoreCase) == 0)
          return folder1;
      }
      return null;
    }
    return this.FindFolderByPath(i);
  }

  /// <summary>
  /// A null path throws, and a path ending in the separator is logged and gives null. A path
  /// without a backslash has no folder part, so it also gives null. Otherwise the helper splits the
  /// path into folder and file name, and the file is looked up in that folder; a folder that cannot
  /// be resolved is logged at info level.
  /// </summary>
  public BackupVersionList FindFileByPath(string i)
  {
    if (i == null)
      throw new ArgumentNullException(StringTable.DF());
    if (i.EndsWith(StringTable.BL()))
    {
      Log2.ErrorFormat5(StringTable.Df(), i);
      return null;
    }
    if (i.LastIndexOf('\\') == -1)
      return null;
    string historyFileNameFromHistoryPath = HistoryPathHelper.GetFileNameFromHistoryPath(i);
    string historyFolderName = HistoryPathHelper.GetHistoryFolderNameFromHistoryPath(i);
    FolderNode folder = this.FindFolderByPath(historyFolderName);
    if (folder != null)
      return folder.Id(historyFileNameFromHistoryPath);
    Log2.InfoFormat4(StringTable.DG(), historyFolderName);
    return null;
  }

  /// <summary>
  /// An empty path gives the root. The first segment picks the starting folder: a local disk or
  /// share is a child of the root, a custom path (tested on the whole path) is the CustomFolder,
  /// and a remote share segment is split at ':' into a root child and that child's child. Any other
  /// segment gives null. The rest, trimmed of backslashes, is walked by label: with remainder a\b,
  /// the start's child a and then its child b is returned, and any missing step gives null.
  /// </summary>
  public FolderNode FindFolderByPath(string i)
  {
    if (string.IsNullOrEmpty(i))
      return this.RootFolder();
    string str = i.IndexOf('\\') >= 0 ? i.Substring(0, i.IndexOf('\\')) : i;
    FolderNode folder1 = null;
    if (HistoryPathHelper.IsLocalDisk(str) || HistoryPathHelper.IsLocalShare(str))
      folder1 = this.SynchronizedRootFolder().Label(str);
    else if (HistoryPathHelper.IsCustomPath(i))
      folder1 = this.CustomFolder();
    else if (HistoryPathHelper.IsRemoteSharePath(str))
    {
      string[] strArray = str.Split(new char[1]{ ':' });
      FolderNode folder2 = this.SynchronizedRootFolder().Label(strArray[0]);
      if (folder2 == null)
        return null;
      folder1 = folder2.Label(strArray[1]);
    }
    if (folder1 == null)
      return null;
    string str1 = i.Substring(str.Length).Trim('\\');
    if (string.IsNullOrEmpty(str1))
      return folder1;
    // A remainder that is itself a remote share path has StringTable.o() replaced by
    // StringTable.BL() before it is split into segments.
    if (HistoryPathHelper.IsRemoteSharePath(str1))
      str1 = str1.Replace(StringTable.o(), StringTable.BL());
    string[] strArray1 = str1.Split(new char[1]{ '\\' });
    FolderNode folder3 = folder1;
    for (int index = 0; index < strArray1.Length; ++index)
    {
      FolderNode folder2 = folder3.Label(strArray1[index]);
      if (folder2 != null)
      {
        if (index == strArray1.Length - 1)
          return folder2;
        folder3 = folder2;
      }
      else
        return null;
    }
    return null;
  }

  /// <summary>
  /// Signs a link valid for five years from now, with no download name.
  /// </summary>
  public string GetDefaultDownloadUrl(StoredVersion i)
  {
    return this.GetSignedDownloadUrl(i, DateTime.Now.AddYears(5), null);
  }

  /// <summary>
  /// The expiry is converted to UTC before signing, and the link is for the storage key of the
  /// version's root node.
  /// </summary>
  public string GetSignedDownloadUrl(StoredVersion i, DateTime j, string downloadName)
  {
    return base.GetConnection().GetSignedUrl(i.GetRootNode().GetStorageKey(), j.ToUniversalTime(), downloadName);
  }

  /// <summary>
  /// Each item is cast to FileNode, so any other BackupVersionList type throws
  /// InvalidCastException; nothing is saved without a database.
  /// </summary>
  public void SaveFiles(IEnumerable<BackupVersionList> i)
  {
    if (!base.GetEnabled())
      return;
    List<File> files = new List<File>();
    foreach (FileNode node in i)
      files.Add(node.Id);
    base.GetDatabase().SaveFiles(files);
  }

  /// <summary>
  /// As an iterator, none of this runs until enumeration starts, so the NotSupportedException for a
  /// missing database surfaces on the first MoveNext, not at the call. Matching folders are yielded
  /// before matching files. Cancellation is checked before each item, and paths that no longer
  /// resolve are logged and skipped.
  /// </summary>
  public IEnumerable<BackupItem> EnumerateMatchingFolders(string basePath, string namePattern, ICancelable cancelToken)
  {
    if (!base.GetEnabled())
      throw new NotSupportedException();
    foreach (string folderName in base.GetDatabase().FindFolderPaths(basePath, namePattern, cancelToken))
    {
      if (cancelToken.Cancelled)
        yield break;
      FolderNode folder = this.FindFolderByPath(folderName);
      if (folder == null)
      {
        Log2.ErrorFormat3(StringTable.Dg(), folderName, basePath, namePattern);
        continue;
      }
      yield return folder;
    }
    foreach (string fileName in base.GetDatabase().FindFilePaths(basePath, namePattern, cancelToken))
    {
      if (cancelToken.Cancelled)
        yield break;
      BackupVersionList file = this.FindFileByPath(fileName);
      if (file == null)
      {
        Log2.ErrorFormat3(StringTable.DH(), fileName, basePath, namePattern);
        continue;
      }
      yield return file;
    }
  }

  // The console's names for the folders above.
  public List<FolderNode> GetWatchFolders() { return this.AllFolders(); }
  public List<FolderNode> GetFolders() { return this.AllFolders(); }
  public FolderNode GetFolder(string i) { return this.FindFolderByPath(i); }
  public FolderNode PlanHistoryInfo(string i) { return this.FindFolderByPath(i); }
  public void SetExchangeMode(bool value) { this.IsExchangeFolderIncluded(value); }
  public void Refresh() { this.Reset(); }
  // The names the console's files call.
  public void UndeleteFiles(IEnumerable<BackupVersionList> i) => SaveFiles(i);
  public IEnumerable<BackupItem> Find(string basePath, string namePattern, ICancelable cancelToken) => EnumerateMatchingFolders(basePath, namePattern, cancelToken);
  public long TotalSize() => GetTotalCompressedSize();
  // The worker's names for the folder switches above.
  public void AddFolderCountingSupport(bool value) { this.IsConfigFolderIncluded(value); }
  public void AddFileCountingSupport(bool value) { this.IsVmFolderIncluded(value); }
  public void AddFolderSyncSupport(bool value) { this.IsExchangeFolderIncluded(value); }
  public void AddConditionalSyncSupport(bool value) { this.IsDatabaseFolderIncluded(value); }
  public void AddDistributedFileListSupport(bool value) { this.IsSystemImageFolderIncluded(value); }
  /// <summary>
  /// Toggles the data-folder switch that IsAllowedDataFolder reads.
  /// </summary>
  public void SetSmartRestoreCache(bool value) { this.IsDataFolderIncluded(value); }
  public long GetStorageSize() { return this.GetTotalCompressedSize(); }
  public DatabaseUtil GetHistory() { return base.GetDatabase(); }
  /// <summary>
  /// Calls the base Reset directly, so this class's override, with its root reload and
  /// custom-folder reset, is skipped.
  /// </summary>
  public void ResetSession() { base.Reset(); }
  public BaseConnection SessionId { get { return base.GetConnection(); } }
  public long GetFolderSize() { return GetTotalCompressedSize(); }

  public BaseConnection Storage() { return base.GetConnection(); }

  public BackupVersionList FindFile(string path) { return FindFileByPath(path); }

  public FolderNode FindFolder(string path) { return FindFolderByPath(path); }
}
