using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using TorbeRo.Client.Options;
using TorbeRo.S3Client.ImportExport.Data;

namespace TorbeRo.S3Client.ImportExport
{
    public enum JobType
    {
        Import,
        Export
    }

    /// <summary>State of an AWS Import/Export job.</summary>
    public enum JobProgressStatus
    {
        Pending,
        InProgress,
        Completed,
        Success,
        SuccessWithErrors,
        Canceled,
        /// <summary>
        /// Canceled and Cancelled are separate values, so a check for a cancelled job has to test
        /// both.
        /// </summary>
        Cancelled,
        Expired,
        DeviceError,
        InvalidSignature,
        MissingDevice,
        MissingSignature,
        UnsupportedDeviceType,
        UnsupportedFileFormat,
        UnsupportedPowerSupply,
        Unknown
    }

    /// <summary>Where the device of a job is.</summary>
    public enum DeviceLocationStatus
    {
        NotReceived,
        AtAWS,
        NotStaged,
        StagedForReverse,
        PendingReturn,
        Returned
    }

    public enum DeviceTypes
    {
        Hdd,
        VirtualDisk,
        SeagateFreeAgent
    }

    /// <summary>Result of creating a job.</summary>
    public class CreateJobResult
    {
        public string JobId { get; set; }

        public string AwsShippingAddress { get; set; }

        public string Signature { get; set; }

        public string WarningMessage { get; set; }
    }

    /// <summary>
    /// The AWS Import/Export service (jobs for shipped disks). The service is retired and no
    /// stand-in exists, so every request fails with NotSupportedException.
    /// </summary>
    public class ImportExportService
    {
        public ImportExportService(string accessKey, string secretKey)
        {
            AccessKey = accessKey;
            SecretKey = secretKey;
        }

        public string AccessKey { get; private set; }

        public string SecretKey { get; private set; }

        /// <summary>
        /// Builds a new exception on each call, so every failing request throws its own instance.
        /// </summary>
        private static NotSupportedException Unavailable()
        {
            return new NotSupportedException("AWS Import/Export is not available");
        }

        /// <summary>
        /// Always throws NotSupportedException, whatever the arguments are; no request is sent.
        /// </summary>
        public CreateJobResult CreateJob(JobType type, string manifest, bool validateOnly)
        {
            throw Unavailable();
        }

        public GetStatusResult GetStatus(string jobId)
        {
            throw Unavailable();
        }

        public void CancelJob(string jobId)
        {
            throw Unavailable();
        }
    }

    /// <summary>The IAM user of an account (for diagnostics).</summary>
    public class ImportExportClient
    {
        private readonly Settings settings;

        private ImportExportClient(Settings settings)
        {
            this.settings = settings;
        }

        public static ImportExportClient Create(Settings settings)
        {
            return new ImportExportClient(settings);
        }

        /// <summary>
        /// Settings that are not S3 settings give a user with an empty access key rather than null.
        /// </summary>
        public AwsUser GetUser()
        {
            var s3 = settings as S3SettingsBase;
            return new AwsUser(s3 == null ? string.Empty : s3.AWSKey);
        }
    }

    public class AwsUser
    {
        private readonly string accessKey;

        public AwsUser(string accessKey)
        {
            this.accessKey = accessKey;
        }

        /// <summary>What is known of the user here: its access key.</summary>
        public string GetArn()
        {
            return accessKey;
        }
    }
}

namespace TorbeRo.S3Client.ImportExport.Data
{
    using TorbeRo.S3Client.ImportExport;

    public enum JobLogLevelStatus
    {
        Default,
        Extended
    }

    /// <summary>Return address of a shipped device.</summary>
    public class AddressData
    {
        public string Name { get; set; }
        public string Company { get; set; }
        public string Street1 { get; set; }
        public string Street2 { get; set; }
        public string Street3 { get; set; }
        public string City { get; set; }
        public string StateOrProvince { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string PhoneNumber { get; set; }
    }

    /// <summary>Status of a job as the service reports it.</summary>
    public class GetStatusResult
    {
        public string JobId { get; set; }
        public JobProgressStatus ProgressCode { get; set; }
        public string ProgressMessage { get; set; }
        public DeviceLocationStatus LocationCode { get; set; }
        public string LocationMessage { get; set; }
        public DateTime CreationDate { get; set; }
        public string WarningMessage { get; set; }
        public string SignatureFileContents { get; set; }
        public string CurrentManifest { get; set; }
        public string AwsShippingAddress { get; set; }
    }

    /// <summary>The manifest of an import job, in the service's "name: value" text form.</summary>
    public class AwsManifest
    {
        public AwsManifest()
        {
            IgnorePatterns = new List<string>();
            Substitutions = new Dictionary<string, string>();
            ReturnAddress = new AddressData();
        }

        public string AccessKeyId { get; set; }
        public JobLogLevelStatus LogLevel { get; set; }
        public AddressData ReturnAddress { get; set; }
        public string Bucket { get; set; }
        public string DeviceId { get; set; }
        public string LastModifiedTimeMetadata { get; set; }
        public List<string> IgnorePatterns { get; private set; }
        public string Prefix { get; set; }
        public string ProductName { get; set; }
        public Version ProductVersion { get; set; }
        public Dictionary<string, string> Substitutions { get; private set; }
        public bool UseReducedRedundancy { get; set; }
        public string NotificationEmail { get; set; }
        public bool IsEncrypted { get; set; }
        public string TrueCryptPassword { get; set; }

        public override string ToString()
        {
            var text = new StringBuilder();
            // The version line always comes first, even when every other field is empty.
            text.AppendLine("manifestVersion: 2.0");
            Add(text, "accessKeyId", AccessKeyId);
            Add(text, "deviceId", DeviceId);
            Add(text, "bucket", Bucket);
            Add(text, "prefix", Prefix);
            Add(text, "notificationEmail", NotificationEmail);
            // Only Extended is written. Load reads a missing or unknown logLevel as Default, so
            // both values survive a write and a read.
            Add(text, "logLevel", LogLevel == JobLogLevelStatus.Extended ? "extended" : null);
            Add(text, "setContentEncodingForGzFiles", null);
            Add(text, "lastModifiedTimeMetadata", LastModifiedTimeMetadata);
            Add(text, "storageClass", UseReducedRedundancy ? "REDUCED_REDUNDANCY" : null);
            // The fileSystem and password lines appear only for encrypted manifests. A null or
            // empty password is left out.
            if (IsEncrypted)
            {
                Add(text, "fileSystem", "TrueCrypt");
                Add(text, "trueCryptPassword", TrueCryptPassword);
            }
            if (ProductName != null)
            {
                // A name "Tool" with version 1.2 gives "generator: Tool 1.2". Without a version,
                // only the name is written. Load does not read this key.
                Add(text, "generator", ProductName + (ProductVersion == null ? string.Empty : " " + ProductVersion));
            }
            if (IgnorePatterns.Count > 0)
            {
                text.AppendLine("ignore:");
                foreach (string pattern in IgnorePatterns)
                {
                    text.AppendLine("- " + pattern);
                }
            }
            if (Substitutions.Count > 0)
            {
                text.AppendLine("substitutions:");
                foreach (KeyValuePair<string, string> pair in Substitutions)
                {
                    // The four-space indent is what Load's nested check needs to keep these lines
                    // in the substitutions section.
                    text.AppendLine("    \"" + pair.Key + "\" : \"" + pair.Value + "\"");
                }
            }
            // The constructor sets ReturnAddress, so this header is written even when every
            // address field is empty. It is left out only if the property is set to null.
            if (ReturnAddress != null)
            {
                text.AppendLine("returnAddress:");
                // The leading spaces mark these lines as nested, so Load passes them to SetAddress
                // instead of treating them as top-level keys.
                Add(text, "    name", ReturnAddress.Name);
                Add(text, "    company", ReturnAddress.Company);
                Add(text, "    street1", ReturnAddress.Street1);
                Add(text, "    street2", ReturnAddress.Street2);
                Add(text, "    street3", ReturnAddress.Street3);
                Add(text, "    city", ReturnAddress.City);
                Add(text, "    stateOrProvince", ReturnAddress.StateOrProvince);
                Add(text, "    postalCode", ReturnAddress.PostalCode);
                Add(text, "    country", ReturnAddress.Country);
                Add(text, "    phoneNumber", ReturnAddress.PhoneNumber);
            }
            return text.ToString();
        }

        /// <summary>
        /// Null and empty values give no line at all, so the two cannot be told apart after a read.
        /// </summary>
        private static void Add(StringBuilder text, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                text.AppendLine(name + ": " + value);
            }
        }

        /// <summary>Reads the fields of a manifest given as lines.</summary>
        public void Load(List<string> lines)
        {
            // Holds the last top-level name seen. Indented lines and "- " lines are read against
            // it. Existing patterns and substitutions are kept, and new ones are added to them.
            string section = null;
            foreach (string raw in lines)
            {
                // Strips the carriage return left behind when CRLF text is split on line feeds.
                string line = raw.TrimEnd('\r');
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                // A "- " line counts as a pattern only inside the ignore section. The text after
                // "- " is kept as it is, including trailing spaces.
                if (line.StartsWith("- ", StringComparison.Ordinal) && section == "ignore")
                {
                    IgnorePatterns.Add(line.Substring(2));
                    continue;
                }
                // Lines without a colon are skipped, including "- " lines outside the ignore
                // section.
                int colon = line.IndexOf(':');
                if (colon < 0)
                {
                    continue;
                }
                // Any leading space counts as nesting. It only matters under substitutions and
                // returnAddress. An indented key in another section is read as top-level and
                // changes the section.
                bool nested = line.StartsWith(" ", StringComparison.Ordinal);
                string name = line.Substring(0, colon).Trim();
                // The split is at the first colon, so "prefix: a:b" gives the name "prefix" and
                // the value "a:b". Names cannot contain a colon.
                string value = line.Substring(colon + 1).Trim();
                if (nested && section == "substitutions")
                {
                    // Quotes are trimmed from both ends of the key and the value. A repeated key
                    // keeps its last value.
                    Substitutions[name.Trim('"')] = value.Trim('"');
                    continue;
                }
                if (nested && section == "returnAddress")
                {
                    SetAddress(name, value);
                    continue;
                }
                // Every top-level line, known or not, becomes the current section. An unknown key
                // therefore ends an ignore, substitutions or returnAddress block.
                section = name;
                // Matching is case-sensitive, and unknown names are ignored. Any storageClass or
                // fileSystem value other than the exact one turns the flag off.
                switch (name)
                {
                    case "accessKeyId": AccessKeyId = value; break;
                    case "deviceId": DeviceId = value; break;
                    case "bucket": Bucket = value; break;
                    case "prefix": Prefix = value; break;
                    case "notificationEmail": NotificationEmail = value; break;
                    case "logLevel": LogLevel = value == "extended" ? JobLogLevelStatus.Extended : JobLogLevelStatus.Default; break;
                    case "lastModifiedTimeMetadata": LastModifiedTimeMetadata = value; break;
                    case "storageClass": UseReducedRedundancy = value == "REDUCED_REDUNDANCY"; break;
                    case "fileSystem": IsEncrypted = value == "TrueCrypt"; break;
                    case "trueCryptPassword": TrueCryptPassword = value; break;
                }
            }
        }

        private void SetAddress(string name, string value)
        {
            switch (name)
            {
                case "name": ReturnAddress.Name = value; break;
                case "company": ReturnAddress.Company = value; break;
                case "street1": ReturnAddress.Street1 = value; break;
                case "street2": ReturnAddress.Street2 = value; break;
                case "street3": ReturnAddress.Street3 = value; break;
                case "city": ReturnAddress.City = value; break;
                case "stateOrProvince": ReturnAddress.StateOrProvince = value; break;
                case "postalCode": ReturnAddress.PostalCode = value; break;
                case "country": ReturnAddress.Country = value; break;
                case "phoneNumber": ReturnAddress.PhoneNumber = value; break;
            }
        }
    }
}
