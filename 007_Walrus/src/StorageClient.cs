/*
 * Builds, signs and sends REST requests for buckets and objects, plus presigned query-string URLs
 * and signed multipart form uploads. Each public request method goes through the chain of
 * SendRequest overloads into ExecuteRequest. ExecuteRequest sets the host header, builds the
 * canonical path, attaches a RequestContext to a signed ResponseHandler and sends it through the
 * base class. SignRequest overrides the base signing hook: it reads that context, dates the
 * request with iClockSkew applied and signs it with HMAC-SHA1 or with SecurityGateway. iClockSkew
 * is shared state: ExecuteRequest resets it from a Forbidden reply before resending, and every
 * later signature uses the new value.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

using TorbeRo.Base;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Options;
using TorbeRo.WalrusClient.Walrus;
using TorbeRo.WalrusClient.Properties;
using StringTables;

/// <summary>
/// This class contains methods to send REST request to Walrus server based on the REST API.
/// </summary>
public class StorageClient : StorageClientBase
{
	/// <summary>
	/// Any match makes IsValidBucketName reject the name under the Relaxed rule and every stricter
	/// one.
	/// </summary>
	private static readonly Regex BUCKET_NAMING_RULE = new Regex(StringTable.Text138());
	/// <summary>
	/// Pattern built from the RequestParameters.SubResources names joined with a table separator.
	/// BuildStringToSign uses group 1 of a match to pick the sub-resource that joins the string to
	/// sign.
	/// </summary>
	private static readonly Regex FormatResourceRegex = new Regex(string.Concat(StringTable.Text139(), HttpHelper.Join<string>(StringTable.Text140(), RequestParameters.SubResources), StringTable.Text141()));
	/// <summary>
	/// Cached delegate behind DefaultClientFactory; it stays null until that property is first
	/// read.
	/// </summary>
	private static Func<IStorageOptions> iDefaultClientFactory;

	/// <summary>
	/// Not readonly because SignRequest replaces it with the key ID that SecurityGateway returns
	/// when UsePathStyle is set.
	/// </summary>
	private string iAccessKeyID;
	private readonly string iSecretAccessKey;
	/// <summary>
	/// Invoked once in SendRequest and again in ExecuteRequest, so each request can get more than
	/// one IStorageOptions instance.
	/// </summary>
	private readonly Func<IStorageOptions> iOptionsFactory;
	/// <summary>
	/// Fixed at construction from the URI scheme. It picks the scheme prefix of each request URI
	/// and decides which port ExecuteRequest treats as the default.
	/// </summary>
	private readonly bool iIsHttps;

	/// <summary>
	/// The Authority of the construction URI. ExecuteRequest sends it as the host header unless it
	/// equals AclConstants.DefaultAclKey.
	/// </summary>
	private string iHost;
	private string iCustomPath;
	private bool iUsePathStyle;
	private string iDefaultRegion;
	private string iClientIdentity;
	private string iProxyHost;
	/// <summary>
	/// Offset added to the local clock whenever SignRequest dates a request. It starts at zero and
	/// is recalculated in ExecuteRequest from the server time found in a Forbidden reply.
	/// </summary>
	private TimeSpan iClockSkew = TimeSpan.Zero;

	public string CustomPath
	{
		get { return iCustomPath; }
		set { iCustomPath = value; }
	}

	/// <summary>
	/// When true, SignRequest takes the signature from SecurityGateway using DefaultRegion,
	/// ClientIdentity, ProxyHost and CustomPath, instead of computing HMAC-SHA1 with the secret
	/// key.
	/// </summary>
	public bool UsePathStyle
	{
		get { return iUsePathStyle; }
		set { iUsePathStyle = value; }
	}

	public string DefaultRegion
	{
		get { return iDefaultRegion; }
		set { iDefaultRegion = value; }
	}

	public string ClientIdentity
	{
		get { return iClientIdentity; }
		set { iClientIdentity = value; }
	}

	public string ProxyHost
	{
		get { return iProxyHost; }
		set { iProxyHost = value; }
	}

	/// <summary>
	/// May differ from the constructor argument after a request has been signed through
	/// SecurityGateway.
	/// </summary>
	public string AccessKeyId
	{
		get { return iAccessKeyID; }
	}

	public bool UsesHttps
	{
		get { return iIsHttps; }
	}

	public TimeSpan ClockSkew
	{
		get { return iClockSkew; }
		set { iClockSkew = value; }
	}

	/// <summary>
	/// On the first read the delegate is set to CreateDefaultOptions. Every later call to it
	/// therefore builds new options from the current application configuration.
	/// </summary>
	internal static Func<IStorageOptions> DefaultClientFactory
	{
		get
		{
			//lazy init
			if (iDefaultClientFactory == null)
			{
				iDefaultClientFactory = CreateDefaultOptions;
			}

			return iDefaultClientFactory;
		}
	}

	/// <summary>
	/// Always false, so the protected three-argument constructor builds a non-HTTPS endpoint.
	/// </summary>
	private static bool HttpTransferHttps
	{
		get { return false; }
	}

	/// <summary>
	/// Joins a scheme prefix chosen by https, a table separator, the host text and a table suffix.
	/// Trailing '/' characters are trimmed first, so the input with or without a trailing slash
	/// yields the same URI.
	/// </summary>
	private static Uri _getResourcesUrl(bool https, string url)
	{
		string huri = https ? StringTable.Text88() : StringTable.Text87();
		return new Uri(huri + StringTable.Text89() + url.TrimEnd('/') + StringTable.Text47());
	}
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="accessKeyID">Access Key ID</param>
	/// <param name="secretAccessKey">Secret Key</param>
	/// <param name="resourceUrl">Resource URL</param>
	protected StorageClient(string accessKeyID, string secretAccessKey, string resourceUrl)
		: this (accessKeyID, secretAccessKey, resourceUrl, HttpTransferHttps)
	{
	}
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="accessKeyID">Access Key ID</param>
	/// <param name="secretAccessKey">Secret Key</param>
	/// <param name="resourceUrl">Resource URL</param>
	/// <param name="isHttps">Is Https ?</param>
	public StorageClient(string accessKeyID, string secretAccessKey, string resourceUrl, bool isHttps)
		: this (accessKeyID, secretAccessKey, resourceUrl, isHttps, DefaultClientFactory)
	{
	}
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="accessKeyID">Access Key ID</param>
	/// <param name="secretAccessKey">Secret Key</param>
	/// <param name="resourceUrl">Resource URL</param>
	/// <param name="isHttps">Is Https ?</param>
	/// <param name="optionsFactory">Options factory</param>
	public StorageClient(string accessKeyID, string secretAccessKey, string resourceUrl, bool isHttps, Func<IStorageOptions> optionsFactory)
		: this(accessKeyID, secretAccessKey, _getResourcesUrl(isHttps, resourceUrl), optionsFactory)
	{
	}
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="client">Client</param>
	/// <param name="uri">Uri</param>
	public StorageClient(StorageClient client, Uri uri)
		: this (client.AccessKeyId, client.iSecretAccessKey, uri, client.iOptionsFactory)
	{
		// The gateway settings are copied only when the source client has UsePathStyle set.
		// Otherwise the new client keeps them null and UsePathStyle false, and signs locally with
		// the copied secret key.
		if (client.UsePathStyle)
		{
			DefaultRegion = client.DefaultRegion;
			ClientIdentity = client.ClientIdentity;
			ProxyHost = client.ProxyHost;
			CustomPath = client.CustomPath;
			this.UsePathStyle = client.UsePathStyle;
		}
	}
	/// <summary>Constructor.</summary>
	/// <param name="accessKeyID">Access Key ID</param>
	/// <param name="secretAccessKey">Secret Access key</param>
	/// <param name="uri">Uri</param>
	protected StorageClient(string accessKeyID, string secretAccessKey, Uri uri) : this(accessKeyID, secretAccessKey, uri, DefaultClientFactory)
	{
	}
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="accessKeyID">Access Key ID</param>
	/// <param name="secretAccessKey">Secret Access key</param>
	/// <param name="uri">URI</param>
	/// <param name="optionsFactory">Options factory</param>
	private StorageClient(string accessKeyID, string secretAccessKey, Uri uri, Func<IStorageOptions> optionsFactory) : base(uri)
	{
		// Both credentials must be non-null and non-empty, or an ArgumentException is thrown.
		// These checks run after base(uri) has already received the URI.
		if (string.IsNullOrEmpty(accessKeyID))
		{
			throw new ArgumentException(Resources.strAccessKeyIDCannotBeBlank);
		}

		if (string.IsNullOrEmpty(secretAccessKey))
		{
			throw new ArgumentException(Resources.strSecretAccessKeyCannotBeBlank);
		}

		iAccessKeyID = accessKeyID;
		iSecretAccessKey = secretAccessKey;
		// A null factory falls back to the shared default, so iOptionsFactory is never null after
		// construction.
		iOptionsFactory = optionsFactory ?? DefaultClientFactory;

		// Authority carries the host and, when it is not the scheme default, the port.
		iHost = uri.Authority;

		// HTTPS is detected by comparing the scheme, ignoring case, with the same table string
		// that _getResourcesUrl uses for the https prefix.
		iIsHttps = uri.Scheme.Equals(StringTable.Text88(), StringComparison.InvariantCultureIgnoreCase);
	}

	public StorageResponse GetBucketLocation(RequestStyle style, string bucketName)
	{
		// Bucket-level request: no key, and BucketSubResource is added to the canonical path.
		return SendRequest(style, RequestMethods.aIV, bucketName, null, RequestParameters.BucketSubResource, null);
	}

	public StorageResponse GetObjectTorrent(RequestStyle style, string bucketName, string key)
	{
		// Same as GetObjectAcl but with ObjectSubResource on the object's path.
		return SendRequest(style, RequestMethods.aIV, bucketName, key, RequestParameters.ObjectSubResource, null);
	}

	/// <summary>
	/// Produces a full URL whose query carries the access key ID, the expiry in epoch seconds and a
	/// Base64 HMAC-SHA1 signature. The signature covers the method, the expiry and the path-style
	/// resource. No request is sent, and the method name is validated before anything is built.
	/// </summary>
	public string BuildSignedQueryString(RequestStyle style, string method, string bucketName, string key, DateTime dateTime)
	{
		RequestMethods.Validate(method);
		string uriString = BuildCanonicalPath(bucketName, key, null, style, true);
		string reqUrl = uriString;
		string serverName = base.Endpoint.ToString();

		// For virtual-hosted style the URL path omits the bucket, but the signed resource (reqUrl)
		// is rebuilt path-style with the bucket. The server name then places the bucket before
		// AclConstants.DefaultAclKey.
		if (style == RequestStyle.VirtualHosted)
		{
			reqUrl = BuildCanonicalPath(bucketName, key, null, RequestStyle.Default, true);
			serverName = string.Concat(StringTable.Text82(), bucketName, StringTable.Text90(), AclConstants.DefaultAclKey, StringTable.Text47());
		}

		// Converts dateTime to UTC and counts seconds from 1970-01-01 UTC, with the cast dropping
		// fractions. For example, 1970-01-02 00:00:30.7 UTC gives 86430.
		long secondsSinceEpoch = (long)(dateTime.ToUniversalTime() - DateTime.SpecifyKind(new DateTime(1970, 1, 1), DateTimeKind.Utc)).TotalSeconds;

		var iExpires = secondsSinceEpoch.ToString();
		// The expiry takes the date's place in the string to sign and no headers are passed. The
		// signed fields are therefore the method, empty aiH and aiG values, the expiry and the
		// resource.
		var canonicalString = BuildStringToSign(style, method, reqUrl, null, iExpires);
		var iSignature = Convert.ToBase64String(HttpHelper.HmacSha1(Encoding.UTF8, iSecretAccessKey, canonicalString));

		HeaderMap parameters = new HeaderMap();
		parameters[StringTable.Text91()] = iAccessKeyID;
		parameters[StringTable.Text92()] = iExpires;
		parameters[StringTable.Text93()] = iSignature;

		// Each parameter value is escaped because a Base64 signature can contain '+', '/' and '='.
		// The parameters follow the path after the table separator, joined by another table
		// separator.
		var signingUrl = serverName
			+ uriString
			+ StringTable.Text53()
			+ HttpHelper.Join<string>(StringTable.Text94(), parameters.ConvertAll<string>(pair => pair.Key + StringTable.Text135() + HttpHelper.EscapeDataString(pair.Value)));

		return signingUrl;
	}

	public StorageResponse SendHead(string bucketName)
	{
		// Virtual-hosted request on BucketConfigSubResource with no body and processResponse
		// false, so the raw response is returned to the caller.
		StorageResponse response = SendRequest(RequestStyle.VirtualHosted, RequestMethods.aIV, bucketName, null, RequestParameters.BucketConfigSubResource, null, null, false, null);
		return response;
	}

	public StorageResponse UploadObject(string bucketName, ObjectSource source)
	{
		StorageResponse response = null;
		// The body stream is disposed once SendRequest returns, so it must not be used after the
		// call.
		using (Stream stream = source.GetBody())
		{
			response = SendRequest(RequestStyle.VirtualHosted, RequestMethods.aIW, bucketName, null, RequestParameters.BucketConfigSubResource, null, stream, false, null);
		}
		return response;
	}

	/// <summary>
	/// Get access control policy for bucket.
	/// </summary>
	/// <param name="style"></param>
	/// <param name="bucketName"></param>
	public StorageResponse GetBucketAcl(RequestStyle style, string bucketName)
	{
		// A null key makes the shared ACL request address the bucket itself.
		return GetObjectAcl(style, bucketName, null);
	}

	public StorageResponse GetObjectAcl(RequestStyle style, string bucketName, string key)
	{
		return SendRequest(style, RequestMethods.aIV, bucketName, key, RequestParameters.AclSubResource, null);
	}

	public StorageResponse SetBucketAcl(RequestStyle style, string bucketName, Stream acl)
	{
		return SetObjectAcl(style, bucketName, null, acl);
	}

	public StorageResponse SetObjectAcl(RequestStyle style, string bucketName, string key, Stream acl)
	{
		// The ACL document in the stream is sent as the request body to the AclSubResource of the
		// bucket or object.
		return SendRequest(style, RequestMethods.aIW, bucketName, key, RequestParameters.AclSubResource, acl, null);
	}

	/// <summary>Reads who pays for the requests on a bucket (its requestPayment configuration).</summary>
	public StorageResponse GetRequestPayer(RequestStyle style, string bucketName)
	{
		return SendRequest(style, RequestMethods.aIV, bucketName, null, RequestPaymentSubResource, null);
	}

	/// <summary>Makes the requester (enabled) or the bucket owner pay for the requests on a bucket.</summary>
	public StorageResponse SetRequestPayer(RequestStyle style, string bucketName, bool enabled)
	{
		// The body names the payer. For example, enabled true yields <Payer>Requester</Payer> and
		// false yields <Payer>BucketOwner</Payer>.
		string body = string.Format(RequestPaymentBody, enabled ? RequestPaymentRequester : RequestPaymentOwner);
		return SendRequest(style, RequestMethods.aIW, bucketName, null, RequestPaymentSubResource, HttpHelper.StringToStream(body), null);
	}

	private const string RequestPaymentSubResource = "requestPayment";
	private const string RequestPaymentRequester = "Requester";
	private const string RequestPaymentOwner = "BucketOwner";
	private const string RequestPaymentBody = "<RequestPaymentConfiguration xmlns=\"http://s3.amazonaws.com/doc/2006-03-01/\"><Payer>{0}</Payer></RequestPaymentConfiguration>";

	public StorageResponse ListBuckets()
	{
		// Bucket, key and sub-resource are all null, so BuildCanonicalPath returns an empty path.
		return SendRequest(RequestStyle.Default, RequestMethods.aIV, null, null, null, null);
	}

	public StorageResponse GetBucketInfo()
	{
		// Differs from ListBuckets only in sending RequestMethods.aIv.
		return SendRequest(RequestStyle.Default, RequestMethods.aIv, null, null, null, null);
	}

	public StorageResponse GetObject(RequestStyle style, string bucketName)
	{
		return GetObject(style, bucketName, null, null);
	}

	public StorageResponse GetBucket(RequestStyle style, string bucketName, RequestOptions options)
	{
		return SendRequest(style, RequestMethods.aIV, bucketName, null, null, options);
	}

	public StorageResponse GetBucket(RequestStyle style, string bucketName, HeaderMap query, RequestOptions options)
	{
		// The query string built from the map is passed in the sub-resource slot.
		// BuildCanonicalPath appends it after the table separator, and BuildStringToSign signs
		// only a part that FormatResourceRegex recognises.
		return SendRequest(style, RequestMethods.aIV, bucketName, null, HttpHelper.BuildQueryString(query), options);
	}

	public StorageResponse GetBucketVersions(RequestStyle style, string bucketName, HeaderMap query, RequestOptions options)
	{
		return SendRequest(style, RequestMethods.aIV, bucketName, null, HttpHelper.BuildQueryString(query), options);
	}

	public StorageResponse GetBucketVersioning(RequestStyle style, string bucketName)
	{
		return SendRequest(style, RequestMethods.aIV, bucketName, null, StringTable.Text95(), null);
	}

	public StorageResponse SetBucketVersioning(RequestStyle style, string bucketName, bool enabled)
	{
		// The chosen status is placed into the table body template and sent to the sub-resource
		// that GetBucketVersioning reads.
		string status = enabled ? StringTable.Text96() : StringTable.Text97();
		string body = string.Format(StringTable.Text98(), status);
		return SendRequest(style, RequestMethods.aIW, bucketName, null, StringTable.Text95(), HttpHelper.StringToStream(body), null);
	}

	/// <summary>
	/// Creates a new bucket.
	/// </summary>
	/// <param name="bucketName"></param>
	public StorageResponse CreateBucket(string bucketName)
	{
		// Same as CreateBucketInForDatacenter with Datacenter.US, which sends no body.
		return CreateBucketInForDatacenter(bucketName, Datacenter.US);
	}
	/// <summary>
	/// Creates a new Bucket under specified datacenter
	/// </summary>
	/// <param name="bucketName"></param>
	/// <param name="datacenter"></param>
	public StorageResponse CreateBucketInForDatacenter(string bucketName, Datacenter datacenter)
	{
		string body = null;
		switch (datacenter)
		{    //If default (US), do not specify body
			// US creates the bucket with a path-style request and no body. Any other datacenter
			// sends a location-constraint body and uses virtual-hosted style.
			case Datacenter.US: body = null; break;
			default: body = string.Format(StringTable.Text99(), RegionNames.GetLocationConstraint(datacenter)); break;
		}

		if (body == null)
			return SendRequest(RequestStyle.Default, RequestMethods.aIW, bucketName, null, null, null);
		else
			return SendRequest(RequestStyle.VirtualHosted, RequestMethods.aIW, bucketName, null, null, HttpHelper.StringToStream(body), null);
	}

	public StorageResponse DeleteBucket(RequestStyle style, string bucketName)
	{
		// No key and no sub-resource, so the request targets the bucket path.
		return SendRequest(style, RequestMethods.aIw, bucketName, null, null, null);
	}

	public StorageResponse GetObject(RequestStyle style, string bucketName, string key)
	{
		return GetObject(style, bucketName, key, null);
	}

	public StorageResponse GetObject(RequestStyle style, string bucketName, string key, string versionId)
	{
		string query = null;
		// An empty or null versionId adds no query. Otherwise the version parameter is sent as the
		// sub-resource, and BuildStringToSign signs the whole query for it.
		if (!string.IsNullOrEmpty(versionId))
		{
			HeaderMap parameters = new HeaderMap();
			parameters[RequestParameters.VersionIdParameter] = versionId;
			query = HttpHelper.BuildQueryString(parameters);
		}
		return SendRequest(style, RequestMethods.aIv, bucketName, key, query, null);
	}

	public StorageResponse DeleteObject(RequestStyle style, string bucketName, string key, string versionId)
	{
		string query = null;
		if (!string.IsNullOrEmpty(versionId))
		{
			HeaderMap parameters = new HeaderMap();
			parameters[RequestParameters.VersionIdParameter] = versionId;
			query = HttpHelper.BuildQueryString(parameters);
		}
		return SendRequest(style, RequestMethods.aIw, bucketName, key, query, null);
	}

	public StorageResponse DownloadObject(RequestStyle style, string bucketName, string key, string versionId, RequestOptions options)
	{
		return DownloadObject(style, bucketName, key, versionId, true, options);
	}

	public StorageResponse DownloadObject(RequestStyle style, string bucketName, string key, string versionId, bool processResponse, RequestOptions options)
	{
		string query = null;
		if (!string.IsNullOrEmpty(versionId))
		{
			HeaderMap parameters = new HeaderMap();
			parameters[RequestParameters.VersionIdParameter] = versionId;
			query = HttpHelper.BuildQueryString(parameters);
		}
		// processResponse is passed through unchanged, so a caller can take the response before it
		// is processed.
		return SendRequest(style, RequestMethods.aIV, bucketName, key, query, null, null, processResponse, options);
	}

	public StorageResponse PutObject(RequestStyle style, string bucketName, string key, Stream stream, RequestOptions options)
	{
		return SendRequest(style, RequestMethods.aIW, bucketName, key, null, stream, options);
	}

	/// <summary>
	/// Puts the object with metadata headers.
	/// </summary>
	/// <param name="style">Request style.</param>
	/// <param name="bucketName">Bucket.</param>
	/// <param name="key">Key.</param>
	/// <param name="metadataHeaders">Metadata headers.</param>
	/// <param name="stream">Stream.</param>
	/// <param name="options">Request options.</param>
	public StorageResponse PutObject(RequestStyle style, string bucketName, string key, HeaderMap metadataHeaders, Stream stream, RequestOptions options)
	{
		// Wraps the already open stream in a getter and sends it with processResponse false.
		return this.PutObject(style, bucketName, key, metadataHeaders, () => stream, false, options);
	}

	public StorageResponse PutObject(RequestStyle style, string bucketName, string key, HeaderMap metadataHeaders, Func<Stream> streamGetter, bool processResponse, RequestOptions options)
	{
		// The getter is invoked once here, before sending; a null getter means no body.
		return SendRequest(style, RequestMethods.aIW, bucketName, key, null, metadataHeaders, streamGetter == null ? null : streamGetter(), processResponse, options);
	}

	/// <summary>
	/// Copies an object from one bucket to another. This can also be used to set
	/// the metadata of an object.
	/// </summary>
	/// <param name="style"></param>
	/// <param name="sourceBucket"></param>
	/// <param name="sourceKey"></param>
	/// <param name="sourceVersionId"></param>
	/// <param name="destinationBucket"></param>
	/// <param name="destinationKey"></param>
	/// <param name="directive"></param>
	/// <param name="metadataHeaders"></param>
	/// <param name="options"></param>
	public StorageResponse CopyObject(RequestStyle style, string sourceBucket, string sourceKey, string sourceVersionId, string destinationBucket, string destinationKey, MetadataDirective directive, HeaderMap metadataHeaders, RequestOptions options)
	{
		// The caller's metadata headers are copied into a new map before the copy headers are
		// added; null metadata yields a map that holds only the copy headers.
		var copyData = new HeaderMap(metadataHeaders ?? new HeaderMap());
		// The source is written as a table prefix, the escaped source bucket, the prefix again and
		// the escaped source key.
		copyData[AclConstants.ResourceHeaderNames.BucketVersioningKey] = StringTable.Text47() + HttpHelper.EscapePath(sourceBucket) + StringTable.Text47() + HttpHelper.EscapePath(sourceKey);
		// Sets the copy directive
		copyData[AclConstants.ResourceHeaderNames.BucketWebsiteKey] = directive.ToString().ToUpper();

		if (!string.IsNullOrEmpty(sourceVersionId))
		{
			// A non-empty sourceVersionId is appended to the source header after a table
			// separator.
			copyData[AclConstants.ResourceHeaderNames.BucketVersioningKey] = copyData[AclConstants.ResourceHeaderNames.BucketVersioningKey] + StringTable.Text100() + sourceVersionId;
		}
		// The request goes to the destination bucket and key with no body; the copy details travel
		// only in these headers.
		return SendRequest(style, RequestMethods.aIW, destinationBucket, destinationKey, null, copyData, null, true, options);
	}

	public bool IsValidBucketName(string bucketName, BucketNaming rule)
	{
		// Null or empty names fail before any rule level is checked.
		if (string.IsNullOrEmpty(bucketName))
			return false;

		//Bucket name is 3 to 255 chards long
		if (bucketName.Length < 3 || bucketName.Length > 255)
			return false;

		// Only ASCII letters, digits, '_', '.' and '-' are allowed. For example, "my bucket" fails
		// on the space at every rule level.
		foreach (var ch in bucketName)
		{
			if (ch != '_' && ch != '.' && ch != '-' && ((ch < '0') || (ch > '9')) && ((ch < 'A') || (ch > 'Z')) && ((ch < 'a') || (ch > 'z')))
				return false;
		}

		// The checks rely on BucketNaming values being ordered from None up through Relaxed to the
		// stricter levels. None stops after the length and character checks, so "My_Bucket" is
		// accepted.
		if (rule <= BucketNaming.None)
			return true;
		//Name must start with alphanumeric char
		if (!Char.IsLetterOrDigit(bucketName[0]))
			return false;

		//Bucket name must be lowercase
		if (bucketName != bucketName.ToLower())
			return false;

		// Reached only for Relaxed and stricter rules, after the first-character and lowercase
		// checks. "My_Bucket" has already failed the lowercase check by this point.
		if (BUCKET_NAMING_RULE.IsMatch(bucketName))
			return false;


		// Relaxed stops here; stricter levels add the shorter length limit, the trailing '-' ban
		// and the three table substrings.
		if (rule <= BucketNaming.Relaxed)
			return true;

		//Strict naming conditions below

		if (bucketName.Contains(StringTable.Text101()))
			return false;

		//Bucket name is 3 to 63 chars long
		if (bucketName.Length < 3 || bucketName.Length > 63)
			return false;

		//It must not end in -
		if (bucketName[bucketName.Length - 1] == '-')
			return false;

		if (bucketName.Contains(StringTable.Text102()) || bucketName.Contains(StringTable.Text103()))
			return false;

		return true;
	}

	public bool IsValidXmlText(string value)
	{
		// Returns false as soon as a NUL character (value 0) appears. A null value throws when
		// enumerated, and an empty string returns true.
		foreach (char c in value)
		{
			var n = (int)c;
			if (n <= 0 || n > 0x10FFFF)
				return false;
		}
		return true;
	}

	public string EscapeXml(string value)
	{
		var sb = new StringBuilder();
		// Replaces the five XML special characters with table entries and passes other characters
		// through unchanged, except those caught by the check below. An empty input gives an empty
		// string.
		foreach (var ch in value)
		{
			var n = (int)ch;
			switch (ch)
			{
				case '&': sb.Append(StringTable.Text104()); break;
				case '"': sb.Append(StringTable.Text105()); break;
				case '\'': sb.Append(StringTable.Text106()); break;
				case '<': sb.Append(StringTable.Text107()); break;
				case '>': sb.Append(StringTable.Text108()); break;
				default:
					// Control characters below 32 other than tab (9), line feed (10) and carriage
					// return (13), and also the character 0xF7, are passed to
					// HttpHelper.EncodeChar.
					if ((n < 32 || n == 0xF7) && n != 9 && n != 10 && n != 13)
						sb.Append(HttpHelper.EncodeChar(ch));
					else
						sb.Append(ch);
					break;
			}
		}
		return sb.ToString();
	}

	public StorageResponse GetObject(string name)
	{
		// The name is used as a bucket name with path style and no key.
		return GetObject(RequestStyle.Default, name);
	}

	public StorageResponse FetchObject(string name)
	{
		// Sends the same request as GetObject(string).
		return GetObject(RequestStyle.Default, name);
	}

	#region OBJECT

	public void PutObjectWithMetadata(string bucket, string key, string contentType, string acl, DateTime expires, Stream stream, Action<StorageResponse> callback, RequestOptions options)
	{
		// Builds a policy document with an expiry in ISO 8601 and an array of single-field objects
		// for the bucket, the key, the ACL, a fixed table pair and the content type.
		XmlBuilder objPostHelper = new XmlBuilder();

		using (objPostHelper.OpenObject())
		{
			objPostHelper.WriteField(StringTable.Text109(), HttpHelper.ToIso8601(expires));
			objPostHelper.WriteName(StringTable.Text110());
			using (objPostHelper.OpenArray())
			{
				using (objPostHelper.OpenObject())
				{
					objPostHelper.WriteField(StringTable.Text111(), bucket);
				}
				using (objPostHelper.OpenObject())
				{
					objPostHelper.WriteField(StringTable.Text112(), key);
				}
				using (objPostHelper.OpenObject())
				{
					objPostHelper.WriteField(StringTable.Text113(), acl);
				}
				using (objPostHelper.OpenObject())
				{
					objPostHelper.WriteField(StringTable.Text114(), StringTable.Text115());
				}
				using (objPostHelper.OpenObject())
				{
					objPostHelper.WriteField(StringTable.Text116(), contentType);
				}
			}
		}

		// Replaces the client's endpoint with a bucket-specific URI before sending the form.
		base.SetEndpoint(new Uri(string.Format(StringTable.Text117(), bucket, AclConstants.DefaultAclKey)));

		// The policy is Base64-encoded from its UTF-8 text, and the signature is HMAC-SHA1 over
		// that Base64 string rather than over the raw policy.
		string postHelperJson = Convert.ToBase64String(Encoding.UTF8.GetBytes(objPostHelper.ToString()));
		string signature = Convert.ToBase64String(HttpHelper.HmacSha1(Encoding.UTF8, iSecretAccessKey, postHelperJson));

		var postData = new HeaderMap();
		MemoryStream body = new MemoryStream();
		// The form repeats the policy's key, ACL, content type and fixed pair, then adds the
		// access key ID, the encoded policy and the signature. The file part is written last; the
		// bucket appears only in the endpoint.
		using (MultipartWriter postHelper = new MultipartWriter(new BinaryWriter(body), postData))
		{
			postHelper.WriteField(StringTable.Text112(), key);
			postHelper.WriteField(StringTable.Text113(), acl);
			postHelper.WriteField(StringTable.Text116(), contentType);
			postHelper.WriteField(StringTable.Text114(), StringTable.Text115());
			postHelper.WriteField(StringTable.Text91(), AccessKeyId);
			postHelper.WriteField(StringTable.Text118(), postHelperJson);
			postHelper.WriteField(StringTable.Text93(), signature);
			postHelper.WriteFile(StringTable.Text119(), StringTable.Text120(), contentType, stream);
		}
		// Rewinds the finished form so it is sent from its first byte.
		body.Position = 0;

		// The send is handed to the base class with the callback; no StorageResponse is returned
		// here.
		base.Send(RequestFactory.Create(StringTable.Text121(), postData, body, options), callback);
	}

	public void CreatePresignedUrl(string bucket, string key, Action<StorageResponse> callback, RequestOptions options)
	{
		// The URL expires 30 minutes after the current local time; BuildSignedQueryString converts
		// that time to UTC.
		TimeSpan expiresIn = TimeSpan.FromMinutes(30);

		base.SetEndpoint(new Uri(string.Format(StringTable.Text117(), bucket, AclConstants.DefaultAclKey)));

		string uri = BuildSignedQueryString(RequestStyle.VirtualHosted, RequestMethods.aIV, bucket, key, DateTime.Now.Add(expiresIn));

		// Drops as many leading characters as the endpoint string has, leaving the part of the
		// signed URL that follows it.
		string requestUri = uri.Substring(base.Endpoint.ToString().Length);

		base.Send(ResponseLoader.Create(requestUri, options), callback);
	}

	#endregion OBJECT

	/// <summary>
	/// The overload chain fills in defaults step by step: no body stream, no extra headers,
	/// processResponse true, then a stream getter with retryWithStream false.
	/// </summary>
	private StorageResponse SendRequest(RequestStyle style, string method, string bucketName, string key, string subResource, RequestOptions options)
	{
		return SendRequest(style, method, bucketName, key, subResource, (Stream)null, options);
	}

	private StorageResponse SendRequest(RequestStyle style, string method, string bucketName, string key, string subResource, Stream stream, RequestOptions options)
	{
		return SendRequest(style, method, bucketName, key, subResource, null, stream, true, options);
	}

	private StorageResponse SendRequest(RequestStyle style, string method, string bucketName, string key, string subResource, HeaderMap headers, Stream stream, bool processResponse, RequestOptions options)
	{
		// The getter returns the same stream instance every time it is called. With
		// retryWithStream false, ExecuteRequest resends only requests that have no body.
		return SendRequest(style, method, bucketName, key, subResource, headers, () => stream, false, processResponse, options);
	}

	private StorageResponse SendRequest(RequestStyle style, string method, string bucketName, string key, string subResource, HeaderMap headers, Func<Stream> streamGetter, bool retryWithStream, bool processResponse, RequestOptions options)
	{
		// A new IStorageOptions from the factory bounds the Forbidden retries of this request.
		return ExecuteRequest(iOptionsFactory(), style, method, bucketName, key, subResource, headers, streamGetter, retryWithStream, processResponse, options);
	}

	public StorageResponse ExecuteRequest(IStorageOptions storageOptions, RequestStyle style, string method, string bucketName, string key, string subResource, HeaderMap headers, Func<Stream> streamGetter, bool retryWithStream, bool processResponse, RequestOptions options)
	{
		// When the client's host equals AclConstants.DefaultAclKey, that value becomes the host
		// header and any request naming a bucket is forced to path style.
		string host = AclConstants.DefaultAclKey;
		if (iHost == AclConstants.DefaultAclKey)
		{
			if (bucketName != null)
			{
				style = RequestStyle.Default;
			}
		}
		else
		{
			host = iHost;
		}

		string resource = BuildCanonicalPath(bucketName, key, subResource, style);
		// The context keeps the style, the endpoint path without its leading '/', the bucket, the
		// key and the sub-resource. SignRequest later reads the style, the signed resource and the
		// bucket from it.
		RequestContext context = new RequestContext(style, base.Endpoint.AbsolutePath.TrimStart('/'), bucketName, key, subResource);

		headers = headers ?? new HeaderMap();
		headers[HeaderNames.aiK] = host;
		// When FeatureFlags.a() returns true and the caller supplied no aiH header, it is set to
		// DefaultValues.agH.
		if (FeatureFlags.a() && !headers.ContainsKey(HeaderNames.aiH))
		{
			headers[HeaderNames.aiH] = DefaultValues.agH;
		}

		// The stream is fetched once per attempt, including each recursive retry.
		Stream stream = streamGetter();
		// The handler receives a separate IStorageOptions from the factory, not storageOptions.
		ResponseHandler handler = ResponseHandler.CreateSigned(method, resource, headers, stream, options, iOptionsFactory());
		handler.SetContext(context);
		handler.SetProcessResponse(processResponse);

		Uri requestUri = null;
		if (headers.ContainsKey(HeaderNames.aiK))
		{
			// The port is appended only when the host value lacks the table separator. For
			// example, http on port 8080 gets the port, while http on 80 or https on 443 does not.
			if (!headers[HeaderNames.aiK].Contains(StringTable.Text122()))
			{
				if (!iIsHttps && base.Endpoint.Port != 80)
				{
					headers[HeaderNames.aiK] = headers[HeaderNames.aiK] + StringTable.Text122() + base.Endpoint.Port.ToString();
				}
				else if (iIsHttps && base.Endpoint.Port != 443)
				{
					headers[HeaderNames.aiK] = headers[HeaderNames.aiK] + StringTable.Text122() + base.Endpoint.Port.ToString();
				}
			}
			// The request URI joins a scheme prefix chosen by iIsHttps, the final host header and
			// the endpoint's path and query.
			requestUri = new Uri((iIsHttps ? StringTable.Text123() : StringTable.Text82()) + headers[HeaderNames.aiK] + base.Endpoint.PathAndQuery);
		}

		StorageResponse response = base.Send(handler, requestUri, (Action<StorageResponse>)null);
		// On that failure status, and only while the options allow another attempt, the server
		// time is read from the error body. iClockSkew is reset from it and the whole request is
		// sent again. storageOptions.PrepareRetry() is called before recursing, so the retries are bounded by
		// what the options permit.
		if (response != null && response.Status.Equals(Status.Forbidden) && storageOptions.CanRetry())
		{
			// The retry is skipped when a body stream exists and retryWithStream is false, which
			// holds for every call made through the SendRequest overloads. The recursion reuses
			// the headers, whose host value already contains any port added above.
			if (stream == null || retryWithStream)
			{
				string responseBody = response.Content;
				Match match = Regex.Match(responseBody, StringTable.Text124(), RegexOptions.Singleline);
				if (match.Success)
				{
					string serverTime = match.Groups[1].Value;
					iClockSkew = DateTime.Parse(serverTime) - DateTime.Now;
					storageOptions.PrepareRetry();
					return ExecuteRequest(storageOptions, style, method, bucketName, key, subResource, headers, streamGetter, retryWithStream, processResponse, options);
				}
			}
		}
		return response;
	}

	/// <summary>
	/// Compute the resource path of a request
	/// </summary>
	/// <param name="bucket"></param>
	/// <param name="key"></param>
	/// <param name="subResource"></param>
	/// <param name="style"></param>
	/// <returns></returns>
	public static string BuildCanonicalPath(string bucket, string key, string subResource, RequestStyle style)
	{
		return BuildCanonicalPath(bucket, key, subResource, style, false);
	}

	/// <summary>
	/// Path style gives bucket, '/' and the escaped key; virtual-hosted style gives only the
	/// escaped key, since the bucket is in the host. A non-null sub-resource is added after the
	/// table separator. With all parts null the result is empty.
	/// </summary>
	public static string BuildCanonicalPath(string bucket, string key, string subResource, RequestStyle style, bool isForSigning)
	{
		//Construct an url
		StringBuilder uri = new StringBuilder();

		//First add bucket to Uri for Path style requests
		if (style == RequestStyle.Default)
		{
			uri.Append(bucket);
		}

		//Now add key
		if (key != null)
		{
			//Separate bucket from key when using path style requests
			if (style == RequestStyle.Default)
			{
				uri.Append('/');
			}
			uri.Append(HttpHelper.EscapePath(key));
		}

		//Append sub-resource as needed
		if (subResource != null)
			uri.Append(StringTable.Text53() + subResource);

		//Return resource
		return uri.ToString();
	}
	/// <summary>
	/// Starts with the method and a table separator. Headers are kept only if they are aih, aiH or
	/// aiG, or carry the Text24 prefix, or pass the HttpHelper.AreEqual check against the two copy
	/// header names. Prefixed headers are stored in lowercase.
	/// </summary>
	private static string BuildStringToSign(RequestStyle style, string method, string resource, HeaderMap headers, string iDate)
	{
		StringBuilder canonicalString = new StringBuilder();
		canonicalString.Append(method);
		canonicalString.Append(StringTable.Text125());
		HeaderMap headersMap = new HeaderMap();
		if (headers != null)
		{
			foreach (string header in headers.Keys)
			{
				if (!header.Equals(HeaderNames.aih, StringComparison.InvariantCultureIgnoreCase) &&
					!header.Equals(HeaderNames.aiH, StringComparison.InvariantCultureIgnoreCase) &&
					!header.Equals(HeaderNames.aiG, StringComparison.InvariantCultureIgnoreCase) &&
					!header.ToLowerInvariant().StartsWith(StringTable.Text24()))
				{
					if (!HttpHelper.AreEqual(header.ToLowerInvariant(), new object[] { AclConstants.ResourceHeaderNames.BucketVersioningKey, AclConstants.ResourceHeaderNames.BucketWebsiteKey }))
						continue;
				}
				if (header.ToLowerInvariant().StartsWith(StringTable.Text24()))
					headersMap[header.ToLowerInvariant()] = headers[header];
				else
					headersMap[header] = headers[header];
			}
		}

		// When BucketLoggingKey is present the date slot is emptied. A non-null iDate, as from
		// BuildSignedQueryString, then overrides it.
		if (headersMap.ContainsKey(AclConstants.ResourceHeaderNames.BucketLoggingKey))
		{
			headersMap[HeaderNames.aih.ToLower()] = string.Empty;
		}
		if (iDate != null)
		{
			headersMap[HeaderNames.aih.ToLower()] = iDate;
		}

		// aiH and aiG always get a slot, empty if absent, so the string to sign has a fixed line
		// for each.
		foreach (var s in new[] { HeaderNames.aiH, HeaderNames.aiG })
		{
			if (!headersMap.ContainsKey(s))
			{
				headersMap[s] = string.Empty;
			}
		}

		Comparison<string> comparer = (string l, string r) => String.Compare(l, r, StringComparison.Ordinal);
		// Keys are sorted ordinally, so the order does not depend on culture. Keys starting with
		// BucketAclKey are written as lowercase name, separator and trimmed value; every other key
		// contributes only its value.
		foreach (string key in HttpHelper.Sort<string>(headersMap.Keys, comparer))
		{
			if (CaseInsensitiveComparer.StartsWith(key, AclConstants.ResourceHeaderNames.BucketAclKey, StringComparison.InvariantCultureIgnoreCase))
			{
				canonicalString.Append(key.ToLower());
				canonicalString.Append(StringTable.Text122());
				canonicalString.Append(headersMap[key].Trim());
			}
			else
			{
				canonicalString.Append(headersMap[key]);
			}
			canonicalString.Append(StringTable.Text125());
		}

		Converter<string, string> converter = (string x) => x.Replace(StringTable.Text136(), StringTable.Text137());

		// Add the resource
		int separatorIndex = resource.IndexOf('?');
		if (separatorIndex == -1)
		{
			canonicalString.Append(StringTable.Text47() + converter(resource));
		}
		else
		{
			canonicalString.Append(StringTable.Text47() + converter(resource.Substring(0, separatorIndex)));
		}

		// A virtual-hosted resource without a Text47 character gets one appended, so an empty key
		// still signs a root path.
		if (style == RequestStyle.VirtualHosted && !resource.Contains(StringTable.Text47()))
		{
			canonicalString.Append(StringTable.Text47());
		}

		//See if sub-resource is specified
		var m = FormatResourceRegex.Match(resource);
		if (m.Success)
		{
			// For the version parameter the whole query of the resource is signed. Any other
			// recognised sub-resource adds only its own name after the separator.
			if (m.Groups[1].Value == RequestParameters.VersionIdParameter)
			{
				var uriString = new Uri(StringTable.Text126() + resource);
				canonicalString.Append(uriString.Query);
			}
			else
			{
				canonicalString.Append(StringTable.Text53() + m.Groups[1].Value);
			}
		}
		return canonicalString.ToString();
	}
	/// <summary>
	/// Signs a ready HttpWebRequest using the RequestContext that ExecuteRequest attached to the
	/// handler.
	/// </summary>
	public override void SignRequest(HttpWebRequest req, ResponseHandler fnx)
	{
		RequestContext objArgs = (RequestContext)fnx.GetContext();
		RequestStyle style = objArgs.GetStyle();
		DateTime curDateTime = DateTime.Now;
		HttpHelper.ToHttpDate(curDateTime.Add(iClockSkew));

		string resource = objArgs.GetSignedResource();
		// collect the headers
		HeaderMap headers = new HeaderMap();

		// Copy the request headers to the authentication headers
		foreach (string key in req.Headers.AllKeys)
		{
			// BucketLoggingKey is excluded by a case-sensitive comparison and aih by a
			// case-insensitive one. The date is added back below from the clock-skew-adjusted
			// time.
			if (string.Compare(key, AclConstants.ResourceHeaderNames.BucketLoggingKey) != 0 &&
				string.Compare(key, HeaderNames.aih, true) != 0)
			{
				headers[key] = req.Headers[key];
			}
		}

		if (req.ContentType != null)
		{
			headers[HeaderNames.aiH] = req.ContentType;
		}

		// The date is UTC now plus iClockSkew, formatted with a table pattern in the invariant
		// culture, so it matches the server clock learned from a Forbidden reply.
		DateTime dtUTCDateTimeOffset = DateTime.UtcNow.Add(iClockSkew);
		string iDate = dtUTCDateTimeOffset.ToString(StringTable.Text127(), CultureInfo.InvariantCulture);
		Type tpObject = req.Headers.GetType();
		// A non-public instance method of the header collection's type is found by name through
		// reflection and invoked to store the date on the request. If no such method is found,
		// Invoke throws a NullReferenceException.
		MethodInfo fieldInfoProperty = tpObject.GetMethod(StringTable.Text128(), BindingFlags.Instance | BindingFlags.NonPublic);
		fieldInfoProperty.Invoke(req.Headers, new object[] { StringTable.Text129(), iDate });
		// Set the current date
		headers[HeaderNames.aih] = iDate;

		// Calculate the signature
		string canonicalString = BuildStringToSign(style, req.Method, resource, headers, null);
		string signature;
		if (UsePathStyle)
		{
			try
			{
				SecurityGateway gateway;

				if (string.IsNullOrEmpty(CustomPath))
					gateway = new SecurityGateway();
				else
					gateway = new SecurityGateway(CustomPath);

				// The gateway returns the signature and, through the out parameter, replaces
				// iAccessKeyID, which the authorization header below then uses.
				signature = gateway.GetResourceString(DefaultRegion, ClientIdentity, ProxyHost, canonicalString, objArgs.GetBucket(), out iAccessKeyID);
				// A signature equal to the table string Text130 is logged and turned into
				// SecurityGateway403Exception. That exception is rethrown without a second log,
				// while any other failure is logged and rethrown.
				if (string.Compare(signature, StringTable.Text130(), false) == 0)
				{
					ErrorLogger.Error(StringTable.Text131());
					throw new SecurityGateway403Exception();
				}
			}
			catch (SecurityGateway403Exception)
			{
				throw;
			}
			catch (Exception ex)
			{
				ErrorLogger.Error(StringTable.Text132(), ex);
				throw;
			}
		}
		else
		{
			signature = Convert.ToBase64String(HttpHelper.HmacSha1(Encoding.UTF8, iSecretAccessKey, canonicalString));
		}
		// The authorization header is built from the key ID and the signature through a table
		// format.
		req.Headers[HeaderNames.aic] = string.Format(StringTable.Text133(), iAccessKeyID, signature);

		// Setup the additional defaults
		req.Accept = StringTable.Text134();
		req.KeepAlive = false;
	}

	private static IStorageOptions CreateDefaultOptions()
	{
		// Reads retry attempts and interval from AppConfiguration on every call.
		return new DefaultStorageOptions(AppConfiguration.Instance.Options.GeneralOptions.RetryAttempts, AppConfiguration.Instance.Options.GeneralOptions.RetryInterval);
	}

	private static class RequestParameters
	{
		/// <summary>
		/// Sub-resource and parameter names; SubResources lists all seven and feeds
		/// FormatResourceRegex.
		/// </summary>
		public static readonly string AclSubResource = StringTable.Text113();
		public static readonly string ObjectSubResource = StringTable.Text142();
		public static readonly string BucketSubResource = StringTable.Text143();
		public static readonly string VersioningSubResource = StringTable.Text95();
		public static readonly string BucketConfigSubResource = StringTable.Text145();
		public static readonly string ReservedSubResource = StringTable.Text146();
		public static readonly string VersionIdParameter = StringTable.Text147();
		public static readonly string[] SubResources = new string[] {
			AclSubResource, ObjectSubResource, BucketSubResource, VersioningSubResource, BucketConfigSubResource, ReservedSubResource, VersionIdParameter
		};
	}

	// AclStorage's names for the requests above.
	public StorageResponse HeadBucket(string bucketName) { return SendHead(bucketName); }

	public StorageResponse ListVersions(RequestStyle style, string bucketName, HeaderMap query, RequestOptions options) { return GetBucketVersions(style, bucketName, query, options); }

	public StorageResponse ListObjects(RequestStyle style, string bucketName, HeaderMap query, RequestOptions options) { return GetBucket(style, bucketName, query, options); }

	/// <summary>
	/// Sends the same request as GetObject with a version ID, using RequestMethods.aIv.
	/// </summary>
	public StorageResponse GetObjectHead(RequestStyle style, string bucketName, string key, string versionId) { return GetObject(style, bucketName, key, versionId); }

	public StorageResponse GetObjectStream(RequestStyle style, string bucketName, string key, string versionId, bool processResponse, RequestOptions options) { return DownloadObject(style, bucketName, key, versionId, processResponse, options); }

	public StorageResponse GetAcl(RequestStyle style, string bucketName, string key) { return GetObjectAcl(style, bucketName, key); }

	public StorageResponse SetAcl(RequestStyle style, string bucketName, Stream acl) { return SetBucketAcl(style, bucketName, acl); }

	public StorageResponse SetAcl(RequestStyle style, string bucketName, string key, Stream acl) { return SetObjectAcl(style, bucketName, key, acl); }
}
