using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Amazon.Runtime;
using Amazon.Runtime.Internal;
using Amazon.Runtime.Internal.Auth;
using Amazon.Runtime.Internal.Util;
using Amazon.S3;
using Amazon.Util;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Options;

namespace TorbeRo.Client.S3
{
    /// <summary>
    /// A security gateway account (SGSettings): S3-style storage in path style whose requests the
    /// gateway signs. Each request's string to sign (S3 signature version 2) goes to the gateway
    /// with the account's login as the client identity; the Authorization header carries the key
    /// the gateway signed for. The account's password never leaves the machine.
    /// </summary>
    public class SGServer : S3Server
    {
        public SGServer(Settings settings)
            : base(settings, settings as SGSettings, (credentials, config) => new GatewayClient(credentials, config))
        {
        }

        private sealed class GatewayClient : AmazonS3Client
        {
            public GatewayClient(AWSCredentials credentials, AmazonS3Config config)
                : base(credentials, config)
            {
            }

            protected override AbstractAWSSigner CreateSigner()
            {
                return new GatewaySigner();
            }
        }

        private sealed class GatewaySigner : AbstractAWSSigner
        {
            /// <summary>Sub-resources of the query that belong to the resource signed.</summary>
            private static readonly string[] SubResources = { "acl", "delete", "lifecycle", "location", "partNumber", "uploadId", "uploads", "versionId", "versioning", "versions" };

            public override ClientProtocol Protocol
            {
                get { return ClientProtocol.RestProtocol; }
            }

            public override void Sign(IRequest request, IClientConfig clientConfig, RequestMetrics metrics, string awsAccessKeyId, string awsSecretAccessKey)
            {
                request.Headers[HeaderKeys.XAmzDateHeader] = AWSSDKUtils.FormattedCurrentTimestampRFC822;
                Uri uri = AmazonServiceClient.ComposeUrl(request);
                string keyId;
                string signature = new SecurityGateway().GetResourceString(clientConfig.AuthenticationRegion, awsAccessKeyId, clientConfig.ProxyHost,
                    StringToSign(request, uri), uri.AbsolutePath.TrimStart('/').Split('/')[0], out keyId);
                request.Headers[HeaderKeys.AuthorizationHeader] = "AWS " + keyId + ":" + signature;
            }

            /// <summary>
            /// Verb, Content-MD5, Content-Type, an empty date (x-amz-date stands for it), the x-amz-
            /// headers in order, then the path with the signed sub-resources.
            /// </summary>
            private static string StringToSign(IRequest request, Uri uri)
            {
                var headers = new SortedDictionary<string, string>(StringComparer.Ordinal);
                foreach (KeyValuePair<string, string> header in request.Headers)
                {
                    if (header.Key.StartsWith("x-amz-", StringComparison.OrdinalIgnoreCase))
                        headers[header.Key.ToLowerInvariant()] = header.Value.Trim();
                }
                var sb = new StringBuilder();
                sb.Append(request.HttpMethod).Append('\n');
                sb.Append(Header(request, HeaderKeys.ContentMD5Header)).Append('\n');
                sb.Append(Header(request, HeaderKeys.ContentTypeHeader)).Append('\n');
                sb.Append('\n');
                foreach (KeyValuePair<string, string> header in headers)
                    sb.Append(header.Key).Append(':').Append(header.Value).Append('\n');
                sb.Append(uri.AbsolutePath);
                string[] signed = SubResources.Where(request.Parameters.ContainsKey).ToArray();
                for (int i = 0; i < signed.Length; i++)
                {
                    string value = request.Parameters[signed[i]];
                    sb.Append(i == 0 ? '?' : '&').Append(signed[i]);
                    if (!string.IsNullOrEmpty(value))
                        sb.Append('=').Append(value);
                }
                return sb.ToString();
            }

            private static string Header(IRequest request, string name)
            {
                string value;
                return request.Headers.TryGetValue(name, out value) ? value : string.Empty;
            }
        }
    }
}
