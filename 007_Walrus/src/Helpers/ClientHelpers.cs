using System;
using System.IO;
using TorbeRo.Base;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Chunks;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.WalrusClient.Walrus;

/// <summary>
/// The Walrus client's log, over the product's log4net logger. Warning is Warn.
/// </summary>
public static class ErrorLogger
{
    private static readonly TordaFenLogger log = TordaFenLogger.GetLogger("TorbeRo.WalrusClient");

    public static void Trace(string format, params object[] args) { log.DebugFormat(format, args); }

    public static void Debug(object message) { log.Debug(message); }

    public static void Debug(string format, params object[] args) { log.DebugFormat(format, args); }

    public static void Info(object message) { log.Info(message); }

    public static void Info(string format, params object[] args) { log.InfoFormat(format, args); }

    public static void Warn(object message) { log.Warn(message); }

    public static void Warning(string format, params object[] args) { log.WarnFormat(format, args); }

    public static void Error(object message) { log.Error(message); }

    public static void Error(object message, Exception exception) { log.Error(message, exception); }

    public static void Error(string message, Exception exception) { log.Error(message, exception); }

    public static void Error(string format, params object[] args) { log.ErrorFormat(format, args); }
}

/// <summary>
/// HTTP header names the client sends and reads. EncryptionHeader is the encoding mark of stored
/// data (Content-Encoding). aiK, aiH, aih, aiG, aic and aiI are hidden strings: each is its own name.
/// </summary>
public static class HeaderNames
{
    public static readonly string Date = "Date";
    public static readonly string ContentMd5 = "Content-MD5";
    public static readonly string ETag = "ETag";
    public static readonly string ContentLength = "Content-Length";
    public static readonly string ContentEncoding = "Content-Encoding";
    public static readonly string EncryptionHeader = ContentEncoding;
    public static readonly string LastModified = "Last-Modified";
    public static readonly string Location = "Location";
    public static readonly string Server = "Server";
    public static readonly string Connection = "Connection";
    public static readonly string RequestId = "x-amz-request-id";

    public static readonly string aiK = "aiK";
    public static readonly string aiH = "aiH";
    public static readonly string aih = "aih";
    public static readonly string aiG = "aiG";
    public static readonly string aic = "aic";
    public static readonly string aiI = "aiI";
}

/// <summary>HTTP methods (hidden strings: each is its own name). Validate checks that a method is one of them.</summary>
public static class RequestMethods
{
    public static readonly string aIV = "aIV";
    public static readonly string aIW = "aIW";
    public static readonly string aIw = "aIw";
    public static readonly string aIv = "aIv";

    public static void Validate(string method)
    {
        if (method != aIV && method != aIW && method != aIw && method != aIv)
            throw new ArgumentException(method, "method");
    }
}

/// <summary>agH: the Content-Type of stored data when the caller gives none (a hidden string: its own name).</summary>
public static class DefaultValues
{
    public static readonly string agH = "agH";
}

/// <summary>
/// The location constraint of each datacenter: GetLocationConstraint gives the one a new bucket is created with, Parse
/// reads the one the server reports (none is US), GetDisplayName the text shown for it.
/// </summary>
public static class RegionNames
{
    public static string GetLocationConstraint(Datacenter datacenter)
    {
        switch (datacenter)
        {
            case Datacenter.EU: return "EU";
            case Datacenter.US_WEST_1: return "us-west-1";
            case Datacenter.US: return string.Empty;
            default: return datacenter.ToString();
        }
    }

    public static Datacenter Parse(string location)
    {
        if (string.IsNullOrEmpty(location))
            return Datacenter.US;
        foreach (Datacenter datacenter in new[] { Datacenter.US, Datacenter.EU, Datacenter.US_WEST_1 })
        {
            if (string.Equals(GetLocationConstraint(datacenter), location, StringComparison.OrdinalIgnoreCase))
                return datacenter;
        }
        return Datacenter.Unknown;
    }

    public static string GetDisplayName(Datacenter datacenter)
    {
        return datacenter.ToString();
    }
}

/// <summary>
/// Makes the store client of an account: its key, secret and endpoint (ServicePoint, http or https
/// by UseSSL); buckets in the path unless the account asks for virtual hosts. An external bucket
/// (one shared by another account) is always addressed in the path. Chunking, compression,
/// encryption and Content-MD5 follow the client options. CreateStorage, GetClient and Get are
/// CreateClient under their other names; BuildUrl is GetUrl.
/// </summary>
public static class ClientFactory
{
    public static AclStorage CreateClient(Settings settings)
    {
        return CreateClient(settings, false);
    }

    public static AclStorage CreateClient(Settings settings, bool external)
    {
        S3SettingsBase account = (S3SettingsBase)settings;
        AdvancedOptions advanced = AppConfiguration.GetInstance().GetOptions().AdvancedOptions;
        StorageClient requestFactory = new StorageClient(account.AWSKey, account.AWSSecret, account.ServicePoint, account.UseSSL);
        RequestStyle style = external || account.UsePathStyle ? RequestStyle.PathStyle : RequestStyle.VirtualHostStyle;
        ChunkSettings chunks = new ChunkSettings();
        chunks.UseChunks = advanced.UseChunks;
        chunks.SizeKbytes = advanced.ChunkSizeKB;
        return new AclStorage(requestFactory, style, chunks, advanced.EncryptionSettings, settings.UseCompression,
            AppConfiguration.GetInstance().GetOptions().GeneralOptions.CheckFileConsistency);
    }

    public static AclStorage CreateStorage(Settings settings) { return CreateClient(settings, false); }

    public static AclStorage CreateStorage(Settings settings, bool external) { return CreateClient(settings, external); }

    public static AclStorage GetClient(Settings settings) { return CreateClient(settings, false); }

    public static AclStorage GetClient(Settings settings, bool external) { return CreateClient(settings, external); }

    public static AclStorage Get(Settings settings) { return CreateClient(settings, false); }

    /// <summary>
    /// The address of an object: signed until expires when an expiry is given, else plain. referer
    /// is the caller's note for the link; the signature does not cover it.
    /// </summary>
    public static string GetUrl(Settings settings, string bucketName, string key, string referer, UrlType urlType, DateTime? expires)
    {
        S3SettingsBase account = (S3SettingsBase)settings;
        AclStorage client = CreateClient(settings);
        if (expires.HasValue)
            return client.CreatePresignedUrl(client.Style, bucketName, key, referer, expires.Value - DateTime.Now);
        bool secure = account.UseSSL || urlType == UrlType.Secure;
        return (secure ? Uri.UriSchemeHttps : Uri.UriSchemeHttp) + Uri.SchemeDelimiter + account.ServicePoint.TrimEnd('/') + "/"
            + StorageClient.BuildCanonicalPath(bucketName, key, null, RequestStyle.PathStyle);
    }

    public static string BuildUrl(Settings settings, string bucketName, string key, string referer, UrlType urlType, DateTime? expires)
    {
        return GetUrl(settings, bucketName, key, referer, urlType, expires);
    }
}
