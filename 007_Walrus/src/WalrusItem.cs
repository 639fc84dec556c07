/*
 * Models a node in a bucket-and-key store as a browsable folder. The node is the root of all
 * buckets (no bucket name), a bucket (a bucket name and an empty prefix), or a key prefix inside a
 * bucket. Child nodes live in a lazily filled dictionary. The listing callbacks BuildTreeFromKeys
 * and BuildTreeFromPrefixes fill it from listed names and object records, optionally folding chunk
 * files into pseudo-folders, and then publish a ListingResult to the base class. Refresh requests
 * clear that cache, but while the item is locked they only set NeedsRefresh, which a later build
 * or ListChildren honours. Existence checks, ACLs, properties and metadata are fetched on demand
 * and cached per instance, while bucket-level settings are reached through GetItemData, which
 * climbs to the enclosing bucket.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

using TorbeRo.Base;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Exceptions;

using TorbeRo.ShortUrl.Api;

using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.Client.Security;

using TorbeRo.WalrusClient.Properties;

using StringTables;

public partial class WalrusItem : Folder, IUrlItem, IWebItem
{
    /// <summary>
    /// Folder and file counters and the byte total are accumulated by the tree builders and the Add
    /// helpers; GetProperties resets them and recomputes them from a full listing.
    /// </summary>
    protected int FolderCount;
    protected int FileCount;
    protected long TotalSize;
    /// <summary>
    /// Null for the root item. The constructor treats null or empty as the root, while several
    /// methods test only for null.
    /// </summary>
    protected string BucketName;
    /// <summary>
    /// Key prefix inside the bucket. It is null for the root and null or empty for a bucket itself.
    /// For folders it normally ends with a separator, since the constructor drops its last
    /// character when deriving the name.
    /// </summary>
    protected string Prefix;
    private string m_name;
    protected string ResolvedPath;
    protected string PendingPath;
    /// <summary>
    /// True once a listing or an ObjectExists call has confirmed that this prefix exists; Exists
    /// returns it after its one-time check.
    /// </summary>
    protected bool IsListed;
    /// <summary>
    /// Set by ResetIfUnlocked when a refresh arrives while the item is locked. The next
    /// BuildTreeFromKeys drops its results, or the next ListChildren returns nothing, instead of
    /// using the cache.
    /// </summary>
    protected bool NeedsRefresh;
    /// <summary>
    /// Extended means public access has not yet been read from the service. IsPublicAccess replaces
    /// it with Standard or Alternate, and Alternate is what IsPublicAccess reports as public.
    /// </summary>
    private ItemMode m_itemMode = ItemMode.Extended;
    /// <summary>
    /// Fallback returned by GetItemData when no bucket ancestor exists; it is created once and
    /// reused.
    /// </summary>
    private RootFolder m_rootFolder;
    /// <summary>
    /// Shared-bucket flag, readable and writable only on bucket-typed items.
    /// </summary>
    private bool m_externalBucket;
    /// <summary>
    /// ACL cached by GetClientAcl for file-typed items, possibly cloned from an ancestor; a
    /// no-cache reset clears it.
    /// </summary>
    private CloudClientACL m_systemObjectACL;
    /// <summary>
    /// Per-key flags recording whether a check has already run. Every access goes through
    /// m_fileExistLocker.
    /// </summary>
    private Dictionary<string, bool> m_lastCheckResultForFile;
    /// <summary>
    /// Child cache keyed by name or key. Null means the children are not loaded, which
    /// GetChildFolders, GetChildFiles and ListChildren use as the trigger to call LoadChildren.
    /// </summary>
    private Dictionary<string, ItemBase> m_chunks;
    /// <summary>
    /// While true, refreshes are deferred through NeedsRefresh and ResolveChild waits in a polling
    /// loop.
    /// </summary>
    private bool m_locked;
    /// <summary>
    /// Shared comparison delegate, created on first use by BuildTreeFromKeys.
    /// </summary>
    private static Comparison<ItemInfo> s_itemInfoComparer;
    /// <summary>
    /// Decides whether CollectFolders returns the child as a folder or CollectFiles turns it into a
    /// file entry; BuildTreeFromKeys sets it per child.
    /// </summary>
    protected bool IsFolder = true;
    readonly private object m_fileExistLocker = new object();

    internal Dictionary<string, ItemBase> GetChildItems()
    {
        return m_chunks;
    }

    /// <summary>
    /// Passing null marks the children as unloaded, so the next folder, file or listing request
    /// reloads them.
    /// </summary>
    internal void SetChildItems(Dictionary<string, ItemBase> value)
    {
        m_chunks = value;
    }

    private AclEditor GetAclEditor()
    {
        return (AclEditor)AclData;
    }

    /// <summary>
    /// Records a check flag under the lock, creating the dictionary on first use; an existing key
    /// is overwritten.
    /// </summary>
    private void SetCheckResult(string key, bool value)
    {
        lock (m_fileExistLocker)
        {
            if (m_lastCheckResultForFile == null)
            {
                m_lastCheckResultForFile = new Dictionary<string, bool>();
                m_lastCheckResultForFile.Add(key, value);
            }
            else
            {
                m_lastCheckResultForFile[key] = value;
            }
        }
    }

    /// <summary>
    /// Returns false for a key never recorded. On the very first call it also creates the
    /// dictionary and stores false for that key.
    /// </summary>
    private bool GetCheckResult(string key)
    {
        lock (m_fileExistLocker)
        {
            if (m_lastCheckResultForFile == null)
            {
                m_lastCheckResultForFile = new Dictionary<string, bool>();
                m_lastCheckResultForFile.Add(key, false);
                return false;
            }
            if (m_lastCheckResultForFile.ContainsKey(key))
                return m_lastCheckResultForFile[key];
            return false;
        }
    }

    /// <summary>
    /// Forgets all recorded checks, so the next Exists call queries the service again.
    /// </summary>
    private void ClearCheckResults()
    {
        lock (m_fileExistLocker)
        {
            if (m_lastCheckResultForFile == null)
                m_lastCheckResultForFile = new Dictionary<string, bool>();
            else
                m_lastCheckResultForFile.Clear();
        }
    }

    internal string GetBucketName()
    {
        return BucketName;
    }

    internal void SetBucketName(string value)
    {
        BucketName = value;
    }

    /// <summary>
    /// Builds one line per child key for error messages; a null dictionary yields an empty string.
    /// </summary>
    private string BatchStringJoin(Dictionary<string, ItemBase> items)
    {
        StringBuilder builder = new StringBuilder();
        if (items == null)
            return string.Empty;
        foreach (string key in items.Keys)
        {
            builder.Append(key);
            builder.AppendLine();
        }
        return builder.ToString();
    }

    /// <summary>
    /// Same newline-separated join over plain names, used for the listed-name part of error
    /// messages.
    /// </summary>
    private string BatchStringJoin(IEnumerable<string> items)
    {
        StringBuilder builder = new StringBuilder();
        foreach (string item in items)
        {
            builder.Append(item);
            builder.AppendLine();
        }
        return builder.ToString();
    }

    /// <summary>
    /// Same join over object names, used for the listed-object part of error messages.
    /// </summary>
    private string BatchStringJoin(IEnumerable<ItemInfo> items)
    {
        StringBuilder builder = new StringBuilder();
        foreach (ItemInfo item in items)
        {
            builder.Append(item.GetName());
            builder.AppendLine();
        }
        return builder.ToString();
    }

    /// <summary>
    /// Listing callback that turns one page of names and object records into children keyed by each
    /// name, then publishes the whole child set. It expects the child dictionary to exist already,
    /// because it calls GetChildItems() without EnsureChildItems. Names are handled first, and
    /// objects whose key is already present are skipped afterwards. A failure in either phase is
    /// rethrown as ContentPreviewException carrying the entry being processed, the input and the
    /// current child keys.
    /// </summary>
    protected virtual bool BuildTreeFromKeys(ReadOnlyList<string> names, List<ItemInfo> items, ListingContext context, bool isLastPage)
    {
        ErrorLogger.Trace(StringTable.Text44(), names.Count, items.Count);
        ErrorLogger.Trace(StringTable.Text45(), BucketName, Prefix);
        // The instance lock serialises tree building against GetChildFolders, GetChildFiles,
        // ListChildren and the reset path, which lock the same object.
        lock (this)
        {
            // Tracks the entry being processed so that the error message can name it.
            string item = string.Empty;
            try
            {
                foreach (string i in names)
                {
                    var skip = false;

                    // A name ending with Text46 is skipped when this page also holds an object
                    // whose name plus Text47 equals it, so that entry is built from its object
                    // record in the second phase instead.
                    if (i.EndsWith(StringTable.Text46()))
                    {
                        foreach (ItemInfo fake in items)
                        {
                            if (i.Equals(fake.GetName() + StringTable.Text47()))
                            {
                                skip = true;
                                break;
                            }
                        }
                    }

                    if (!skip)
                    {
                        // The child key is the relative name, while the child's prefix is this
                        // item's Prefix plus that name. An empty name yields the same prefix as
                        // this item, which the next check rejects.
                        var folder = new WalrusItem(GetSettings(), BucketName, Prefix + i);
                        if (folder.Prefix == Prefix)
                        {
                            // this is folder itself
                            continue;
                        }
                        folder.ParentItem = this;
                        // A name equal to Text47 alone gets ObjectType.File; its IsFolder flag
                        // keeps its default.
                        if (StringTable.Text47() == i)
                        {
                            folder.SetObjectType(ObjectType.File);
                        }
                        item = i;
                        // Duplicate names within or across pages are added once, and the first one
                        // wins.
                        if (!GetChildItems().ContainsKey(i))
                            GetChildItems().Add(i, folder);
                    }
                }
            }
            catch (Exception ex1)
            {
                string message1 = string.Format(StringTable.Text48(), item);
                message1 += string.Format(StringTable.Text49(), BatchStringJoin(names));
                message1 += string.Format(StringTable.Text50(), BatchStringJoin(GetChildItems()));
                var remote1 = new ContentPreviewException(ex1.Message, ex1, message1);
                ErrorLogger.Error(StringTable.Text51(), ex1);
                ErrorLogger.Error(message1);
                throw remote1;
            }

            item = string.Empty;
            try
            {
                // Sorting by name and then by modification time groups all versions of a key
                // together, oldest first, before they are attached.
                if (null == s_itemInfoComparer)
                {
                    s_itemInfoComparer = new Comparison<ItemInfo>(CompareBlobItems);
                }
                var comparer = s_itemInfoComparer;
                items.Sort(comparer);
                // Collects every version record seen per key; the list is handed to the current
                // file when the latest version arrives.
                var versions = new Dictionary<string, List<ItemBase>>();
                // When chunk transparency is on, chunk files are hidden behind one pseudo-folder
                // per chunk folder path instead of appearing individually.
                bool useT = AppConfiguration.GetInstance().GetSettings().AdvancedOptions.ChunkTransparency;
                // Pseudo-folders created in this page, keyed by chunk folder path, so later chunks
                // of the same path join the existing one.
                var fakeDirchilds = new Dictionary<string, PseudoFolderItem>();
                foreach (ItemInfo i in items)
                {
                    // Any object in the page proves the prefix exists, so the existence check is
                    // marked done and Exists will return IsListed without querying the service.
                    IsListed = true;
                    SetCheckResult(StringTable.Text52(), true);
                    // Sizes are added before the duplicate check, so an object whose key already
                    // exists still counts toward TotalSize.
                    TotalSize += i.GetSize();
                    if (GetChildItems().ContainsKey(i.GetName()))
                        continue;

                    // Here the object's name is used as the child prefix as it stands, whereas
                    // names from the first phase are appended to Prefix.
                    var folder = new WalrusItem(GetSettings(), BucketName, i.GetName());
                    if (folder.Prefix == Prefix)
                        continue;

                    folder.ParentItem = this;
                    folder.TotalSize = i.GetSize();
                    folder.LastModifiedTime = i.GetModifiedDate();
                    // An object counts as a folder when its name ends with Text47, and the
                    // counters below follow that flag.
                    folder.IsFolder = i.GetName().EndsWith(StringTable.Text47()) || folder.GetObjectType() == ObjectType.File;
                    if (folder.IsFolder)
                    {
                        FolderCount++;
                    }
                    else
                    {
                        FileCount++;
                    }
                    item = i.GetName();

                    // ListingRow records carry version data; plain ItemInfo records take the
                    // branches further down.
                    var row = i as ListingRow;
                    if (row != null)
                    {
                        if (!useT || !ChunkHelper.IsChunkFile(i.GetName()))
                        {
                            // Every version, latest or not, becomes a version item with its own id
                            // and flags and is filed under its key.
                            var version = new WalrusFileItem(GetSettings(), this, BucketName, i.GetName(), row.GetSize(), row.GetModifiedDate(), i.GetName(), row.GetVersionId(), 0, row.IsLatest(), row.IsEncrypted());
                            if (!versions.ContainsKey(i.GetName()))
                            {
                                versions.Add(i.GetName(), new List<ItemBase>());
                            }
                            versions[i.GetName()].Add(version);
                            // Only the latest version creates the visible file entry. The
                            // duplicate check above then skips its key, so versions sorted after
                            // the latest one are not collected. With versions at 09:00 and 10:00,
                            // where 10:00 is latest, 09:00 sorts first and both end up attached.
                            if (row.IsLatest())
                            {
                                var current = new WalrusFileItem(GetSettings(), this, BucketName, i.GetName(), row.GetSize(), row.GetModifiedDate());
                                current.SetEncrypted(row.IsEncrypted());
                                GetChildItems().Add(i.GetName(), current);
                                // The list already holds this latest version, because it was added
                                // just above.
                                current.AssignChildren(versions[i.GetName()]);
                            }
                        }
                        else if (row.IsLatest())
                        {
                            // Non-latest chunk versions are dropped. A latest chunk is added to
                            // the pseudo-folder for its chunk folder path, which is created on
                            // first sight.
                            var folderName = ChunkHelper.GetChunkFolderPath(i.GetName());
                            PseudoFolderItem fdir;
                            if (!fakeDirchilds.ContainsKey(folderName))
                            {
                                fdir = new PseudoFolderItem(GetSettings(), this, BucketName, folderName, 0L, DateTime.MinValue);
                                fakeDirchilds[folderName] = fdir;
                                // The pseudo-folder's child key wraps the folder path in Text53 on
                                // both sides; the cleanup loop below rebuilds this wrapped form
                                // from GetDisplayPath to remove it.
                                GetChildItems().Add(StringTable.Text53() + folderName + StringTable.Text53(), fdir);
                            }
                            else
                            {
                                fdir = fakeDirchilds[folderName];
                            }
                            fdir.AddChunk(new WalrusFileItem(GetSettings(), this, BucketName, i.GetName(), i.GetSize(), i.GetModifiedDate()));
                        }
                    }
                    else if (!useT || !ChunkHelper.IsChunkFile(i.GetName()))
                    {
                        // Plain records that are not chunks are stored as the WalrusItem built
                        // above.
                        GetChildItems().Add(i.GetName(), folder);
                    }
                    else
                    {
                        // Plain chunk records are grouped exactly as latest chunk versions are
                        // above, without a version filter.
                        var folderName = ChunkHelper.GetChunkFolderPath(i.GetName());
                        PseudoFolderItem fdir;
                        if (!fakeDirchilds.ContainsKey(folderName))
                        {
                            fdir = new PseudoFolderItem(GetSettings(), this, BucketName, folderName, 0L, DateTime.MinValue);
                            fakeDirchilds[folderName] = fdir;
                            GetChildItems().Add(StringTable.Text53() + folderName + StringTable.Text53(), fdir);
                        }
                        else
                        {
                            fdir = fakeDirchilds[folderName];
                        }
                        fdir.AddChunk(new WalrusFileItem(GetSettings(), this, BucketName, i.GetName(), i.GetSize(), i.GetModifiedDate()));
                    }
                }

                // Pseudo-folders that report themselves invalid after all chunks were added are
                // removed from the children again.
                foreach (PseudoFolderItem cache in fakeDirchilds.Values)
                {
                    if (cache.IsInvalid())
                        GetChildItems().Remove(StringTable.Text53() + cache.GetDisplayPath() + StringTable.Text53());
                }
            }
            catch (Exception ex2)
            {
                string message2 = string.Format(StringTable.Text54(), item);
                message2 += string.Format(StringTable.Text55(), BatchStringJoin(items));
                message2 += string.Format(StringTable.Text50(), BatchStringJoin(GetChildItems()));
                var remote2 = new ContentPreviewException(ex2.Message, ex2, message2);
                ErrorLogger.Error(StringTable.Text51(), ex2);
                ErrorLogger.Error(message2);
                throw remote2;
            }
        }

        // The published listing covers every cached child, not only this page, with folders placed
        // before files.
        Folder[] folders = CollectFolders(null, SearchOption.AllDirectories);
        ItemSummary[] files = CollectFiles(null, SearchOption.AllDirectories);
        var chunks = new ItemBase[folders.Length + files.Length];
        folders.CopyTo(chunks, 0);
        files.CopyTo(chunks, folders.Length);

        // If a refresh was requested during the build, nothing is published. The item is marked
        // uninitialised and its children are dropped, and true is still returned.
        if (!NeedsRefresh)
        {
            var listing = new ListingResult(chunks, isLastPage);
            base.SetListing(listing);
            return listing.IsSuccessful();
        }
        IsInitialized = false;
        SetChildItems(null);
        return true;
    }

    /// <summary>
    /// Listing callback for flat key listings. Each object name below Prefix is split at '/' into
    /// nested folder items, building a multi-level tree under this item. Leaf objects become file
    /// items or are grouped into chunk pseudo-folders. It counts the files and bytes it adds and
    /// publishes a filtered ListingResult carrying the context's next marker and continuation.
    /// Errors are logged with bucket and prefix and rethrown as ContentPreviewException.
    /// </summary>
    protected virtual bool BuildTreeFromPrefixes(ReadOnlyList<string> names, List<ItemInfo> items, ListingContext context, bool isLastPage)
    {
        ErrorLogger.Trace(StringTable.Text56(), names.Count, items.Count);
        ErrorLogger.Trace(StringTable.Text45(), BucketName, Prefix);
        // These count only entries added in this call, unlike the instance counters, which
        // accumulate across pages.
        int fileCount = 0;
        long totalBytes = 0;
        lock (this)
        {
            string item = string.Empty;
            try
            {
                // A null Prefix is treated as empty, so the substring below keeps the whole name.
                string prefix = Prefix ?? string.Empty;
                int lenToRemove = prefix.Length;
                bool useT = AppConfiguration.GetInstance().GetSettings().AdvancedOptions.ChunkTransparency;
                var fakeDirchilds = new Dictionary<string, PseudoFolderItem>();
                foreach (ItemInfo i in items)
                {
                    // Objects outside this prefix are ignored.
                    if (string.IsNullOrEmpty(Prefix) || i.GetName().StartsWith(Prefix))
                    {
                        // The object whose name equals the prefix is this folder's own marker; it
                        // only confirms existence.
                        if (prefix == i.GetName())
                        {
                            IsListed = true;
                            SetCheckResult(StringTable.Text52(), true);
                        }
                        else
                        {
                            TotalSize += i.GetSize();
                            // The walk descends from this item: x is the current folder, str is
                            // the rest of the name below it, and j is the position of the next
                            // '/'. For Prefix 'docs/' and object 'docs/a/b.txt', str starts as
                            // 'a/b.txt'. Then j is 1, so the folder for 'a/' is added or reused
                            // and becomes x. The remaining 'b.txt' has no '/' and is added as a
                            // file of that folder under its full name.
                            var j = -1;
                            var x = this;
                            var str = i.GetName().Substring(lenToRemove);
                            do
                            {
                                try
                                {
                                    j = str.IndexOf('/');
                                }
                                catch { }
                                // No '/' is left, so the remainder is a leaf object.
                                if (j < 0)
                                {
                                    if (!useT || !ChunkHelper.IsChunkFile(i.GetName()))
                                    {
                                        // A null result means the key is already a child, so it is
                                        // neither counted nor replaced.
                                        var notEmpty = x.AddFile(i, i.GetName());
                                        if (notEmpty == null) break;
                                        fileCount++;
                                        totalBytes += notEmpty.GetLength();
                                        break;
                                    }

                                    // A chunk leaf joins its chunk pseudo-folder, which is created
                                    // under the current folder x the first time its path appears
                                    // in this call. If x already held that key, the chunk is
                                    // dropped.
                                    var folderName = ChunkHelper.GetChunkFolderPath(i.GetName());
                                    PseudoFolderItem fdir;
                                    if (!fakeDirchilds.ContainsKey(folderName))
                                    {
                                        fdir = x.AddPseudoFolder(folderName);
                                        if (fdir != null)
                                            fakeDirchilds[folderName] = fdir;
                                    }
                                    else
                                    {
                                        fdir = fakeDirchilds[folderName];
                                    }

                                    if (fdir == null)
                                        break;

                                    // The chunk item is parented to this item, not to x.
                                    fdir.AddChunk(new WalrusFileItem(GetSettings(), this, BucketName, i.GetName(), i.GetSize(), i.GetModifiedDate()));
                                    break;
                                }
                                // A '/' as the last character means the object is itself a folder
                                // marker. It is added under its full name, typed Folder by
                                // AddFolder because the names match, and marked listed with the
                                // Text57 check recorded.
                                if (j + 1 == str.Length)
                                {
                                    var folder = (WalrusItem)x.AddFolder(i, i.GetName());
                                    folder.IsListed = true;
                                    folder.SetCheckResult(StringTable.Text57(), true);
                                    break;
                                }
                                // An intermediate segment: its folder is found or created under x,
                                // keyed by x's prefix path plus the segment and its '/'. The
                                // folder gets the Text57 check, and the walk moves into it.
                                var newX = x.AddFolder(i, x.GetPrefixPath() + str.Substring(0, j + 1));
                                x = (WalrusItem)newX;
                                x.SetCheckResult(StringTable.Text57(), true);
                                str = str.Substring(j + 1);
                            } while (j > 0);
                        }
                    }
                }

                // Invalid pseudo-folders are removed from whichever folder owns them; valid ones
                // count as one file each, with their combined length.
                foreach (PseudoFolderItem cache in fakeDirchilds.Values)
                {
                    if (cache.IsInvalid())
                    {
                        var owner = cache.GetParent() as WalrusItem;
                        if (owner != null)
                            owner.RemoveChild(cache.GetItemKey());
                    }
                    else
                    {
                        fileCount++;
                        totalBytes += cache.GetLength();
                    }
                }
            }
            catch (Exception e2)
            {
                string msg2 = string.Format(StringTable.Text54(), item);
                msg2 += string.Format(StringTable.Text55(), BatchStringJoin(items));
                msg2 += string.Format(StringTable.Text50(), BatchStringJoin(GetChildItems()));
                var exex2 = new ContentPreviewException(e2.Message, e2, msg2);
                ErrorLogger.Error(StringTable.Text45(), BucketName, Prefix);
                ErrorLogger.Error(StringTable.Text58(), e2);
                ErrorLogger.Error(msg2);
                throw exex2;
            }
        }

        // Ensures a dictionary exists even when no entry in the page produced a child.
        EnsureChildItems();
        var folders = CollectFolders(null, SearchOption.AllDirectories);
        var files = CollectFiles(null, SearchOption.AllDirectories);
        var chunks = new ItemBase[folders.Length + files.Length];
        folders.CopyTo(chunks, 0);
        files.CopyTo(chunks, folders.Length);

        // The context filters the collected children before they are published; NeedsRefresh is
        // not consulted on this path.
        var listing = new ListingResult(context.ApplyFilter(chunks), isLastPage, fileCount, totalBytes);
        listing.SetNextMarker(context.GetNextMarker());
        listing.SetContinuation(context.GetContinuation());
        base.SetListing(listing);
        return listing.IsSuccessful();
    }

    private void EnsureChildItems()
    {
        if (GetChildItems() == null)
            SetChildItems(new Dictionary<string, ItemBase>());
    }

    /// <summary>
    /// Returns the existing child for the key unchanged, or creates a folder child and counts it.
    /// The child is typed Folder only when the key equals the object's own name, that is, the
    /// object is its marker. Folders synthesised from deeper keys are typed File, which makes
    /// GetClientAcl resolve their ACL by climbing from them.
    /// </summary>
    private ItemBase AddFolder(ItemInfo info, string itemName)
    {
        EnsureChildItems();
        if (GetChildItems().ContainsKey(itemName))
            return GetChildItems()[itemName];

        var item = new WalrusItem(GetSettings(), BucketName, itemName);
        item.SetObjectType(info.GetName() == itemName ? ObjectType.Folder : ObjectType.File);
        item.ParentItem = this;
        item.LastModifiedTime = info.GetModifiedDate();
        GetChildItems().Add(itemName, item);
        FolderCount++;
        return item;
    }

    /// <summary>
    /// Returns null, without counting, when the key is already a child; otherwise it adds a file
    /// item and increments FileCount.
    /// </summary>
    private WalrusFileItem AddFile(ItemInfo info, string itemName)
    {
        EnsureChildItems();
        if (GetChildItems().ContainsKey(itemName))
            return null;

        var file = new WalrusFileItem(GetSettings(), this, BucketName, itemName, info.GetSize(), info.GetModifiedDate());
        GetChildItems().Add(itemName, file);
        FileCount++;
        return file;
    }

    /// <summary>
    /// Same contract as AddFile for pseudo-folders, which are counted in FileCount.
    /// </summary>
    private PseudoFolderItem AddPseudoFolder(string folderName)
    {
        EnsureChildItems();
        if (GetChildItems().ContainsKey(folderName))
            return null;

        var folder = new PseudoFolderItem(GetSettings(), this, BucketName, folderName, 0L, DateTime.MinValue);
        GetChildItems().Add(folderName, folder);
        FileCount++;
        return folder;
    }

    private void RemoveChild(string key)
    {
        EnsureChildItems();
        if (GetChildItems().ContainsKey(key))
            GetChildItems().Remove(key);
    }

    public override string GetName()
    {
        return m_name;
    }

    /// <summary>
    /// Creates the root item, since with no bucket the main constructor returns early.
    /// </summary>
    internal WalrusItem(Settings settings)
        : this(settings, null, null)
    {
    }

    /// <summary>
    /// Derives the display name and object type from the bucket and prefix. No bucket gives the
    /// root, with Prefix left unset. A bucket with an empty prefix gives a Bucket named after it,
    /// and otherwise the result is a Folder named after the last segment.
    /// </summary>
    public WalrusItem(Settings settings, string bucketName, string prefix)
    {
        SetSettings(settings);
        BucketName = bucketName;
        SetObjectType(ObjectType.Folder);
        if (string.IsNullOrEmpty(bucketName))
        {
            m_name = Resources.strRoot;
            SetObjectType(ObjectType.RootFolder);
            return;
        }
        Prefix = prefix;
        if (!string.IsNullOrEmpty(prefix))
        {
            // The prefix's last character is dropped before splitting on '/', as a trailing
            // separator is expected: 'a/b/' becomes 'a/b', splits into 'a' and 'b', and the name
            // is 'b'. A one-character prefix leaves an empty last part, for which Text47 is used.
            string trimmedPrefix = prefix.Substring(0, prefix.Length - 1);
            string[] parts = trimmedPrefix.Split(new char[] { '/' });
            int lastElement = parts.Length - 1;
            m_name = parts[lastElement];
            if (string.Empty == m_name)
            {
                m_name = StringTable.Text47();
                return;
            }
        }
        else
        {
            m_name = bucketName;
            SetObjectType(ObjectType.Bucket);
        }
    }

    /// <summary>
    /// Finaliser that drops references to settings, names, children, parent and ACL data. It runs
    /// on the finaliser thread without taking the instance lock.
    /// </summary>
    ~WalrusItem()
    {
        SetSettings(null);
        BucketName = null;
        Prefix = null;
        m_name = null;
        if (GetChildItems() != null)
            GetChildItems().Clear();
        SetChildItems(null);
        ParentItem = null;
        AclData = null;
    }

    /// <summary>
    /// On the root, creates a bucket named by Prefix in the US location. Otherwise it writes an
    /// empty object at Prefix with its trailing '/' characters replaced by Text47, which
    /// materialises the folder.
    /// </summary>
    public override void ExecuteOperation(TransferListener listener)
    {
        if (null == BucketName)
        {
            CreateBucket(Prefix, BucketLocation.US, listener);
            return;
        }
        // The client is chosen according to whether the enclosing bucket is external.
        AclStorage client = ClientFactory.CreateClient(GetSettings(), GetItemData().IsExternalBucket());
        client.PutObject(BucketName, Prefix.TrimEnd('/') + StringTable.Text47(), new HeaderMap(), new byte[0], (RequestOptions)listener);
    }

    /// <summary>
    /// Same as ExecuteOperation, but using the caller's bucket location.
    /// </summary>
    public void ExecuteInLocation(BucketLocation location, TransferListener listener)
    {
        if (null == BucketName)
        {
            CreateBucket(Prefix, location, listener);
            return;
        }
        AclStorage client = ClientFactory.CreateClient(GetSettings(), GetItemData().IsExternalBucket());
        client.PutObject(BucketName, Prefix.TrimEnd('/') + StringTable.Text47(), new HeaderMap(), new byte[0], (RequestOptions)listener);
    }

    public override Folder ExecuteOnChild(string name, TransferListener listener)
    {
        return CreateChildItem(name, BucketLocation.US, listener);
    }

    /// <summary>
    /// At the root the name becomes a new bucket. Elsewhere an empty marker object is written at
    /// this prefix path plus the name plus Text47. The returned item has no parent set and is not
    /// added to the child cache.
    /// </summary>
    public Folder CreateChildItem(string name, BucketLocation location, TransferListener listener)
    {
        if (null == BucketName)
            return CreateBucket(name, location, listener);

        AclStorage client = ClientFactory.CreateClient(GetSettings(), GetItemData().IsExternalBucket());
        string key = GetPrefixPath() + name + StringTable.Text47();
        client.PutObject(BucketName, key, new HeaderMap(), new byte[0], (RequestOptions)listener);
        WalrusItem dir = new WalrusItem(GetSettings(), BucketName, key);
        return dir;
    }

    /// <summary>
    /// Leading and trailing '/' are stripped from the name before it is used as the bucket name;
    /// the returned bucket item is detached from this root.
    /// </summary>
    private Folder CreateBucket(string name, BucketLocation location, TransferListener listener)
    {
        AclStorage client = ClientFactory.CreateClient(GetSettings());

        string bucketName = name.Trim('/');
        switch (location)
        {
            case BucketLocation.EU:
                client.CreateBucket(bucketName, TorbeRo.WalrusClient.Walrus.Datacenter.EU);
                break;

            case BucketLocation.US:
                client.CreateBucket(bucketName, TorbeRo.WalrusClient.Walrus.Datacenter.US);
                break;

            case BucketLocation.US_WEST_1:
                client.CreateBucket(bucketName, TorbeRo.WalrusClient.Walrus.Datacenter.US_WEST_1);
                break;
        }

        WalrusItem dir = new WalrusItem(GetSettings(), bucketName, null);
        return dir;
    }

    /// <summary>
    /// Loads children on first use under the instance lock, and a fake folder then reports no
    /// subfolders. The pattern filters children by name.
    /// </summary>
    public override Folder[] GetChildFolders(string pattern, SearchOption searchOption)
    {
        Folder[] entries = null;
        lock (this)
        {
            if (null == GetChildItems())
            {
                LoadChildren(false, null, null);
                if (IsFakeFolder())
                {
                    return new Folder[0];
                }
            }
            entries = CollectFolders(pattern, searchOption);
        }
        return entries;
    }

    /// <summary>
    /// Returns the direct children that are WalrusItem instances flagged IsFolder, filtered by the
    /// name pattern when one is given. The child dictionary must be non-null.
    /// </summary>
    private Folder[] CollectFolders(string pattern, SearchOption searchOption)
    {
        List<WalrusItem> entries = new List<WalrusItem>();
        foreach (var key in GetChildItems().Keys)
        {
            var folder = GetChildItems()[key] as WalrusItem;
            if (null != folder && folder.IsFolder)
            {
                if (string.IsNullOrEmpty(pattern) || HeaderUtil.Match(folder.GetName(), pattern))
                    entries.Add(folder);
            }
        }
        var array = entries.ToArray();
        return array;
    }

    /// <summary>
    /// Mirror of GetChildFolders for files, with the same first-use load and fake-folder rule.
    /// </summary>
    public override ItemSummary[] GetChildFiles(string pattern, SearchOption searchOption)
    {
        ItemSummary[] entries = null;
        lock (this)
        {
            if (null == GetChildItems())
            {
                LoadChildren(false, null, null);
                if (IsFakeFolder())
                {
                    return new ItemSummary[0];
                }
            }
            entries = CollectFiles(pattern, searchOption);
        }
        return entries;
    }

    /// <summary>
    /// Returns the direct WalrusFileItem children. For WalrusItem children whose IsFolder is false
    /// and whose Prefix is set, it adds a WalrusFileItem built from their bucket, prefix, size and
    /// time. These converted entries are new instances on every call and are parented to this item.
    /// </summary>
    protected virtual ItemSummary[] CollectFiles(string pattern, SearchOption searchOption)
    {
        List<WalrusFileItem> entries = new List<WalrusFileItem>();
        foreach (var key in GetChildItems().Keys)
        {
            if (GetChildItems()[key] is WalrusFileItem)
            {
                if (string.IsNullOrEmpty(pattern) || HeaderUtil.Match(GetChildItems()[key].GetName(), pattern))
                    entries.Add((WalrusFileItem)GetChildItems()[key]);
            }
            else
            {
                var folder = GetChildItems()[key] as WalrusItem;
                if (null != folder && !folder.IsFolder && folder.Prefix != null)
                {
                    var file = new WalrusFileItem(GetSettings(), this, folder.GetBucketName(), folder.Prefix, folder.TotalSize, folder.LastModifiedTime);
                    if (string.IsNullOrEmpty(pattern) || HeaderUtil.Match(file.GetName(), pattern))
                        entries.Add(file);
                }
            }
        }
        var array = entries.ToArray();
        return array;
    }

    public override ItemBase[] ListChildren(RequestOptions options)
    {
        return ListChildren(null, false, options);
    }

    /// <summary>
    /// Returns cached folders and then files matching fileMask, loading them first if the child
    /// cache is empty.
    /// </summary>
    private ItemBase[] ListChildren(string fileMask, bool noCache, RequestOptions options)
    {
        lock (this)
        {
            // The root has no bucket data, so the external flag is only written below the root; it
            // is set from whether the enclosing bucket is a shared one.
            if (base.GetObjectType() != ObjectType.RootFolder)
                GetItemData().SetExternalBucket(ObjectType.ExternalBucket == GetItemData().GetObjectType());

            if (null == GetChildItems())
                LoadChildren(false, fileMask, options);
        }
        // A refresh requested while locked is honoured here. The flag and the lock are cleared, an
        // empty final listing is published, and the caller gets no items for this call.
        if (NeedsRefresh)
        {
            NeedsRefresh = false;
            SetLocked(false);
            base.SetListing(new ListingResult(new ItemBase[0], true));
            return new ItemBase[0];
        }
        // Results come from the base class's cached listing rather than from the child dictionary.
        var folders = base.GetCachedFolders(fileMask);
        var files = base.GetCachedFiles(fileMask);
        var entries = new ItemBase[folders.Length + files.Length];
        folders.CopyTo(entries, 0);
        files.CopyTo(entries, folders.Length);
        return entries;
    }

    /// <summary>
    /// An empty prefix deletes at bucket level. Otherwise the folder key is normalised to a single
    /// trailing Text47, as in ExecuteOperation.
    /// </summary>
    public override void DeleteItem(TransferListener listener)
    {
        AclStorage client = ClientFactory.CreateClient(GetSettings(), GetItemData().IsExternalBucket());
        if (string.IsNullOrEmpty(Prefix))
        {
            client.DeleteFolder(BucketName, Prefix, null);
            return;
        }
        client.DeleteFolder(BucketName, Prefix.TrimEnd('/') + StringTable.Text47(), null);
    }

    public override string ToString()
    {
        return string.Format(StringTable.Text72(), BucketName, Prefix);
    }

    /// <summary>
    /// A user refresh also drops the cached ACLs.
    /// </summary>
    public override void Refresh()
    {
        ResetIfUnlocked(true);
    }

    /// <summary>
    /// While the item is locked the reset is only recorded in NeedsRefresh; otherwise the cache is
    /// cleared under the instance lock.
    /// </summary>
    private void ResetIfUnlocked(bool noCache)
    {
        if (IsLocked2())
        {
            NeedsRefresh = true;
            return;
        }

        lock (this)
        {
            ResetCache(noCache);
        }
    }

    public bool IsLocked2()
    {
        return m_locked;
    }

    public void SetLocked(bool value)
    {
        m_locked = value;
    }

    /// <summary>
    /// Clears the child cache and check results so that the next access lists again; noCache also
    /// forgets the ACL editor and the cached object ACL. IsInitialized is false while the reset
    /// runs and true afterwards.
    /// </summary>
    protected virtual void ResetCache(bool noCache)
    {
        IsInitialized = false;
        if (null != GetChildItems())
        {
            GetChildItems().Clear();
            SetChildItems(null);
        }
        if (noCache)
        {
            AclData = null;
            m_systemObjectACL = null;
        }
        ClearCheckResults();
        IsListed = false;
        ChildrenListed = false;
        IsInitialized = true;
    }

    /// <summary>
    /// Prefix formatted through Text73; CreateChildItem and BuildTreeFromPrefixes append segments
    /// to it to form child keys.
    /// </summary>
    internal string GetPrefixPath()
    {
        return string.Format(StringTable.Text73(), Prefix);
    }

    /// <summary>
    /// Renames through the parent, building a detached parent item from the display path when none
    /// is linked. It then updates the name and recomputes Prefix as the parent path plus the new
    /// name, each followed by Text47. If HeaderUtil.GetParentPath gives 'a' and newName is 'c',
    /// Prefix becomes 'a', Text47, 'c', Text47. An empty parent path gives 'c' plus Text47.
    /// </summary>
    public override void RenameTo(string newName, TransferListener listener)
    {
        Folder parent = base.GetParentFolder();
        if (null == parent)
        {
            parent = new WalrusItem(
                GetSettings(),
                GetBucketName(),
                HeaderUtil.GetParentPath(GetDisplayPath().TrimEnd('/')) + StringTable.Text47());
        }
        RenameItem(parent, newName, listener);
        m_name = newName;
        CachedName = newName;

        string queryPath = HeaderUtil.GetParentPath(Prefix.TrimEnd('/'));

        if (string.IsNullOrEmpty(queryPath))
        {
            Prefix = newName + StringTable.Text47();
            return;
        }
        Prefix = queryPath + StringTable.Text47() + newName + StringTable.Text47();
    }

    public override string GetDisplayPath()
    {
        return string.Format(StringTable.Text73(), Prefix).Trim();
    }

    protected override void CreateAclInstance()
    {
        if (string.IsNullOrEmpty(Prefix))
        {
            AclData = new AclEditor(GetSettings(), BucketName, Prefix);
            return;
        }
        AclData = new AclEditor(GetSettings(), BucketName, Prefix);
    }

    /// <summary>
    /// Queries the service only until the Text52 check is recorded, and a listing that saw any
    /// object records it as well. The flag is set in finally, so a failed query leaves IsListed as
    /// it was. It is not retried until ResetCache clears the checks.
    /// </summary>
    public override bool Exists()
    {
        if (!GetCheckResult(StringTable.Text52()))
        {
            AclStorage client = ClientFactory.CreateClient(GetSettings(), base.GetObjectType() != ObjectType.RootFolder && GetItemData().IsExternalBucket());
            HeaderMap headers = null;
            try
            {
                IsListed = client.ObjectExists(BucketName, Prefix);
            }
            catch { }
            finally
            {
                SetCheckResult(StringTable.Text52(), true);
            }
        }
        return IsListed;
    }

    public override bool IsLoaded()
    {
        return IsInitialized;
    }

    /// <summary>
    /// Folders that do not exist as objects are retyped File. For File items the ACL is taken from
    /// the first item whose ACL clones to non-null, starting with this one and climbing parents,
    /// and it is cached. A caught error is rethrown only once the climb reaches the root, and
    /// running out of parents returns null.
    /// </summary>
    public override CloudClientACL GetClientAcl()
    {
        if (base.GetObjectType() == ObjectType.Folder && !Exists())
        {
            SetObjectType(ObjectType.File);
        }
        if (base.GetObjectType() == ObjectType.File)
        {
            if (null != m_systemObjectACL)
                return m_systemObjectACL;

            WalrusItem item = this;
            Exception error = null;
            while (null == m_systemObjectACL)
            {
                if (null == item)
                    break;
                try
                {
                    m_systemObjectACL = FakeCloudClientACL.Clone(item.GetAcl());
                    if (null != m_systemObjectACL)
                        break;
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                item = item.GetParentFolder() as WalrusItem;
                if (null != item && item.GetObjectType() == ObjectType.RootFolder && null != error)
                    throw error;
            }
            return m_systemObjectACL;
        }
        return base.GetAcl();
    }

    /// <summary>
    /// Computes folder count, file count and total size once by listing everything from Prefix, and
    /// caches the three values. The instance counters are reset first, so values accumulated by
    /// listing are replaced. A cancelled request returns null and leaves the cache empty, so the
    /// next call lists again.
    /// </summary>
    public override Dictionary<string, string> GetProperties(RequestOptions options)
    {
        if (m_parameterCollection == null)
        {
            m_parameterCollection = new Dictionary<string, string>();
            AclStorage client = ClientFactory.CreateClient(GetSettings(), GetItemData().IsExternalBucket());
            string marker = Prefix;
            ReadOnlyList<ItemInfo, string> entries = client.ListAll(BucketName, marker, (Func<ReadOnlyList<string>, List<ItemInfo>, ListingContext, bool, bool>)null, options);
            TotalSize = 0;
            FileCount = 0;
            FolderCount = 0;

            if (null != options && options.IsCanceled())
            {
                m_parameterCollection = null;
                return m_parameterCollection;
            }

            foreach (ItemInfo entry in entries)
            {
                TotalSize += entry.GetSize();
                // Names ending with Text47 count as folders, and all others as files.
                if (entry.GetName().EndsWith(StringTable.Text47()))
                    FolderCount++;
                else
                    FileCount++;
            }
            m_parameterCollection.Add(StringTable.Text74(), Convert.ToString(FolderCount));
            m_parameterCollection.Add(StringTable.Text75(), Convert.ToString(FileCount));
            m_parameterCollection.Add(StringTable.Text76(), Convert.ToString(TotalSize));
        }
        return m_parameterCollection;
    }

    /// <summary>
    /// Builds metadata once. It always holds the bucket name; existing items also get their object
    /// headers. The owner name, owner id and bucket region are added only when an ACL is available,
    /// and otherwise the map is cached without them.
    /// </summary>
    public override Dictionary<string, string> GetMetadata()
    {
        if (m_metadata == null)
        {
            AclStorage client = ClientFactory.CreateClient(GetSettings(), GetItemData().IsExternalBucket());
            string marker = Prefix;
            m_metadata = new Dictionary<string, string>();
            m_metadata.Add(StringTable.Text77(), BucketName);
            if (Exists())
            {
                HeaderMap headers = client.GetHeaders(BucketName, marker, null);
                foreach (string key in headers.Keys)
                {
                    m_metadata.Add(key, headers[key]);
                }
                if (null == base.GetAcl())
                {
                    return m_metadata;
                }
                m_metadata.Add(StringTable.Text78(), GetAclEditor().CurrentOwner.Name);
                m_metadata.Add(StringTable.Text79(), GetAclEditor().CurrentOwner.ID);
                m_metadata.Add(StringTable.Text80(), string.Format(StringTable.Text73(), RegionNames.GetDisplayName(client.GetBucketLocation(BucketName))));
            }
        }
        return m_metadata;
    }

    /// <summary>
    /// Pushes the locally chosen access mode to the service. SetPublicAccess only changes the mode,
    /// so it has to be called first. Non-bucket items throw.
    /// </summary>
    public void ApplyAccessSetting()
    {
        if (!HttpHelper.IsOneOf(base.GetObjectType(), new object[] { ObjectType.Bucket, ObjectType.ExternalBucket }))
            throw new Exception(Resources.strPropertyIsAvailableOnBucketOnly);

        AclStorage client = ClientFactory.CreateClient(GetSettings(), GetItemData().IsExternalBucket());
        client.SetPublicAccess(BucketName, ItemMode.Alternate == m_itemMode);
    }

    public string GetUrl(UrlType urlType, string dateAndTimeZone, DateTime? expires)
    {
        return GetUrl(urlType, dateAndTimeZone, expires, false, false);
    }

    /// <summary>
    /// A plain request returns a signed URL, without expiry for files. Anonymous takes precedence
    /// over shorten and returns an unsigned URL with Text81 appended. Shorten passes the signed URL
    /// through the bit.ly shortener using the default web proxy.
    /// </summary>
    public string GetUrl(UrlType urlType, string dateAndTimeZone, DateTime? expires, bool anonymous, bool shorten)
    {
        if (!anonymous && !shorten)
        {
            if (ObjectType.File == base.GetObjectType())
            {
                return ClientFactory.GetUrl(GetSettings(), BucketName, Prefix, dateAndTimeZone, urlType, null);
            }

            return ClientFactory.GetUrl(GetSettings(), BucketName, Prefix, dateAndTimeZone, urlType, expires);
        }
        if (anonymous)
        {
            return ClientFactory.GetUrl(GetSettings(), BucketName, Prefix, dateAndTimeZone, urlType, null) + StringTable.Text81();
        }
        if (shorten)
        {
            var helper = new ShortUrlHelper((WebProxy)WebRequest.DefaultWebProxy);
            var url = ClientFactory.GetUrl(GetSettings(), BucketName, Prefix, dateAndTimeZone, urlType, expires);
            url = helper.GetShortUrl(url, ShortUrlHelper.ShortenUrlSite.BitLy);
            // For direct URLs whose shortened form starts with Text82, Text83 is inserted at index
            // 4.
            if ((UrlType.Direct == urlType) && url.StartsWith(StringTable.Text82()))
            {
                url = url.Insert(4, StringTable.Text83());
            }
            return url;
        }
        return String.Empty;
    }

    /// <summary>
    /// Climbs parents to the nearest Bucket or ExternalBucket item, which holds the bucket-level
    /// state. Without one, a RootFolder for this BucketName is created once and returned.
    /// </summary>
    public WalrusItem GetItemData()
    {
        ItemBase item = this;
        while ((null != item) && (item.GetObjectType() != ObjectType.Bucket) && (item.GetObjectType() != ObjectType.ExternalBucket))
        {
            item = item.GetParent();
        }

        if (null == item)
        {
            if (null == m_rootFolder)
            {
                m_rootFolder = new RootFolder(GetSettings(), BucketName);
            }
            item = m_rootFolder;
        }
        return item as WalrusItem;
    }

    /// <summary>
    /// Bucket-level flag; other item types throw.
    /// </summary>
    public bool IsExternalBucket()
    {
        if (!HttpHelper.IsOneOf(base.GetObjectType(), new object[] { ObjectType.Bucket, ObjectType.ExternalBucket }))
            throw new Exception(Resources.strPropertyIsAvailableOnExternalBucketOnly);
        return m_externalBucket;
    }

    public void SetExternalBucket(bool value)
    {
        if (!HttpHelper.IsOneOf(base.GetObjectType(), new object[] { ObjectType.Bucket, ObjectType.ExternalBucket }))
            throw new Exception(Resources.strPropertyIsAvailableOnExternalBucketOnly);
        m_externalBucket = value;
    }

    /// <summary>
    /// Queries the service only while the mode is still Extended and the bucket is not external,
    /// then caches Standard or Alternate. Later calls, and values set by SetPublicAccess, are
    /// therefore not overwritten. An external bucket whose mode was never set reports false.
    /// </summary>
    public bool IsPublicAccess()
    {
        if (!HttpHelper.IsOneOf(base.GetObjectType(), new object[] { ObjectType.Bucket, ObjectType.ExternalBucket }))
            throw new Exception(Resources.strPropertyIsAvailableOnBucketOnly);

        if (ItemMode.Extended == m_itemMode && base.GetObjectType() != ObjectType.ExternalBucket)
        {
            AclStorage client = ClientFactory.CreateClient(GetSettings());
            if (!client.IsPublicAccess(BucketName))
            {
                m_itemMode = ItemMode.Standard;
            }
            else
            {
                m_itemMode = ItemMode.Alternate;
            }
        }
        return m_itemMode == ItemMode.Alternate;
    }

    /// <summary>
    /// Changes only the local mode; ApplyAccessSetting sends it to the service.
    /// </summary>
    public void SetPublicAccess(bool value)
    {
        if (!HttpHelper.IsOneOf(base.GetObjectType(), new object[] { ObjectType.Bucket, ObjectType.ExternalBucket }))
            throw new Exception(Resources.strPropertyIsAvailableOnBucketOnly);

        if (value)
        {
            m_itemMode = ItemMode.Alternate;
            return;
        }
        m_itemMode = ItemMode.Standard;
    }

    /// <summary>
    /// Resets the cache but keeps the ACLs unless the item is locked, then loads children in either
    /// case and returns the base class's cached items.
    /// </summary>
    public override ItemBase[] RefreshAndGetChildren(string fileMask, RequestOptions options)
    {
        lock (this)
        {
            ResetIfUnlocked(false);
            LoadChildren(true, fileMask, options);
        }
        return base.GetCachedItems();
    }

    /// <summary>
    /// Creates a file item for the name under this display path via Text84, without contacting the
    /// service or caching it. Its bucket is flagged external when that bucket is of ExternalBucket
    /// type.
    /// </summary>
    public override ItemSummary CreateChildFile(string name)
    {
        var file = new WalrusFileItem(GetSettings(), this, BucketName, string.Format(StringTable.Text84(), GetDisplayPath(), name), 0L, DateTime.MinValue);
        if (ObjectType.ExternalBucket == file.GetItemData().GetObjectType())
        {
            file.GetItemData().SetExternalBucket(true);
        }
        return file;
    }

    /// <summary>
    /// Builds a detached item for a path of segments without checking existence. At the root the
    /// first segment names the bucket: ['b'] gives a RootFolder for b, and ['b','x','y'] with
    /// delimiter '/' gives bucket b with prefix 'x/y/'. Inside a bucket all segments are joined
    /// after the display path, and a trailing delimiter is added.
    /// </summary>
    public override Folder GetChildByPath(string[] path)
    {
        if (path == null)
            throw new ArgumentNullException(StringTable.Text85());
        if (path.Length == 0)
            throw new ArgumentOutOfRangeException(StringTable.Text85());

        WalrusItem item;
        if (BucketName == null)
        {
            if (path.Length == 1)
            {
                item = new RootFolder(GetSettings(), path[0]);
            }
            else
            {
                string delimiter = GetSettings().DefaultPathDelimiter;
                string prefix = string.Join(delimiter.ToString(), path, 1, path.Length - 1);
                item = new WalrusItem(GetSettings(), path[0], prefix + GetSettings().DefaultPathDelimiter);
            }
        }
        else
        {
            string prefix = GetDisplayPath() + string.Join(GetSettings().DefaultPathDelimiter.ToString(), path);
            item = new WalrusItem(GetSettings(), BucketName, prefix + GetSettings().DefaultPathDelimiter);
        }
        return item;
    }

    /// <summary>
    /// Resolves the child for Prefix + name + Text47 and links it to this item as its parent.
    /// </summary>
    public override Folder GetChildItem(string name, bool create)
    {
        WalrusItem item = ResolveChild(Prefix + name + StringTable.Text47());
        item.ParentItem = this;
        return item;
    }

    /// <summary>
    /// Waits in 100 ms steps while the item is locked, then returns the cached child for the key or
    /// builds a new, uncached one.
    /// </summary>
    private WalrusItem ResolveChild(string key)
    {
        while (IsLocked2())
        {
            Thread.Sleep(100);
        }
        // Without a parent, the last character, which is the Text47 appended by GetChildItem, is
        // removed from the key.
        if (null == ParentItem)
        {
            key = key.Substring(0, key.Length - 1);
        }

        WalrusItem item;
        if (GetChildItems() != null && GetChildItems().ContainsKey(key))
        {
            item = (WalrusItem)GetChildItems()[key];
        }
        else if (BucketName == null)
        {
            // At the root the key names a bucket. The account check only records a not-signed-up
            // state on the settings and ignores other failures.
            RootFolder root = new RootFolder(GetSettings(), key);
            try
            {
                ClientFactory.CreateClient(GetSettings()).CheckAccount();
            }
            catch (NotSignedUpException)
            {
                ((WalrusSettings)GetSettings()).NotSignedUp = true;
            }
            catch
            {
            }
            item = root;
        }
        else
        {
            item = new WalrusItem(GetSettings(), BucketName, key);
        }
        return item;
    }

    /// <summary>
    /// When not creating, a linked child that Exists does not confirm is checked again with
    /// FolderExists. Names containing Text86 fail at once without that call. A missing folder
    /// raises an exception with the strFolderDoesNotExist message.
    /// </summary>
    public override Folder GetChildOrThrow(string name, bool create)
    {
        Folder folder = base.GetChildOrThrow(name, create);
        if (!create && folder.GetParentFolder() != null && !folder.Exists())
        {
            if (name.Contains(StringTable.Text86()))
                throw new Exception(string.Format(Resources.strFolderDoesNotExist, name));

            AclStorage client = ClientFactory.CreateClient(GetSettings(), base.GetObjectType() != ObjectType.RootFolder && GetItemData().IsExternalBucket());
            var item = (WalrusItem)folder;
            if (!client.FolderExists(item.BucketName, item.Prefix))
                throw new Exception(string.Format(Resources.strFolderDoesNotExist, name));
        }
        return folder;
    }

    /// <summary>
    /// Joins bucket and prefix with Text47, strips leading '/' characters and one trailing Text47,
    /// and returns empty when nothing remains.
    /// </summary>
    public override string GetRelativePath()
    {
        string path = (BucketName + StringTable.Text47() + Prefix).TrimStart('/');
        if (string.IsNullOrEmpty(path))
            return string.Empty;
        if (path.EndsWith(StringTable.Text47()))
            return path.Substring(0, path.Length - 1);
        return path;
    }

    public string CustomModifyDateHeaderName
    {
        get
        {
            return null;
        }
    }

    public override ItemWrapperFactory CreateWrapper()
    {
        return new SharedItemsProvider(GetSettings());
    }

    /// <summary>
    /// Orders by name, then by modification time for equal names; of two versions of 'a.txt' at
    /// 09:00 and 10:00, the 09:00 one sorts first.
    /// </summary>
    static int CompareBlobItems(ItemInfo i1, ItemInfo i2)
    {
        if (i1.GetName() == i2.GetName())
            return i1.GetModifiedDate().CompareTo(i2.GetModifiedDate());

        return i1.GetName().CompareTo(i2.GetName());
    }
}
