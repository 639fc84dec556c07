using System;
using System.IO;
using System.Net;
using TorbeRo.Base.Exceptions;

namespace TorbeRo.Base.HttpUtil
{
    /// <summary>
    /// Sends the requests of a storage client to its endpoint over HTTP and gives back the
    /// server's answer. A subclass signs each request (<see cref="SignRequest"/>); requests made by
    /// <see cref="RequestFactory"/> or <see cref="ResponseLoader"/> carry their own signature and are
    /// sent as they are. Redirects are returned, not followed. Endpoint and SetEndpoint read and change the
    /// endpoint; Send(handler, …) sends.
    /// </summary>
    public abstract class StorageClientBase
    {
        private const int BufferSize = 65536;

        private Uri endpoint;

        protected StorageClientBase(Uri endpoint)
        {
            this.endpoint = endpoint;
        }

        public Uri Endpoint
        {
            get { return endpoint; }
        }

        protected void SetEndpoint(Uri newEndpoint)
        {
            endpoint = newEndpoint;
        }

        /// <summary>Adds the authentication of one request, just before it is sent.</summary>
        public abstract void SignRequest(HttpWebRequest req, ResponseHandler handler);

        /// <summary>Sends to the endpoint, then passes the answer to the callback (when given).</summary>
        protected void Send(ResponseHandler handler, Action<StorageResponse> callback)
        {
            Send(handler, null, callback);
        }

        /// <summary>
        /// Sends to requestUri (the endpoint when null) followed by the handler's resource, and
        /// returns the answer, also passing it to the callback when one is given. A connection that
        /// fails before any answer is tried again as long as the handler's storage options allow.
        /// </summary>
        protected StorageResponse Send(ResponseHandler handler, Uri requestUri, Action<StorageResponse> callback)
        {
            Uri target = new Uri((requestUri ?? endpoint).ToString() + handler.Resource);
            long bodyStart = handler.Body != null && handler.Body.CanSeek ? handler.Body.Position : 0L;
            StorageResponse response;
            while (true)
            {
                try
                {
                    response = Send(handler, target);
                    break;
                }
                catch (WebException ex)
                {
                    bool replayable = handler.Body == null || handler.Body.CanSeek;
                    if (ex.Status == WebExceptionStatus.RequestCanceled || !replayable
                        || handler.StorageOptions == null || !handler.StorageOptions.CanRetry())
                    {
                        Exception translated = Translate(ex);
                        if (translated == ex)
                            throw;
                        throw translated;
                    }
                    handler.StorageOptions.PrepareRetry();
                    if (handler.Body != null)
                        handler.Body.Position = bodyStart;
                }
            }
            if (callback != null)
                callback(response);
            return response;
        }

        private StorageResponse Send(ResponseHandler handler, Uri target)
        {
            RequestOptions options = handler.Options;
            if (options != null && options.IsCancelled)
                throw new RequestAbortedException(WebExceptionStatus.RequestCanceled.ToString());

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(target);
            req.Method = handler.Method;
            req.AllowAutoRedirect = false;
            Stream body = handler.Body;
            bool lengthSet = false;
            foreach (var pair in handler.Headers)
                lengthSet |= SetHeader(req, pair.Key, pair.Value);
            if (!lengthSet && body != null && body.CanSeek)
                req.ContentLength = body.Length - body.Position;
            else if (!lengthSet && body == null && (req.Method == "PUT" || req.Method == "POST"))
                req.ContentLength = 0;
            else if (!lengthSet && body != null)
                req.SendChunked = true;

            if (handler.IsSigned)
                SignRequest(req, handler);

            if (options != null)
                options.AddCancelHandler(delegate { req.Abort(); });

            if (body != null)
            {
                if (options != null && req.ContentLength > 0)
                    options.Total = req.ContentLength;
                using (Stream output = req.GetRequestStream())
                {
                    byte[] buffer = new byte[BufferSize];
                    long written = 0;
                    int read;
                    while ((read = body.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        written += read;
                        if (options != null)
                            options.ReportProgress(written);
                    }
                }
            }

            HttpWebResponse resp;
            try
            {
                resp = (HttpWebResponse)req.GetResponse();
            }
            catch (WebException ex)
            {
                resp = ex.Response as HttpWebResponse;
                if (resp == null)
                    throw;
            }

            HeaderMap headers = new HeaderMap();
            foreach (string name in resp.Headers.AllKeys)
                headers[name] = resp.Headers[name];
            Status status = Status.FromCode((int)resp.StatusCode, resp.StatusDescription);
            Stream stream = resp.GetResponseStream();
            if (handler.ProcessResponse)
            {
                MemoryStream copy = new MemoryStream();
                using (resp)
                {
                    if (stream != null)
                        stream.CopyTo(copy);
                }
                copy.Position = 0;
                stream = copy;
            }
            return new StorageResponse(status, headers, stream);
        }

        /// <summary>Puts one header on the request; true when it is the body length.</summary>
        private static bool SetHeader(HttpWebRequest req, string name, string value)
        {
            if (value == null)
                return false;
            switch (name.ToLowerInvariant())
            {
                case "host":
                    req.Host = value;
                    return false;
                case "content-type":
                    req.ContentType = value;
                    return false;
                case "content-length":
                    req.ContentLength = long.Parse(value);
                    return true;
                case "accept":
                    req.Accept = value;
                    return false;
                case "user-agent":
                    req.UserAgent = value;
                    return false;
                case "referer":
                    req.Referer = value;
                    return false;
                case "expect":
                    req.Expect = value;
                    return false;
                case "date":
                    // set by the signing, from the clock it signs with
                    return false;
                default:
                    req.Headers[name] = value;
                    return false;
            }
        }

        private static Exception Translate(WebException ex)
        {
            if (ex.Status == WebExceptionStatus.RequestCanceled)
                return new RequestAbortedException(ex.Message, ex);
            if (ex.Status == WebExceptionStatus.Timeout)
                return new RequestTimeoutException(ex.Message, ex);
            return ex;
        }
    }
}
