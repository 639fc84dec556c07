using System;
using System.Collections.Generic;

namespace TorbeRo.Base.HttpUtil
{
    /// <summary>
    /// The HTTP status of a storage response. Two statuses are equal when their codes are.
    /// </summary>
    public sealed class Status
    {
        private static readonly Dictionary<int, Status> known = new Dictionary<int, Status>();

        public static readonly Status OK = Known(200, "OK");
        public static readonly Status NoContent = Known(204, "No Content");
        public static readonly Status MovedPermanently = Known(301, "Moved Permanently");
        public static readonly Status TemporaryRedirect = Known(307, "Temporary Redirect");
        public static readonly Status Forbidden = Known(403, "Forbidden");
        public static readonly Status NotFound = Known(404, "Not Found");
        public static readonly Status ProxyAuthenticationRequired = Known(407, "Proxy Authentication Required");
        public static readonly Status RequestTimeout = Known(408, "Request Timeout");
        public static readonly Status InternalServerError = Known(500, "Internal Server Error");
        public static readonly Status BadGateway = Known(502, "Bad Gateway");
        public static readonly Status ServiceUnavailable = Known(503, "Service Unavailable");
        public static readonly Status GatewayTimeout = Known(504, "Gateway Timeout");

        private readonly int code;
        private readonly string text;

        public Status(int code, string text)
        {
            this.code = code;
            this.text = text;
        }

        private static Status Known(int code, string text)
        {
            Status status = new Status(code, text);
            known[code] = status;
            return status;
        }

        /// <summary>The status of a code: the known one, else a new one with the given text.</summary>
        public static Status FromCode(int code, string text)
        {
            Status status;
            return known.TryGetValue(code, out status) ? status : new Status(code, text);
        }

        public int Code
        {
            get { return code; }
        }

        public string Text
        {
            get { return text; }
        }

        public override bool Equals(object obj)
        {
            Status other = obj as Status;
            return other != null && other.code == code;
        }

        public override int GetHashCode()
        {
            return code;
        }

        public static bool operator ==(Status left, Status right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(Status left, Status right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            return code + " " + text;
        }
    }

    /// <summary>
    /// How a bucket is addressed: in the path (PathStyle, also named Default) or in the host name
    /// (VirtualHostStyle, also named VirtualHosted).
    /// </summary>
    public enum RequestStyle
    {
        PathStyle = 0,
        Default = PathStyle,
        VirtualHostStyle = 1,
        VirtualHosted = VirtualHostStyle,
    }
}
