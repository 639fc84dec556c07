using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace TorbeRo.Base.Exceptions
{
    /// <summary>
    /// A failed storage request or a malformed storage response; <see cref="RequestId"/> is the
    /// server's request id when it sent one. A, Create and CreateException format a message.
    /// </summary>
    [Serializable]
    public class ClientLibException : Exception
    {
        public ClientLibException() { }
        public ClientLibException(string message) : base(message) { }
        public ClientLibException(string message, string requestId) : base(message) { RequestId = requestId; }
        public ClientLibException(string message, Exception innerException) : base(message, innerException) { }
        protected ClientLibException(SerializationInfo info, StreamingContext context) : base(info, context) { RequestId = info.GetString("RequestId"); }

        public string RequestId { get; private set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("RequestId", RequestId);
        }

        public static ClientLibException Create(string format, params object[] args)
        {
            return new ClientLibException(args == null || args.Length == 0 ? format : string.Format(CultureInfo.CurrentCulture, format, args));
        }

        public static ClientLibException CreateException(string format, params object[] args) { return Create(format, args); }
    }

    /// <summary>HTTP 403 Forbidden from storage.</summary>
    [Serializable]
    public class Status403Exception : ClientLibException
    {
        public Status403Exception() { }
        public Status403Exception(string message) : base(message) { }
        public Status403Exception(string message, string requestId) : base(message, requestId) { }
        public Status403Exception(string message, Exception innerException) : base(message, innerException) { }
        protected Status403Exception(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>HTTP 404 Not Found from storage.</summary>
    [Serializable]
    public class Status404Exception : ClientLibException
    {
        public Status404Exception() { }
        public Status404Exception(string message) : base(message) { }
        public Status404Exception(string message, string requestId) : base(message, requestId) { }
        public Status404Exception(string message, Exception innerException) : base(message, innerException) { }
        protected Status404Exception(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>HTTP 407 Proxy Authentication Required.</summary>
    [Serializable]
    public class Status407Exception : ClientLibException
    {
        public Status407Exception() { }
        public Status407Exception(string message) : base(message) { }
        public Status407Exception(string message, string requestId) : base(message, requestId) { }
        public Status407Exception(string message, Exception innerException) : base(message, innerException) { }
        protected Status407Exception(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>HTTP 500 Internal Server Error from storage.</summary>
    [Serializable]
    public class Status500Exception : ClientLibException
    {
        public Status500Exception() { }
        public Status500Exception(string message) : base(message) { }
        public Status500Exception(string message, string requestId) : base(message, requestId) { }
        public Status500Exception(string message, Exception innerException) : base(message, innerException) { }
        protected Status500Exception(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>HTTP 502 Bad Gateway.</summary>
    [Serializable]
    public class Status502Exception : ClientLibException
    {
        public Status502Exception() { }
        public Status502Exception(string message) : base(message) { }
        public Status502Exception(string message, string requestId) : base(message, requestId) { }
        public Status502Exception(string message, Exception innerException) : base(message, innerException) { }
        protected Status502Exception(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>HTTP 503 Service Unavailable from storage.</summary>
    [Serializable]
    public class Status503Exception : ClientLibException
    {
        public Status503Exception() { }
        public Status503Exception(string message) : base(message) { }
        public Status503Exception(string message, string requestId) : base(message, requestId) { }
        public Status503Exception(string message, Exception innerException) : base(message, innerException) { }
        protected Status503Exception(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>A storage request timed out.</summary>
    [Serializable]
    public class RequestTimeoutException : ClientLibException
    {
        public RequestTimeoutException() { }
        public RequestTimeoutException(string message) : base(message) { }
        public RequestTimeoutException(string message, string requestId) : base(message, requestId) { }
        public RequestTimeoutException(string message, Exception innerException) : base(message, innerException) { }
        protected RequestTimeoutException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>A storage request was aborted (cancelled).</summary>
    [Serializable]
    public class RequestAbortedException : ClientLibException
    {
        public RequestAbortedException() { }
        public RequestAbortedException(string message) : base(message) { }
        public RequestAbortedException(string message, string requestId) : base(message, requestId) { }
        public RequestAbortedException(string message, Exception innerException) : base(message, innerException) { }
        protected RequestAbortedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>The server refused the request because the local clock differs too much from its own.</summary>
    [Serializable]
    public class RequestTooSkewedException : ClientLibException
    {
        public RequestTooSkewedException() { }
        public RequestTooSkewedException(string message) : base(message) { }
        public RequestTooSkewedException(string message, string requestId) : base(message, requestId) { }
        public RequestTooSkewedException(string message, Exception innerException) : base(message, innerException) { }
        protected RequestTooSkewedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>The account is not signed up for the storage service.</summary>
    [Serializable]
    public class NotSignedUpException : ClientLibException
    {
        public NotSignedUpException() { }
        public NotSignedUpException(string message) : base(message) { }
        public NotSignedUpException(string message, string requestId) : base(message, requestId) { }
        public NotSignedUpException(string message, Exception innerException) : base(message, innerException) { }
        protected NotSignedUpException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>A bucket (container) name the storage does not accept.</summary>
    [Serializable]
    public class InvalidBucketNameException : ClientLibException
    {
        public InvalidBucketNameException() { }
        public InvalidBucketNameException(string message) : base(message) { }
        public InvalidBucketNameException(string message, string requestId) : base(message, requestId) { }
        public InvalidBucketNameException(string message, Exception innerException) : base(message, innerException) { }
        protected InvalidBucketNameException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>The security gateway refused to sign the request.</summary>
    [Serializable]
    public class SecurityGateway403Exception : ClientLibException
    {
        public SecurityGateway403Exception() { }
        public SecurityGateway403Exception(string message) : base(message) { }
        public SecurityGateway403Exception(string message, string requestId) : base(message, requestId) { }
        public SecurityGateway403Exception(string message, Exception innerException) : base(message, innerException) { }
        protected SecurityGateway403Exception(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>A bucket, vault or container that does not exist; <see cref="ContainerName"/> names it.</summary>
    [Serializable]
    public class ContainerDoesNotExistException : ClientLibException
    {
        public ContainerDoesNotExistException() { }
        public ContainerDoesNotExistException(string message) : base(message) { }
        public ContainerDoesNotExistException(string message, string containerName) : base(message) { ContainerName = containerName; }
        protected ContainerDoesNotExistException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public string ContainerName { get; private set; }
    }

    /// <summary>
    /// A failure whose response body could not be understood; <see cref="GetPreview"/> is the start
    /// of that body, shown in the error details.
    /// </summary>
    [Serializable]
    public class ContentPreviewException : ClientLibException
    {
        private readonly string preview;

        public ContentPreviewException(string message, Exception innerException, string preview)
            : base(message, innerException)
        {
            this.preview = preview;
        }

        protected ContentPreviewException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            preview = info.GetString("Preview");
        }

        public string GetPreview()
        {
            return preview;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Preview", preview);
        }
    }
}
