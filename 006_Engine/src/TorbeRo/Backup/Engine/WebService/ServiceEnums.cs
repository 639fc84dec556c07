// Enumerations of the vendor web services' messages (ApiMessages.cs) that the tree lacks, with the
// values their callers use. Where the parts name one value twice (Fail/Failed, Success/Successful,
// Failed/Error, NotRun/NotExecuted) the second name is the same value, kept out of the XML form.
using System.Xml.Serialization;

namespace TorbeRo.Backup.Engine.WebService
{
    [XmlType(Namespace = "http://reportservice.example/service/v2")]
    public enum BackupStatuses
    {
        Success,
        Warning,
        Failed,
        Cancelled,
        [XmlIgnore]
        Fail = Failed
    }

    [XmlType(Namespace = "http://reportservice.example/service/v2")]
    public enum ActionCommandResult
    {
        Success,
        Failed,
        NotRun,
        [XmlIgnore]
        Successful = Success,
        [XmlIgnore]
        Error = Failed,
        [XmlIgnore]
        NotExecuted = NotRun
    }

    /// <summary>The storage kind of a plan's account: one value per connection class, and Other.</summary>
    [XmlType(Namespace = "http://reportservice.example/service/v2")]
    public enum CloudStorageProvider
    {
        Other,
        AmazonS3,
        ArubaCloud,
        Azure,
        Clodo,
        CloudWatt,
        Cloudian,
        Connectria,
        Constant,
        DreamObjects,
        Dunkel,
        EasyStorage,
        FTP,
        FileSystem,
        Glacier,
        Google,
        GreenQloud,
        HPCloud,
        HavenCo,
        Haylix,
        HostEurope,
        Mezeo,
        OpenStack,
        Rackspace,
        SFTP,
        SG,
        Scality,
        Seeweb,
        SoftLayer,
        ThinkOn,
        Tiscali,
        Walrus
    }

    [XmlType(Namespace = "http://reportservice.example/service/v2")]
    public enum PlanTypes
    {
        Backup,
        Dump
    }

    /// <summary>What a report's plan backs up: one value per notification kind of ApiMessages.cs.</summary>
    [XmlType(Namespace = "http://reportservice.example/service/v2")]
    public enum BackupObjectTypes
    {
        Files,
        SQLServer,
        ExchangeServer,
        SystemImage,
        VMWare
    }

    [XmlType(Namespace = "http://reportservice.example/service/v2")]
    public enum SystemImageBackupType
    {
        Full,
        Differential
    }

    [XmlType(Namespace = "http://reportservice.example/service/v2")]
    public enum ImportBackupPlanStatuses
    {
        NotStarted,
        InitialBackupFinished,
        ImportJobCompleted,
        Warning
    }

    [XmlType(Namespace = "http://reportservice.example/service/v2")]
    public enum ImportDeviceLocationStatuses
    {
        UNSUPPORTED,
        NotReceived,
        AtAWS,
        Returned
    }

    [XmlType(Namespace = "http://reportservice.example/service/v2")]
    public enum ImportJobProgressStatuses
    {
        UNSUPPORTED,
        Pending,
        InProgress,
        Success,
        SuccessWithErrors,
        Canceled,
        Expired,
        DeviceError,
        InvalidSignature,
        MissingDevice,
        MissingSignature,
        UnsupportedDeviceType,
        UnsupportedFileFormat,
        UnsupportedPowerSupply
    }
}
