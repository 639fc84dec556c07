using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Client.Command;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.Client.Security;
using TorbeRo.ShortUrl.Api;

// The item model of the storage browser as the Walrus client (007) builds on it: items of a
// storage account (folders and files), their access lists and listings. Global, as its callers
// import no common namespace. A storage kind subclasses Folder and ItemSummary and overrides what
// talks to its server; the defaults here are what holds for any kind.

/// <summary>
/// An item of a storage account: its settings, kind (ObjectType), parent, access list (created on
/// first use by CreateAclInstance/CreateNativeItem) and the last listing of its children.
/// </summary>
public abstract class ItemBase
{
    protected ItemBase parentItem;
    protected CloudClientACL aclObject;
    protected Dictionary<string, string> m_parameterCollection;
    protected Dictionary<string, string> m_metadata;

    private Settings settings;
    private ObjectType objectType;
    private ListingResult listing;

    /// <summary>Asks the user a question of a command (overwrite, grant access …); set by the program's window.</summary>
    public static event CompletionHandler UserPrompt;

    public ItemBase ParentItem
    {
        get { return parentItem; }
        set { parentItem = value; }
    }

    public ItemBase Parent
    {
        get { return parentItem; }
        set { parentItem = value; }
    }

    public CloudClientACL AclData
    {
        get { return aclObject; }
        set { aclObject = value; }
    }

    public Settings Settings
    {
        get { return settings; }
    }

    /// <summary>The name of the bucket the item lies in (the name of its bucket ancestor).</summary>
    public string BucketName
    {
        get
        {
            ItemBase bucket = GetBucketItem();
            return bucket == null ? null : bucket.GetName();
        }
    }

    public DateTime LastModifiedTime { get; set; }

    public bool IsInitialized { get; set; }

    public bool ChildrenListed { get; set; }

    public string CachedName { get; set; }

    public Settings GetSettings()
    {
        return settings;
    }

    public void SetSettings(Settings value)
    {
        settings = value;
    }

    public ObjectType GetObjectType()
    {
        return objectType;
    }

    public void SetObjectType(ObjectType value)
    {
        objectType = value;
    }

    public void ChangeObjectType(ObjectType value)
    {
        objectType = value;
    }

    public virtual string GetName()
    {
        return CachedName;
    }

    public virtual string GetFileName()
    {
        return GetName();
    }

    public virtual string GetDisplayName()
    {
        return GetName();
    }

    public virtual string GetPath()
    {
        return GetDisplayPath();
    }

    public virtual string GetDisplayPath()
    {
        return GetName();
    }

    public virtual string GetRelativePath()
    {
        return GetDisplayPath();
    }

    /// <summary>The item's path from the account's root, '/' separated.</summary>
    public virtual string GetFullKey()
    {
        return parentItem == null ? GetName() : parentItem.GetFullKey() + "/" + GetName();
    }

    public virtual string GetItemKey()
    {
        return GetPath();
    }

    public ItemBase GetParent()
    {
        return parentItem;
    }

    public Folder GetParentFolder()
    {
        return parentItem as Folder;
    }

    /// <summary>The bucket the item lies in: itself or its nearest ancestor of kind Bucket.</summary>
    public ItemBase GetBucketItem()
    {
        ItemBase item = this;
        while (item != null && item.GetObjectType() != ObjectType.Bucket)
            item = item.parentItem;
        return item;
    }

    public virtual bool Exists()
    {
        return true;
    }

    public virtual bool IsLoaded()
    {
        return IsInitialized;
    }

    public virtual bool IsHidden()
    {
        return false;
    }

    /// <summary>The access list, created on first use.</summary>
    public CloudClientACL GetAcl()
    {
        if (aclObject == null)
            CreateAclInstance();
        return aclObject;
    }

    public CloudClientACL EnsureAcl()
    {
        return GetAcl();
    }

    /// <summary>The access list that applies to the item (its own by default).</summary>
    public virtual CloudClientACL GetClientAcl()
    {
        return GetAcl();
    }

    protected virtual void CreateAclInstance()
    {
        CreateNativeItem();
    }

    protected virtual void CreateNativeItem()
    {
    }

    public virtual Dictionary<string, string> GetMetadata()
    {
        return m_metadata ?? (m_metadata = new Dictionary<string, string>());
    }

    public virtual Dictionary<string, string> GetProperties(RequestOptions options)
    {
        return m_parameterCollection ?? (m_parameterCollection = new Dictionary<string, string>());
    }

    public virtual void ClearCache()
    {
        m_metadata = null;
        m_parameterCollection = null;
    }

    public virtual void Refresh()
    {
        ClearCache();
        listing = null;
    }

    public virtual ItemWrapperFactory CreateWrapper()
    {
        return null;
    }

    public virtual ItemWrapperFactory GetObjectInfo()
    {
        return CreateWrapper();
    }

    public virtual void Save(TransferListener listener)
    {
        throw new NotSupportedException(GetType().Name);
    }

    /// <summary>Deletes the item from its storage (Save of a stored object deletes it).</summary>
    public void Delete()
    {
        Save(null);
    }

    public virtual void DeleteItem(TransferListener listener)
    {
        Save(listener);
    }

    public virtual void RenameTo(string newName, TransferListener listener)
    {
        throw new NotSupportedException(GetType().Name);
    }

    /// <summary>
    /// Renames a folder in its storage within parent: its files are moved into a new folder of the
    /// new name (subfolders likewise), then the old folder is deleted.
    /// </summary>
    protected void RenameItem(Folder parent, string newName, TransferListener listener)
    {
        Folder source = this as Folder;
        if (source == null)
            throw new NotSupportedException(GetType().Name);
        MoveInto(source, parent.ExecuteOnChild(newName, listener), listener);
    }

    private static void MoveInto(Folder source, Folder target, TransferListener listener)
    {
        foreach (ItemSummary file in source.GetChildFiles(null, SearchOption.TopDirectoryOnly))
            file.MoveTo(target, null, listener);
        foreach (Folder folder in source.GetChildFolders(null, SearchOption.TopDirectoryOnly))
            MoveInto(folder, target.ExecuteOnChild(folder.GetName(), listener), listener);
        source.DeleteItem(listener);
    }

    public virtual void ExecuteOperation(TransferListener listener)
    {
    }

    public virtual DateTime GetModifiedTime()
    {
        return LastModifiedTime;
    }

    public virtual long GetTotalSize()
    {
        return 0L;
    }

    /// <summary>Keeps a listing of the children; later reads of the cache give its items.</summary>
    public void SetListing(ListingResult value)
    {
        listing = value;
        ChildrenListed = value != null;
    }

    public ItemBase[] GetCachedItems()
    {
        return listing == null ? new ItemBase[0] : listing.Items;
    }

    public Folder[] GetCachedFolders(string mask)
    {
        List<Folder> folders = new List<Folder>();
        foreach (ItemBase item in GetCachedItems())
        {
            Folder folder = item as Folder;
            if (folder != null && HeaderUtil.Match(folder.GetName(), mask))
                folders.Add(folder);
        }
        return folders.ToArray();
    }

    public ItemSummary[] GetCachedFiles(string mask)
    {
        List<ItemSummary> files = new List<ItemSummary>();
        foreach (ItemBase item in GetCachedItems())
        {
            ItemSummary file = item as ItemSummary;
            if (file != null && HeaderUtil.Match(file.GetName(), mask))
                files.Add(file);
        }
        return files.ToArray();
    }

    /// <summary>Puts a command's question to the user (when the program listens); the answer is left in choice.</summary>
    public static void AskUser(ActionContext context, UserChoice choice)
    {
        CompletionHandler handler = UserPrompt;
        if (handler != null)
            handler(context, choice);
    }

    public override string ToString()
    {
        return GetDisplayPath();
    }
}

/// <summary>
/// A folder of a storage account (root, bucket or folder in a bucket): its children, and making
/// children. A(name) gives a child file of that name, D the folder's access list.
/// </summary>
public abstract class Folder : ItemBase
{
    /// <summary>The folder's path in its bucket (empty for a bucket).</summary>
    public virtual string Key
    {
        get { return GetDisplayPath(); }
    }

    public abstract Folder[] GetChildFolders(string pattern, SearchOption searchOption);

    public abstract ItemSummary[] GetChildFiles(string pattern, SearchOption searchOption);

    public abstract ItemBase[] ListChildren(RequestOptions options);

    public abstract ItemSummary CreateChildFile(string name);

    public virtual ItemBase[] RefreshAndGetChildren(string fileMask, RequestOptions options)
    {
        Refresh();
        return ListChildren(options);
    }

    /// <summary>The folder's direct children.</summary>
    public ItemBase[] GetItems()
    {
        return ListChildren(null);
    }

    public virtual Folder GetChildByPath(string[] path)
    {
        Folder folder = this;
        foreach (string name in path)
            folder = folder.GetChildItem(name, false);
        return folder;
    }

    public virtual Folder GetChildItem(string name, bool create)
    {
        foreach (Folder child in GetChildFolders(null, SearchOption.TopDirectoryOnly))
        {
            if (string.Equals(child.GetName(), name, StringComparison.OrdinalIgnoreCase))
                return child;
        }
        return create ? ExecuteOnChild(name, null) : null;
    }

    /// <summary>The child folder of that name (made when create is set).</summary>
    public virtual Folder GetChildOrThrow(string name, bool create)
    {
        Folder child = GetChildItem(name, create);
        if (child == null)
            throw new DirectoryNotFoundException(name);
        return child;
    }

    /// <summary>Makes a child folder of that name in the storage.</summary>
    public virtual Folder ExecuteOnChild(string name, TransferListener listener)
    {
        throw new NotSupportedException(GetType().Name);
    }
}

/// <summary>
/// A stored file: its size and time of change, reading, uploading, copying and moving. A(size)
/// sets the size.
/// </summary>
public abstract class ItemSummary : ItemBase
{
    protected string itemName;
    protected string folderPath;
    protected Dictionary<string, string> metadataCache;
    private long length;
    private DateTime modified;

    protected ItemSummary()
    {
    }

    protected ItemSummary(Settings settings, Folder parent, long length, DateTime modified)
    {
        SetSettings(settings);
        parentItem = parent;
        this.length = length;
        this.modified = modified;
        LastModifiedTime = modified;
    }

    public override string GetName()
    {
        return itemName;
    }

    public string GetItemName()
    {
        return itemName;
    }

    public override string GetFileName()
    {
        return itemName;
    }

    public override string GetDisplayPath()
    {
        return string.IsNullOrEmpty(folderPath) ? itemName : folderPath + "/" + itemName;
    }

    public void SetLength(long size)
    {
        length = size;
    }

    public long GetLength()
    {
        return GetTotalSize();
    }

    public long GetContentLength()
    {
        return length;
    }

    public override long GetTotalSize()
    {
        return length;
    }

    public virtual DateTime GetModifiedDate()
    {
        return modified;
    }

    public virtual DateTime GetModifiedDateExact()
    {
        return modified;
    }

    public override DateTime GetModifiedTime()
    {
        return modified;
    }

    public abstract Stream OpenRead(RequestOptions options);

    public abstract void Upload(Stream stream, long length, DateTime modified, TransferListener listener);

    /// <summary>Copies the file into target (under newName, else its own name): read here, uploaded there.</summary>
    public virtual bool CopyTo(Folder target, string newName, TransferListener listener)
    {
        ItemSummary copy = target.CreateChildFile(newName ?? GetDisplayName());
        using (Stream stream = OpenRead(listener))
            copy.Upload(stream, GetContentLength(), GetModifiedDate(), listener);
        return true;
    }

    /// <summary>Moves the file into target: copied, then deleted here.</summary>
    public virtual void MoveTo(Folder target, string newName, TransferListener listener)
    {
        if (CopyTo(target, newName, listener))
            Save(listener);
    }

    public virtual void Rename(string newName, TransferListener listener)
    {
        MoveTo(GetParentFolder(), newName, listener);
    }
}

/// <summary>
/// Opens the items of an account by path: GetFolder gives the folder of a '/' separated path under
/// the root (CreateRoot), GetItem the file of a path.
/// </summary>
public abstract class ItemWrapperFactory
{
    protected Settings m_settings;

    protected abstract Folder CreateRoot();

    public virtual Folder GetFolder(string path, bool isS3)
    {
        string[] parts = path.Trim('/').Split('/');
        return CreateRoot().GetChildByPath(parts);
    }

    public virtual ItemSummary GetItem(string path, bool isS3)
    {
        int index = path.LastIndexOf('/');
        Folder folder = index <= 0 ? CreateRoot() : GetFolder(path.Substring(0, index), isS3);
        return folder.CreateChildFile(path.Substring(index + 1));
    }
}

namespace TorbeRo.Client.IO
{
    /// <summary>An item that has an address on the web.</summary>
    public interface IWebItem
    {
        string GetUrl(UrlType urlType, string referer, DateTime? expires);
    }
}
