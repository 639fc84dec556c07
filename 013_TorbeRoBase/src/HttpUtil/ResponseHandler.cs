using System;
using System.IO;
using System.Threading;

namespace TorbeRo.Base.HttpUtil
{
    /// <summary>
    /// One request to send: method, resource (the path after the endpoint, with its query),
    /// headers, body, the caller's options and the storage options. SetContext keeps the caller's
    /// context and GetContext gives it back; SetProcessResponse tells whether the answer's body is read at once
    /// (true, the default) or left open as a stream for the caller.
    /// </summary>
    public class ResponseHandler
    {
        private readonly string method;
        private readonly string resource;
        private readonly HeaderMap headers;
        private readonly Stream body;
        private readonly RequestOptions options;
        private readonly IStorageOptions storageOptions;
        private readonly bool signed;
        private object context;
        private bool processResponse = true;

        internal ResponseHandler(string method, string resource, HeaderMap headers, Stream body, RequestOptions options, IStorageOptions storageOptions, bool signed)
        {
            this.method = method;
            this.resource = resource ?? string.Empty;
            this.headers = headers ?? new HeaderMap();
            this.body = body;
            this.options = options;
            this.storageOptions = storageOptions;
            this.signed = signed;
        }

        /// <summary>A request that the client signs before it is sent.</summary>
        public static ResponseHandler CreateSigned(string method, string resource, HeaderMap headers, Stream body, RequestOptions options, IStorageOptions storageOptions)
        {
            return new ResponseHandler(method, resource, headers, body, options, storageOptions, true);
        }

        public void SetContext(object requestContext)
        {
            context = requestContext;
        }

        public object GetContext()
        {
            return context;
        }

        public void SetProcessResponse(bool readBody)
        {
            processResponse = readBody;
        }

        public string Method { get { return method; } }
        public string Resource { get { return resource; } }
        public HeaderMap Headers { get { return headers; } }
        public Stream Body { get { return body; } }
        public RequestOptions Options { get { return options; } }
        public IStorageOptions StorageOptions { get { return storageOptions; } }
        public bool IsSigned { get { return signed; } }
        public bool ProcessResponse { get { return processResponse; } }
    }

    /// <summary>Requests that carry their own signature (a form upload with a signed policy).</summary>
    public static class RequestFactory
    {
        /// <summary>A request to the endpoint itself, with the given headers and body.</summary>
        public static ResponseHandler Create(string method, HeaderMap headers, Stream body, RequestOptions options)
        {
            return new ResponseHandler(method, string.Empty, headers, body, options, null, false);
        }
    }

    /// <summary>Reads a presigned address: a plain GET of a resource whose query holds the signature.</summary>
    public static class ResponseLoader
    {
        public static ResponseHandler Create(string resource, RequestOptions options)
        {
            return new ResponseHandler("GET", resource, null, null, options, null, false);
        }
    }

    /// <summary>How often a failed request may be sent again: CanRetry tells whether once more is allowed, PrepareRetry counts it.</summary>
    public interface IStorageOptions
    {
        bool CanRetry();

        void PrepareRetry();
    }

    /// <summary>
    /// A request may be tried again up to retryAttempts times, waiting retryInterval milliseconds
    /// before each new try.
    /// </summary>
    public class DefaultStorageOptions : IStorageOptions
    {
        private readonly int retryAttempts;
        private readonly int retryInterval;
        private int retries;

        public DefaultStorageOptions(int retryAttempts, int retryInterval)
        {
            this.retryAttempts = retryAttempts;
            this.retryInterval = retryInterval;
        }

        public bool CanRetry()
        {
            return retries < retryAttempts;
        }

        public void PrepareRetry()
        {
            retries++;
            if (retryInterval > 0)
                Thread.Sleep(retryInterval);
        }
    }

    /// <summary>
    /// Where a request goes: its addressing style, the endpoint's base path, bucket, key and
    /// sub-resource. GetStyle is the style; GetSignedResource is the resource as it is signed (base path, bucket, key and
    /// sub-resource, whatever the style); GetBucket is the bucket.
    /// </summary>
    public class RequestContext
    {
        private readonly RequestStyle style;
        private readonly string basePath;
        private readonly string bucket;
        private readonly string key;
        private readonly string subResource;

        public RequestContext(RequestStyle style, string basePath, string bucket, string key, string subResource)
        {
            this.style = style;
            this.basePath = basePath ?? string.Empty;
            this.bucket = bucket;
            this.key = key;
            this.subResource = subResource;
        }

        public RequestStyle GetStyle()
        {
            return style;
        }

        public string GetSignedResource()
        {
            string resource = basePath;
            if (bucket != null)
                resource += bucket;
            if (key != null)
                resource += "/" + EscapePath(key);
            if (subResource != null)
                resource += "?" + subResource;
            return resource;
        }

        public string GetBucket()
        {
            return bucket;
        }

        private static string EscapePath(string path)
        {
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length; i++)
                parts[i] = Uri.EscapeDataString(parts[i]);
            return string.Join("/", parts);
        }
    }
}
