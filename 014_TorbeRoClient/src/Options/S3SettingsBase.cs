using System;
using System.Xml.Serialization;

namespace TorbeRo.Client.Options
{
    /// <summary>
    /// Settings of an S3-style account: access key, encrypted secret and the service endpoint
    /// (host[:port], no scheme). UseSSL picks https. Each S3-style provider is a subclass whose
    /// constructor sets its own defaults.
    /// </summary>
    [Serializable]
    public abstract class S3SettingsBase : Settings
    {
        protected S3SettingsBase()
        {
            UseSSL = true;
            UsePathStyle = true;
        }

        public string AWSKey { get; set; }

        public string AWSSecretEncrypted { get; set; }

        [XmlIgnore]
        public string AWSSecret
        {
            get { return Decrypt(AWSSecretEncrypted); }
            set { AWSSecretEncrypted = Encrypt(value); }
        }

        public bool UseSSL { get; set; }

        /// <summary>Endpoint host, optionally with a port. Empty means the provider's default.</summary>
        public string ServicePoint { get; set; }

        /// <summary>Requests name the bucket in the path (true) or in the host name.</summary>
        public bool UsePathStyle { get; set; }

        /// <summary>Signing region; null lets the client use us-east-1.</summary>
        public string Region { get; set; }

        public override bool IsMultipartSupported { get { return true; } }

        /// <summary>Endpoint when ServicePoint is empty.</summary>
        public virtual string DefaultServicePoint { get { return "s3.amazonaws.com"; } }

        public string GetServiceUrl()
        {
            string host = string.IsNullOrEmpty(ServicePoint) ? DefaultServicePoint : ServicePoint;
            if (host.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || host.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return host.TrimEnd('/');
            }
            return (UseSSL ? "https://" : "http://") + host.TrimEnd('/');
        }

        public override bool Compare(Settings other)
        {
            var o = other as S3SettingsBase;
            return o != null && base.Compare(other)
                && string.Equals(AWSKey, o.AWSKey)
                && string.Equals(AWSSecretEncrypted, o.AWSSecretEncrypted)
                && UseSSL == o.UseSSL
                && string.Equals(ServicePoint, o.ServicePoint)
                && UsePathStyle == o.UsePathStyle;
        }
    }

    /// <summary>Amazon S3.</summary>
    [Serializable]
    public class S3Settings : S3SettingsBase
    {
        public bool UseServerSideEncryption { get; set; }

        public bool UseReducedRedundancy { get; set; }

        /// <summary>The account is an AWS GovCloud account.</summary>
        public bool IsGovCloudAccount { get; set; }
    }

    /// <summary>Any S3-compatible endpoint the user names.</summary>
    [Serializable] public class S3CompatibleSettings : S3SettingsBase { }
    [Serializable] public class ThinkOnSettings : S3SettingsBase { }
    [Serializable] public class HavenCoSettings : S3SettingsBase { }
    [Serializable] public class CloudianSettings : S3SettingsBase { }
    [Serializable] public class DreamObjectsSettings : S3SettingsBase { }
    [Serializable] public class ConstantSettings : S3SettingsBase { }
    [Serializable] public class ConnectriaSettings : S3SettingsBase { }
    [Serializable] public class ArubaSettings : S3SettingsBase { }
    [Serializable] public class GreenQloudSettings : S3SettingsBase { }
    [Serializable] public class HostEuropeSettings : S3SettingsBase { }
    [Serializable] public class MezeoSettings : S3SettingsBase { }
    [Serializable] public class ScalitySettings : S3SettingsBase { }
    [Serializable] public class SeewebSettings : S3SettingsBase { }
    [Serializable] public class TiscaliSettings : S3SettingsBase { }
    [Serializable] public class DunkelSettings : S3SettingsBase { }
    [Serializable] public class EasyStorageSettings : S3SettingsBase { }

    /// <summary>
    /// The storage behind a security gateway account: AWSKey and AWSSecret are the account's login
    /// and password; the gateway signs the requests (SGServer).
    /// </summary>
    [Serializable] public class SGSettings : S3SettingsBase { }

    /// <summary>Walrus (Eucalyptus) S3-style storage.</summary>
    [Serializable]
    public class WalrusSettings : S3SettingsBase
    {
        public bool SharedToMe { get; set; }

        /// <summary>Buckets of other accounts shared with this one, by name (the Walrus client's shared-to-me list).</summary>
        public System.Collections.Generic.List<string> SharedBuckets { get; set; } = new System.Collections.Generic.List<string>();

        public bool NotSignedUp { get; set; }

        /// <summary>True when other holds the same Walrus credentials and endpoint.</summary>
        public bool CompareWalrusCredential(WalrusSettings other)
        {
            return other != null
                && string.Equals(AWSKey, other.AWSKey)
                && string.Equals(AWSSecretEncrypted, other.AWSSecretEncrypted)
                && string.Equals(ServicePoint, other.ServicePoint);
        }
    }

    /// <summary>Amazon Glacier.</summary>
    [Serializable]
    public class GlacierSettings : S3SettingsBase
    {
    }

    [Serializable] public class AmazonGlacierSettings : GlacierSettings { }

    public enum GlacierRegion
    {
        USEast,
        USWestNCalifornia,
        USWestOregon,
        EUIreland,
        AsiaPacificTokyo,
        AsiaPacificSydney
    }

    /// <summary>Google Cloud Storage (interoperable access keys).</summary>
    [Serializable]
    public class GoogleSettings : Settings
    {
        public string AccessKey { get; set; }

        [XmlIgnore]
        public string SecretKey { get; set; }

        public bool UseSSL { get; set; }

        /// <summary>Endpoint host of the XML API, optionally with a port; empty means storage.googleapis.com.</summary>
        public string ServicePoint { get; set; }
    }

    /// <summary>Azure blob storage.</summary>
    [Serializable]
    public class AzureSettings : Settings
    {
        public string AccountName { get; set; }

        /// <summary>Same as AccountName.</summary>
        public string Account
        {
            get { return AccountName; }
            set { AccountName = value; }
        }

        /// <summary>Same as UseDevelopmentStorage.</summary>
        public bool IsDevStoreAccount
        {
            get { return UseDevelopmentStorage; }
            set { UseDevelopmentStorage = value; }
        }

        public bool UseSSL { get; set; }

        public bool UseDevelopmentStorage { get; set; }

        /// <summary>Blob endpoint; empty means https://{account}.blob.core.windows.net.</summary>
        public string ServicePoint { get; set; }

        public override bool Compare(Settings other)
        {
            var o = other as AzureSettings;
            return o != null && base.Compare(other) && string.Equals(AccountName, o.AccountName) && UseSSL == o.UseSSL
                && UseDevelopmentStorage == o.UseDevelopmentStorage && string.Equals(ServicePoint, o.ServicePoint);
        }
    }
}
