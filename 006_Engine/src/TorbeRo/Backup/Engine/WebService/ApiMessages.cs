namespace TorbeRo.Backup.Engine.WebService {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://reportservice.example/service/v2")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BackupNotificationVMWare))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BackupNotificationExchangeServer))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BackupNotificationSystemImage))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BackupNotificationSQLServer))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BackupNotificationFiles))]
    public class BackupNotificationBase {
        
        private string productIDField;
        
        private string aliasField;
        
        private string buildNumberField;
        
        private string planNameField;
        
        private string computerNameField;
        
        private string bucketNameField;
        
        private string runOnField;
        
        private string durationField;
        
        private string userNameField;
        
        private string userEmailField;
        
        private string licenseKeyField;
        
        private string trialKeyField;

        private string trialExpiresOnField;
        
        private string serialField;
        
        private string messageField;
        
        private BackupStatuses backupStatusField;
        
        private CloudStorageProvider storageProviderField;
        
        private ActionCommandInfo preBackupCommandField;
        
        private ActionCommandInfo postBackupCommandField;

        private CostEstimatesInfo costEstimatesInfoField;

        private PlanTypes planTypeField;

        private string subjectField;

        private BackupObjectTypes backupObjectTypeField;
        
        public string ProductID {
            get {
                return this.productIDField;
            }
            set {
                this.productIDField = value;
            }
        }
        
        public string Alias {
            get {
                return this.aliasField;
            }
            set {
                this.aliasField = value;
            }
        }
        
        public string BuildNumber {
            get {
                return this.buildNumberField;
            }
            set {
                this.buildNumberField = value;
            }
        }
        
        public string PlanName {
            get {
                return this.planNameField;
            }
            set {
                this.planNameField = value;
            }
        }
        
        public string ComputerName {
            get {
                return this.computerNameField;
            }
            set {
                this.computerNameField = value;
            }
        }
        
        public string BucketName {
            get {
                return this.bucketNameField;
            }
            set {
                this.bucketNameField = value;
            }
        }
        
        public string RunOn {
            get {
                return this.runOnField;
            }
            set {
                this.runOnField = value;
            }
        }
        
        public string Duration {
            get {
                return this.durationField;
            }
            set {
                this.durationField = value;
            }
        }
        
        public string UserName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
            }
        }
        
        public string UserEmail {
            get {
                return this.userEmailField;
            }
            set {
                this.userEmailField = value;
            }
        }
        
        public string LicenseKey {
            get {
                return this.licenseKeyField;
            }
            set {
                this.licenseKeyField = value;
            }
        }
        
        public string TrialKey {
            get {
                return this.trialKeyField;
            }
            set {
                this.trialKeyField = value;
            }
        }
        
        public string TrialExpiresOn {
            get {
                return this.trialExpiresOnField;
            }
            set {
                this.trialExpiresOnField = value;
            }
        }
        
        public string Serial {
            get {
                return this.serialField;
            }
            set {
                this.serialField = value;
            }
        }
        
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        public BackupStatuses BackupStatus {
            get {
                return this.backupStatusField;
            }
            set {
                this.backupStatusField = value;
            }
        }
        
        public CloudStorageProvider StorageProvider {
            get {
                return this.storageProviderField;
            }
            set {
                this.storageProviderField = value;
            }
        }
        
        public ActionCommandInfo PreBackupCommand {
            get {
                return this.preBackupCommandField;
            }
            set {
                this.preBackupCommandField = value;
            }
        }
        
        public ActionCommandInfo PostBackupCommand {
            get {
                return this.postBackupCommandField;
            }
            set {
                this.postBackupCommandField = value;
            }
        }

        public CostEstimatesInfo CostEstimatesInfo {
            get {
                return this.costEstimatesInfoField;
            }
            set {
                this.costEstimatesInfoField = value;
            }
        }

        public PlanTypes PlanType {
            get {
                return this.planTypeField;
            }
            set {
                this.planTypeField = value;
            }
        }


        public string Subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
            }
        }


        public BackupObjectTypes BackupObjectType {
            get {
                return this.backupObjectTypeField;
            }
            set {
                this.backupObjectTypeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://reportservice.example/service/v2")]
    public class BackupNotificationVMWare : BackupNotificationBase {
        
        private string hostNameField;
        
        private string vMWareVersionField;
        
        private int databasesScannedField;
        
        private int databasesCopiedField;
        
        private int databasesFailedField;
        
        private VMWareVMBackupInfo[] machinesField;
        
        public string HostName {
            get {
                return this.hostNameField;
            }
            set {
                this.hostNameField = value;
            }
        }
        
        public string VMWareVersion {
            get {
                return this.vMWareVersionField;
            }
            set {
                this.vMWareVersionField = value;
            }
        }
        
        public int DatabasesScanned {
            get {
                return this.databasesScannedField;
            }
            set {
                this.databasesScannedField = value;
            }
        }
        
        public int DatabasesCopied {
            get {
                return this.databasesCopiedField;
            }
            set {
                this.databasesCopiedField = value;
            }
        }
        
        public int DatabasesFailed {
            get {
                return this.databasesFailedField;
            }
            set {
                this.databasesFailedField = value;
            }
        }
        
        public VMWareVMBackupInfo[] Machines {
            get {
                return this.machinesField;
            }
            set {
                this.machinesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://reportservice.example/service/v2")]
    public class VMWareVMBackupInfo {
        
        private string machineNameField;
        
        private long sizeField;
        
        private ActionCommandResult resultField;
        
        private string messageField;
        
        public string MachineName {
            get {
                return this.machineNameField;
            }
            set {
                this.machineNameField = value;
            }
        }
        
        public long Size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }
        
        public ActionCommandResult Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://reportservice.example/service/v2")]
    public class BackupNotificationExchangeServer : BackupNotificationBase {
        
        private string instanceNameField;
        
        private string exchangeVersionField;
        
        private int databasesScannedField;
        
        private int databasesCopiedField;
        
        private int databasesFailedField;
        
        private ExchangeDatabaseBackupInfo[] databasesField;
        
        public string InstanceName {
            get {
                return this.instanceNameField;
            }
            set {
                this.instanceNameField = value;
            }
        }
        
        public string ExchangeVersion {
            get {
                return this.exchangeVersionField;
            }
            set {
                this.exchangeVersionField = value;
            }
        }
        
        public int DatabasesScanned {
            get {
                return this.databasesScannedField;
            }
            set {
                this.databasesScannedField = value;
            }
        }
        
        public int DatabasesCopied {
            get {
                return this.databasesCopiedField;
            }
            set {
                this.databasesCopiedField = value;
            }
        }
        
        public int DatabasesFailed {
            get {
                return this.databasesFailedField;
            }
            set {
                this.databasesFailedField = value;
            }
        }
        
        public ExchangeDatabaseBackupInfo[] Databases {
            get {
                return this.databasesField;
            }
            set {
                this.databasesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://reportservice.example/service/v2")]
    public class ExchangeDatabaseBackupInfo {
        
        private string databaseNameField;
        
        private long sizeField;
        
        private ActionCommandResult resultField;
        
        private string messageField;
        
        private long compressedSizeField;

        private bool encryptedField;

        private int fileCountField;

        public string DatabaseName {
            get {
                return this.databaseNameField;
            }
            set {
                this.databaseNameField = value;
            }
        }
        
        public long Size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }
        
        public ActionCommandResult Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        public long CompressedSize {
            get {
                return this.compressedSizeField;
            }
            set {
                this.compressedSizeField = value;
            }
        }
        
        public bool Encrypted {
            get {
                return this.encryptedField;
            }
            set {
                this.encryptedField = value;
            }
        }
        
        public int FileCount {
            get {
                return this.fileCountField;
            }
            set {
                this.fileCountField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://reportservice.example/service/v2")]
    public class BackupNotificationSystemImage : BackupNotificationBase {
        
        private SystemImageBackupType backupTypeField;
        
        private string createDateUTCField;
        
        private long originalSizeField;
        
        private long compressedSizeField;
        
        private bool compressedField;
        
        private bool encryptedField;
        
        private int filesCountField;

        public SystemImageBackupType BackupType {
            get {
                return this.backupTypeField;
            }
            set {
                this.backupTypeField = value;
            }
        }
        
        public string CreateDateUTC {
            get {
                return this.createDateUTCField;
            }
            set {
                this.createDateUTCField = value;
            }
        }
        
        public long OriginalSize {
            get {
                return this.originalSizeField;
            }
            set {
                this.originalSizeField = value;
            }
        }
        
        public long CompressedSize {
            get {
                return this.compressedSizeField;
            }
            set {
                this.compressedSizeField = value;
            }
        }
        
        public bool Compressed {
            get {
                return this.compressedField;
            }
            set {
                this.compressedField = value;
            }
        }
        
        public bool Encrypted {
            get {
                return this.encryptedField;
            }
            set {
                this.encryptedField = value;
            }
        }
        
        public int FilesCount {
            get {
                return this.filesCountField;
            }
            set {
                this.filesCountField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://reportservice.example/service/v2")]
    public class BackupNotificationSQLServer : BackupNotificationBase {
        
        private string instanceNameField;
        
        private string sqlVersionField;
        
        private int databasesScannedField;
        
        private int databasesCopiedField;
        
        private int databasesFailedField;
        
        private SQLDatabaseBackupInfo[] databasesField;
        
        public string InstanceName {
            get {
                return this.instanceNameField;
            }
            set {
                this.instanceNameField = value;
            }
        }
        
        public string SqlVersion {
            get {
                return this.sqlVersionField;
            }
            set {
                this.sqlVersionField = value;
            }
        }
        
        public int DatabasesScanned {
            get {
                return this.databasesScannedField;
            }
            set {
                this.databasesScannedField = value;
            }
        }
        
        public int DatabasesCopied {
            get {
                return this.databasesCopiedField;
            }
            set {
                this.databasesCopiedField = value;
            }
        }
        
        public int DatabasesFailed {
            get {
                return this.databasesFailedField;
            }
            set {
                this.databasesFailedField = value;
            }
        }
        
        public SQLDatabaseBackupInfo[] Databases {
            get {
                return this.databasesField;
            }
            set {
                this.databasesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://reportservice.example/service/v2")]
    public class SQLDatabaseBackupInfo {
        
        private string databaseNameField;
        
        private long sizeField;
        
        private SQLBackupType backupTypeField;
        
        private ActionCommandResult resultField;
        
        private string messageField;
        
        public string DatabaseName {
            get {
                return this.databaseNameField;
            }
            set {
                this.databaseNameField = value;
            }
        }
        
        public long Size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }
        
        public SQLBackupType BackupType {
            get {
                return this.backupTypeField;
            }
            set {
                this.backupTypeField = value;
            }
        }
        
        public ActionCommandResult Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://reportservice.example/service/v2")]
    public class ActionCommandInfo {
        
        private string commandField;
        
        private ActionCommandResult resultField;
        
        private string errorMessageField;
        
        public string Command {
            get {
                return this.commandField;
            }
            set {
                this.commandField = value;
            }
        }
        
        public ActionCommandResult Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        public string ErrorMessage {
            get {
                return this.errorMessageField;
            }
            set {
                this.errorMessageField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://reportservice.example/service/v2")]
    public class CostEstimatesInfo {
        
        private bool useThresholdField;
        
        private double priceGBField;
        
        private long currentDataSizeField;
        
        private double thresholdCostField;

 
        public bool UseThreshold {
            get {
                return this.useThresholdField;
            }
            set {
                this.useThresholdField = value;
            }
        }
        
        public double PriceGB {
            get {
                return this.priceGBField;
            }
            set {
                this.priceGBField = value;
            }
        }
        
        public long CurrentDataSize {
            get {
                return this.currentDataSizeField;
            }
            set {
                this.currentDataSizeField = value;
            }
        }

        public double ThresholdCost {
            get {
                return this.thresholdCostField;
            }
            set {
                this.thresholdCostField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://reportservice.example/service/v2")]
    public class BackupNotificationFiles : BackupNotificationBase {
        
        private int filesCopiedField;
        
        private int filesFailedField;
        
        private int filesScannedField;
        
        private int filesToBackupField;
        
        private long dataCopiedField;
        
        private long dataToBackupField;
        
        private long dataScannedField;
        
        private long diffDataToBackupField;
        
        private string detailedReportUrlField;
        
        private int daysLeftToDeleteField;


        private ImportBackupPlanInfo importBackupPlanInfoField;


        public int FilesCopied {
            get {
                return this.filesCopiedField;
            }
            set {
                this.filesCopiedField = value;
            }
        }
        
        public int FilesFailed {
            get {
                return this.filesFailedField;
            }
            set {
                this.filesFailedField = value;
            }
        }
        
        public int FilesScanned {
            get {
                return this.filesScannedField;
            }
            set {
                this.filesScannedField = value;
            }
        }
        
        public int FilesToBackup {
            get {
                return this.filesToBackupField;
            }
            set {
                this.filesToBackupField = value;
            }
        }
        
        public long DataCopied {
            get {
                return this.dataCopiedField;
            }
            set {
                this.dataCopiedField = value;
            }
        }
        
        public long DataToBackup {
            get {
                return this.dataToBackupField;
            }
            set {
                this.dataToBackupField = value;
            }
        }
        
        public long DataScanned {
            get {
                return this.dataScannedField;
            }
            set {
                this.dataScannedField = value;
            }
        }
        
        public long DiffDataToBackup {
            get {
                return this.diffDataToBackupField;
            }
            set {
                this.diffDataToBackupField = value;
            }
        }
        
        public string DetailedReportUrl {
            get {
                return this.detailedReportUrlField;
            }
            set {
                this.detailedReportUrlField = value;
            }
        }
        
        public int DaysLeftToDelete {
            get {
                return this.daysLeftToDeleteField;
            }
            set {
                this.daysLeftToDeleteField = value;
            }
        }


        public ImportBackupPlanInfo ImportBackupPlanInfo {
            get {
                return this.importBackupPlanInfoField;
            }
            set {
                this.importBackupPlanInfoField = value;
            }
        }

 
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://reportservice.example/service/v2")]
    public class ImportBackupPlanInfo {
        
        private bool isAWSUsedField;
        
        private bool importBackupToDiskField;
        
        private ImportBackupPlanStatuses importBackupPlanStatusField;
        
        private string jobIDField;
        
        private System.DateTime jobCreationDateField;
        
        private ImportDeviceLocationStatuses importDeviceLocationStatusField;
        
        private ImportJobProgressStatuses importJobProgressStatusField;
        
        public bool IsAWSUsed {
            get {
                return this.isAWSUsedField;
            }
            set {
                this.isAWSUsedField = value;
            }
        }
        
        public bool ImportBackupToDisk {
            get {
                return this.importBackupToDiskField;
            }
            set {
                this.importBackupToDiskField = value;
            }
        }
        
        public ImportBackupPlanStatuses ImportBackupPlanStatus {
            get {
                return this.importBackupPlanStatusField;
            }
            set {
                this.importBackupPlanStatusField = value;
            }
        }
        
        public string JobID {
            get {
                return this.jobIDField;
            }
            set {
                this.jobIDField = value;
            }
        }
        
        public System.DateTime JobCreationDate {
            get {
                return this.jobCreationDateField;
            }
            set {
                this.jobCreationDateField = value;
            }
        }
        
        public ImportDeviceLocationStatuses ImportDeviceLocationStatus {
            get {
                return this.importDeviceLocationStatusField;
            }
            set {
                this.importDeviceLocationStatusField = value;
            }
        }
        
        public ImportJobProgressStatuses ImportJobProgressStatus {
            get {
                return this.importJobProgressStatusField;
            }
            set {
                this.importJobProgressStatusField = value;
            }
        }
    }
}
