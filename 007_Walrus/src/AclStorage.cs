/*
 * Implements a storage client over a StorageClient request factory: bucket, object, listing, copy,
 * versioning and ACL calls each build one request, send it through DoWithFallbackToCNAME, log the
 * status, and either parse the body or turn the response into an exception with ToException.
 * DoWithFallbackToCNAME picks path-style or virtual-host addressing and follows 301 and 307
 * answers by retrying on another host. Uploads either go up as one PUT, or are split by
 * ChunkHelper and ChunkWriter into chunk objects plus a manifest. Reads, deletes, metadata, copies
 * and ACL calls ask the chunk helper first and then act on the reference or manifest key and the
 * chunk keys. Every parsed owner and grantee is added to a shared principal cache.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

using TorbeRo.Base;
using TorbeRo.Base.Encryption;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.Collections;

using TorbeRo.Base.HttpUtil;
using TorbeRo.Base.Data;
using TorbeRo.Client;
using TorbeRo.Client.Chunks;
using TorbeRo.WalrusClient.Walrus;
using TorbeRo.WalrusClient.Properties;
using StringTables;

using ListingFilter = System.Func<TorbeRo.Base.Collections.ReadOnlyList<string>, System.Collections.Generic.List<ItemInfo>, ListingContext, bool, bool>;

/// <summary>
/// Also serves as the ChunkStoreClient that ChunkHelper and ChunkReadStream are given, which is why
/// OpenStreamSigned is overridden here.
/// </summary>
public class AclStorage : ChunkStoreClient
{
    /// <summary>
    /// Seeded with the well-known principals in the constructor and only ever grown, by
    /// HandleACLPrincipal, from account listings, object listings and parsed ACLs; Principals()
    /// wraps it.
    /// </summary>
    private readonly List<ACLPrincipal> m_ACLPrincipalCache;
    /// <summary>
    /// Every request starts from this factory; DoWithFallbackToCNAME builds short-lived copies of
    /// it pointed at other hosts.
    /// </summary>
    private readonly StorageClient m_requestFactory;
    /// <summary>
    /// Filled lazily by the Owner property from the account listing and then reused.
    /// </summary>
    private ACLPrincipal m_principal;
    /// <summary>
    /// PathStyle makes DoWithFallbackToCNAME always try a path-style request first; any other value
    /// lets DNS-valid bucket names go straight to the virtual host.
    /// </summary>
    private readonly RequestStyle m_requestStyle;
    /// <summary>
    /// Read on every upload by UploadInternal to choose between a single PUT and chunking, and for
    /// the chunk size.
    /// </summary>
    private ChunkSettings m_chunkSettings;
    /// <summary>
    /// Decides whether a key is stored in chunks and maps object keys to reference, manifest and
    /// chunk keys; built once in the constructor.
    /// </summary>
    private ChunkHelper m_chunkOperator;
    /// <summary>
    /// When true, uploads are gzip-compressed: sent with a content-encoding header on the
    /// single-PUT path, or through the chunk pipeline.
    /// </summary>
    private bool m_compress;
    private EncryptionSettings m_encryptionSettings;
    public EventHandler<ProgressEventArgs2> ProgressChanged;
    /// <summary>
    /// Read by PutSingleObject through the CalculateMd5 property to decide whether a Content-MD5
    /// header is added.
    /// </summary>
    private bool m_calculateMd5;
    /// <summary>
    /// Static and created on first use, so one evaluator instance is shared by every AclStorage;
    /// used to rewrite version listing bodies before XML parsing.
    /// </summary>
    private static MatchEvaluator m_MatchEncodeMatchContent;
    /// <summary>
    /// Created on first use and shared like the one above; applied to object listing bodies in
    /// GetObjectPage.
    /// </summary>
    private static MatchEvaluator m_MatchDecodeMatchContent;

    #region constructors

    /// <summary>
    /// Uses plain HTTP (secure false) and the defaults of the overloads below.
    /// </summary>
    public AclStorage(string accessKeyID, string secretAccessKey, string stsToken)
        : this(accessKeyID, secretAccessKey, stsToken, false) {
    }

    /// <summary>
    /// Defaults to path-style addressing, so every call first tries the path-style request.
    /// </summary>
    public AclStorage(string accessKeyID, string secretAccessKey, string stsToken, bool secure)
        : this(accessKeyID, secretAccessKey, stsToken, secure, RequestStyle.PathStyle) {
    }

    /// <summary>
    /// Builds a new request factory from the credentials and STS token; all further overloads start
    /// from an existing factory.
    /// </summary>
    public AclStorage(string accessKeyID, string secretAccessKey, string stsToken, bool secure, RequestStyle reqStyle)
        : this(new StorageClient(accessKeyID, secretAccessKey, stsToken, secure), reqStyle) {
    }


    /// <summary>
    /// Null chunk settings are replaced with a default ChunkSettings by the main constructor.
    /// </summary>
    public AclStorage(StorageClient requestFactory, RequestStyle reqStyle)
        : this(requestFactory, reqStyle, null) {
    }

    /// <summary>
    /// Turns off both compression and the Content-MD5 header.
    /// </summary>
    public AclStorage(StorageClient requestFactory, RequestStyle reqStyle, ChunkSettings chunkSettings)
        : this(requestFactory, reqStyle, chunkSettings, false, false) {
    }

    /// <summary>
    /// Encryption without compression; null encSettings become a default EncryptionSettings.
    /// </summary>
    public AclStorage(StorageClient requestFactory, RequestStyle reqStyle, ChunkSettings chunkSettings, EncryptionSettings encSettings, bool calculateMd5)
        : this(requestFactory, reqStyle, chunkSettings, encSettings, false, calculateMd5) {
    }

    /// <summary>
    /// Passes null encryption settings, which the main constructor replaces with defaults.
    /// </summary>
    public AclStorage(StorageClient requestFactory, RequestStyle reqStyle, ChunkSettings chunkSettings, bool compress, bool calculateMd5)
        : this(requestFactory, reqStyle, chunkSettings, null, compress, calculateMd5) {
    }

    /// <summary>
    /// Never reassigned in this class, so the gzip shortcuts in OpenRawStream and UploadInternal
    /// that test it are always active.
    /// </summary>
    private bool m_transparentCompression = true;

    /// <summary>
    /// Creates new client object
    /// </summary>
    /// <param name="requestFactory">Initialized request factory</param>
    /// <param name="reqStyle">Request style used when no redirect applies</param>
    /// <param name="chunkSettings">Chunk settings, null for defaults</param>
    /// <param name="encSettings">Encryption settings, null for defaults</param>
    /// <param name="compress">If true then data will be compressed before uploading</param>
    /// <param name="calculateMd5">If true then a Content-MD5 header is sent with uploads</param>
    public AclStorage(StorageClient requestFactory, RequestStyle reqStyle, ChunkSettings chunkSettings, EncryptionSettings encSettings, bool compress, bool calculateMd5) {
        // Fields are set before ChunkHelper is built, because the helper is handed this instance
        // and the resolved chunk settings.
        m_compress = compress;
        m_requestFactory = requestFactory;
        this.CalculateMd5 = calculateMd5;

        // The cache starts with every well-known principal, so Principals() lists them before any
        // ACL has been read.
        m_ACLPrincipalCache = new List<ACLPrincipal>();

        foreach (ACLPrincipal a in AclConstants.WellKnownPrincipals.AllPrincipals)
        {
            m_ACLPrincipalCache.Add(a);
        }

        m_requestStyle = reqStyle;

        // Resolving null here means m_chunkSettings is never null after construction, though the
        // ChunkConfig setter can still assign null later.
        m_chunkSettings = chunkSettings == null ? new ChunkSettings() : chunkSettings;

        // The helper is given this client so it can read manifests and chunks back through the
        // same request factory.
        m_chunkOperator = new ChunkHelper(this, m_chunkSettings);
        m_encryptionSettings = encSettings == null ? new EncryptionSettings() : encSettings;

        // Logs at construction whether the factory uses HTTPS.
        ErrorLogger.Info(StringTable.Text148(), StringTable.Text149(), requestFactory.UsesHttps);
    }

    #endregion //constructors

    #region public properties

    /// <summary>
    /// Read at upload time, so a change affects only uploads that start afterwards.
    /// </summary>
    public EncryptionSettings EncryptionOptions {
        get { return m_encryptionSettings; }
        set { m_encryptionSettings = value; }
    }

    public bool CalculateMd5 {
        get { return m_calculateMd5; }
        set { m_calculateMd5 = value; }
    }

    /// <summary>
    /// Read at the start of UploadInternal; changing it mid-upload has no effect on that upload's
    /// branch.
    /// </summary>
    public bool CompressData {
        get { return m_compress; }

        set { m_compress = value; }
    }

    /// <summary>
    /// Replaces the settings UploadInternal reads; the ChunkHelper still holds the object passed in
    /// at construction.
    /// </summary>
    public ChunkSettings ChunkConfig {
        get { return m_chunkSettings; }

        set { m_chunkSettings = value; }
    }

    public string Host {
        // Cast to the base type to reach the endpoint Uri; only the host part is returned, without
        // scheme or port.
        get { return ((StorageClientBase)m_requestFactory).Endpoint.Host; }
    }

    public bool UseHttps {
        get { return m_requestFactory.UsesHttps; }
    }

    public TimeSpan Timeout
    {
        // Returns the factory's ClockSkew value, the same value DoWithFallbackToCNAME copies onto
        // redirected factories.
        get { return m_requestFactory.ClockSkew; }
    }

    /// <summary>
    /// Returns server DateTime ( via http header )
    /// </summary>
    public DateTime GetServerTime {
        // Each read sends a GetBucketInfo request and parses the Date header of the reply; the
        // result is not cached, and the status is logged but not checked.
        get {
            ErrorLogger.Debug((object)StringTable.Text156());

            StorageResponse response = m_requestFactory.GetBucketInfo();

            ErrorLogger.Debug(StringTable.Text157(), response.Status.Code);

            string serverTime = response.Headers[HeaderNames.Date];
            // DateTime.Parse yields local time for zone-qualified header dates, so ToUniversalTime
            // brings it back to UTC; e.g. a header of 12:00 GMT returns 12:00 with Kind Utc.
            return DateTime.Parse(serverTime).ToUniversalTime();
        }
    }

    /// <summary>
    /// RequestStyle of client
    /// </summary>
    public RequestStyle Style {
        get { return m_requestStyle; }
    }

    public ACLPrincipal Owner {
        get {
            // Only a successful FetchAcl sets the field; if it throws, the field stays null and
            // the next read tries again.
            if (m_principal == null) {
                m_principal = FetchAcl().Owner;
            }
            return m_principal;
        }
    }


    /// <summary>
    /// Returns true if the bucket list could be read
    /// </summary>
    public bool CanAccessOwner {
        // One account listing request per read; any exception, including network errors, becomes
        // false.
        get {
            try {
                FetchAcl();
                return true;
            }
            catch {
                return false;
            }
        }
    }


    #endregion //public properties

    #region Walrus specific

    /// <summary>
    /// Expiry is counted from the server's clock rather than the local one, so skew between the two
    /// does not shorten or lengthen the link; e.g. server time 10:00 UTC plus 30 minutes gives
    /// 10:30 UTC. That costs one extra request through GetServerTime.
    /// </summary>
    public string CreatePresignedUrl(RequestStyle reqStyle, string bucketName, string objectKey, string referer, TimeSpan expiryTime) {

        if (TimeSpan.Zero != expiryTime) {
            DateTime expiry = GetServerTime.Add(expiryTime);
            return m_requestFactory.BuildSignedQueryString(reqStyle, RequestMethods.aIV, bucketName, objectKey, expiry);
        }
        else {
            // A zero expiryTime means no limit: DateTime.MaxValue is passed and the server time is
            // not fetched.
            return m_requestFactory.BuildSignedQueryString(reqStyle, RequestMethods.aIV, bucketName, objectKey, DateTime.MaxValue);
        }
    }
    #endregion

    #region IStore methods

    /// <summary>
    /// Sends the account-wide ListBuckets request and parses it as an AclDocument; Owner,
    /// CanAccessOwner and the empty-key branch of TryGetMetadataDirect all rely on it.
    /// </summary>
    public AclDocument FetchAcl() {
        ErrorLogger.Debug(StringTable.Text158());
        StorageResponse response = m_requestFactory.ListBuckets();
        ErrorLogger.Debug(StringTable.Text159(), response.Status.Code);
        Exception exc;
        AclDocument result;
        if (Status.OK.Equals(response.Status))
        {
            using (XmlReader reader = response.XmlContent)
            {
                AclDocument listResult = AclDocument.Parse(reader);
                // The owner of the listing joins the principal cache so it can be offered when
                // editing ACLs.
                HandleACLPrincipal(listResult.Owner);
                result = listResult;
            }
        }
        else {
            exc = ToException(response);
            ErrorLogger.Error((object)StringTable.Text160(), exc);
            throw exc;
        }

        return result;
    }

    /// <summary>
    /// A local check by the factory; no request is sent.
    /// </summary>
    public bool CheckBucketNaming(string bucketName, BucketNaming naming) {
        return m_requestFactory.IsValidBucketName(bucketName, naming);
    }

    /// <summary>
    /// Any non-200 status, including 403 and 404, gives false instead of an exception.
    /// </summary>
    public bool BucketExists(string bucketName) {
        ErrorLogger.Debug(StringTable.Text150(), bucketName);
        StorageResponse response = DoWithFallbackToCNAME(bucketName, null, delegate(StorageClient requestFactory, RequestStyle reqStyle) {
            return requestFactory.GetObject(bucketName);
        }, null);
        ErrorLogger.Debug(StringTable.Text151(), bucketName, response.Status.Code);

        // The result is true only for a 200 status.
        return response.Status == Status.OK;
    }

    /// <summary>
    /// Never returns false: success is true, 403 becomes Status403Exception, and every other status
    /// is converted by ToException.
    /// </summary>
    public bool VerifyBucketAccess(string bucketName) {
        ErrorLogger.Debug(StringTable.Text152(), bucketName);

        StorageResponse response = DoWithFallbackToCNAME(bucketName, null, delegate(StorageClient requestFactory, RequestStyle reqStyle) {
            return requestFactory.HeadBucket(bucketName);
        }, null);


        ErrorLogger.Debug(StringTable.Text153(), bucketName, response.Status.Code);

        if (response.Status.Equals(Status.OK))
            return true;

        if (response.Status.Equals(Status.Forbidden)) {
            ErrorLogger.Info((object)(StringTable.Text154() + Status.Forbidden.Text));
            throw new Status403Exception(Status.Forbidden.Text);
        }

        Exception exc = ToException(response);
        ErrorLogger.Error((object)string.Format(StringTable.Text155(), bucketName), exc);
        throw exc;
    }

    /// <summary>
    /// Sends no request; the answer is the factory's IsValidXmlText check of the name.
    /// </summary>
    public bool IsBucketAccessible(string bucketName) {
        return m_requestFactory.IsValidXmlText(bucketName);
    }

    /// <summary>
    /// A 200 reply is read by BooleanXmlReader; any other status is logged and thrown through
    /// ToException.
    /// </summary>
    public bool GetBucketFlag(string bucketName) {
        ErrorLogger.Debug(StringTable.Text161(), bucketName);

        StorageResponse response = DoWithFallbackToCNAME(bucketName, null, delegate(StorageClient requestFactory, RequestStyle reqStyle) {
            return requestFactory.GetRequestPayer(reqStyle, bucketName);
        }, null);

        ErrorLogger.Debug(StringTable.Text162(), bucketName, response.Status.Code);

        if (response.Status.Equals(Status.OK)) {
            using (XmlReader reader = response.XmlContent)
            {
                return BooleanXmlReader.Read(reader);
            }
        }

        Exception exc = ToException(response);
        ErrorLogger.Error((object)string.Format(StringTable.Text163(), bucketName), exc);
        throw exc;
    }

    /// <summary>
    /// A 200 reply can still be refused: when enabling, a BucketReplicationKey header whose value
    /// differs from the expected text raises an exception. Disabling never checks that header.
    /// </summary>
    public void SetRequestPayer(string bucketName, bool enabled) {
        ErrorLogger.Debug(StringTable.Text164(), bucketName);

        StorageResponse response = DoWithFallbackToCNAME(bucketName, null, delegate(StorageClient requestFactory, RequestStyle reqStyle) {
            return requestFactory.SetRequestPayer(reqStyle, bucketName, enabled);
        }, null);

        ErrorLogger.Debug(StringTable.Text165(), bucketName, response.Status.Code);

        Exception exc;
        if (response.Status.Equals(Status.OK)) {
            if (enabled && response.Headers.ContainsKey(AclConstants.ResourceHeaderNames.BucketReplicationKey)
                && !response.Headers[AclConstants.ResourceHeaderNames.BucketReplicationKey].Equals(StringTable.Text144())) {
                exc = new Exception(Resources.strImpossibleSetRequestPayProperly);
                ErrorLogger.Error((object)Resources.strImpossibleSetRequestPayProperly, exc);
                throw exc;
            }
            return;
        }

        exc = ToException(response);
        ErrorLogger.Error((object)string.Format(StringTable.Text166(), bucketName), exc);
        throw exc;
    }

    /// <summary>
    /// Creates new bucket in the default datacenter
    /// </summary>
    /// <param name="bucketName">bucket name</param>
    public void CreateBucket(string bucketName) {
        // Defaults to Datacenter.US, which skips the DNS-name check below.
        CreateBucketInDatacenter(bucketName, Datacenter.US);
    }

    /// <summary>
    /// For EU the name must be DNS-valid and is checked locally before any request. Unlike most
    /// calls here, the request goes straight to m_requestFactory without DoWithFallbackToCNAME;
    /// only 200 counts as success.
    /// </summary>
    public void CreateBucketInDatacenter(string bucketName, Datacenter datacenter) {
        ErrorLogger.Debug(StringTable.Text167(), bucketName, datacenter);
        Exception exc = null;
        if (datacenter == Datacenter.EU && !CheckBucketNaming(bucketName, BucketNaming.ValidDNS)) {
            exc = new ArgumentException(Resources.strBucketNameIsNotValidforVHost, StringTable.Text111());
            ErrorLogger.Error((object)Resources.strBucketNameIsNotValidforVHost, exc);
            throw exc;
        }

        StorageResponse response = m_requestFactory.CreateBucketInForDatacenter(bucketName, datacenter);
        ErrorLogger.Debug(StringTable.Text168(), bucketName, datacenter, response.Status.Code);

        if (response.Status.Equals(Status.OK))
            return;

        exc = ToException(response);
        ErrorLogger.Error((object)string.Format(StringTable.Text169(), bucketName, datacenter), exc);
        throw exc;
    }

    /// <summary>
    /// Deletes bucket
    /// </summary>
    /// <param name="bucketName">bucket name</param>
    public void DeleteBucket(string bucketName) {
        // Only 204 No Content counts as success; a 200 or any other status is thrown as an
        // exception.
        ErrorLogger.Debug(StringTable.Text170(), bucketName);

        StorageResponse response = DoWithFallbackToCNAME(bucketName, null, delegate(StorageClient requestFactory, RequestStyle reqStyle) {
            return requestFactory.DeleteBucket(reqStyle, bucketName);
        }, null);


        ErrorLogger.Debug(StringTable.Text171(), bucketName, response.Status.Code);

        if (response.Status.Equals(Status.NoContent))
            return;

        Exception exc = ToException(response);
        ErrorLogger.Error((object)string.Format(StringTable.Text172(), bucketName), exc);
        throw exc;
    }

    /// <summary>
    /// Get info about the current region this bucket is stored in
    /// </summary>
    /// <param name="bucketName"></param>
    /// <returns>Returns Datacenter enum</returns>
    public Datacenter GetDatacenter(string bucketName) {
        // On any non-200 status the thrown exception is the location-parse error, not the
        // ToException mapping, so the status appears only in the log.
        ErrorLogger.Debug(StringTable.Text264(), bucketName);

        StorageResponse response = DoWithFallbackToCNAME(bucketName, null, delegate(StorageClient requestFactory, RequestStyle reqStyle) {
            return requestFactory.GetBucketLocation(reqStyle, bucketName);
        }, null);

        ErrorLogger.Debug(StringTable.Text265(), bucketName, response.Status.Code);

        if (Status.OK.Equals(response.Status)) {

            using (XmlReader reader = response.XmlContent)
            {
                string location = ReadLocationText(reader);
                // The location text found by ReadLocationText is mapped to the Datacenter enum by
                // RegionNames.Parse.
                return RegionNames.Parse(location);
            }
        }

        Exception exc = ClientLibException.Create(Resources.strFaildParseLocationConstraint);
        ErrorLogger.Error((object)string.Format(StringTable.Text266(), bucketName), exc);

        throw exc;
    }

    /// <summary>
    /// Returns the text of the first element with the location element name anywhere in the
    /// document; reaching the end without finding one throws, so an empty body also fails.
    /// </summary>
    static internal string ReadLocationText(XmlReader reader) {
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element
                && reader.Name == StringTable.Text267())
                return reader.ReadString();
        }

        Exception exc = ClientLibException.Create(Resources.strFaildParseLocationConstraint);
        ErrorLogger.Error((object)StringTable.Text268(), exc);
        throw exc;
    }

    #endregion //IStore methods

    #region listing

    /// <summary>
    /// Empty prefix and no filter: a flat listing of the whole bucket, with common prefixes
    /// dropped.
    /// </summary>
    public ReadOnlyList<ItemInfo, string> ListObjects(string bucketName, RequestOptions options) {
        return ListObjectsInFolder(bucketName, string.Empty, null, options);
    }

    /// <summary>
    /// A null prefix leaves the prefix parameter out of the request entirely, while the empty
    /// string in ListObjects is sent as an empty parameter.
    /// </summary>
    public ReadOnlyList<ItemInfo, string> ListObjectsWithFilter(string bucketName, ListingFilter filter, RequestOptions options) {
        return ListObjectsInFolder(bucketName, null, filter, options);
    }

    public ReadOnlyList<ItemInfo, string> ListObjectsInFolder(string bucketName, string prefix, ListingFilter filter, RequestOptions options) {
        // No delimiter is passed, so the listing descends into every folder; only Items is
        // returned and common prefixes are discarded.
        return ListAllObjects(bucketName, prefix, null, filter, options).Items;
    }

    public ObjectListResult ListAllObjects(string bucketName, string prefix, string delimiter, ListingFilter filter, RequestOptions options) {
        // Uses a default wildcard search context for callers that do not supply one.
        return ListAllObjectsFiltered(bucketName, prefix, delimiter, filter, new ListingContext(StringTable.Text173(), SearchType.Wildcard), options);
    }

    public ObjectListResult ListAllObjectsFiltered(string bucketName, string prefix, string delimiter, ListingFilter filter, ListingContext context, RequestOptions options) {
        ObjectListResult result = ListObjectPages(bucketName, prefix, delimiter, filter, context, options);
        // Owners of every listed item join the principal cache after paging finishes.
        foreach (ItemInfo item in result.Items) {
            HandleACLPrincipal(item.Owner);
        }
        return result;
    }

    public VersionListResult ListAllVersions(string bucketName, string prefix, string delimiter, ListingFilter filter, ListingContext context, RequestOptions options) {
        VersionListResult result = ListVersionsPaged(bucketName, prefix, delimiter, filter, context, options);
        foreach (ItemInfo item in result.Items) {
            HandleACLPrincipal(item.Owner);
        }
        return result;
    }

    /// <summary>
    /// Requests version pages of up to 1000 entries until one comes back untruncated or the filter
    /// asks to stop, gathering items and de-duplicated common prefixes across pages.
    /// </summary>
    public VersionListResult ListVersionsPaged(string bucketName, string prefix, string delimiter, ListingFilter filter, ListingContext context, RequestOptions options) {
        List<ItemInfo> items = new List<ItemInfo>();
        List<string> prefixes = new List<string>();
        string keyMarker = null;
        string versionMarker = null;
        bool empty = false;

        ListBucketResult page;
        do {
            page = GetVersionPage(bucketName, prefix, keyMarker, versionMarker, 1000, delimiter, options);
            // A null page becomes an empty, untruncated page, so the loop ends instead of failing
            // on it.
            if (page == null) {
                page = new ListBucketResult(bucketName, prefix, keyMarker, versionMarker, null, null, 0, false, delimiter, new List<ListingRow>(), new List<string>());
            }

            foreach (ItemInfo item in page.Contents) {
                items.Add(item);
            }
            // Once any page comes back with no contents the flag stays true, which still lets the
            // filter run for empty results.
            empty |= 0 == page.Contents.Count;

            foreach (string commonPrefix in page.CommonPrefixes) {
                // List.Contains keeps prefixes unique across pages, at the cost of a linear search
                // for each one.
                if (!prefixes.Contains(commonPrefix)) {
                    prefixes.Add(commonPrefix);
                }
            }

            // Example of the fallback below: a truncated page with no NextMarker whose last item
            // is "logs/9" makes "logs/9" the next key marker; if that page had no items but
            // prefixes ending in "logs/", the marker becomes "logs/".
            keyMarker = page.NextMarker;
            versionMarker = page.EncodingType;
            // When a truncated page has no NextMarker, the next page continues after the last key
            // of this page. If this page has no items, it continues after the last common
            // prefix.
            if (page.IsTruncated && keyMarker == null) {
                if (page.Contents.Count > 0) {
                    keyMarker = page.Contents[page.Contents.Count - 1].Key;
                }
                else if (prefixes.Count > 0) {
                    keyMarker = prefixes[prefixes.Count - 1];
                }
            }

            empty |= 0 == items.Count;
            if (filter != null) {
                // The whole accumulated list is re-sorted by key on every page before the filter
                // sees it, and the filter runs only when something was gathered or an empty page
                // or result was seen.
                items.Sort(CompareByKey);
                if ((0 < items.Count + page.CommonPrefixes.Count || empty) && filter(page.CommonPrefixes, items, context, !page.IsTruncated)) {
                    break;
                }
            }
        } while (page.IsTruncated);

        // The foreach casts each gathered item to ListingRow, so every item from a version page
        // must be a ListingRow at run time.
        List<ListingRow> rows = new List<ListingRow>();
        foreach (ListingRow row in items) {
            rows.Add(row);
        }
        return new VersionListResult(rows, prefixes);
    }

    /// <summary>
    /// Builds the query for one version page: the first key is added with a null value on every
    /// request, markers only when non-empty, the limit only when maxKeys is not zero, prefix and
    /// delimiter only when non-null.
    /// </summary>
    private ListBucketResult GetVersionPage(string bucketName, string prefix, string keyMarker, string versionMarker, int maxKeys, string delimiter, RequestOptions options) {
        HeaderMap query = new HeaderMap();
        query[StringTable.Text146()] = null;
        if (prefix != null) {
            query[StringTable.Text174()] = prefix;
        }
        if (!string.IsNullOrEmpty(keyMarker)) {
            query[StringTable.Text175()] = keyMarker;
        }
        if (!string.IsNullOrEmpty(versionMarker)) {
            query[StringTable.Text176()] = versionMarker;
        }
        if (maxKeys != 0) {
            query[StringTable.Text177()] = maxKeys.ToString();
        }
        if (delimiter != null) {
            query[StringTable.Text178()] = delimiter;
        }

        ErrorLogger.Debug(StringTable.Text179(), bucketName, prefix, keyMarker, maxKeys, delimiter);

        StorageResponse response = DoWithFallbackToCNAME(bucketName, null, delegate(StorageClient requestFactory, RequestStyle reqStyle) {
            return requestFactory.ListVersions(reqStyle, bucketName, query, options);
        }, null);

        // A null response is replaced by an empty 204 reply, so it ends in the cancelled branch or
        // in ToException rather than a null dereference.
        if (response == null) {
            response = new StorageResponse(Status.NoContent, new HeaderMap(), new MemoryStream());
        }

        ErrorLogger.Debug(StringTable.Text180(), bucketName, prefix, keyMarker, maxKeys, delimiter, response.Status.Code);

        if (response.Status.Equals(Status.OK)) {
            string content = response.Content;
            if (m_MatchEncodeMatchContent == null) {
                m_MatchEncodeMatchContent = new MatchEvaluator(EncodeMatchContent);
            }
            // The body is rewritten by a regex with EncodeMatchContent before parsing, so carriage
            // returns and line feeds inside matched sections are turned into encoded characters
            // instead of being altered by the XML parser.
            content = Regex.Replace(content, StringTable.Text181(), m_MatchEncodeMatchContent, RegexOptions.Singleline);

            XmlReaderSettings settings = new XmlReaderSettings();
            // CheckCharacters false lets characters that are invalid in XML pass the reader; DTDs
            // are ignored and the null resolver stops any external entity from being fetched.
            settings.CheckCharacters = false;
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(HttpHelper.StringToStream(content), settings))
            {
                return ListBucketResult.Parse(reader);
            }
        }

        // After cancellation a failed request yields an empty, untruncated page, so paging stops
        // quietly instead of throwing.
        if (options != null && options.IsCancelled) {
            return new ListBucketResult(bucketName, prefix, keyMarker, versionMarker, null, null, maxKeys, false, delimiter, new List<ListingRow>(), new List<string>());
        }

        Exception exc = ToException(response);
        ErrorLogger.Error((object)string.Format(StringTable.Text182(), bucketName, prefix, keyMarker, maxKeys, delimiter), exc);
        throw exc;
    }

    /// <summary>
    /// Same paging scheme as ListVersionsPaged but for plain object pages: 1000 keys per request,
    /// markers taken from NextMarker or, when truncated without one, from the last key or last
    /// prefix.
    /// </summary>
    private ObjectListResult ListObjectPages(string bucketName, string prefix, string delimiter, ListingFilter filter, ListingContext context, RequestOptions options) {
        List<ItemInfo> items = new List<ItemInfo>();
        List<string> prefixes = new List<string>();
        string marker = null;
        bool empty = false;

        VersionListPage page;
        do {
            page = GetObjectPage(bucketName, prefix, marker, 1000, delimiter, options);
            if (page == null) {
                page = new VersionListPage(bucketName, prefix, marker, 0, false, delimiter, new List<ItemInfo>(), new List<string>());
            }

            // Items gathered before the filter stops the loop are still returned in the result
            // below.
            items.AddRange(page.Contents);
            empty |= 0 == page.Contents.Count;

            foreach (string commonPrefix in page.CommonPrefixes) {
                if (!prefixes.Contains(commonPrefix)) {
                    prefixes.Add(commonPrefix);
                }
            }

            marker = page.NextMarker;
            if (page.IsTruncated && marker == null) {
                if (page.Contents.Count > 0) {
                    marker = page.Contents[page.Contents.Count - 1].Key;
                }
                else if (prefixes.Count > 0) {
                    marker = prefixes[prefixes.Count - 1];
                }
            }

            empty |= 0 == items.Count;
            // As in the version listing, the full item list is re-sorted by key before each filter
            // call, and the last argument tells the filter whether this was the final page.
            if (filter != null) {
                items.Sort(CompareByKey);
                if ((0 < items.Count + page.CommonPrefixes.Count || empty) && filter(page.CommonPrefixes, items, context, !page.IsTruncated)) {
                    break;
                }
            }
        } while (page.IsTruncated);

        return new ObjectListResult(items, prefixes);
    }

    /// <summary>
    /// Unlike GetVersionPage, the marker is sent whenever it is non-null, even if it is empty.
    /// </summary>
    private VersionListPage GetObjectPage(string bucketName, string prefix, string marker, int maxKeys, string delimiter, RequestOptions options) {
        HeaderMap query = new HeaderMap();
        if (prefix != null) {
            query[StringTable.Text174()] = prefix;
        }
        if (marker != null) {
            query[StringTable.Text228()] = marker;
        }
        if (maxKeys != 0) {
            query[StringTable.Text177()] = maxKeys.ToString();
        }
        if (delimiter != null) {
            query[StringTable.Text178()] = delimiter;
        }

        ErrorLogger.Debug(StringTable.Text229(), bucketName, prefix, marker, maxKeys, delimiter);

        StorageResponse response = DoWithFallbackToCNAME(bucketName, null, delegate(StorageClient requestFactory, RequestStyle reqStyle) {
            return requestFactory.ListObjects(reqStyle, bucketName, query, options);
        }, null);

        ErrorLogger.Debug(StringTable.Text230(), bucketName, prefix, marker, maxKeys, delimiter, response.Status.Code);

        if (response.Status.Equals(Status.OK)) {
            string content = response.Content;
            if (m_MatchDecodeMatchContent == null) {
                m_MatchDecodeMatchContent = new MatchEvaluator(DecodeMatchContent);
            }
            // Object listing bodies get the same regex rewrite, using DecodeMatchContent, before
            // XML parsing.
            content = Regex.Replace(content, StringTable.Text181(), m_MatchDecodeMatchContent, RegexOptions.Singleline);

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.CheckCharacters = false;
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            // If parsing fails the raw body is logged in full and the original exception is
            // rethrown unchanged.
            try {
                using (XmlReader reader = XmlReader.Create(HttpHelper.StringToStream(content), settings))
                {
                    return VersionListPage.Parse(reader);
                }
            }
            catch (Exception exc) {
                ErrorLogger.Error((object)StringTable.Text231(), exc);
                ErrorLogger.Error((object)content);
                throw;
            }
        }

        // A cancelled request returns an empty page that records maxKeys, so ListObjectPages ends
        // its loop.
        if (options != null && options.IsCancelled) {
            return new VersionListPage(bucketName, prefix, marker, maxKeys, false, delimiter, new List<ItemInfo>(), new List<string>());
        }

        Exception error = ToException(response);
        ErrorLogger.Error((object)string.Format(StringTable.Text232(), bucketName, prefix, marker, maxKeys, delimiter), error);
        throw error;
    }

    #endregion //listing

    #region object methods

    /// <summary>
    /// For a chunked object every chunk key listed under the reference key is deleted first and the
    /// reference key last; versionId is used only for unchunked objects.
    /// </summary>
    public void DeleteObject(string bucketName, string objectKey, string versionId) {
        if (!m_chunkOperator.ContainsKey(bucketName, objectKey)) {
            DeleteObjectCore(bucketName, objectKey, versionId);
            return;
        }

        string refKey = m_chunkOperator.GetRefKey(objectKey);
        List<string> chunkKeys = m_chunkOperator.GetChunkKeys(bucketName, refKey);
        foreach (string chunkKey in chunkKeys) {
            DeleteObjectCore(bucketName, chunkKey, null);
        }
        DeleteObjectCore(bucketName, refKey, null);
    }

    /// <summary>
    /// Deletes exactly the given key, without asking the chunk helper, so it can remove chunk and
    /// manifest keys one by one.
    /// </summary>
    public void DeleteObjectRaw(string bucketName, string objectKey, string versionId) {
        DeleteObjectCore(bucketName, objectKey, versionId);
    }

    /// <summary>
    /// Deletes every object under a folder's prefix, its marker included. An empty prefix stands
    /// for the whole bucket, which is deleted too once it is empty.
    /// </summary>
    public void DeleteFolder(string bucketName, string prefix, RequestOptions options) {
        // Lists all keys under the prefix without a delimiter and deletes each as a raw key,
        // stopping at the first failure; the bucket delete after it succeeds only if nothing is
        // left.
        foreach (ItemInfo item in ListObjectsInFolder(bucketName, prefix ?? string.Empty, null, options)) {
            DeleteObjectRaw(bucketName, item.Key, null);
        }
        if (string.IsNullOrEmpty(prefix)) {
            DeleteBucket(bucketName);
        }
    }

    /// <summary>
    /// Only 204 No Content counts as success; any other status is thrown through ToException.
    /// </summary>
    private void DeleteObjectCore(string bucketName, string objectKey, string versionId) {
        ErrorLogger.Debug(StringTable.Text183(), bucketName, objectKey);

        StorageResponse response = DoWithFallbackToCNAME(bucketName, objectKey, delegate(StorageClient requestFactory, RequestStyle reqStyle) {
            return requestFactory.DeleteObject(reqStyle, bucketName, objectKey, versionId);
        }, null);

        ErrorLogger.Debug(StringTable.Text184(), bucketName, objectKey, response.Status.Code);

        if (response.Status.Equals(Status.NoContent))
            return;

        Exception exc = ToException(response);
        ErrorLogger.Error((object)string.Format(StringTable.Text185(), bucketName, objectKey), exc);
        throw exc;
    }

    /// <summary>
    /// Tests if object exists
    /// </summary>
    /// <param name="objectKey">object key</param>
    /// <returns>true if object exists</returns>
    public bool ObjectExists(string bucketName, string objectKey) {
        // A one-key listing with the prefix set to the object key, so the result is true for any
        // key or common prefix that starts with objectKey, not only an exact match.
        VersionListPage page = GetObjectPage(bucketName, objectKey, null, 1, StringTable.Text47(), null);
        return page.CommonPrefixes.Count + page.Contents.Count > 0;
    }

    /// <summary>
    /// Returns bool value indicating if object exists.
    /// Also returns headers if they exist
    /// </summary>
    /// <param name="objectKey">object key</param>
    /// <param name="headers">Headers</param>
    /// <returns>bool value indicating if object exists</returns>
    public bool TryGetObjectMetadata(string bucketName, string objectKey, string versionId, out HeaderMap headers) {
        // A null bucket name gives false with null headers, without any request.
        if(bucketName == null) {
            headers = null;
            return false;
        }

        if (!m_chunkOperator.ContainsKey(bucketName, objectKey)) {
            return this.TryGetMetadataDirect(bucketName, objectKey, versionId, out headers);
        }

        // The chunk map is loaded before the headers are read; the headers returned are those of
        // the reference key, so Content-Length is not the total object size as in GetMetadata.
        string refKey = m_chunkOperator.GetRefKey(objectKey);
        // Initialize the chunk map
        m_chunkOperator.GetChunkMap(bucketName, refKey, null);

        // Return the headers
        return TryGetMetadataDirect(bucketName, refKey, versionId, out headers);
    }

    /// <summary>
    /// An empty object key is treated as a bucket check: the account listing is searched for a
    /// bucket of that name and headers are empty. Otherwise a HEAD request: 200 gives its headers,
    /// 404 gives false with an empty map, anything else throws.
    /// </summary>
    public bool TryGetMetadataDirect(string bucketName, string objectKey, string versionId, out HeaderMap headers) {
        ErrorLogger.Debug(StringTable.Text186(), bucketName, objectKey);

        if (string.IsNullOrEmpty(objectKey)) {
            headers = new HeaderMap();
            AclDocument buckets = FetchAcl();
            foreach (AclGrant bucket in buckets) {
                if (bucket.Name == bucketName) {
                    return true;
                }
            }
            return false;
        }

        StorageResponse response = DoWithFallbackToCNAME(bucketName, objectKey, delegate(StorageClient requestFactory, RequestStyle reqStyle) {
            return requestFactory.GetObjectHead(reqStyle, bucketName, objectKey, versionId);
        }, null);

        ErrorLogger.Debug(StringTable.Text187(), bucketName, objectKey, response.Status.Code);

        if (Status.OK.Equals(response.Status)) {
            headers = response.Headers;
            return true;
        }

        if (Status.NotFound.Equals(response.Status)) {
            headers = new HeaderMap();
            return false;
        }
        Exception exc = ToException(response);
        ErrorLogger.Error((object)string.Format(StringTable.Text188(), bucketName, objectKey), exc);
        throw exc;
    }

    /// <summary>
    /// Discards the headers and keeps only the existence answer.
    /// </summary>
    public bool TryGetMetadataSimple(string bucketName, string objectKey) {
        HeaderMap headers = null;
        return TryGetMetadataDirect(bucketName, objectKey, null, out headers);
    }

    /// <summary>
    /// For a chunked object the reference key's headers are returned, but Content-Length is
    /// replaced with the manifest's total size; e.g. chunks of 5 MB, 5 MB and 2 MB report 12 MB.
    /// </summary>
    public HeaderMap GetMetadata(string bucketName, string objectKey, string versionId) {
        if (!m_chunkOperator.ContainsKey(bucketName, objectKey)) {
            return GetMetadataSingle(bucketName, objectKey, versionId);
        }

        string refKey = m_chunkOperator.GetRefKey(objectKey);
        ChunkManifest manifest = m_chunkOperator.GetChunkMap(bucketName, refKey, null);
        HeaderMap headers = GetMetadataSingle(bucketName, refKey, versionId);
        headers[HeaderNames.ContentLength] = manifest.Size.ToString();
        return headers;
    }

    /// <summary>
    /// Only 200 succeeds; the headers are copied into a new HeaderMap before being returned.
    /// </summary>
    public HeaderMap GetMetadataSingle(string bucketName, string objectKey, string versionId) {
        ErrorLogger.Debug(StringTable.Text189(), bucketName, objectKey);

        StorageResponse response = DoWithFallbackToCNAME(bucketName, objectKey, delegate(StorageClient requestFactory, RequestStyle reqStyle) {
            return requestFactory.GetObjectHead(reqStyle, bucketName, objectKey, versionId);
        }, null);

        ErrorLogger.Debug(StringTable.Text190(), bucketName, objectKey, response.Status.Code);

        if (response.Status.Equals(Status.OK)) {
            return new HeaderMap(response.Headers);
        }

        Exception exc = ToException(response);
        ErrorLogger.Error((object)string.Format(StringTable.Text191(), bucketName, objectKey), exc);
        throw exc;
    }

    /// <summary>
    /// Reads the chunk named by the token's key, not objectKey, as a raw stream with no version and
    /// fullObject false.
    /// </summary>
    public override Stream OpenStreamSigned(string bucketName, string objectKey, ChunkToken token, RequestOptions options)
    {
        return OpenRawStream(bucketName, token.Key, null, false, options);
    }

    /// <summary>
    /// Reads the stored bytes of one key with no chunk joining or decryption, though gzip-encoded
    /// content is still decompressed by OpenRawStream.
    /// </summary>
    public Stream OpenStream(string bucketName, string objectKey, RequestOptions options) {
        return OpenRawStream(bucketName, objectKey, null, false, options);
    }

    /// <summary>
    /// Opens a stream to read object content, joining, decrypting and decompressing chunks when needed.
    /// </summary>
    public Stream OpenReadStream(string bucketName, string objectKey, string versionId, bool fullObject, string password, RequestOptions options) {
        // Returns null when the options are already cancelled, so callers that wrap the result in
        // using or a reader get null.
        if (options != null && options.IsCancelled) {
            return null;
        }

        if (!m_chunkOperator.ContainsKey(bucketName, objectKey)) {
            return OpenRawStream(bucketName, objectKey, versionId, fullObject, options);
        }

        string refKey = m_chunkOperator.GetRefKey(objectKey);
        ChunkManifest manifest = m_chunkOperator.GetChunkMap(bucketName, refKey, null);
        // For chunked objects a ChunkReadStream joins the chunks in the order the manifest lists
        // them.
        ChunkReadStream chunkStream = new ChunkReadStream(this, bucketName, objectKey, manifest);

        Stream source;
        if (manifest.EncryptionInfo != null && manifest.EncryptionInfo.Algo != EncryptionAlgorithm.None) {
            // The key is derived from the password at the manifest's key size, and when the
            // manifest stores a hash it is checked first, so a wrong password fails before any
            // chunk is read.
            byte[] key = Crypto.DeriveKey(password, manifest.EncryptionInfo.KeySize);
            if (manifest.EncryptionInfo.Hash != null && !Crypto.HashEquals(Crypto.ComputeHash(key), manifest.EncryptionInfo.Hash)) {
                throw new InvalidKeyException(string.Format(Resources.strInvalidDecryptionPassword, StringTable.Text47() + bucketName + StringTable.Text47() + objectKey));
            }
            // Uploads compress first and encrypt second, so reading decrypts here and decompresses
            // in the step below.
            source = new EncryptingStream(chunkStream, manifest.EncryptionInfo.Algo, key, manifest.EncryptionInfo.IV);
        }
        else {
            source = chunkStream;
        }

        if (manifest.CompressionInfo != null) {
            return new DecompressingStream(source);
        }
        return source;
    }

    /// <summary>
    /// Gets the object body through the host fallback, passing the options along so the request can
    /// be cancelled.
    /// </summary>
    public Stream OpenRawStream(string bucketName, string objectKey, string versionId, bool fullObject, RequestOptions options) {
        ErrorLogger.Debug(StringTable.Text198(), bucketName, objectKey, fullObject);

        StorageResponse response = DoWithFallbackToCNAME(bucketName, objectKey, delegate(StorageClient requestFactory, RequestStyle reqStyle) {
            return requestFactory.GetObjectStream(reqStyle, bucketName, objectKey, versionId, fullObject, options);
        }, options);

        ErrorLogger.Debug(StringTable.Text199(), bucketName, objectKey, fullObject, response.Status.Code);

        if (response.Status.Equals(Status.OK)) {
            // Bodies stored with the gzip content-encoding by the compressing upload paths are
            // decompressed here, so callers get the original bytes back.
            if (m_transparentCompression && response.Headers.ContainsKey(HeaderNames.ContentEncoding)
                && response.Headers[HeaderNames.ContentEncoding] == StringTable.Text200()) {
                return new DecompressingStream(response.ResponseStream);
            }
            return response.ResponseStream;
        }

        Exception exc = ToException(response);
        ErrorLogger.Error((object)string.Format(StringTable.Text201(), bucketName, objectKey), exc);
        throw exc;
    }

    /// <summary>
    /// The whole object is buffered in memory; fullObject is true and chunking, decryption and
    /// decompression follow OpenReadStream.
    /// </summary>
    public byte[] DownloadBytes(string bucketName, string objectKey, string versionId, string password, RequestOptions options)
    {
        ErrorLogger.Debug(StringTable.Text192(), bucketName, objectKey);
        using (MemoryStream buffer = new MemoryStream())
        {
            using (Stream objContent = OpenReadStream(bucketName, objectKey, versionId, true, password, options))
            {
                HttpHelper.CopyStream(objContent, buffer);
            }
            ErrorLogger.Debug(StringTable.Text193(), bucketName, objectKey);
            return buffer.ToArray();
        }
    }

    /// <summary>
    /// Download a file
    /// </summary>
    public void DownloadToFile(string bucketName, string objectKey, string versionId, string path, string password, RequestOptions options)
    {
        ErrorLogger.Debug(StringTable.Text194(), bucketName, objectKey);
        // The object stream is opened before File.Create, so a failed open leaves an existing file
        // at path untouched; once copying starts the file is truncated and rewritten.
        using (Stream objContent = OpenReadStream(bucketName, objectKey, versionId, true, password, options))
        {
            using (Stream fileStream = File.Create(path))
            {
                HttpHelper.CopyStream(objContent, fileStream);
            }
        }
        ErrorLogger.Debug(StringTable.Text195(), bucketName, objectKey);
    }

    public string DownloadText(string bucketName, string objectKey, string versionId, string password, RequestOptions options)
    {
        ErrorLogger.Debug(StringTable.Text196(), bucketName, objectKey);
        // StreamReader decodes as UTF-8 unless the data starts with a byte-order mark naming
        // another encoding.
        using (StreamReader stream = new StreamReader(OpenReadStream(bucketName, objectKey, versionId, true, password, options)))
        {
            ErrorLogger.Debug(StringTable.Text197(), bucketName, objectKey);
            return stream.ReadToEnd();
        }
    }

    public void UploadText(string bucketName, string objectKey, string content, RequestOptions options)
    {
        // Encoding.UTF8.GetBytes writes no byte-order mark, and the upload gets a fresh empty
        // header map.
        UploadBytes(bucketName, objectKey, new HeaderMap(), Encoding.UTF8.GetBytes(content), options);
    }

    public void UploadBytes(string bucketName, string objectKey, HeaderMap metadata, byte[] data, RequestOptions options) {
        // The delegate makes a new MemoryStream at position 0 for each call, so a retry or MD5
        // pass always starts from the beginning.
        UploadInternal(bucketName, objectKey, metadata, delegate () { return new MemoryStream(data); }, true, (long)data.Length, options);
    }

    public void UploadFile(string bucketName, string objectKey, HeaderMap metadata, string srcPath, RequestOptions options)
    {
        ErrorLogger.Debug(StringTable.Text202(), bucketName, objectKey, srcPath);
        UploadInternal(bucketName, objectKey, metadata, delegate () {
            // FileShare.ReadWrite lets other processes keep writing the file while it uploads; the
            // length is taken before the file is opened.
            return new FileStream(srcPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }, true, new LongFileInfo(srcPath).Length, options);
        ErrorLogger.Debug(StringTable.Text203(), bucketName, objectKey, srcPath);
    }

    public void UploadStream(string bucketName, string objectKey, HeaderMap metadata, Stream stream, long length, RequestOptions options) {
        // closeSource is false, so the caller's stream stays open; the same instance is returned
        // on every call, so it must be positioned at the data start.
        UploadInternal(bucketName, objectKey, metadata, delegate () { return stream; }, false, length, options);
    }

    public void UploadFromDelegate(string bucketName, string objectKey, HeaderMap metadata, Func<Stream> source, long length, RequestOptions options) {
        // The caller's factory is used as is, and every stream it returns is closed after use.
        UploadInternal(bucketName, objectKey, metadata, source, true, length, options);
    }

    private void UploadInternal(string bucketName, string objectKey, HeaderMap metadata, Func<Stream> source, bool closeSource, long length, RequestOptions options)
    {
        // A request already cancelled uploads nothing and does not reach the cleanup at the end.
        if (options != null && options.IsCancelled)
            return;

        // The single-PUT path is taken when chunking is off, when the data is smaller than one
        // chunk and neither compression nor encryption is on, or for a zero-length key ending in
        // the folder separator. E.g. with 5 MB chunks, a 1 MB file goes up in one PUT, but with
        // compression on it takes the chunk path.
        if (m_chunkSettings == null || !m_chunkSettings.UseChunks
            || (length < m_chunkSettings.Size && !m_compress && !m_encryptionSettings.UseEncryption)
            || (objectKey != null && objectKey.EndsWith(StringTable.Text47()) && length == 0L))
        {
            if (m_compress)
            {
                metadata = metadata ?? new HeaderMap();
                // The content-encoding header lets OpenRawStream decompress on read; the
                // BucketLockedKey header records the uncompressed length.
                metadata[HeaderNames.ContentEncoding] = StringTable.Text200();
                metadata[AclConstants.ResourceHeaderNames.BucketLockedKey] = length.ToString();

                CompressionStream compressor = null;
                Stream compressed = null;
                Stream buffer = null;
                long compressedLength = 0L;

                ProgressEvents progress = new ProgressEvents();
                progress.AddProgressHandler(delegate (object sender, ProgressInfo e) {
                    if (options != null)
                    {
                        // Compression counts as the first half of the progress: e.g. with length
                        // 10 MB and Transferred/Total at 0.5, ratio is 0.25 and 2.5 MB is
                        // reported.
                        double ratio = Convert.ToDouble(progress.Transferred) / progress.Total / 2d;
                        long done = Convert.ToInt64(length * ratio);
                        options.ReportProgress(done);
                    }
                });
                if (options != null)
                {
                    // Cancelling the options cancels the ProgressEvents that the compression copy
                    // is given.
                    options.AddCancelHandler(delegate (object sender, EventArgs e) {
                        progress.Cancel();
                    });
                }

                try
                {
                    // Data over 104857600 bytes is compressed into a temporary file instead of
                    // memory; smaller data is compressed into a MemoryStream.
                    if (length > 104857600L)
                    {
                        // large data is compressed into a temporary file
                        string tempPath = TempPath.GetFileName();
                        try
                        {
                            using (Stream tempFile = File.Create(tempPath))
                            {
                                compressor = new CompressionStream(tempFile);
                                Stream input = source();
                                try
                                {
                                    HttpHelper.CopyStream(input, compressor, 65536, progress, null);
                                }
                                finally
                                {
                                    // The source stream is closed only when this call owns it,
                                    // which UploadStream's caller does not give up.
                                    if (closeSource)
                                        input.Close();
                                }
                                // Finish writes the end of the compressed data before the file is
                                // closed, so the temporary file holds a complete gzip stream.
                                compressor.Finish();
                            }
                        }
                        catch (Exception)
                        {
                            // On any failure the partial temporary file is deleted, errors from
                            // that delete are ignored, and the original exception is rethrown.
                            try
                            {
                                if (File.Exists(tempPath))
                                    File.Delete(tempPath);
                            }
                            catch
                            {
                            }
                            throw;
                        }

                        // DeleteOnClose removes the temporary file when the stream is closed in
                        // the finally block below.
                        compressed = new TempFileStream(tempPath, FileMode.Open, FileAccess.Read, FileShare.Read, 65536, FileOptions.DeleteOnClose | FileOptions.SequentialScan);
                        compressedLength = compressed.Length;
                        // The PUT sends the compressed length, and the uploaded count reported is
                        // the compressed size, not the original length.
                        PutSingleObject(bucketName, objectKey, metadata, delegate () { return compressed; }, closeSource, compressedLength, options);
                        if (options is ActionContext)
                            ((ActionContext)options).ReportUploaded(compressedLength);
                    }
                    else
                    {
                        buffer = new MemoryStream();
                        compressor = new CompressionStream(buffer);
                        Stream input = source();
                        try
                        {
                            HttpHelper.CopyStream(input, compressor, 65536, progress, null);
                        }
                        finally
                        {
                            if (closeSource)
                                input.Close();
                        }
                        compressor.Finish();
                        // The buffer is rewound after compression so the PUT reads it from the
                        // start.
                        buffer.Position = 0L;
                        compressed = buffer;
                        compressedLength = buffer.Length;
                        PutSingleObject(bucketName, objectKey, metadata, delegate () { return compressed; }, closeSource, compressedLength, options);
                        if (options is ActionContext)
                            ((ActionContext)options).ReportUploaded(compressedLength);
                    }
                }
                finally
                {
                    // Runs on success and failure alike, closing the compressor, the compressed
                    // data and the buffer.
                    if (compressor != null)
                        compressor.Close();
                    if (compressed != null)
                        compressed.Close();
                    if (buffer != null)
                        buffer.Close();
                }
            }
            else
            {
                // Uncompressed single PUT with the caller's length and stream ownership unchanged.
                PutSingleObject(bucketName, objectKey, metadata, source, closeSource, length, options);
                if (options is ActionContext)
                    ((ActionContext)options).ReportUploaded(length);
            }
        }
        else
        {
            // A chunk size of zero or less kilobytes is refused before anything is uploaded.
            if (m_chunkSettings.SizeKbytes <= 0L)
                throw ClientLibException.Create(Resources.strFormatInvalidChunkSizekB, m_chunkSettings.SizeKbytes);

            uint chunkNumber = 0u;
            long uploaded = 0L;
            long remaining = length;

            // The manifest records the original uncompressed length and key; compression is noted
            // when it is on, and compressed size is added per chunk below.
            ChunkManifest manifest = new ChunkManifest();
            manifest.Size = length;
            manifest.Key = objectKey;
            if (m_compress)
                manifest.CompressionInfo = new ChunkCompressionInfo(ChunkCompressionInfo.CompressionAlgorithm.GZip);

            Stream encrypted = null;
            Stream output = null;
            bool singleObject = false;
            // This key is written empty before the first chunk and deleted after the final
            // manifest, so it exists only while a chunked upload is between those steps.
            string pendingKey = ChunkHelper.GetPendingKey(objectKey);

            int capacity;
            // Initial buffer capacity is twice the smaller of length and chunk size; e.g. 3 MB of
            // data with 5 MB chunks reserves 6 MB.
            if (length < m_chunkSettings.Size)
                capacity = (int)length;
            else
                capacity = (int)m_chunkSettings.Size;

            using (MemoryStream chunkBuffer = new MemoryStream(capacity * 2))
            {
                // ChunkWriter watches the buffer and cuts it into pieces of chunk size, keeping
                // the rest for the next pass.
                using (ChunkWriter writer = new ChunkWriter(chunkBuffer, m_chunkSettings.Size, length))
                {
                    CompressionStream compressor = null;
                    EncryptionStream encryptor = null;
                    StringCollection uploadedKeys = new StringCollection();
                    Stream input = null;
                    try
                    {
                        if (m_encryptionSettings.UseEncryption)
                        {
                            // The encryptor writes into the chunk buffer, and the manifest records
                            // its algorithm, key size in bits (e.g. a 32-byte key gives 256) and
                            // IV, which OpenReadStream needs to decrypt.
                            encryptor = new EncryptionStream(chunkBuffer, m_encryptionSettings.Algorithm, m_encryptionSettings.Key);
                            encrypted = encryptor;
                            manifest.EncryptionInfo = new ChunkEncryptionInfo(encryptor.Algorithm);
                            manifest.EncryptionInfo.KeySize = m_encryptionSettings.Key.Length * 8;
                            manifest.EncryptionInfo.IV = encryptor.IV;
                        }
                        else
                        {
                            encrypted = chunkBuffer;
                        }

                        if (m_compress)
                        {
                            // The compressor writes into the encryption stream, so data flows
                            // input, compress, encrypt, buffer, which OpenReadStream reverses.
                            compressor = new CompressionStream(encrypted);
                            output = compressor;
                        }
                        else
                        {
                            output = encrypted;
                        }

                        // The source is opened once for the whole chunk loop.
                        input = source();
                        int percent = 0;
                        ProgressEvents progress = new ProgressEvents();
                        progress.AddProgressHandler(delegate (object sender, ProgressInfo e) {
                            if (options != null)
                            {
                                long position = 0L;
                                // Seekable inputs report their real position; others use the bytes
                                // consumed so far, which only advances after each CopyChunk call.
                                if (input.CanSeek)
                                    position = input.Position;
                                else
                                    position = length - remaining;

                                // The product test avoids dividing by a zero length; one is
                                // subtracted from any positive percent, so 100 is not reported
                                // during the transfer; e.g. 50 of 200 bytes rounds to 25 and
                                // reports 24.
                                if (length * position > 0L)
                                    percent = Convert.ToInt32(Math.Round(100d * position / length, 0));
                                if (0 < percent)
                                    percent--;

                                options.ReportProgress(ProgressInfo.Create(percent, position, length));
                            }
                        });
                        if (options != null)
                        {
                            options.AddCancelHandler(delegate (object sender, EventArgs e) {
                                progress.Cancel();
                            });
                        }

                        bool finished = false;
                        while (!finished)
                        {
                            // Copies at most one chunk's worth of input, never more than
                            // remaining, through the compress and encrypt pipeline.
                            long read = ChunkWriter.CopyChunk(input, output, m_chunkSettings.Size, remaining, progress);
                            remaining -= read;
                            if (remaining <= 0L)
                                finished = true;

                            // On the last pass the compressor is finished before the final
                            // encryption block is flushed, so the compressed trailer passes
                            // through the encryptor into the buffer.
                            if (finished)
                            {
                                if (m_compress)
                                    compressor.Finish();
                                if (m_encryptionSettings.UseEncryption)
                                    encryptor.FlushFinalBlock();
                            }

                            writer.Flush();
                            List<Stream> chunks = writer.GetChunks();
                            // A pass that has no full chunk yet and is not the last one uploads
                            // nothing, leaving the data in the buffer for the next pass.
                            if (finished || chunks.Count != 0)
                            {
                                if (finished)
                                {
                                    // On the last pass the leftover shorter than one chunk becomes
                                    // the final chunk.
                                    Stream tail = writer.GetRemainder();
                                    if (tail != null && tail.Length > 0L)
                                        chunks.Add(tail);
                                }

                                // small compressed data fits into a single object without a manifest
                                if (m_transparentCompression && chunkNumber == 0u
                                    && finished && m_compress && chunks.Count <= 1 && !m_encryptionSettings.UseEncryption)
                                    singleObject = true;

                                foreach (Stream chunk in chunks)
                                {
                                    // A zero-length chunk ends this pass's uploads, and any chunks
                                    // after it are not sent.
                                    if (chunk.Length == 0L)
                                        break;

                                    chunkNumber++;
                                    long chunkLength = chunk.Length;
                                    string chunkKey;
                                    // In the single-object case the compressed data goes under the
                                    // object key itself with the gzip content-encoding and
                                    // original length headers, with no pending key or manifest,
                                    // and OpenRawStream decompresses it on read.
                                    if (singleObject)
                                    {
                                        chunkKey = objectKey;
                                        metadata = metadata ?? new HeaderMap();
                                        metadata[HeaderNames.ContentEncoding] = StringTable.Text200();
                                        metadata[AclConstants.ResourceHeaderNames.BucketLockedKey] = length.ToString();
                                    }
                                    else
                                    {
                                        if (chunkNumber == 1u)
                                        {
                                            // The pending marker is an empty PUT; with
                                            // CalculateMd5 on, PutSingleObject sends the fixed
                                            // digest it keeps for a null source.
                                            PutSingleObject(bucketName, pendingKey, null, null, true, 0L, progress);
                                            uploadedKeys.Add(pendingKey);
                                        }
                                        // Chunk names use 1-based numbers taken from chunkNumber.
                                        chunkKey = ChunkHelper.GetChunkName(objectKey, chunkNumber);
                                    }

                                    // Chunk keys go to the front of the list, so cancellation
                                    // deletes the newest chunk first; e.g. after two chunks the
                                    // list is chunk 2, chunk 1, pending key, manifest key.
                                    if (!uploadedKeys.Contains(chunkKey))
                                        uploadedKeys.Insert(0, chunkKey);

                                    // The caller's metadata goes on every chunk and manifest
                                    // object; the ProgressEvents is passed where request options
                                    // are expected.
                                    PutSingleObject(bucketName, chunkKey, metadata, delegate () { return chunk; }, closeSource, chunkLength, progress);
                                    // The uploaded count adds stored chunk sizes, which are
                                    // compressed or encrypted sizes when those options are on.
                                    uploaded += chunkLength;
                                    if (options is ActionContext)
                                        ((ActionContext)options).ReportUploaded(uploaded);

                                    if (!singleObject)
                                    {
                                        // The manifest is updated with the new chunk and its node
                                        // before being saved.
                                        if (m_compress)
                                            manifest.CompressionInfo.CompressedSize += chunkLength;
                                        manifest.AddNode(new ChunkNode(chunkKey, chunkLength));
                                        manifest.ChunkCount = chunkNumber;

                                        // Save the intermediate map
                                        using (MemoryStream mapStream = manifest.GetMapStream())
                                        {
                                            // After every chunk the manifest is rewritten under
                                            // the same key without Completed set, so a partial
                                            // upload leaves a map of the chunks stored so far.
                                            string manifestKey = ChunkHelper.GetManifestKey(objectKey);
                                            PutSingleObject(bucketName, manifestKey, metadata, delegate () { return mapStream; }, closeSource, mapStream.Length, progress);
                                            if (!uploadedKeys.Contains(manifestKey))
                                                uploadedKeys.Add(manifestKey);
                                        }
                                    }
                                }

                                // Complete closes the writer's work after the last pass; Reset
                                // clears the buffer so the next pass starts empty.
                                if (finished)
                                    writer.Complete();
                                else
                                    writer.Reset();
                            }
                        }
                    }
                    finally
                    {
                        // Runs whether the loop ended normally or threw, releasing the pipeline
                        // streams and closing an owned source.
                        if (compressor != null)
                            compressor.Dispose();
                        if (encryptor != null)
                            encryptor.Dispose();
                        if (closeSource && input != null)
                            input.Close();

                        // After cancellation every key written so far, including pending and
                        // manifest keys, is deleted; a failed delete is only logged.
                        if (options != null && options.IsCancelled)
                        {
                            foreach (string key in uploadedKeys)
                            {
                                try
                                {
                                    DeleteObject(bucketName, key, null);
                                }
                                catch
                                {
                                    ErrorLogger.Info(StringTable.Text204(), key);
                                }
                            }
                        }
                    }
                }
            }

            if (!singleObject)
            {
                // The final manifest is marked Completed and written with the caller's options,
                // then the pending marker is deleted.
                manifest.ChunkCount = chunkNumber;
                manifest.Completed = true;

                // Save the final map
                using (MemoryStream mapStream = manifest.GetMapStream())
                {
                    PutSingleObject(bucketName, ChunkHelper.GetManifestKey(objectKey), metadata, delegate () { return mapStream; }, closeSource, mapStream.Length, options);
                }
                DeleteObject(bucketName, pendingKey, null);
            }
        }

        // On cancellation, after either path, the object key itself is deleted too, ignoring any
        // error.
        if (options != null && options.IsCancelled)
        {
            try
            {
                DeleteObject(bucketName, objectKey, null);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Every upload ends here as one path-style PUT with no host fallback; only 200 counts as
    /// success.
    /// </summary>
    private void PutSingleObject(string bucketName, string objectKey, HeaderMap metadata, Func<Stream> source, bool closeSource, long length, RequestOptions options)
    {
        ErrorLogger.Debug(StringTable.Text205(), bucketName, objectKey);
        metadata = metadata ?? new HeaderMap();
        // The caller's map is copied so the Content-MD5 and Content-Length entries added below
        // never change it.
        metadata = new HeaderMap(metadata);

        if (this.CalculateMd5)
        {
            // A null source means an empty body, so a fixed digest is used instead of reading a
            // stream.
            if (source == null)
            {
                // MD5 of empty content
                byte[] emptyHash = new byte[] { 212, 29, 140, 217, 143, 0, 178, 4, 233, 128, 9, 152, 236, 248, 66, 126 };
                metadata[HeaderNames.ContentMd5] = Convert.ToBase64String(emptyHash);
                ErrorLogger.Info((object)string.Format(Resources.strCalculedMD5, HttpHelper.ToHexString(emptyHash)));
            }
            else
            {
                // The source is called once and then replaced by a delegate returning that same
                // stream, so the PUT sends exactly the stream that was hashed.
                Stream stream = source();
                source = delegate () { return stream; };
                // Non-seekable streams cannot be read twice, so they are sent without a
                // Content-MD5 header after a warning.
                if (!stream.CanSeek)
                {
                    ErrorLogger.Warn((object)Resources.strCalculatingMD5HashForNonSeakableStreamIsNotImplmented);
                }
                else
                {
                    byte[] hash = HttpHelper.ComputeMd5(stream);
                    metadata[HeaderNames.ContentMd5] = Convert.ToBase64String(hash);
                    ErrorLogger.Info((object)string.Format(Resources.strCalculedMD5, HttpHelper.ToHexString(hash)));
                    // The stream is set back to position 0 after hashing, so it must hold the body
                    // from its start.
                    stream.Position = 0L;
                }
            }
        }

        // Content-Length comes from the length argument, not from the stream.
        metadata[HeaderNames.ContentLength] = length.ToString();
        StorageResponse response = m_requestFactory.PutObject(RequestStyle.PathStyle, bucketName, objectKey, metadata, source, closeSource, options);
        if (response.Status.Equals(Status.OK))
        {
            ErrorLogger.Debug(StringTable.Text206(), bucketName, objectKey, response.Status.Code);
            return;
        }

        Exception exc = ToException(response);
        ErrorLogger.Error((object)string.Format(StringTable.Text207(), bucketName, objectKey), exc);
        throw exc;
    }

    /// <summary>
    /// Sends one PUT for the given key with no chunking, compression or encryption.
    /// </summary>
    public void UploadSingleRequest(string bucketName, string objectKey, HeaderMap metadata, Func<Stream> source, bool closeSource, long length, RequestOptions options)
    {
        PutSingleObject(bucketName, objectKey, metadata, source, closeSource, length, options);
    }

    /// <summary>
    /// Copies an object onto itself with new metadata using the Replace directive; the ACL read
    /// first is written back afterwards, so the object keeps its grants. Any failure is logged and
    /// rethrown.
    /// </summary>
    public CopyResult CopyObject(string bucketName, string objectKey, HeaderMap metadata) {
        ErrorLogger.Debug(StringTable.Text208(), bucketName, objectKey);
        CopyResult copyRes = null;
        try
        {
            AclContainer fhOrginalAcl = GetAclWithVersion(bucketName, objectKey, null);

            copyRes = CopyObjectInternal(bucketName, objectKey, null, bucketName, objectKey, MetadataDirective.Replace, metadata, null);
            SetAclWithVersion(bucketName, objectKey, null, fhOrginalAcl);
            ErrorLogger.Debug(StringTable.Text209(), bucketName, objectKey);
        }
        catch (Exception exc)
        {
            ErrorLogger.Error((object)string.Format(StringTable.Text210(), bucketName, objectKey), exc);
            throw;
        }

        return copyRes;
    }

    public CopyResult CopyObjectTo(string srcBucketName, string srcObjectkey, string dstBucketName, string dstObjectKey) {
        // No version and no etag, so the copy uses the Copy directive and keeps the source
        // metadata.
        return CopyObjectWithDirective(srcBucketName, srcObjectkey, null, dstBucketName, dstObjectKey, null);
    }

    public CopyResult CopyObjectWithMetadata(string srcBucketName, string srcObjectkey, string srcVersionId, string dstBucketName, string dstObjectKey) {
        return CopyObjectWithDirective(srcBucketName, srcObjectkey, srcVersionId, dstBucketName, dstObjectKey, null);
    }

    public CopyResult CopyObjectWithDirective(string srcBucketName, string srcObjectkey, string srcVersionId, string dstBucketName, string dstObjectKey, string etag) {
        return CopyObjectFull(srcBucketName, srcObjectkey, srcVersionId, dstBucketName, dstObjectKey, etag, null);
    }

    /// <summary>
    /// An etag goes in the BucketPolicyKey header and extra metadata is merged over it. The
    /// directive is Copy unless a source version is given, which switches it to Replace; e.g.
    /// copying version "v2" with no metadata sends Replace with only the etag header, if any.
    /// </summary>
    public CopyResult CopyObjectFull(string srcBucketName, string srcObjectkey, string srcVersionId, string dstBucketName, string dstObjectKey, string etag, HeaderMap metadata) {
        HeaderMap headers = null;
        if (etag != null) {
            headers = new HeaderMap();
            headers[AclConstants.ResourceHeaderNames.BucketPolicyKey] = etag;
        }

        if (metadata != null) {
            if (headers == null)
                headers = new HeaderMap();
            foreach (KeyValuePair<string, string> pair in metadata) {
                headers[pair.Key] = pair.Value;
            }
        }

        MetadataDirective metadataDirective = MetadataDirective.Copy;
        if (!string.IsNullOrEmpty(srcVersionId))
            metadataDirective = MetadataDirective.Replace;

        return CopyObjectInternal(srcBucketName, srcObjectkey, srcVersionId, dstBucketName, dstObjectKey, metadataDirective, headers, null);
    }

    public CopyResult CopyObjectWithHeaders(string srcBucketName, string srcObjectkey, string dstBucketName, string dstObjectKey, HeaderMap metadata) {
        return CopyObjectWithHeadersAndDirective(srcBucketName, srcObjectkey, null, dstBucketName, dstObjectKey, metadata);
    }

    public CopyResult CopyObjectWithHeadersAndDirective(string srcBucketName, string srcObjectkey, string srcVersionId, string dstBucketName, string dstObjectKey, HeaderMap metadata) {
        // Always the Replace directive, so the destination gets the given metadata instead of the
        // source's.
        return CopyObjectInternal(srcBucketName, srcObjectkey, srcVersionId, dstBucketName, dstObjectKey, MetadataDirective.Replace, metadata, null);
    }

    /// <param name="srcBucketName">Source Bucket Name</param>
    /// <param name="srcObjectKey">Source ObjectKey</param>
    /// <param name="srcVersionId">Source VersionId</param>
    /// <param name="dstBucketName">Destination Bucket Name</param>
    /// <param name="dstObjectKey">Destination Object Key</param>
    /// <param name="metadataDirective">Replace or Copy</param>
    /// <param name="metadata">Metadata to send with the copy request</param>
    /// <param name="options"></param>
    /// <returns>Response</returns>
    private CopyResult CopyObjectInternal(string srcBucketName, string srcObjectKey, string srcVersionId, string dstBucketName, string dstObjectKey, MetadataDirective metadataDirective, HeaderMap metadata, RequestOptions options) {
        // Unchunked sources take one copy request; chunked sources are copied chunk by chunk and
        // given a new manifest under the destination key.
        if (!m_chunkOperator.ContainsKey(srcBucketName, srcObjectKey)) {
            return CopySingleObject(srcBucketName, srcObjectKey, srcVersionId, dstBucketName, dstObjectKey, metadataDirective, metadata, options);
        }

        // The source chunk names are read into chunkKeys before the nodes are renamed below, so
        // the copy loop still addresses the source chunks.
        string refKey = m_chunkOperator.GetRefKey(srcObjectKey);
        // Get the manifest and the list of chunk keys
        ChunkManifest src = m_chunkOperator.GetChunkMap(srcBucketName, refKey, options);
        List<string> chunkKeys = src.GetChunkNameList();
        CopyResult response = null;
        // Get a copy of the manifest so that editing doesn't dirty the original
        ChunkManifest mapCopy = new ChunkManifest();
        // Nodes are renamed after the destination key with 1-based numbers, e.g. the third node
        // becomes chunk 3 of dstObjectKey.
        List<ChunkNode> chunksCopy = new List<ChunkNode>(src.Chunks);
        // Rename all the chunks in the map after the destination key
        for (int i = 0; i < chunksCopy.Count; i++) {
            chunksCopy[i].Name = ChunkHelper.GetChunkName(dstObjectKey, (uint)(i + 1));
        }

        mapCopy.Key = dstObjectKey;
        mapCopy.Size = src.Size;
        mapCopy.Chunks = chunksCopy;
        mapCopy.ChunkCount = (uint)chunksCopy.Count;
        // Copy all the objects into the new keys then..
        for (int i = 0; i < chunkKeys.Count; i++) {
            // Chunk copies use the caller's directive and metadata; only the last chunk's result
            // is kept, and an empty chunk list returns null.
            response = CopySingleObject(srcBucketName, chunkKeys[i], null, dstBucketName, chunksCopy[i].Name, metadataDirective, metadata, options);
        }

        // Save the map
        string mapKey = ChunkHelper.GetManifestKey(dstObjectKey);
        // The destination manifest is saved as completed with the caller's metadata.
        mapCopy.Completed = true;
        using (Stream mapStream = mapCopy.GetMapStream())
        {
            PutSingleObject(dstBucketName, mapKey, metadata, delegate() {
                return mapStream;
            }, true, mapStream.Length, options);

            // After the manifest, the destination key is copied onto itself with the Copy
            // directive; its response is not checked.
            m_requestFactory.CopyObject(this.Style, dstBucketName, dstObjectKey, null, dstBucketName, dstObjectKey, MetadataDirective.Copy, metadata, options);
        }

        return response;
    }

    private CopyResult CopySingleObject(string srcBucketName, string srcObjectKey, string srcVersionId, string dstBucketName, string dstObjectKey, MetadataDirective metadataDirective, HeaderMap metadata, RequestOptions options)
    {
        ErrorLogger.Debug(StringTable.Text211(), srcBucketName, srcObjectKey, dstBucketName, dstObjectKey);
        // Copying a version onto its own key without new metadata keeps the existing headers
        if (!string.IsNullOrEmpty(srcVersionId)
            && string.Compare(srcBucketName, dstBucketName, StringComparison.InvariantCulture) == 0
            && string.Compare(srcObjectKey, dstObjectKey, StringComparison.InvariantCulture) == 0
            && metadata == null)
        {
            // The source version's headers are read so the copy can send them back.
            StorageResponse response = DoWithFallbackToCNAME(srcBucketName, srcObjectKey, delegate (StorageClient requestFactory, RequestStyle reqStyle) {
                return requestFactory.GetObjectHead(reqStyle, srcBucketName, srcObjectKey, srcVersionId);
            }, options);

            // A missing or non-200 reply throws; ToException also handles a null response.
            if (response == null || response.Status != Status.OK)
            {
                ErrorLogger.Debug(StringTable.Text212(), srcBucketName, srcObjectKey, srcVersionId);
                throw ToException(response);
            }

            // Take the existing headers and remove all
            // headers that shouldn't be sent with the copy
            metadata = response.Headers;

            // Headers the server generates or that describe this one reply are removed before the
            // rest is sent as the copy's metadata.
            metadata.Remove(HeaderNames.ETag);
            metadata.Remove(HeaderNames.LastModified);
            metadata.Remove(HeaderNames.ContentLength);
            metadata.Remove(HeaderNames.Server);
            metadata.Remove(HeaderNames.Date);
            metadata.Remove(HeaderNames.Connection);
            metadata.Remove(HeaderNames.RequestId);

            metadata.Remove(AclConstants.ResourceHeaderNames.ObjectRetentionKey);
            metadata.Remove(AclConstants.ResourceHeaderNames.BucketLifecycleKey);
            metadata.Remove(AclConstants.ResourceHeaderNames.BucketTaggingKey);
            metadata.Remove(AclConstants.ResourceHeaderNames.BucketLoggingKey);
            metadata.Remove(AclConstants.ResourceHeaderNames.ObjectTaggingKey);
        }

        // The copy is addressed through the destination bucket's host fallback.
        StorageResponse response2 = DoWithFallbackToCNAME(dstBucketName, dstObjectKey, delegate (StorageClient requestFactory, RequestStyle reqStyle) {
            return requestFactory.CopyObject(reqStyle, srcBucketName, srcObjectKey, srcVersionId, dstBucketName, dstObjectKey, metadataDirective, metadata, options);
        }, options);

        ErrorLogger.Debug(StringTable.Text213(), srcBucketName, srcObjectKey, dstBucketName, dstObjectKey, response2.Status.Code);

        if (response2.Status.Equals(Status.OK))
        {
            CopyObjectResult copyObject;
            using (XmlReader reader = response2.XmlContent)
            {
                copyObject = CopyObjectResult.ParseCopyResult(reader);
            }

            // A 200 reply can still report a failure in its body; then its TargetName becomes the
            // exception message.
            if (copyObject.IsDestination)
                throw new ClientLibException(copyObject.TargetName);

            return new CopyResult(copyObject.SourceId, copyObject.SourceName);
        }

        Exception exc = ToException(response2);
        ErrorLogger.Error((object)string.Format(StringTable.Text214(), srcBucketName, srcObjectKey, dstBucketName, dstObjectKey), exc);
        throw exc;
    }

    /// <summary>
    /// Runs the action against one or more hosts and returns the last response, which can be null
    /// if the action returns null. It may call the action up to three times, so actions that send a
    /// stream must rewind it themselves, as SetACL does.
    /// </summary>
    internal StorageResponse DoWithFallbackToCNAME(string bucketName, string objectkey, Func<StorageClient, RequestStyle, StorageResponse> action, RequestOptions callback) {

        StorageResponse classicResponse = null;

        // Each retry builds a new factory for https or http on the new host, carrying over the
        // clock skew, and repeats the action in virtual-host style.
        Action<string> updateRequestFactoryAction = delegate (string newHost) {
            StorageClient newRequestFactory = new StorageClient(this.m_requestFactory, new Uri(((StorageClientBase)m_requestFactory).Endpoint.Scheme + StringTable.Text89() + newHost + StringTable.Text47()));
            newRequestFactory.ClockSkew = m_requestFactory.ClockSkew;
            classicResponse = action(newRequestFactory, RequestStyle.VirtualHostStyle);
        };

        string virtualHost = bucketName + StringTable.Text90() + AclConstants.DefaultAclKey;
        // Path-style is tried first when the client is set to it, the bucket name is not
        // DNS-valid, the virtual host name is invalid, or the key equals a special value;
        // otherwise the first request goes to the virtual host.
        bool tryClassicAction = m_requestStyle == RequestStyle.PathStyle
            || !CheckBucketNaming(bucketName, BucketNaming.ValidDNS)
            || !HttpHelper.IsValidHostName(virtualHost)
            || objectkey == StringTable.Text215();

        if (tryClassicAction)
            classicResponse = action(m_requestFactory, RequestStyle.PathStyle);

        // No response yet (path-style skipped) or a 301 sends the request to the bucket's virtual
        // host.
        if (classicResponse == null || classicResponse.Status.Equals(Status.MovedPermanently))
        {
            ErrorLogger.Debug(StringTable.Text216(), virtualHost);
            updateRequestFactoryAction(virtualHost);
        }

        // A 307 from either earlier attempt is followed once to the host in its Location header; a
        // second redirect is returned as is.
        if (classicResponse != null && classicResponse.Status.Equals(Status.TemporaryRedirect))
        {
            string cNameSpecificHost = new Uri(classicResponse.Headers[HeaderNames.Location]).Host;
            ErrorLogger.Debug(StringTable.Text217(), cNameSpecificHost);
            updateRequestFactoryAction(cNameSpecificHost);
        }

        return classicResponse;
    }

    /// <summary>
    /// Maps a response to the exception callers throw; the status and body are logged first, and a
    /// null response gives a generic ClientLibException.
    /// </summary>
    public static Exception ToException(StorageResponse res) {

        if(res == null)
            return new ClientLibException(StringTable.Text218());

        Status status = res.Status;

        ErrorLogger.Error(StringTable.Text219(), status);
        ErrorLogger.Error((object)res.Content);
        // 407, 502 and 404 get their own exception types carrying the request id.
        switch (status.Code)
        {
            case 407:
                return new Status407Exception(Status.ProxyAuthenticationRequired.Text, res.RequestId);
            case 502:
                return new Status502Exception(Status.BadGateway.Text, res.RequestId);
            case 404:
                return new Status404Exception(Status.NotFound.Text, res.RequestId);
            default:
                // For 500, 503, 504 and 408 the message is the response body, or the status text
                // when the body is empty.
                if (res.Status == Status.InternalServerError || res.Status == Status.ServiceUnavailable || res.Status == Status.GatewayTimeout || res.Status == Status.RequestTimeout)
                {
                    if (string.IsNullOrEmpty(res.Content))
                        return new ClientLibException(res.Status.ToString(), res.RequestId);
                    return new ClientLibException(res.Content, res.RequestId);
                }

                // Any other status with an empty body also becomes a ClientLibException with the
                // status text.
                if (string.IsNullOrEmpty(res.Content))
                    return new ClientLibException(res.Status.ToString(), res.RequestId);

                string errorMessage = String.Empty;
                HeaderMap dictionary = new HeaderMap();
                dictionary.Add(StringTable.Text220(), status.ToString());
                try
                {
                    errorMessage = res.Content;
                    if (string.IsNullOrEmpty(errorMessage) && dictionary[StringTable.Text40()] == StringTable.Text221())
                        errorMessage = string.Format(StringTable.Text222(), dictionary[StringTable.Text223()], dictionary[StringTable.Text224()]);
                }
                catch (Exception)
                {
                    ErrorLogger.Warn((object)StringTable.Text225());
                }

                // For 403 the error map decides between RequestTooSkewedException and
                // NotSignedUpException; otherwise Status403Exception carries the body.
                if (403 == status.Code)
                {
                    if (dictionary.ContainsKey(StringTable.Text40()) && dictionary[StringTable.Text40()] == StringTable.Text226())
                    {
                        return new RequestTooSkewedException();
                    }

                    if (dictionary.ContainsKey(StringTable.Text40()) && dictionary[StringTable.Text40()] == StringTable.Text227())
                    {
                        return new NotSignedUpException(errorMessage);
                    }
                    return new Status403Exception(errorMessage);
                }
                // Every other status becomes a ClientLibException whose message is the response
                // body.
                return new ClientLibException(errorMessage);
        }

    }

    #endregion //object methods

    #region  Versioning methods

    /// <summary>
    /// Returns true if versioning is enabled
    /// </summary>
    /// <param name="bucketName">bucket name</param>
    public bool IsVersioningEnabled(string bucketName) {

        // Only the Enabled status gives true; suspended or never-configured versioning gives
        // false, and a non-200 reply throws.
        ErrorLogger.Debug(StringTable.Text233(), bucketName);

        StorageResponse response = DoWithFallbackToCNAME(bucketName, null, delegate(StorageClient requestFactory, RequestStyle reqStyle) {
            return requestFactory.SendHead(bucketName);
        }, null);

        ErrorLogger.Debug(StringTable.Text234(), bucketName, response.Status.Code);

        bool isEnabled = false;
        if (Status.OK.Equals(response.Status))
        {
            using (XmlReader reader = response.XmlContent)
            {
                ObjectSource info = ObjectSource.Parse(reader);
                isEnabled = info.Status == ObjectSource.BucketVersioningInfoStatus.Enabled;
            }
        }
        else {
            throw ToException(response);
        }

        return isEnabled;
    }

    public void SetVersioning(string bucketName, bool enabled) {

        ErrorLogger.Debug(StringTable.Text235(), bucketName);
        // Disabling sends Suspended rather than removing versioning.
        ObjectSource info = enabled == true ? ObjectSource.Enabled() : ObjectSource.Suspended();
        StorageResponse response = DoWithFallbackToCNAME(bucketName, null, delegate(StorageClient requestFactory, RequestStyle reqStyle) {
            return requestFactory.UploadObject(bucketName, info);
        }, null);
        ErrorLogger.Debug(StringTable.Text236(), bucketName, response.Status.Code);

        if (!Status.OK.Equals(response.Status))
            throw ToException(response);
    }

    #endregion //Versioning methods

    #region Security Methods

    /// <summary>
    /// True when everyone may read the bucket: its access list grants all users the read
    /// permission (the one the ACL editor grants for read).
    /// </summary>
    public bool IsPublicAccess(string bucketName)
    {
        // Fetches the bucket ACL with one request and checks the AllUsers group for the read
        // permission.
        return GetAcl(bucketName).GetPermissions(AclConstants.WellKnownPrincipals.AllUsers).Contains(StringTable.Text3());
    }

    /// <summary>Grants all users the read permission on the bucket, or takes it from them.</summary>
    public void SetPublicAccess(string bucketName, bool enabled)
    {
        // Reads the ACL, adds or removes the AllUsers read grant, and writes the whole ACL back,
        // keeping every other grant.
        AclContainer acl = GetAcl(bucketName);
        if (enabled)
            acl.AddPermission(AclConstants.WellKnownPrincipals.AllUsers, StringTable.Text3());
        else
            acl.RemoveAcl(AclConstants.WellKnownPrincipals.AllUsers, StringTable.Text3());
        SetAcl(bucketName, acl);
    }

    public AclContainer GetAcl(string bucketName)
    {
        // A null object key makes this a bucket ACL request.
        return GetAclWithVersion(bucketName, null, null);
    }

    /// <summary>
    /// Reads the ACL, taking chunking and encryption info into account
    /// </summary>
    public AclContainer GetAclWithVersion(string bucketName, string objectKey, string versionId)
    {
        // versionId is not passed to any request, so the current version's ACL is read. Unchunked
        // keys are read directly.
        if (!m_chunkOperator.ContainsKey(bucketName, objectKey, false))
        {
            return _GetACL(bucketName, objectKey);
        }

        String refKey = null;
        // Chunked objects take their ACL from the manifest key, or from the legacy manifest key
        // when the chunks are encrypted, not from the individual chunks.
        if (!m_chunkOperator.HasEncryptedChunks(bucketName, objectKey))
        {
            refKey = ChunkHelper.GetManifestKey(objectKey);
        }
        else
        {
            refKey = ChunkHelper.GetLegacyManifestKey(objectKey);
        }

        return _GetACL(bucketName, refKey);
    }

    /// <summary>
    /// Retrieves security setting
    /// </summary>
    /// <param name="bucketName">Bucket name;</param>
    /// <param name="objectKey">object key. null if's a bucket operation</param>
    private AclContainer _GetACL(string bucketName, string objectKey)
    {
        // Reads one key's ACL, or the bucket's when objectKey is null; the parsed principals join
        // the cache.
        ErrorLogger.Debug(StringTable.Text237(), bucketName, objectKey);

        StorageResponse response = DoWithFallbackToCNAME(bucketName, objectKey, delegate (StorageClient requestFactory, RequestStyle reqStyle) {
            return requestFactory.GetAcl(reqStyle, bucketName, objectKey);
        }, null);

        ErrorLogger.Debug(StringTable.Text238(), bucketName, objectKey, response.Status.Code);

        if (response.Status.Equals(Status.OK))
        {
            using (XmlReader reader = response.XmlContent)
            {
                return ParseACLResponse(reader);
            }
        }
        else
        {
            Exception exc = ToException(response);
            ErrorLogger.Error((object)string.Format(StringTable.Text239(), bucketName, objectKey), exc);
            throw exc;
        }
    }

    /// <summary>
    /// Sets ACL bucket;
    /// </summary>
    /// <param name="acl">The ACL bucket</param>
    public void SetAcl(string bucketName, AclContainer acl)
    {
        // A null key makes this a bucket ACL write.
        SetAclWithVersion(bucketName, null, null, acl);
    }

    /// <summary>
    /// Sets ACL, takes chunking and encryption info into account
    /// </summary>
    public void SetAclWithVersion(string bucketName, string objectKey, string versionId, AclContainer acl)
    {
        // For chunked objects the ACL is written to every chunk listed under the chosen manifest
        // key and then to that key itself, one request each; versionId is not used.
        if (!m_chunkOperator.ContainsKey(bucketName, objectKey, false))
        {
            SetACL(bucketName, objectKey, acl);
            return;
        }

        String refKey = null;
        if (!m_chunkOperator.HasEncryptedChunks(bucketName, objectKey))
        {
            refKey = ChunkHelper.GetManifestKey(objectKey);
        }
        else
        {
            refKey = ChunkHelper.GetLegacyManifestKey(objectKey);
        }

        List<string> chunks = m_chunkOperator.GetChunkKeys(bucketName, refKey);
        foreach (string key2 in chunks)
        {
            SetACL(bucketName, key2, acl);
        }

        SetACL(bucketName, refKey, acl);
    }

    /// <summary>
    /// Sets ACL object
    /// </summary>
    /// <param name="bucketName">Bucket name</param>
    /// <param name="objectKey">object key. null if it is a bucket</param>
    /// <param name="acl">new permissions</param>
    private void SetACL(string bucketName, string objectKey, AclContainer acl)
    {
        // Builds the ACL XML in memory: the owner's ID and name, then one grant per principal and
        // permission pair, e.g. a principal holding read and write gives two grant elements.
        using (MemoryStream mstream = new MemoryStream())
        {
            XmlWriter writer = XmlWriter.Create(mstream);
            writer.WriteStartDocument();
            writer.WriteStartElement(StringTable.Text240(), AclConstants.AclHeaderName);
            writer.WriteStartElement(StringTable.Text241());
            writer.WriteElementString(StringTable.Text242(), acl.Principal.ID);
            writer.WriteElementString(StringTable.Text243(), acl.Principal.Name);
            writer.WriteEndElement();

            writer.WriteStartElement(StringTable.Text244());

            foreach (ACLPrincipal principal in acl.Authorities)
            {
                foreach (string permission in acl.GetAuthorities(principal))
                {
                    writer.WriteStartElement(StringTable.Text245());
                    writer.WriteStartElement(StringTable.Text246());
                    // The grantee's type attribute depends on the principal: groups are written by
                    // ID, principals carrying an email address by that address, and all others by
                    // ID.
                    if (principal.IsGroup)
                    {
                        writer.WriteAttributeString(StringTable.Text247(), StringTable.Text248(), AclConstants.AclOwnerName, StringTable.Text249());
                        writer.WriteElementString(StringTable.Text250(), principal.ID);
                    }
                    else
                    {
                        AmazonCustomerByEmail customer = principal as AmazonCustomerByEmail;
                        if (customer != null)
                        {
                            writer.WriteAttributeString(StringTable.Text247(), StringTable.Text248(), AclConstants.AclOwnerName, StringTable.Text251());
                            writer.WriteElementString(StringTable.Text252(), customer.EmailAddress);
                        }
                        else
                        {
                            writer.WriteAttributeString(StringTable.Text247(), StringTable.Text248(), AclConstants.AclOwnerName, StringTable.Text253());
                            writer.WriteElementString(StringTable.Text242(), principal.ID);
                        }
                    }
                    writer.WriteEndElement();
                    writer.WriteElementString(StringTable.Text254(), permission);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
            // Flushing puts the whole document into the stream before it is sent.
            writer.Flush();

            ErrorLogger.Debug(StringTable.Text255(), bucketName, objectKey);

            StorageResponse response = DoWithFallbackToCNAME(bucketName, objectKey, delegate (StorageClient requestFactory, RequestStyle reqStyle) {
                // The position is reset inside the action so each retry sends the document from
                // the start, skipping as many bytes as the writer encoding's preamble (three for
                // UTF-8).
                mstream.Position = (long)writer.Settings.Encoding.GetPreamble().Length;
                // An empty key uses the bucket overload of SetAcl.
                if (string.IsNullOrEmpty(objectKey))
                    return requestFactory.SetAcl(reqStyle, bucketName, mstream);
                return requestFactory.SetAcl(reqStyle, bucketName, objectKey, mstream);
            }, null);

            ErrorLogger.Debug(StringTable.Text256(), bucketName, objectKey, response.Status.Code);

            if (response.Status.Equals(Status.OK))
            {
                return;
            }

            Exception exc = ToException(response);
            ErrorLogger.Error((object)string.Format(StringTable.Text257(), bucketName, objectKey), exc);
            throw exc;
        }
    }

    public ReadOnlyList<ACLPrincipal> Principals()
    {
        // Wraps the shared cache as read-only, so later-parsed principals show up in it.
        return new ReadOnlyList<ACLPrincipal>(m_ACLPrincipalCache);
    }

    public AclContainer NewAcl()
    {
        // Reading Owner may send the account listing request if the owner is not cached yet.
        AclContainer acl = new AclContainer(false, Owner, new Converter<string, string>(ResolvePermission));
        return acl;
    }

    public static string ResolvePermission(string permission)
    {
        // The map is rebuilt on every call and turns each of the five permission keys into its
        // display text.
        HeaderMap names = new HeaderMap();
        names.Add(AclConstants.PermissionKeys.FullControlPermission, StringTable.Text258());
        names.Add(AclConstants.PermissionKeys.ReadPermission, StringTable.Text259());
        names.Add(AclConstants.PermissionKeys.WritePermission, StringTable.Text260());
        names.Add(AclConstants.PermissionKeys.ReadAcpPermission, StringTable.Text261());
        names.Add(AclConstants.PermissionKeys.WriteAcpPermission, StringTable.Text262());
        return names[permission];
    }

    /// <summary>
    /// Reads the ACL as a stream of elements: the owner element creates the container, each grantee
    /// element is remembered, and each permission element grants its text to the last grantee. The
    /// owner must come before any permission, and the method returns at the root end element or
    /// throws if the input ends first.
    /// </summary>
    public static AclContainer ParseAcl(XmlReader reader, Converter<string, string> resolver)
    {
        AclContainer acl = null;
        ACLPrincipal grantee = null;
        string permission = null;
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == StringTable.Text241())
                {
                    ACLPrincipal owner = ACLPrincipal.Parse(reader, StringTable.Text241());
                    acl = new AclContainer(false, owner, resolver);
                }

                if (reader.Name == StringTable.Text246())
                {
                    grantee = ACLPrincipal.Parse(reader, StringTable.Text246());
                }

                if (reader.Name == StringTable.Text254())
                {
                    permission = reader.ReadString();
                    acl.AddAuthority(grantee, permission);
                }
            }

            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == StringTable.Text240())
                return acl;
        }

        Exception exc = ClientLibException.Create(Resources.strFaildParseACL);
        ErrorLogger.Error((object)StringTable.Text263(), exc);
        throw exc;
    }

    #endregion

    #region Utils methods

    private static int CompareByKey(ItemInfo x, ItemInfo y)
    {
        // String.CompareTo compares with the current culture, so the order can differ from the
        // byte order the server lists keys in.
        return x.Key.CompareTo(y.Key);
    }

    private AclContainer ParseACLResponse(XmlReader reader)
    {
        // Parses with ResolvePermission as resolver and then adds the owner and all grantees to
        // the principal cache.
        AclContainer acl = ParseAcl(reader, new Converter<string, string>(ResolvePermission));
        HandleACLPrincipal(acl);
        return acl;
    }

    private static string EncodeMatchContent(Match match)
    {
        // Takes the first regex group, replaces carriage-return and line-feed text with encoded
        // characters, and wraps the result in the fixed text from the string table.
        string str = match.Groups[1].Value.Replace(StringTable.Text269(), HttpHelper.EncodeChar('\r'))
            .Replace(StringTable.Text125(), HttpHelper.EncodeChar('\n'));

        return StringTable.Text270() + str + StringTable.Text271();
    }

    private static string DecodeMatchContent(Match match)
    {
        // Performs the same replacement and wrapping as EncodeMatchContent.
        string str = match.Groups[1].Value.Replace(StringTable.Text269(), HttpHelper.EncodeChar('\r')).Replace(StringTable.Text125(), HttpHelper.EncodeChar('\n'));
        return StringTable.Text270() + str + StringTable.Text271();
    }

    #endregion Utils

    #region private methods

    private void HandleACLPrincipal(AclContainer acl)
    {
        // The owner and every principal holding a grant go into the cache.
        HandleACLPrincipal(acl.Principal);

        foreach (ACLPrincipal a in acl.Authorities)
            HandleACLPrincipal(a);
    }

    private void HandleACLPrincipal(ACLPrincipal principal)
    {
        // Contains relies on ACLPrincipal equality to skip duplicates; the search is linear over
        // the cache.
        if (!m_ACLPrincipalCache.Contains(principal))
        {
            m_ACLPrincipalCache.Add(principal);
        }
    }

    #endregion //private methods

    // The items', sync strategy's and ACL editor's names for the operations above.
    public AclContainer GetBucketAcl(string bucketName) { return GetAcl(bucketName); }

    /// <summary>
    /// Delegates to the chunk-aware ACL read, which does not use the version id.
    /// </summary>
    public AclContainer GetObjectAcl(string bucketName, string objectKey, string versionId) { return GetAclWithVersion(bucketName, objectKey, versionId); }

    public void SetBucketAcl(string bucketName, AclContainer acl) { SetAcl(bucketName, acl); }

    public void PutBucketAcl(string bucketName, AclContainer acl) { SetAcl(bucketName, acl); }

    public void SetObjectAcl(string bucketName, string objectKey, string versionId, AclContainer acl) { SetAclWithVersion(bucketName, objectKey, versionId, acl); }

    public void PutObjectAcl(string bucketName, string objectKey, string versionId, AclContainer acl) { SetAclWithVersion(bucketName, objectKey, versionId, acl); }

    /// <summary>
    /// Returns the display name ResolvePermission gives for a permission key.
    /// </summary>
    public static string GetBucketOwner(string permission) { return ResolvePermission(permission); }

    public ACLPrincipal GetCurrentPrincipal() { return Owner; }

    public AclDocument CheckAccount() { return FetchAcl(); }

    public bool CheckBucketAccess(string bucketName) { return VerifyBucketAccess(bucketName); }

    public void CreateBucket(string bucketName, Datacenter datacenter) { CreateBucketInDatacenter(bucketName, datacenter); }

    public Datacenter GetBucketLocation(string bucketName) { return GetDatacenter(bucketName); }

    /// <summary>
    /// Inherits ObjectExists' prefix test, so any key starting with the prefix counts.
    /// </summary>
    public bool FolderExists(string bucketName, string prefix) { return ObjectExists(bucketName, prefix); }

    public ReadOnlyList<ItemInfo, string> ListAll(string bucketName, string prefix, ListingFilter filter, RequestOptions options) { return ListObjectsInFolder(bucketName, prefix, filter, options); }

    /// <summary>
    /// This ListObjects overload returns a version listing, unlike the two-argument overload above.
    /// </summary>
    public VersionListResult ListObjects(string bucketName, string prefix, string delimiter, ListingFilter filter, ListingContext context, RequestOptions options) { return ListAllVersions(bucketName, prefix, delimiter, filter, context, options); }

    public HeaderMap GetHeaders(string bucketName, string objectKey, string versionId) { return GetMetadata(bucketName, objectKey, versionId); }

    public bool TryGetHeaders(string bucketName, string objectKey, string versionId, out HeaderMap headers) { return TryGetObjectMetadata(bucketName, objectKey, versionId, out headers); }

    /// <summary>
    /// Replacing headers is a self-copy with the Replace directive, which keeps the object's ACL.
    /// </summary>
    public void SetHeaders(string bucketName, string objectKey, HeaderMap metadata) { CopyObject(bucketName, objectKey, metadata); }

    public Stream OpenObject(string bucketName, string objectKey, string versionId, bool fullObject, string password, RequestOptions options) { return OpenReadStream(bucketName, objectKey, versionId, fullObject, password, options); }

    public void PutObject(string bucketName, string objectKey, HeaderMap metadata, byte[] data, RequestOptions options) { UploadBytes(bucketName, objectKey, metadata, data, options); }

    public void PutObject(string bucketName, string objectKey, HeaderMap metadata, Stream stream, long length, RequestOptions options) { UploadStream(bucketName, objectKey, metadata, stream, length, options); }

    /// <summary>
    /// Copy directive unless a source version is given, as in CopyObjectFull.
    /// </summary>
    public CopyResult CopyObject(string srcBucketName, string srcObjectkey, string srcVersionId, string dstBucketName, string dstObjectKey, string etag, HeaderMap metadata) { return CopyObjectFull(srcBucketName, srcObjectkey, srcVersionId, dstBucketName, dstObjectKey, etag, metadata); }

    /// <summary>
    /// Always the Replace directive, so the given metadata replaces the source's.
    /// </summary>
    public CopyResult CopyObject(string srcBucketName, string srcObjectkey, string srcVersionId, string dstBucketName, string dstObjectKey, HeaderMap metadata) { return CopyObjectWithHeadersAndDirective(srcBucketName, srcObjectkey, srcVersionId, dstBucketName, dstObjectKey, metadata); }
}
