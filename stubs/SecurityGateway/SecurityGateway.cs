// Stand-in for the security gateway (an outside signing service of the Walrus client's path-style
// requests and of the security gateway accounts' storage client, 014 SGServer). It signs here, with
// the key pair of its settings (AccessKeyId, SecretAccessKey), and refuses
// (SecurityGateway403Exception) while none is set; nothing but a test sets one.
using System;
using System.Security.Cryptography;
using System.Text;
using TorbeRo.Base.Exceptions;

namespace TorbeRo.Base.HttpUtil
{
    public class SecurityGateway
    {
        /// <summary>Key id the gateway signs for.</summary>
        public static string AccessKeyId { get; set; }

        /// <summary>Secret the gateway signs with.</summary>
        public static string SecretAccessKey { get; set; }

        private readonly string path;

        public SecurityGateway()
            : this(null)
        {
        }

        /// <param name="customPath">The gateway's address (kept; this stand-in signs locally).</param>
        public SecurityGateway(string customPath)
        {
            path = customPath;
        }

        /// <summary>
        /// The signature of a request's string to sign (HMAC-SHA1, Base64) and the key id it is
        /// signed for. Region, client identity, proxy host and bucket are what the service is told.
        /// </summary>
        public string GetResourceString(string region, string clientIdentity, string proxyHost, string stringToSign, string bucketName, out string accessKeyId)
        {
            if (string.IsNullOrEmpty(AccessKeyId) || string.IsNullOrEmpty(SecretAccessKey))
                throw new SecurityGateway403Exception(bucketName);
            accessKeyId = AccessKeyId;
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(SecretAccessKey)))
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(stringToSign)));
        }
    }
}
