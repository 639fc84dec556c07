using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Data;
using TorbeRo.Base.Exceptions;

/// <summary>
/// The account's bucket list as the service answers it (ListAllMyBucketsResult): its owner and
/// one <see cref="AclGrant"/> per bucket.
/// </summary>
public class AclDocument : IEnumerable<AclGrant>
{
    private const string OwnerElement = "Owner";
    private const string BucketElement = "Bucket";

    private readonly ACLPrincipal owner;
    private readonly List<AclGrant> buckets;

    public AclDocument(ACLPrincipal owner, IEnumerable<AclGrant> buckets)
    {
        this.owner = owner;
        // The constructor copies the sequence, so later changes to the caller's collection don't
        // show here. A null sequence throws.
        this.buckets = new List<AclGrant>(buckets);
    }

    public ACLPrincipal Owner
    {
        get { return owner; }
    }

    public static AclDocument Parse(XmlReader reader)
    {
        ACLPrincipal owner = null;
        List<AclGrant> buckets = new List<AclGrant>();
        // The reader is read to its end, and Owner and Bucket are matched by local name at any
        // depth. With several Owner elements the last one wins, and with none Owner stays null.
        while (reader.Read())
        {
            if (reader.NodeType != XmlNodeType.Element)
                continue;
            if (reader.LocalName == OwnerElement)
                owner = ACLPrincipal.Parse(reader, reader.Name);
            else if (reader.LocalName == BucketElement)
                buckets.Add(AclGrant.Parse(reader));
        }
        return new AclDocument(owner, buckets);
    }

    public IEnumerator<AclGrant> GetEnumerator()
    {
        return buckets.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

/// <summary>One bucket of the account's bucket list: its name and when it was made.</summary>
public class AclGrant
{
    private const string NameElement = "Name";
    private const string CreationDateElement = "CreationDate";

    public AclGrant(string name, DateTime creationDate)
    {
        Name = name;
        CreationDate = creationDate;
    }

    public string Name { get; private set; }

    public DateTime CreationDate { get; private set; }

    /// <summary>Reads the Bucket element the reader is on, up to its end tag.</summary>
    public static AclGrant Parse(XmlReader reader)
    {
        // The end tag's name is taken before reading on, because reader.Name changes as the reader
        // advances. It is matched by qualified name, so a prefixed Bucket ends at its prefixed end
        // tag.
        string endElement = reader.Name;
        string name = null;
        DateTime created = DateTime.MinValue;
        // An empty Bucket element has no end tag, so reading on would consume its siblings. It
        // yields a null name and DateTime.MinValue.
        if (!reader.IsEmptyElement)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == NameElement)
                    name = reader.ReadString();
                else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == CreationDateElement)
                    created = DateTime.Parse(reader.ReadString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == endElement)
                    break;
            }
        }
        return new AclGrant(name, created);
    }
}

/// <summary>
/// One page of a bucket's object listing (ListBucketResult): the objects, the common prefixes,
/// whether more follow and where the next page starts.
/// </summary>
public class VersionListPage
{
    private const string RootElement = "ListBucketResult";
    private const string ContentsElement = "Contents";
    private const string CommonPrefixesElement = "CommonPrefixes";
    private const string PrefixElement = "Prefix";
    private const string MarkerElement = "Marker";
    private const string NextMarkerElement = "NextMarker";
    private const string MaxKeysElement = "MaxKeys";
    private const string IsTruncatedElement = "IsTruncated";
    private const string DelimiterElement = "Delimiter";
    private const string NameElement = "Name";

    public VersionListPage(string name, string prefix, string marker, int maxKeys, bool isTruncated, string delimiter, IEnumerable<ItemInfo> contents, IEnumerable<string> commonPrefixes)
        : this(name, prefix, marker, null, maxKeys, isTruncated, delimiter, contents, commonPrefixes)
    {
    }

    public VersionListPage(string name, string prefix, string marker, string nextMarker, int maxKeys, bool isTruncated, string delimiter, IEnumerable<ItemInfo> contents, IEnumerable<string> commonPrefixes)
    {
        Name = name;
        Prefix = prefix;
        Marker = marker;
        NextMarker = nextMarker;
        MaxKeys = maxKeys;
        IsTruncated = isTruncated;
        Delimiter = delimiter;
        Contents = new ReadOnlyList<ItemInfo>(contents);
        CommonPrefixes = new ReadOnlyList<string>(commonPrefixes);
    }

    public string Name { get; private set; }
    public string Prefix { get; private set; }
    public string Marker { get; private set; }
    public string NextMarker { get; private set; }
    public int MaxKeys { get; private set; }
    public bool IsTruncated { get; private set; }
    public string Delimiter { get; private set; }
    public ReadOnlyList<ItemInfo> Contents { get; private set; }
    public ReadOnlyList<string> CommonPrefixes { get; private set; }

    public static VersionListPage Parse(XmlReader reader)
    {
        string name = null, prefix = null, marker = null, nextMarker = null, delimiter = null;
        int maxKeys = 0;
        bool isTruncated = false;
        List<ItemInfo> contents = new List<ItemInfo>();
        List<string> prefixes = new List<string>();
        // Depth stays -1 until the root element is seen. After that, only direct children of
        // ListBucketResult set the page's fields.
        int depth = -1;
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == RootElement)
                {
                    depth = reader.Depth;
                    continue;
                }
                // This check keeps the Prefix inside CommonPrefixes, and child elements of
                // Contents, from overwriting the page's own fields.
                if (reader.Depth != depth + 1)
                    continue;
                switch (reader.LocalName)
                {
                    case NameElement: name = reader.ReadString(); break;
                    case PrefixElement: prefix = reader.ReadString(); break;
                    case MarkerElement: marker = reader.ReadString(); break;
                    case NextMarkerElement: nextMarker = reader.ReadString(); break;
                    case DelimiterElement: delimiter = reader.ReadString(); break;
                    // int.Parse and bool.Parse throw on an empty or malformed value. bool.Parse
                    // accepts only "true" or "false", in any case.
                    case MaxKeysElement: maxKeys = int.Parse(reader.ReadString(), CultureInfo.InvariantCulture); break;
                    case IsTruncatedElement: isTruncated = bool.Parse(reader.ReadString()); break;
                    case ContentsElement: contents.Add(ListingRow.Parse(reader)); break;
                    case CommonPrefixesElement: prefixes.AddRange(ReadPrefixes(reader)); break;
                }
            }
            // A page is returned only at the root's end tag. If the stream ends before that tag,
            // nothing partial is returned.
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == RootElement)
                return new VersionListPage(name, prefix, marker, nextMarker, maxKeys, isTruncated, delimiter, contents, prefixes);
        }
        throw new ClientLibException(RootElement);
    }

    private static List<string> ReadPrefixes(XmlReader reader)
    {
        List<string> prefixes = new List<string>();
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == PrefixElement)
                prefixes.Add(reader.ReadString());
            // ReadPrefixes stops at the end of CommonPrefixes, so the sibling elements that follow
            // stay for the caller's loop.
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == CommonPrefixesElement)
                break;
        }
        return prefixes;
    }
}

/// <summary>A whole object listing: the objects by key and the common prefixes.</summary>
public class ObjectListResult
{
    public ObjectListResult(IEnumerable<ItemInfo> items, IEnumerable<string> prefixes)
    {
        // Items uses each item's Key as its key, so every ItemInfo passed in needs a Key.
        Items = new ReadOnlyList<ItemInfo, string>(items, item => item.Key);
        Prefixes = new ReadOnlyList<string>(prefixes);
    }

    public ReadOnlyList<ItemInfo, string> Items { get; private set; }

    public ReadOnlyList<string> Prefixes { get; private set; }
}

/// <summary>A whole version listing: every version of every object, and the common prefixes.</summary>
public class VersionListResult
{
    public VersionListResult(IEnumerable<ListingRow> items, IEnumerable<string> prefixes)
    {
        Items = new ReadOnlyList<ListingRow>(items);
        Prefixes = new ReadOnlyList<string>(prefixes);
    }

    public ReadOnlyList<ListingRow> Items { get; private set; }

    public ReadOnlyList<string> Prefixes { get; private set; }
}

/// <summary>What a server-side copy reports: the copy's id (ETag) and its name or time.</summary>
public class CopyResult
{
    public CopyResult(string id, string name)
    {
        Id = id;
        Name = name;
    }

    public string Id { get; private set; }

    public string Name { get; private set; }
}
