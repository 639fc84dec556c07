namespace TorbeRo.Backup.Engine.WebService {
    using System;
    using System.Diagnostics;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="MBSNotificationSoap", Namespace="http://backupservice.example/notification/")]
    public class MBSNotification : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback RegisterNotifyOperatorOperationCompleted;
        
        private System.Threading.SendOrPostCallback NotifyOperationCompleted;
        
        private System.Threading.SendOrPostCallback Notify2OperationCompleted;
        
        private System.Threading.SendOrPostCallback PlanFinishedOperationCompleted;
        
        private System.Threading.SendOrPostCallback PlanStartedOperationCompleted;
        
        private System.Threading.SendOrPostCallback PlanInterruptedOperationCompleted;

        public MBSNotification() {
            this.Url = EngineSettings.Instance.RebrandedServicesEndpoint.TrimEnd('/') + "/backupnotification.asmx";
            this.AllowAutoRedirect = true;
        }
        
        public event RegisterNotifyOperatorCompletedEventHandler RegisterNotifyOperatorCompleted;
        
        public event NotifyCompletedEventHandler NotifyCompleted;
        
        public event Notify2CompletedEventHandler Notify2Completed;
        
        public event PlanFinishedCompletedEventHandler PlanFinishedCompleted;
        
        public event PlanStartedCompletedEventHandler PlanStartedCompleted;
        
        public event PlanInterruptedCompletedEventHandler PlanInterruptedCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://backupservice.example/notification/RegisterNotifyOperator", RequestNamespace="http://backupservice.example/notification/", ResponseNamespace="http://backupservice.example/notification/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RegisterNotifyOperator(string productID, string accountID, string buildNumber, string userFirstName, string userLastName, string userEmail) {
            object[] results = this.Invoke("RegisterNotifyOperator", new object[] {
                        productID,
                        accountID,
                        buildNumber,
                        userFirstName,
                        userLastName,
                        userEmail});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRegisterNotifyOperator(string productID, string accountID, string buildNumber, string userFirstName, string userLastName, string userEmail, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RegisterNotifyOperator", new object[] {
                        productID,
                        accountID,
                        buildNumber,
                        userFirstName,
                        userLastName,
                        userEmail}, callback, asyncState);
        }
        
        public bool EndRegisterNotifyOperator(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void RegisterNotifyOperatorAsync(string productID, string accountID, string buildNumber, string userFirstName, string userLastName, string userEmail) {
            this.RegisterNotifyOperatorAsync(productID, accountID, buildNumber, userFirstName, userLastName, userEmail, null);
        }
        
        public void RegisterNotifyOperatorAsync(string productID, string accountID, string buildNumber, string userFirstName, string userLastName, string userEmail, object userState) {
            if ((this.RegisterNotifyOperatorOperationCompleted == null)) {
                this.RegisterNotifyOperatorOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRegisterNotifyOperatorOperationCompleted);
            }
            this.InvokeAsync("RegisterNotifyOperator", new object[] {
                        productID,
                        accountID,
                        buildNumber,
                        userFirstName,
                        userLastName,
                        userEmail}, this.RegisterNotifyOperatorOperationCompleted, userState);
        }
        
        private void OnRegisterNotifyOperatorOperationCompleted(object arg) {
            if ((this.RegisterNotifyOperatorCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RegisterNotifyOperatorCompleted(this, new RegisterNotifyOperatorCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://backupservice.example/notification/Notify", RequestNamespace="http://backupservice.example/notification/", ResponseNamespace="http://backupservice.example/notification/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Notify(string productID, string accountID, string buildNumber, string userFirstName, string userLastName, string userEmail, string planName, string bucketName, string runOn, string duration, string serial, string computerName, string prefixName, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long totalAmountCopied, long dataToBackup, long totalAmount, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider) {
            object[] results = this.Invoke("Notify", new object[] {
                        productID,
                        accountID,
                        buildNumber,
                        userFirstName,
                        userLastName,
                        userEmail,
                        planName,
                        bucketName,
                        runOn,
                        duration,
                        serial,
                        computerName,
                        prefixName,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        totalAmountCopied,
                        dataToBackup,
                        totalAmount,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginNotify(string productID, string accountID, string buildNumber, string userFirstName, string userLastName, string userEmail, string planName, string bucketName, string runOn, string duration, string serial, string computerName, string prefixName, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long totalAmountCopied, long dataToBackup, long totalAmount, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Notify", new object[] {
                        productID,
                        accountID,
                        buildNumber,
                        userFirstName,
                        userLastName,
                        userEmail,
                        planName,
                        bucketName,
                        runOn,
                        duration,
                        serial,
                        computerName,
                        prefixName,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        totalAmountCopied,
                        dataToBackup,
                        totalAmount,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider}, callback, asyncState);
        }
        
        public bool EndNotify(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void NotifyAsync(string productID, string accountID, string buildNumber, string userFirstName, string userLastName, string userEmail, string planName, string bucketName, string runOn, string duration, string serial, string computerName, string prefixName, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long totalAmountCopied, long dataToBackup, long totalAmount, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider) {
            this.NotifyAsync(productID, accountID, buildNumber, userFirstName, userLastName, userEmail, planName, bucketName, runOn, duration, serial, computerName, prefixName, filesCopied, filesFailed, filesScanned, filesToBackup, totalAmountCopied, dataToBackup, totalAmount, backupStatus, supportCaseID, detailsXML, daysLeftToDelete, storageProvider, null);
        }
        
        public void NotifyAsync(string productID, string accountID, string buildNumber, string userFirstName, string userLastName, string userEmail, string planName, string bucketName, string runOn, string duration, string serial, string computerName, string prefixName, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long totalAmountCopied, long dataToBackup, long totalAmount, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, object userState) {
            if ((this.NotifyOperationCompleted == null)) {
                this.NotifyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnNotifyOperationCompleted);
            }
            this.InvokeAsync("Notify", new object[] {
                        productID,
                        accountID,
                        buildNumber,
                        userFirstName,
                        userLastName,
                        userEmail,
                        planName,
                        bucketName,
                        runOn,
                        duration,
                        serial,
                        computerName,
                        prefixName,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        totalAmountCopied,
                        dataToBackup,
                        totalAmount,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider}, this.NotifyOperationCompleted, userState);
        }
        
        private void OnNotifyOperationCompleted(object arg) {
            if ((this.NotifyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.NotifyCompleted(this, new NotifyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://backupservice.example/notification/Notify2", RequestNamespace="http://backupservice.example/notification/", ResponseNamespace="http://backupservice.example/notification/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Notify2(string productID, string accountID, string buildNumber, bool sendNotificationToEndUser, string userEmail, string planName, string bucketName, string runOn, string duration, string serial, string computerName, string prefixName, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long totalAmountCopied, long dataToBackup, long totalAmount, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider) {
            object[] results = this.Invoke("Notify2", new object[] {
                        productID,
                        accountID,
                        buildNumber,
                        sendNotificationToEndUser,
                        userEmail,
                        planName,
                        bucketName,
                        runOn,
                        duration,
                        serial,
                        computerName,
                        prefixName,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        totalAmountCopied,
                        dataToBackup,
                        totalAmount,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginNotify2(string productID, string accountID, string buildNumber, bool sendNotificationToEndUser, string userEmail, string planName, string bucketName, string runOn, string duration, string serial, string computerName, string prefixName, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long totalAmountCopied, long dataToBackup, long totalAmount, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Notify2", new object[] {
                        productID,
                        accountID,
                        buildNumber,
                        sendNotificationToEndUser,
                        userEmail,
                        planName,
                        bucketName,
                        runOn,
                        duration,
                        serial,
                        computerName,
                        prefixName,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        totalAmountCopied,
                        dataToBackup,
                        totalAmount,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider}, callback, asyncState);
        }
        
        public bool EndNotify2(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void Notify2Async(string productID, string accountID, string buildNumber, bool sendNotificationToEndUser, string userEmail, string planName, string bucketName, string runOn, string duration, string serial, string computerName, string prefixName, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long totalAmountCopied, long dataToBackup, long totalAmount, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider) {
            this.Notify2Async(productID, accountID, buildNumber, sendNotificationToEndUser, userEmail, planName, bucketName, runOn, duration, serial, computerName, prefixName, filesCopied, filesFailed, filesScanned, filesToBackup, totalAmountCopied, dataToBackup, totalAmount, backupStatus, supportCaseID, detailsXML, daysLeftToDelete, storageProvider, null);
        }
        
        public void Notify2Async(string productID, string accountID, string buildNumber, bool sendNotificationToEndUser, string userEmail, string planName, string bucketName, string runOn, string duration, string serial, string computerName, string prefixName, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long totalAmountCopied, long dataToBackup, long totalAmount, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, object userState) {
            if ((this.Notify2OperationCompleted == null)) {
                this.Notify2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnNotify2OperationCompleted);
            }
            this.InvokeAsync("Notify2", new object[] {
                        productID,
                        accountID,
                        buildNumber,
                        sendNotificationToEndUser,
                        userEmail,
                        planName,
                        bucketName,
                        runOn,
                        duration,
                        serial,
                        computerName,
                        prefixName,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        totalAmountCopied,
                        dataToBackup,
                        totalAmount,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider}, this.Notify2OperationCompleted, userState);
        }
        
        private void OnNotify2OperationCompleted(object arg) {
            if ((this.Notify2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Notify2Completed(this, new Notify2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://backupservice.example/notification/PlanFinished", RequestNamespace="http://backupservice.example/notification/", ResponseNamespace="http://backupservice.example/notification/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void PlanFinished(System.Guid productID, System.Guid sessionID, System.Guid accountID, bool sendNotificationToEndUser, string buildNumber, string userEmail, string computerName, string serial, string prefixName, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long totalAmountCopied, long dataToBackup, long totalAmount, BackupStatuses backupStatus, string duration, string runOn, string planName, System.DateTime startDateUTC, System.DateTime finishDateUTC, System.DateTime nextRunDateUTC, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, string message, string logData) {
            this.Invoke("PlanFinished", new object[] {
                        productID,
                        sessionID,
                        accountID,
                        sendNotificationToEndUser,
                        buildNumber,
                        userEmail,
                        computerName,
                        serial,
                        prefixName,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        totalAmountCopied,
                        dataToBackup,
                        totalAmount,
                        backupStatus,
                        duration,
                        runOn,
                        planName,
                        startDateUTC,
                        finishDateUTC,
                        nextRunDateUTC,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider,
                        message,
                        logData});
        }
        
        public System.IAsyncResult BeginPlanFinished(System.Guid productID, System.Guid sessionID, System.Guid accountID, bool sendNotificationToEndUser, string buildNumber, string userEmail, string computerName, string serial, string prefixName, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long totalAmountCopied, long dataToBackup, long totalAmount, BackupStatuses backupStatus, string duration, string runOn, string planName, System.DateTime startDateUTC, System.DateTime finishDateUTC, System.DateTime nextRunDateUTC, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, string message, string logData, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PlanFinished", new object[] {
                        productID,
                        sessionID,
                        accountID,
                        sendNotificationToEndUser,
                        buildNumber,
                        userEmail,
                        computerName,
                        serial,
                        prefixName,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        totalAmountCopied,
                        dataToBackup,
                        totalAmount,
                        backupStatus,
                        duration,
                        runOn,
                        planName,
                        startDateUTC,
                        finishDateUTC,
                        nextRunDateUTC,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider,
                        message,
                        logData}, callback, asyncState);
        }
        
        public void EndPlanFinished(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void PlanFinishedAsync(System.Guid productID, System.Guid sessionID, System.Guid accountID, bool sendNotificationToEndUser, string buildNumber, string userEmail, string computerName, string serial, string prefixName, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long totalAmountCopied, long dataToBackup, long totalAmount, BackupStatuses backupStatus, string duration, string runOn, string planName, System.DateTime startDateUTC, System.DateTime finishDateUTC, System.DateTime nextRunDateUTC, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, string message, string logData) {
            this.PlanFinishedAsync(productID, sessionID, accountID, sendNotificationToEndUser, buildNumber, userEmail, computerName, serial, prefixName, filesCopied, filesFailed, filesScanned, filesToBackup, totalAmountCopied, dataToBackup, totalAmount, backupStatus, duration, runOn, planName, startDateUTC, finishDateUTC, nextRunDateUTC, detailsXML, daysLeftToDelete, storageProvider, message, logData, null);
        }
        
        public void PlanFinishedAsync(System.Guid productID, System.Guid sessionID, System.Guid accountID, bool sendNotificationToEndUser, string buildNumber, string userEmail, string computerName, string serial, string prefixName, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long totalAmountCopied, long dataToBackup, long totalAmount, BackupStatuses backupStatus, string duration, string runOn, string planName, System.DateTime startDateUTC, System.DateTime finishDateUTC, System.DateTime nextRunDateUTC, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, string message, string logData, object userState) {
            if ((this.PlanFinishedOperationCompleted == null)) {
                this.PlanFinishedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPlanFinishedOperationCompleted);
            }
            this.InvokeAsync("PlanFinished", new object[] {
                        productID,
                        sessionID,
                        accountID,
                        sendNotificationToEndUser,
                        buildNumber,
                        userEmail,
                        computerName,
                        serial,
                        prefixName,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        totalAmountCopied,
                        dataToBackup,
                        totalAmount,
                        backupStatus,
                        duration,
                        runOn,
                        planName,
                        startDateUTC,
                        finishDateUTC,
                        nextRunDateUTC,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider,
                        message,
                        logData}, this.PlanFinishedOperationCompleted, userState);
        }
        
        private void OnPlanFinishedOperationCompleted(object arg) {
            if ((this.PlanFinishedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PlanFinishedCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://backupservice.example/notification/PlanStarted", RequestNamespace="http://backupservice.example/notification/", ResponseNamespace="http://backupservice.example/notification/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void PlanStarted(System.Guid productID, System.Guid accountID, string buildNumber, string userEmail, string planName, System.Guid planID, System.Guid sessionID, string bucketName, System.DateTime startDateUTC, System.DateTime nextRunDateUTC, string serial, string computerName, string prefixName, CloudStorageProvider storageProvider) {
            this.Invoke("PlanStarted", new object[] {
                        productID,
                        accountID,
                        buildNumber,
                        userEmail,
                        planName,
                        planID,
                        sessionID,
                        bucketName,
                        startDateUTC,
                        nextRunDateUTC,
                        serial,
                        computerName,
                        prefixName,
                        storageProvider});
        }
        
        public System.IAsyncResult BeginPlanStarted(System.Guid productID, System.Guid accountID, string buildNumber, string userEmail, string planName, System.Guid planID, System.Guid sessionID, string bucketName, System.DateTime startDateUTC, System.DateTime nextRunDateUTC, string serial, string computerName, string prefixName, CloudStorageProvider storageProvider, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PlanStarted", new object[] {
                        productID,
                        accountID,
                        buildNumber,
                        userEmail,
                        planName,
                        planID,
                        sessionID,
                        bucketName,
                        startDateUTC,
                        nextRunDateUTC,
                        serial,
                        computerName,
                        prefixName,
                        storageProvider}, callback, asyncState);
        }
        
        public void EndPlanStarted(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void PlanStartedAsync(System.Guid productID, System.Guid accountID, string buildNumber, string userEmail, string planName, System.Guid planID, System.Guid sessionID, string bucketName, System.DateTime startDateUTC, System.DateTime nextRunDateUTC, string serial, string computerName, string prefixName, CloudStorageProvider storageProvider) {
            this.PlanStartedAsync(productID, accountID, buildNumber, userEmail, planName, planID, sessionID, bucketName, startDateUTC, nextRunDateUTC, serial, computerName, prefixName, storageProvider, null);
        }
        
        public void PlanStartedAsync(System.Guid productID, System.Guid accountID, string buildNumber, string userEmail, string planName, System.Guid planID, System.Guid sessionID, string bucketName, System.DateTime startDateUTC, System.DateTime nextRunDateUTC, string serial, string computerName, string prefixName, CloudStorageProvider storageProvider, object userState) {
            if ((this.PlanStartedOperationCompleted == null)) {
                this.PlanStartedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPlanStartedOperationCompleted);
            }
            this.InvokeAsync("PlanStarted", new object[] {
                        productID,
                        accountID,
                        buildNumber,
                        userEmail,
                        planName,
                        planID,
                        sessionID,
                        bucketName,
                        startDateUTC,
                        nextRunDateUTC,
                        serial,
                        computerName,
                        prefixName,
                        storageProvider}, this.PlanStartedOperationCompleted, userState);
        }
        
        private void OnPlanStartedOperationCompleted(object arg) {
            if ((this.PlanStartedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PlanStartedCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://backupservice.example/notification/PlanInterrupted", RequestNamespace="http://backupservice.example/notification/", ResponseNamespace="http://backupservice.example/notification/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void PlanInterrupted(System.Guid productID, System.Guid sessionID, System.Guid accountID, string buildNumber, string userEmail, string serial, string computerName, string prefixName, System.DateTime dateDetectedUTC, System.DateTime nextRunDateUTC, string message, string logData) {
            this.Invoke("PlanInterrupted", new object[] {
                        productID,
                        sessionID,
                        accountID,
                        buildNumber,
                        userEmail,
                        serial,
                        computerName,
                        prefixName,
                        dateDetectedUTC,
                        nextRunDateUTC,
                        message,
                        logData});
        }
        
        public System.IAsyncResult BeginPlanInterrupted(System.Guid productID, System.Guid sessionID, System.Guid accountID, string buildNumber, string userEmail, string serial, string computerName, string prefixName, System.DateTime dateDetectedUTC, System.DateTime nextRunDateUTC, string message, string logData, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PlanInterrupted", new object[] {
                        productID,
                        sessionID,
                        accountID,
                        buildNumber,
                        userEmail,
                        serial,
                        computerName,
                        prefixName,
                        dateDetectedUTC,
                        nextRunDateUTC,
                        message,
                        logData}, callback, asyncState);
        }
        
        public void EndPlanInterrupted(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void PlanInterruptedAsync(System.Guid productID, System.Guid sessionID, System.Guid accountID, string buildNumber, string userEmail, string serial, string computerName, string prefixName, System.DateTime dateDetectedUTC, System.DateTime nextRunDateUTC, string message, string logData) {
            this.PlanInterruptedAsync(productID, sessionID, accountID, buildNumber, userEmail, serial, computerName, prefixName, dateDetectedUTC, nextRunDateUTC, message, logData, null);
        }
        
        public void PlanInterruptedAsync(System.Guid productID, System.Guid sessionID, System.Guid accountID, string buildNumber, string userEmail, string serial, string computerName, string prefixName, System.DateTime dateDetectedUTC, System.DateTime nextRunDateUTC, string message, string logData, object userState) {
            if ((this.PlanInterruptedOperationCompleted == null)) {
                this.PlanInterruptedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPlanInterruptedOperationCompleted);
            }
            this.InvokeAsync("PlanInterrupted", new object[] {
                        productID,
                        sessionID,
                        accountID,
                        buildNumber,
                        userEmail,
                        serial,
                        computerName,
                        prefixName,
                        dateDetectedUTC,
                        nextRunDateUTC,
                        message,
                        logData}, this.PlanInterruptedOperationCompleted, userState);
        }
        
        private void OnPlanInterruptedOperationCompleted(object arg) {
            if ((this.PlanInterruptedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PlanInterruptedCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}
