/*
 * Represents one object in a Walrus bucket, or one listed version of it, and carries out reads,
 * uploads, server-side copies, renames, header edits and URL building through storage clients from
 * ClientFactory. Most storage calls first resolve the owning bucket item with GetItemData to learn
 * whether an external-bucket client is needed. Headers, existence, metadata and the version list
 * are cached in fields, and ClearCache drops the headers, existence flag and version list. Headers
 * load lazily through Exists, and AdjustEncryptionHeaders reads them to decide whether encryption
 * headers are carried over on a copy or stripped on an upload. Versions come from GetChildren,
 * whose listing callback sorts the rows, builds one WalrusFileItem per row, caches them under a
 * lock and hands them to the registered list listeners.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Base.Collections;
using System.IO;
using TorbeRo.ShortUrl.Api;
using System.Net;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;

public class WalrusFileItem : ItemSummary, IUrlItem, TorbeRo.Client.IO.IWebItem
{
    private string bucketName;
    /// <summary>
    /// Full key of the object inside bucketName; GetPath returns it unchanged, and Rename rewrites
    /// it after a successful move.
    /// </summary>
    private string objectKey;
    /// <summary>
    /// Fallback bucket item that GetItemData creates when no ancestor is a bucket or hybrid item,
    /// reused on later calls.
    /// </summary>
    private WalrusItem rootItem;
    /// <summary>
    /// Null means headers have not been loaded yet; after a failed lookup it holds an empty
    /// dictionary, so the load is not retried until ClearCache.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, string> headerValues;
    /// <summary>
    /// listIndex is the 1-based position of this item in its version list, set by the listing
    /// callback or by AssignChildren.
    /// </summary>
    private bool isVersioned; private bool isEncrypted; private string versionId; private int listIndex;
    /// <summary>
    /// When non-empty it overrides GetDisplayName; version items created by the listing callback
    /// get the full key here.
    /// </summary>
    internal string displayName;
    /// <summary>
    /// Null means existence is unknown; Exists fills it once and ClearCache resets it.
    /// </summary>
    private bool? exists = null;
    /// <summary>
    /// Version list, null until a listing with listeners or AssignChildren fills it; reads and
    /// writes take lock(this).
    /// </summary>
    private System.Collections.Generic.List<ItemBase> children;
    protected bool isFlagged;
    protected long size;
    private bool isRefreshing;
    /// <summary>
    /// Multicast delegate of listing subscribers, changed only through the compare-and-swap loops
    /// in AddListener and RemoveListener.
    /// </summary>
    private ListingHandler listListeners;
    private bool isSelected;
    /// <summary>
    /// Shared comparison, created on first use by OnVersionsListed and reused for every later sort.
    /// </summary>
    private static System.Comparison<ItemInfo> itemComparison;
    internal WalrusFileItem()
    {
    }
    /// <summary>
    /// Builds a version entry from a listing row: the base constructor sets location, size and
    /// date, then the version id, 1-based index and the flags are stored.
    /// </summary>
    internal WalrusFileItem(TorbeRo.Client.Options.Settings settings, Folder parent, string bucket, string key, long fileSize, System.DateTime modified, string name, string version, int index, bool versioned, bool encrypted) : this(settings, parent, bucket, key, fileSize, modified)
    {
        this.displayName = name;
        this.versionId = version;
        this.isVersioned = versioned;
        this.listIndex = index;
        this.isEncrypted = encrypted;
    }
    /// <summary>
    /// The last key segment becomes the item name and the rest becomes folderPath; existence is
    /// left unknown so the first Exists call queries storage.
    /// </summary>
    internal WalrusFileItem(TorbeRo.Client.Options.Settings settings, Folder parent, string bucket, string key, long fileSize, System.DateTime modified) : base(settings, parent, fileSize, modified)
    {
        this.exists = null;
        string[] parts = key.Split('/');
        base.SetObjectType(TorbeRo.Client.IO.ObjectType.file);
        this.itemName = parts[parts.Length - 1];
        this.bucketName = bucket;
        // For the key "docs/2020/a.txt" the parts are "docs", "2020" and "a.txt": itemName is
        // "a.txt" and folderPath joins the first two with the StringTable separator; a key ending
        // in '/' yields an empty itemName.
        this.folderPath = string.Join(StringTables.StringTable.Text47(), parts, 0, parts.Length - 1).TrimEnd('/');
        if (key.StartsWith(StringTables.StringTable.Text47()))
        {
            this.folderPath = StringTables.StringTable.Text47() + this.folderPath;
        }
        this.objectKey = key;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual bool CanRename()
    {
        throw new System.NotImplementedException(StringTables.StringTable.Text318());
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetFlagged(bool value)
    {
        this.isFlagged = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool HasChildList()
    {
        return (this.children != null);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual long GetSize()
    {
        throw new System.NotImplementedException(StringTables.StringTable.Text318());
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetSize(long value)
    {
        this.size = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsInvalid()
    {
        throw new System.NotImplementedException(StringTables.StringTable.Text318());
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetRefreshing(bool value)
    {
        this.isRefreshing = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsSelected()
    {
        return this.isSelected;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetSelected(bool value)
    {
        this.isSelected = value;
    }
    /// <summary>
    /// Picks the explicit display name first, then the full object key while the item is selected,
    /// and otherwise the plain item name from the base class.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override string GetDisplayName()
    {
        if (!string.IsNullOrEmpty(displayName))
        {
            return this.displayName;
        }
        if (IsSelected())
        {
            return this.objectKey;
        }
        return base.GetItemName();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string GetPath()
    {
        return this.objectKey;
    }
    /// <summary>
    /// Only the header, existence and version caches are reset; metadataCache is kept, and the next
    /// Exists or Headers call queries storage again.
    /// </summary>
    public override void ClearCache()
    {
        this.headerValues = null;
        this.children = null;
        this.exists = null;
    }
    public override void Save(TransferListener listener)
    {
        AclStorage storage = ClientFactory.CreateStorage(this.GetSettings(), this.GetItemData().IsExternalBucket());
        storage.DeleteObject(this.bucketName, this.objectKey, this.versionId);
    }
    /// <summary>
    /// Queries storage once and caches the answer until ClearCache, so later remote changes are not
    /// seen. Any exception is swallowed and counts as "does not exist", and the header cache is
    /// filled from the same lookup, empty when none came back.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override bool Exists()
    {
        if (!this.exists.HasValue)
        {
            HeaderMap found = null;
            bool result = false;
            try
            {
                WalrusItem item = this.GetItemData();
                AclStorage storage = ClientFactory.CreateStorage(this.GetSettings(), item.IsExternalBucket());
                result = storage.TryGetHeaders(this.bucketName, this.objectKey, this.versionId, out found);
            }
            catch (System.Exception)
            {
            }
            if (found == null)
            {
                this.headerValues = new Dictionary<string, string>();
            }
            else
            {
                this.headerValues = new Dictionary<string, string>(found);
            }
            this.exists = result;
        }
        return this.exists.Value;
    }
    /// <summary>
    /// Opens the object or version for reading and wraps it so it can be decrypted with the
    /// password from the advanced options; the content length is passed along with the stream.
    /// </summary>
    public override System.IO.Stream OpenRead(RequestOptions options)
    {
        AclStorage storage = ClientFactory.CreateStorage(this.GetSettings(), this.GetItemData().IsExternalBucket());
        return new DecryptingStream(storage.OpenObject(this.bucketName, this.objectKey, this.versionId, false, AppConfiguration.GetInstance().GetOptions().AdvancedOptions.DecryptionPassword, options), this.GetContentLength());
    }
    /// <summary>
    /// Copies only headers not flagged as System, so server-managed headers from the command never
    /// reach the request.
    /// </summary>
    private void AddCustomHeaders(HeaderMap target, HeaderCollection source)
    {
        foreach (System.Collections.Generic.KeyValuePair<string, TorbeRo.Base.HttpUtil.HttpFileHeader> item in source)
        {
            if (!item.Value.System)
            {
                ((System.Collections.Generic.IDictionary<string, string>)target).Add(item.Value.Name, item.Value.Value);
            }
        }
    }
    /// <summary>
    /// Uploads with the custom headers of the command that acts as listener, then passes the
    /// listener on as the request options.
    /// </summary>
    public override void Upload(System.IO.Stream stream, long length, System.DateTime modified, TransferListener listener)
    {
        // The size limit is enforced only when chunked upload is turned off.
        if (!AppConfiguration.GetInstance().GetOptions().AdvancedOptions.UseChunks)
        {
            this.CheckUploadLimit(length);
        }
        WalrusItem item = this.GetItemData();
        AclStorage storage = ClientFactory.CreateStorage(this.GetSettings(), item.IsExternalBucket());
        HeaderMap headerMap = null;
        // Custom headers are sent only when a listener exists and its command carries a header
        // collection; otherwise headerMap stays null.
        if ((listener != null) && (((ConfigurableCommand)(object)listener).GetHeaders() != null))
        {
            headerMap = new HeaderMap();
            this.AddCustomHeaders(headerMap, ((ConfigurableCommand)(object)listener).GetHeaders());
        }
        // With fromSource false this strips the encryption and lock headers when the map asks for
        // that encryption value.
        this.AdjustEncryptionHeaders(ref headerMap, false);
        storage.PutObject(this.GetBucket(), this.objectKey, headerMap, stream, length, (RequestOptions)listener);
    }
    /// <summary>
    /// The limit is configured in gigabytes; a value of 0 or less disables the check. With a limit
    /// of 5 the byte cap is 5 * 1024 * 1024 * 1024 = 5368709120, and a longer upload throws with
    /// the resource warning.
    /// </summary>
    private void CheckUploadLimit(long length)
    {
        if (AppConfiguration.GetInstance().GetOptions().CopyMoveOptions.GetUploadLimitGb() > 0)
        {
            long limit = ((AppConfiguration.GetInstance().GetOptions().CopyMoveOptions.GetUploadLimitGb() * 1024L) * 1024L) * 1024L;
            if (length > limit)
            {
                throw new System.Exception(string.Format(TorbeRo.WalrusClient.Properties.Resources.strUploadLimitWarning, AppConfiguration.GetInstance().GetOptions().CopyMoveOptions.GetUploadLimitGb()));
            }
        }
    }
    /// <summary>
    /// Copies inside storage when the target is a Walrus folder and server-side copy is enabled;
    /// every other case falls back to the base copy through download and upload.
    /// </summary>
    public override bool CopyTo(Folder target, string newName, TransferListener listener)
    {
        if ((target is WalrusItem))
        {
            string name = newName ?? this.GetDisplayName();
            WalrusFileItem copy = (WalrusFileItem)target.CreateChildFile(name);
            // The overwrite prompt is considered only when the command holds an overwrite choice
            // and the destination object already exists.
            if (AppConfiguration.GetInstance().GetOptions().CopyMoveOptions.IsServerSideCopy())
            {
                ConfigurableCommand command = (ConfigurableCommand)listener;
                if (command.GetOverwriteChoice() != null && copy.Exists())
                {
                    if (!listener.IsSilent())
                    {
                        // In silent mode the stored response is reused without asking, and a NO or
                        // NoToAll answer skips this file by returning false.
                        ItemBase.AskUser((ActionContext)listener, command.GetOverwriteChoice());
                    }
                    if ((TorbeRo.Client.Command.UserResponse.NO == command.GetOverwriteChoice().GetResponse()) || (TorbeRo.Client.Command.UserResponse.NoToAll == command.GetOverwriteChoice().GetResponse()))
                    {
                        return false;
                    }
                }
                HeaderMap headerMap = null;
                if (command.GetHeaders() != null)
                {
                    headerMap = new HeaderMap();
                    this.AddCustomHeaders(headerMap, command.GetHeaders());
                }
                // The copy client is always created with the external-bucket flag set and the
                // target's settings.
                AclStorage storage = ClientFactory.CreateStorage(((ItemBase)target).GetSettings(), true);
                ConfigurableCommand options = listener as ConfigurableCommand;
                TorbeRo.Base.HttpUtil.KeepHeadersType keepMode;
                // An explicit keep mode on the command's headers wins; otherwise the
                // CopyMoveOptions switch picks CopyHeaders or KeepHeaders.
                if ((options == null) || (options.GetHeaders() == null) || (options.GetHeaders().GetKeepMode() == TorbeRo.Base.HttpUtil.KeepHeadersType.None))
                {
                    keepMode = (AppConfiguration.GetInstance().GetOptions().CopyMoveOptions.ShouldCopyHeaders() ? TorbeRo.Base.HttpUtil.KeepHeadersType.CopyHeaders : TorbeRo.Base.HttpUtil.KeepHeadersType.KeepHeaders);
                }
                else
                {
                    keepMode = options.GetHeaders().GetKeepMode();
                }
                // Only ReplaceHeaders and CopyHeaders count as copying headers; KeepHeaders and
                // None do not.
                System.Boolean copyHeaders = (TorbeRo.Base.HttpUtil.KeepHeadersType.ReplaceHeaders == keepMode || TorbeRo.Base.HttpUtil.KeepHeadersType.CopyHeaders == keepMode);
                // A versioned source, a mode that keeps headers, or a missing destination use the
                // overload with the extra null argument and the command headers as they are; an
                // existing destination with header copying first merges the source encryption
                // headers.
                if (this.versionId != null || !copyHeaders || !copy.Exists())
                {
                    storage.CopyObject(this.bucketName, this.objectKey, this.versionId, ((WalrusItem)target).GetBucketName(), copy.GetPath(), null, headerMap);
                }
                else
                {
                    this.AdjustEncryptionHeaders(ref headerMap, true);
                    storage.CopyObject(this.bucketName, this.objectKey, this.versionId, ((WalrusItem)target).GetBucketName(), copy.GetPath(), headerMap);
                }
            }
            else
            {
                return base.CopyTo(target, newName, listener);
            }
            return true;
        }
        return base.CopyTo(target, newName, listener);
    }
    /// <summary>
    /// With fromSource true the source object's headers decide: the encryption header with that
    /// value and its lock key are copied into the map, creating it if needed, and otherwise both
    /// are removed from an existing map. With fromSource false both are removed when the map itself
    /// asks for that value.
    /// </summary>
    private void AdjustEncryptionHeaders(ref HeaderMap headerMap, bool fromSource)
    {
        if (fromSource == true)
        {
            // Reading Headers may trigger a storage lookup through Exists when the header cache is
            // empty.
            if (this.Headers != null)
            {
                if (this.Headers.ContainsKey(HeaderNames.EncryptionHeader) && this.Headers[HeaderNames.EncryptionHeader].Value == StringTables.StringTable.Text200())
                {
                    headerMap = headerMap ?? new HeaderMap();
                    headerMap[HeaderNames.EncryptionHeader] = this.Headers[HeaderNames.EncryptionHeader].Value;
                    if (this.Headers.ContainsKey(AclConstants.ResourceHeaderNames.BucketLockedKey))
                    {
                        headerMap[AclConstants.ResourceHeaderNames.BucketLockedKey] = this.Headers[AclConstants.ResourceHeaderNames.BucketLockedKey].Value;
                    }
                }
                else if (headerMap != null)
                {
                    headerMap.Remove(HeaderNames.EncryptionHeader);
                    headerMap.Remove(AclConstants.ResourceHeaderNames.BucketLockedKey);
                }
            }
        }
        else
        {
            if (headerMap != null && headerMap.ContainsKey(HeaderNames.EncryptionHeader) && headerMap[HeaderNames.EncryptionHeader] == StringTables.StringTable.Text200())
            {
                headerMap.Remove(HeaderNames.EncryptionHeader);
                headerMap.Remove(AclConstants.ResourceHeaderNames.BucketLockedKey);
            }
        }
    }
    /// <summary>
    /// Renames by moving within the same parent; an item without a parent gets a temporary Walrus
    /// folder built from its bucket and parent path.
    /// </summary>
    public override void Rename(string newName, TransferListener listener)
    {
        Folder parent = (Folder)this.GetParent();
        if (parent == null)
        {
            parent = new WalrusItem(this.GetSettings(), this.GetBucket(), HeaderUtil.GetParentPath(this.GetPath()));
        }
        this.MoveTo(parent, newName, listener);
        // Local names change only after MoveTo returns, so a failed move leaves the old key, item
        // name and display name in place.
        this.objectKey = HeaderUtil.GetParentPath(this.objectKey) + StringTables.StringTable.Text47() + newName;
        this.itemName = newName;
        this.displayName = newName;
    }
    /// <summary>
    /// Creates the ACL editor for this exact key, using the external-bucket client when the owning
    /// bucket needs one.
    /// </summary>
    protected override void CreateNativeItem()
    {
        WalrusItem item = this.GetItemData();
        this.aclObject = new AclEditor(this.GetSettings(), this.bucketName, this.objectKey, item.IsExternalBucket());
    }
    /// <summary>
    /// Builds the metadata once from storage and appends the ACL owner's name and ID, the bucket
    /// name and one empty-resource entry; later calls return the cached dictionary.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override System.Collections.Generic.Dictionary<string, string> GetMetadata()
    {
        if (this.metadataCache == null)
        {
            AclStorage storage = ClientFactory.CreateStorage(this.GetSettings(), this.GetItemData().IsExternalBucket());
            this.metadataCache = new System.Collections.Generic.Dictionary<string, string>(storage.GetMetadata(this.bucketName, this.objectKey, this.versionId));
            if (base.EnsureAcl() == null)
            {
                return null;
            }
            this.metadataCache.Add(StringTables.StringTable.Text78(), this.GetWalrusAcl().CurrentOwner.Name);
            this.metadataCache.Add(StringTables.StringTable.Text79(), this.GetWalrusAcl().CurrentOwner.ID);
            this.metadataCache.Add(StringTables.StringTable.Text77(), this.bucketName);
            this.metadataCache.Add(StringTables.StringTable.Text319(), TorbeRo.WalrusClient.Properties.Resources.strEmpty);
        }
        return this.metadataCache;
    }
    private AclEditor GetWalrusAcl()
    {
        return (AclEditor)aclObject;
    }
    public override bool IsHidden()
    {
        return false;
    }
    public override string ToString()
    {
        return this.GetPath();
    }
    private void LoadHeaders()
    {
        this.Exists();
    }
    private string GetBucket()
    {
        return this.bucketName;
    }
    /// <summary>
    /// Short form that builds a plain URL, neither permanent nor shortened.
    /// </summary>
    public string GetUrl(TorbeRo.Client.IO.UrlType urlType, string domain, System.Nullable<System.DateTime> expires)
    {
        return this.GetUrl(urlType, domain, expires, false, false);
    }
    /// <summary>
    /// When both permanent and shortened are true, the permanent branch is taken and no short URL
    /// is requested.
    /// </summary>
    public string GetUrl(TorbeRo.Client.IO.UrlType urlType, string domain, System.Nullable<System.DateTime> expires, bool permanent, bool shortened)
    {
        if (permanent == false && shortened == false)
        {
            // Root items always get a URL without an expiry, even when one is passed.
            if (TorbeRo.Client.IO.ObjectType.root == this.GetObjectType())
            {
                return ClientFactory.BuildUrl(this.GetSettings(), this.bucketName, this.objectKey, domain, urlType, null);
            }
            return ClientFactory.BuildUrl(this.GetSettings(), this.bucketName, this.objectKey, domain, urlType, expires);
        }
        else if (permanent)
        {
            // A permanent URL ignores the expiry and gets a StringTable suffix appended.
            return ClientFactory.BuildUrl(this.GetSettings(), this.bucketName, this.objectKey, domain, urlType, null) + StringTables.StringTable.Text81();
        }
        else if (shortened)
        {
            // Shortening goes through the system default web proxy, and the URL handed to the
            // shortener still carries the requested expiry.
            ShortUrlHelper shortener = new ShortUrlHelper((WebProxy)WebRequest.DefaultWebProxy);
            string url = ClientFactory.BuildUrl(this.GetSettings(), this.bucketName, this.objectKey, domain, urlType, expires);
            url = shortener.GetShortUrl(url, ShortUrlHelper.ShortenUrlSite.Is_Gd);
            if ((TorbeRo.Client.IO.UrlType.Download == urlType) && (url.StartsWith(StringTables.StringTable.Text82())))
            {
                url = url.Insert(4, StringTables.StringTable.Text83());
            }
            return url;
        }
        else
        {
            return string.Empty;
        }
    }
    /// <summary>
    /// Walks up the parent chain to the first bucket or hybrid item; with no such ancestor it uses
    /// a RootFolder for this bucket, created once and cached in rootItem.
    /// </summary>
    public WalrusItem GetItemData()
    {
        ItemBase current = this;
        while ((current != null) && ((current.GetObjectType() != TorbeRo.Client.IO.ObjectType.hybrid) && (current.GetObjectType() != TorbeRo.Client.IO.ObjectType.bucket)))
        {
            current = current.GetParent();
        }
        if (current == null)
        {
            if (this.rootItem == null)
            {
                this.rootItem = new RootFolder(this.GetSettings(), this.bucketName);
            }
            current = this.rootItem;
        }
        // A bucket listed among the shared buckets of Walrus settings has its object type changed
        // to bucket in place, so the found item itself is modified.
        if ((this.GetSettings() is TorbeRo.Client.Options.WalrusSettings) && (((TorbeRo.Client.Options.WalrusSettings)this.GetSettings()).SharedBuckets.Contains(current.GetDisplayName())))
        {
            current.ChangeObjectType(TorbeRo.Client.IO.ObjectType.bucket);
        }
        return (current as WalrusItem);
    }
    /// <summary>
    /// Each header is marked as a system header according to the HTTP header settings, which is
    /// what AddCustomHeaders and SaveHeaders later filter on.
    /// </summary>
    private static HeaderCollection ToHeaderCollection(System.Collections.Generic.Dictionary<string, string> values)
    {
        HeaderCollection result = new HeaderCollection();
        foreach (System.Collections.Generic.KeyValuePair<string, string> item in values)
        {
            HttpHeaderSettings headerSettings = AppConfiguration.GetInstance().GetOptions().HttpHeaders;
            TorbeRo.Base.HttpUtil.HttpFileHeader header = new TorbeRo.Base.HttpUtil.HttpFileHeader(item.Key, item.Value, headerSettings.IsSystemHeader(item.Key));
            result.Add(header.Name, header);
        }
        return result;
    }
    /// <summary>
    /// Each read builds a new collection from the cache, so edits to the returned collection are
    /// kept only if passed to SaveHeaders.
    /// </summary>
    public HeaderCollection Headers
    {
        get
        {
            if (this.headerValues == null)
            {
                this.LoadHeaders();
            }
            return ToHeaderCollection(this.headerValues);
        }
    }
    /// <summary>
    /// Sends only the non-system headers of the given collection to storage; the local header cache
    /// is not updated.
    /// </summary>
    public void SaveHeaders(HeaderCollection headers, TransferListener listener)
    {
        AclStorage storage = ClientFactory.CreateStorage(this.GetSettings(), this.GetItemData().IsExternalBucket());
        HeaderMap headerMap = new HeaderMap();
        foreach (System.Collections.Generic.KeyValuePair<string, TorbeRo.Base.HttpUtil.HttpFileHeader> item in headers)
        {
            if (!item.Value.System)
            {
                headerMap.Add(item.Key, item.Value.Value);
            }
        }
        storage.SetHeaders(this.bucketName, this.objectKey, headerMap);
    }
    /// <summary>
    /// Uses the custom modify-date header when it parses under the current culture, otherwise the
    /// base date; a parse error is ignored.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override System.DateTime GetModifiedDate()
    {
        if (this.Headers.ContainsKey(this.CustomModifyDateHeaderName))
        {
            try
            {
                System.DateTime parsed = System.DateTime.Parse(this.Headers[this.CustomModifyDateHeaderName].Value);
                return parsed;
            }
            catch
            {
            }
        }
        return base.GetModifiedDate();
    }
    /// <summary>
    /// Builds the key recursively through the parents and appends the display name; an item without
    /// a parent uses the bucket name and its own path.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override string GetFullKey()
    {
        if (this.GetParent() != null)
        {
            return this.GetParent().GetFullKey() + StringTables.StringTable.Text47() + this.GetDisplayName();
        }
        return this.bucketName + StringTables.StringTable.Text47() + this.GetPath();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string GetVersion()
    {
        return this.versionId;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetListIndex()
    {
        return this.listIndex;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEncryptedFlag()
    {
        return this.isEncrypted;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetEncrypted(bool value)
    {
        this.isEncrypted = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsVersioned()
    {
        return this.isVersioned;
    }
    /// <summary>
    /// Returns a copy of the cached versions when present. Otherwise it starts a listing and
    /// returns null, and the versions reach callers only through the list listeners, then later
    /// calls through the cache.
    /// </summary>
    public ItemBase[] GetChildren(RequestOptions options)
    {
        if (this.children != null)
        {
            lock (this)
            {
                return this.children.ToArray();
            }
        }
        AclStorage storage = ClientFactory.CreateStorage(this.GetSettings());
        storage.ListObjects(this.bucketName, this.objectKey, StringTables.StringTable.Text47(), new Func<ReadOnlyList<string>, List<ItemInfo>, ListingContext, bool, bool>(this.OnVersionsListed), null, options);
        return null;
    }
    /// <summary>
    /// Retries the combine until no other thread replaced the delegate between the read and the
    /// swap, so no concurrent subscription is lost.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private void AddListener(ListingHandler handler)
    {
        ListingHandler current = this.listListeners;
        ListingHandler expected;
        do
        {
            expected = current;
            ListingHandler combined = (ListingHandler)global::System.Delegate.Combine(expected, handler);
            current = global::System.Threading.Interlocked.CompareExchange<ListingHandler>(ref this.listListeners, combined, expected);
        }
        while ((object)current != (object)expected);
    }
    [System.Runtime.CompilerServices.SpecialName]
    private void RemoveListener(ListingHandler handler)
    {
        ListingHandler current = this.listListeners;
        ListingHandler expected;
        do
        {
            expected = current;
            ListingHandler reduced = (ListingHandler)global::System.Delegate.Remove(expected, handler);
            current = global::System.Threading.Interlocked.CompareExchange<ListingHandler>(ref this.listListeners, reduced, expected);
        }
        while ((object)current != (object)expected);
    }
    /// <summary>
    /// A handler whose target object already has a subscribed handler is ignored, so one object is
    /// subscribed at most once even through a different method.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void AddListListener(ListingHandler handler)
    {
        if (this.listListeners != null)
        {
            foreach (System.Delegate item in this.listListeners.GetInvocationList())
            {
                if (item.Target == ((System.Delegate)handler).Target)
                {
                    return;
                }
            }
        }
        this.AddListener(handler);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void RemoveListListener(ListingHandler handler)
    {
        this.RemoveListener(handler);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool HasListeners()
    {
        return (this.listListeners != null);
    }
    /// <summary>
    /// Sorts the rows, and only when listeners are subscribed builds version items, replaces the
    /// cached list and notifies the listeners; without listeners nothing is built or cached.
    /// </summary>
    private bool OnVersionsListed(TorbeRo.Base.Collections.ReadOnlyList<string> prefixes, System.Collections.Generic.List<ItemInfo> items, ListingContext context, bool continueListing)
    {
        if (WalrusFileItem.itemComparison == null)
        {
            WalrusFileItem.itemComparison = new global::System.Comparison<ItemInfo>(WalrusFileItem.CompareItems);
        }
        System.Comparison<ItemInfo> comparison = WalrusFileItem.itemComparison;
        items.Sort(comparison);
        if (this.HasListeners())
        {
            ItemBase[] versions = new ItemBase[items.Count];
            // Numbering starts at 1, so the first sorted row gets listIndex 1 and array slot 0.
            int index = 1;
            foreach (ListingRow row in items)
            {
                // Version items are attached to this item's parent, not to this item, and show
                // their full key as display name.
                WalrusFileItem version = new WalrusFileItem(this.GetSettings(), this.parentItem as Folder, this.bucketName, ((ItemInfo)row).GetKey(), ((ItemInfo)row).GetSize(), ((ItemInfo)row).GetModified(), ((ItemInfo)row).GetKey(), row.GetVersionId(), index, row.IsVersioned(), row.IsEncrypted());
                versions[index - 1] = version;
                index++;
            }
            lock (this)
            {
                if (this.children == null)
                {
                    this.children = new System.Collections.Generic.List<ItemBase>();
                }
                else
                {
                    this.children.Clear();
                }
                this.children.AddRange(versions);
            }
            ListingResult result = new ListingResult(versions, continueListing);
            // The listeners get this item as sender, and the result lets them decide whether
            // listing continues.
            this.listListeners(this, result);
            return result.ShouldContinue();
        }
        return continueListing;
    }
    /// <summary>
    /// Adopts the given list itself, without copying, and numbers its items from 1, but only when
    /// no version list exists yet; otherwise the call has no effect.
    /// </summary>
    internal void AssignChildren(System.Collections.Generic.List<ItemBase> items)
    {
        int index;
        lock (this)
        {
            if (this.children == null)
            {
                this.children = items;
                index = 1;
                foreach (WalrusFileItem item in items)
                {
                    item.listIndex = index++;
                }
            }
        }
    }
    public void HandleDateModifyHeader(ref HeaderMap headers, System.DateTime modified)
    {
        HeaderUtil.SetModifyDate(ref headers, modified, this.CustomModifyDateHeaderName);
    }
    /// <summary>
    /// GetModifiedDate, GetModifiedDateExact and HandleDateModifyHeader all use this one header
    /// name.
    /// </summary>
    public string CustomModifyDateHeaderName
    {
        get
        {
            return AclConstants.ResourceHeaderNames.BucketLockedKeyAlt;
        }
    }
    /// <summary>
    /// Parses the custom header with the StringTable format as UTC under the invariant culture; a
    /// missing or unparsable header gives DateTime.MinValue, not the base date.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override System.DateTime GetModifiedDateExact()
    {
        System.DateTime result = System.DateTime.MinValue;
        if (this.Headers.ContainsKey(this.CustomModifyDateHeaderName))
        {
            try
            {
                result = System.DateTime.ParseExact(this.Headers[this.CustomModifyDateHeaderName].Value, StringTables.StringTable.Text320(), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal).ToUniversalTime();
            }
            catch (System.Exception)
            {
            }
        }
        return result;
    }
    public override ItemWrapperFactory GetObjectInfo()
    {
        return new SharedItemsProvider(this.GetSettings());
    }
    /// <summary>
    /// Equal keys are ordered by modification date ascending, so older versions of one key come
    /// first; different keys use culture-sensitive string comparison.
    /// </summary>
    private static int CompareItems(ItemInfo first, ItemInfo second)
    {
        if (first.GetKey() == second.GetKey())
        {
            return first.GetModified().CompareTo(second.GetModified());
        }
        return first.GetKey().CompareTo(second.GetKey());
    }
}
