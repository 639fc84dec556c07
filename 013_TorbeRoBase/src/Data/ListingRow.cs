using System;
using System.Globalization;
using System.Xml;
using TorbeRo.Base.Data;

/// <summary>
/// One object of a bucket listing: key (also GetKey, GetName), size, time of last change
/// (GetModified, GetModifiedDate) and owner. Global, as a using alias of its caller names it.
/// </summary>
public class ItemInfo
{
    private readonly string key;
    private readonly long size;
    private readonly DateTime modified;
    private readonly ACLPrincipal owner;

    public ItemInfo(string key, long size, DateTime modified, ACLPrincipal owner)
    {
        this.key = key;
        this.size = size;
        this.modified = modified;
        this.owner = owner;
    }

    public string Key
    {
        get { return key; }
    }

    public ACLPrincipal Owner
    {
        get { return owner; }
    }

    public string GetKey()
    {
        return key;
    }

    public string GetName()
    {
        return key;
    }

    public long GetSize()
    {
        return size;
    }

    public DateTime GetModified()
    {
        return modified;
    }

    public DateTime GetModifiedDate()
    {
        return modified;
    }
}

/// <summary>
/// One entry of a listing as the server sends it (a Contents or Version element), with its
/// version: GetVersionId, IsLatest (an entry of a plain listing is its only, latest version),
/// IsVersioned (it has a version id other than "null"). A listing entry has no encryption mark,
/// so IsEncrypted is false. Global, beside <see cref="ItemInfo"/>.
/// </summary>
public class ListingRow : ItemInfo
{
    private const string NullVersion = "null";

    private readonly string versionId;
    private readonly bool isLatest;

    public ListingRow(string key, long size, DateTime modified, ACLPrincipal owner, string versionId, bool isLatest)
        : base(key, size, modified, owner)
    {
        this.versionId = versionId;
        this.isLatest = isLatest;
    }

    public string GetVersionId()
    {
        return versionId;
    }

    public bool IsLatest()
    {
        return isLatest;
    }

    public bool IsVersioned()
    {
        return !string.IsNullOrEmpty(versionId) && versionId != NullVersion;
    }

    public bool IsEncrypted()
    {
        return false;
    }

    /// <summary>Reads the entry the reader is on, up to its end tag.</summary>
    public static ListingRow Parse(XmlReader reader)
    {
        string endElement = reader.Name;
        string key = null, versionId = null;
        long size = 0;
        DateTime modified = DateTime.MinValue;
        bool isLatest = true;
        ACLPrincipal owner = null;
        if (!reader.IsEmptyElement)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "Key": key = reader.ReadString(); break;
                        case "Size": size = long.Parse(reader.ReadString(), CultureInfo.InvariantCulture); break;
                        case "LastModified": modified = DateTime.Parse(reader.ReadString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal); break;
                        case "VersionId": versionId = reader.ReadString(); break;
                        case "IsLatest": isLatest = bool.Parse(reader.ReadString()); break;
                        case "Owner": owner = ACLPrincipal.Parse(reader, reader.Name); break;
                    }
                }
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == endElement)
                    break;
            }
        }
        return new ListingRow(key, size, modified, owner, versionId, isLatest);
    }
}
