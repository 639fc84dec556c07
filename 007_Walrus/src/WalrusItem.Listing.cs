using System;
using System.Collections.Generic;
using TorbeRo.Base;
using TorbeRo.Base.Collections;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.ShortUrl.Api;

/// <summary>
/// Loading of a WalrusItem's children (the part of the class its listing code calls). The root
/// lists the account's buckets (and the buckets shared with it); a bucket or folder lists the keys
/// under its prefix page by page, one level down (names cut at '/', BuildTreeFromKeys), or, when
/// deep, every key below it as a tree (BuildTreeFromPrefixes).
/// </summary>
public partial class WalrusItem
{
    private const string Delimiter = "/";

    private void LoadChildren(bool deep, string fileMask, RequestOptions options)
    {
        SetLocked(true);
        try
        {
            EnsureChildItems();
            ListingContext context = new ListingContext(fileMask, SearchType.Wildcard);
            if (BucketName == null)
            {
                LoadBuckets();
            }
            else if (deep)
            {
                ClientFactory.CreateClient(GetSettings(), GetItemData().IsExternalBucket())
                    .ListAllObjectsFiltered(BucketName, Prefix, null, BuildTreeFromPrefixes, context, options);
            }
            else
            {
                string prefix = Prefix ?? string.Empty;
                Func<ReadOnlyList<string>, List<ItemInfo>, ListingContext, bool, bool> filter = delegate(ReadOnlyList<string> names, List<ItemInfo> items, ListingContext listing, bool isLastPage)
                {
                    // The server gives the common prefixes whole; the tree takes them below this prefix.
                    List<string> relative = new List<string>();
                    foreach (string name in names)
                        relative.Add(name.StartsWith(prefix, StringComparison.Ordinal) ? name.Substring(prefix.Length) : name);
                    return BuildTreeFromKeys(new ReadOnlyList<string>(relative), items, listing, isLastPage);
                };
                ClientFactory.CreateClient(GetSettings(), GetItemData().IsExternalBucket())
                    .ListAllObjectsFiltered(BucketName, Prefix, Delimiter, filter, context, options);
            }
            ChildrenListed = true;
        }
        finally
        {
            SetLocked(false);
        }
    }

    /// <summary>The root's children: the account's buckets, then the buckets other accounts share with it.</summary>
    private void LoadBuckets()
    {
        AclStorage client = ClientFactory.CreateClient(GetSettings());
        foreach (AclGrant bucket in client.FetchAcl())
            AddBucket(bucket.Name, ObjectType.Bucket);
        WalrusSettings walrus = GetSettings() as WalrusSettings;
        if (walrus != null)
        {
            foreach (string shared in walrus.SharedBuckets)
                AddBucket(shared, ObjectType.ExternalBucket);
        }
        List<ItemBase> buckets = new List<ItemBase>(GetChildItems().Values);
        base.SetListing(new ListingResult(buckets.ToArray(), true));
    }

    private void AddBucket(string name, ObjectType type)
    {
        if (GetChildItems().ContainsKey(name))
            return;
        WalrusItem bucket = new WalrusItem(GetSettings(), name, null);
        bucket.SetObjectType(type);
        bucket.ParentItem = this;
        GetChildItems().Add(name, bucket);
    }

    /// <summary>
    /// A folder that only stands for the common start of keys (no marker object of its own, and not
    /// listed): it shows no children of its own.
    /// </summary>
    private bool IsFakeFolder()
    {
        return GetObjectType() == ObjectType.File && !IsListed;
    }
}
