#pragma warning disable 1591

namespace TorbeRo.Backup.Engine.WebService {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Web.Services.WebServiceBindingAttribute(Name="NotificationSoap", Namespace="http://torbero.com/service")]
    public class Notification : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback NotifyMePurchasedOperationCompleted;
        
        private System.Threading.SendOrPostCallback NotifyMeTrialOperationCompleted;
        
        private System.Threading.SendOrPostCallback RegisterNotifyOperatorOperationCompleted;
        
        private System.Threading.SendOrPostCallback RegisterNotifyOperator2OperationCompleted;
        
        private System.Threading.SendOrPostCallback NotifyMePurchased2OperationCompleted;
        
        private System.Threading.SendOrPostCallback NotifyMeTrial2OperationCompleted;
        
        private System.Threading.SendOrPostCallback NotifyMePurchased3OperationCompleted;
        
        private System.Threading.SendOrPostCallback NotifyMeTrial3OperationCompleted;
        
        private System.Threading.SendOrPostCallback NotifyMePurchased4OperationCompleted;
        
        private System.Threading.SendOrPostCallback NotifyMeTrial4OperationCompleted;
        
        private System.Threading.SendOrPostCallback NotifyMePurchased5OperationCompleted;
        
        private System.Threading.SendOrPostCallback NotifyMeTrial5OperationCompleted;
        
        private System.Threading.SendOrPostCallback NotifyMePurchased6OperationCompleted;
        
        private System.Threading.SendOrPostCallback NotifyMeTrial6OperationCompleted;
        
        private System.Threading.SendOrPostCallback NotifyMeOperationCompleted;
        
        private System.Threading.SendOrPostCallback NotifyMe2OperationCompleted;
        
        private System.Threading.SendOrPostCallback NotifyMe3OperationCompleted;
        
        private System.Threading.SendOrPostCallback NotifyMe4OperationCompleted;
        
        private System.Threading.SendOrPostCallback BackupSQLServerNotificationOperationCompleted;
        
        public event NotifyMePurchasedCompletedEventHandler NotifyMePurchasedCompleted;
        
        public event NotifyMeTrialCompletedEventHandler NotifyMeTrialCompleted;
        
        public event RegisterNotifyOperatorCompletedEventHandler RegisterNotifyOperatorCompleted;
        
        public event RegisterNotifyOperator2CompletedEventHandler RegisterNotifyOperator2Completed;
        
        public event NotifyMePurchased2CompletedEventHandler NotifyMePurchased2Completed;
        
        public event NotifyMeTrial2CompletedEventHandler NotifyMeTrial2Completed;
        
        public event NotifyMePurchased3CompletedEventHandler NotifyMePurchased3Completed;
        
        public event NotifyMeTrial3CompletedEventHandler NotifyMeTrial3Completed;
        
        public event NotifyMePurchased4CompletedEventHandler NotifyMePurchased4Completed;
        
        public event NotifyMeTrial4CompletedEventHandler NotifyMeTrial4Completed;
        
        public event NotifyMePurchased5CompletedEventHandler NotifyMePurchased5Completed;
        
        public event NotifyMeTrial5CompletedEventHandler NotifyMeTrial5Completed;
        
        public event NotifyMePurchased6CompletedEventHandler NotifyMePurchased6Completed;
        
        public event NotifyMeTrial6CompletedEventHandler NotifyMeTrial6Completed;
        
        public event NotifyMeCompletedEventHandler NotifyMeCompleted;
        
        public event NotifyMe2CompletedEventHandler NotifyMe2Completed;
        
        public event NotifyMe3CompletedEventHandler NotifyMe3Completed;
        
        public event NotifyMe4CompletedEventHandler NotifyMe4Completed;
        
        public event BackupSQLServerNotificationCompletedEventHandler BackupSQLServerNotificationCompleted;
        
        public Notification() {
            this.Url = "https://www.torbero.com/service/notification.asmx";
            this.AllowAutoRedirect = true;
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/NotifyMePurchased", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool NotifyMePurchased(string productID, string buildNumber, string planName, string runOn, string userName, string userEmail, string licenseKey, int filesCopied, int filesFailed, int filesScanned, long totalAmountCopied, long totalAmount, bool resultSuccess, int supportCaseID) {
            object[] results = this.Invoke("NotifyMePurchased", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        runOn,
                        userName,
                        userEmail,
                        licenseKey,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        totalAmountCopied,
                        totalAmount,
                        resultSuccess,
                        supportCaseID});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginNotifyMePurchased(string productID, string buildNumber, string planName, string runOn, string userName, string userEmail, string licenseKey, int filesCopied, int filesFailed, int filesScanned, long totalAmountCopied, long totalAmount, bool resultSuccess, int supportCaseID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("NotifyMePurchased", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        runOn,
                        userName,
                        userEmail,
                        licenseKey,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        totalAmountCopied,
                        totalAmount,
                        resultSuccess,
                        supportCaseID}, callback, asyncState);
        }
        
        public bool EndNotifyMePurchased(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void NotifyMePurchasedAsync(string productID, string buildNumber, string planName, string runOn, string userName, string userEmail, string licenseKey, int filesCopied, int filesFailed, int filesScanned, long totalAmountCopied, long totalAmount, bool resultSuccess, int supportCaseID) {
            this.NotifyMePurchasedAsync(productID, buildNumber, planName, runOn, userName, userEmail, licenseKey, filesCopied, filesFailed, filesScanned, totalAmountCopied, totalAmount, resultSuccess, supportCaseID, null);
        }
        
        public void NotifyMePurchasedAsync(string productID, string buildNumber, string planName, string runOn, string userName, string userEmail, string licenseKey, int filesCopied, int filesFailed, int filesScanned, long totalAmountCopied, long totalAmount, bool resultSuccess, int supportCaseID, object userState) {
            if ((this.NotifyMePurchasedOperationCompleted == null)) {
                this.NotifyMePurchasedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnNotifyMePurchasedOperationCompleted);
            }
            this.InvokeAsync("NotifyMePurchased", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        runOn,
                        userName,
                        userEmail,
                        licenseKey,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        totalAmountCopied,
                        totalAmount,
                        resultSuccess,
                        supportCaseID}, this.NotifyMePurchasedOperationCompleted, userState);
        }
        
        private void OnNotifyMePurchasedOperationCompleted(object arg) {
            if ((this.NotifyMePurchasedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.NotifyMePurchasedCompleted(this, new NotifyMePurchasedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/NotifyMeTrial", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool NotifyMeTrial(string productID, string buildNumber, string planName, string runOn, string userName, string userEmail, string trialKey, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, long totalAmountCopied, long totalAmount, bool resultSuccess, int supportCaseID) {
            object[] results = this.Invoke("NotifyMeTrial", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        runOn,
                        userName,
                        userEmail,
                        trialKey,
                        trialExpiresOn,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        totalAmountCopied,
                        totalAmount,
                        resultSuccess,
                        supportCaseID});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginNotifyMeTrial(string productID, string buildNumber, string planName, string runOn, string userName, string userEmail, string trialKey, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, long totalAmountCopied, long totalAmount, bool resultSuccess, int supportCaseID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("NotifyMeTrial", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        runOn,
                        userName,
                        userEmail,
                        trialKey,
                        trialExpiresOn,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        totalAmountCopied,
                        totalAmount,
                        resultSuccess,
                        supportCaseID}, callback, asyncState);
        }
        
        public bool EndNotifyMeTrial(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void NotifyMeTrialAsync(string productID, string buildNumber, string planName, string runOn, string userName, string userEmail, string trialKey, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, long totalAmountCopied, long totalAmount, bool resultSuccess, int supportCaseID) {
            this.NotifyMeTrialAsync(productID, buildNumber, planName, runOn, userName, userEmail, trialKey, trialExpiresOn, filesCopied, filesFailed, filesScanned, totalAmountCopied, totalAmount, resultSuccess, supportCaseID, null);
        }
        
        public void NotifyMeTrialAsync(string productID, string buildNumber, string planName, string runOn, string userName, string userEmail, string trialKey, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, long totalAmountCopied, long totalAmount, bool resultSuccess, int supportCaseID, object userState) {
            if ((this.NotifyMeTrialOperationCompleted == null)) {
                this.NotifyMeTrialOperationCompleted = new System.Threading.SendOrPostCallback(this.OnNotifyMeTrialOperationCompleted);
            }
            this.InvokeAsync("NotifyMeTrial", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        runOn,
                        userName,
                        userEmail,
                        trialKey,
                        trialExpiresOn,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        totalAmountCopied,
                        totalAmount,
                        resultSuccess,
                        supportCaseID}, this.NotifyMeTrialOperationCompleted, userState);
        }
        
        private void OnNotifyMeTrialOperationCompleted(object arg) {
            if ((this.NotifyMeTrialCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.NotifyMeTrialCompleted(this, new NotifyMeTrialCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/RegisterNotifyOperator", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RegisterNotifyOperator(string email, string userName) {
            object[] results = this.Invoke("RegisterNotifyOperator", new object[] {
                        email,
                        userName});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRegisterNotifyOperator(string email, string userName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RegisterNotifyOperator", new object[] {
                        email,
                        userName}, callback, asyncState);
        }
        
        public bool EndRegisterNotifyOperator(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void RegisterNotifyOperatorAsync(string email, string userName) {
            this.RegisterNotifyOperatorAsync(email, userName, null);
        }
        
        public void RegisterNotifyOperatorAsync(string email, string userName, object userState) {
            if ((this.RegisterNotifyOperatorOperationCompleted == null)) {
                this.RegisterNotifyOperatorOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRegisterNotifyOperatorOperationCompleted);
            }
            this.InvokeAsync("RegisterNotifyOperator", new object[] {
                        email,
                        userName}, this.RegisterNotifyOperatorOperationCompleted, userState);
        }
        
        private void OnRegisterNotifyOperatorOperationCompleted(object arg) {
            if ((this.RegisterNotifyOperatorCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RegisterNotifyOperatorCompleted(this, new RegisterNotifyOperatorCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/RegisterNotifyOperator2", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RegisterNotifyOperator2(string email, string userName, string alias) {
            object[] results = this.Invoke("RegisterNotifyOperator2", new object[] {
                        email,
                        userName,
                        alias});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRegisterNotifyOperator2(string email, string userName, string alias, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RegisterNotifyOperator2", new object[] {
                        email,
                        userName,
                        alias}, callback, asyncState);
        }
        
        public bool EndRegisterNotifyOperator2(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void RegisterNotifyOperator2Async(string email, string userName, string alias) {
            this.RegisterNotifyOperator2Async(email, userName, alias, null);
        }
        
        public void RegisterNotifyOperator2Async(string email, string userName, string alias, object userState) {
            if ((this.RegisterNotifyOperator2OperationCompleted == null)) {
                this.RegisterNotifyOperator2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnRegisterNotifyOperator2OperationCompleted);
            }
            this.InvokeAsync("RegisterNotifyOperator2", new object[] {
                        email,
                        userName,
                        alias}, this.RegisterNotifyOperator2OperationCompleted, userState);
        }
        
        private void OnRegisterNotifyOperator2OperationCompleted(object arg) {
            if ((this.RegisterNotifyOperator2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RegisterNotifyOperator2Completed(this, new RegisterNotifyOperator2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/NotifyMePurchased2", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool NotifyMePurchased2(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, int filesCopied, int filesFailed, int filesScanned, long totalAmountCopied, long totalAmount, BackupStatuses backupStatus, int supportCaseID, string detailsXML) {
            object[] results = this.Invoke("NotifyMePurchased2", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        totalAmountCopied,
                        totalAmount,
                        backupStatus,
                        supportCaseID,
                        detailsXML});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginNotifyMePurchased2(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, int filesCopied, int filesFailed, int filesScanned, long totalAmountCopied, long totalAmount, BackupStatuses backupStatus, int supportCaseID, string detailsXML, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("NotifyMePurchased2", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        totalAmountCopied,
                        totalAmount,
                        backupStatus,
                        supportCaseID,
                        detailsXML}, callback, asyncState);
        }
        
        public bool EndNotifyMePurchased2(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void NotifyMePurchased2Async(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, int filesCopied, int filesFailed, int filesScanned, long totalAmountCopied, long totalAmount, BackupStatuses backupStatus, int supportCaseID, string detailsXML) {
            this.NotifyMePurchased2Async(productID, buildNumber, planName, computerName, bucketName, runOn, duration, userName, userEmail, licenseKey, filesCopied, filesFailed, filesScanned, totalAmountCopied, totalAmount, backupStatus, supportCaseID, detailsXML, null);
        }
        
        public void NotifyMePurchased2Async(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, int filesCopied, int filesFailed, int filesScanned, long totalAmountCopied, long totalAmount, BackupStatuses backupStatus, int supportCaseID, string detailsXML, object userState) {
            if ((this.NotifyMePurchased2OperationCompleted == null)) {
                this.NotifyMePurchased2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnNotifyMePurchased2OperationCompleted);
            }
            this.InvokeAsync("NotifyMePurchased2", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        totalAmountCopied,
                        totalAmount,
                        backupStatus,
                        supportCaseID,
                        detailsXML}, this.NotifyMePurchased2OperationCompleted, userState);
        }
        
        private void OnNotifyMePurchased2OperationCompleted(object arg) {
            if ((this.NotifyMePurchased2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.NotifyMePurchased2Completed(this, new NotifyMePurchased2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/NotifyMeTrial2", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool NotifyMeTrial2(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string trialKey, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, long totalAmountCopied, long totalAmount, BackupStatuses backupStatus, int supportCaseID, string detailsXML) {
            object[] results = this.Invoke("NotifyMeTrial2", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        trialKey,
                        trialExpiresOn,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        totalAmountCopied,
                        totalAmount,
                        backupStatus,
                        supportCaseID,
                        detailsXML});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginNotifyMeTrial2(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string trialKey, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, long totalAmountCopied, long totalAmount, BackupStatuses backupStatus, int supportCaseID, string detailsXML, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("NotifyMeTrial2", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        trialKey,
                        trialExpiresOn,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        totalAmountCopied,
                        totalAmount,
                        backupStatus,
                        supportCaseID,
                        detailsXML}, callback, asyncState);
        }
        
        public bool EndNotifyMeTrial2(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void NotifyMeTrial2Async(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string trialKey, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, long totalAmountCopied, long totalAmount, BackupStatuses backupStatus, int supportCaseID, string detailsXML) {
            this.NotifyMeTrial2Async(productID, buildNumber, planName, computerName, bucketName, runOn, duration, userName, userEmail, trialKey, trialExpiresOn, filesCopied, filesFailed, filesScanned, totalAmountCopied, totalAmount, backupStatus, supportCaseID, detailsXML, null);
        }
        
        public void NotifyMeTrial2Async(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string trialKey, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, long totalAmountCopied, long totalAmount, BackupStatuses backupStatus, int supportCaseID, string detailsXML, object userState) {
            if ((this.NotifyMeTrial2OperationCompleted == null)) {
                this.NotifyMeTrial2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnNotifyMeTrial2OperationCompleted);
            }
            this.InvokeAsync("NotifyMeTrial2", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        trialKey,
                        trialExpiresOn,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        totalAmountCopied,
                        totalAmount,
                        backupStatus,
                        supportCaseID,
                        detailsXML}, this.NotifyMeTrial2OperationCompleted, userState);
        }
        
        private void OnNotifyMeTrial2OperationCompleted(object arg) {
            if ((this.NotifyMeTrial2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.NotifyMeTrial2Completed(this, new NotifyMeTrial2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/NotifyMePurchased3", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool NotifyMePurchased3(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML) {
            object[] results = this.Invoke("NotifyMePurchased3", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginNotifyMePurchased3(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("NotifyMePurchased3", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML}, callback, asyncState);
        }
        
        public bool EndNotifyMePurchased3(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void NotifyMePurchased3Async(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML) {
            this.NotifyMePurchased3Async(productID, buildNumber, planName, computerName, bucketName, runOn, duration, userName, userEmail, licenseKey, filesCopied, filesFailed, filesScanned, filesToBackup, dataCopied, dataToBackup, dataScanned, backupStatus, supportCaseID, detailsXML, null);
        }
        
        public void NotifyMePurchased3Async(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, object userState) {
            if ((this.NotifyMePurchased3OperationCompleted == null)) {
                this.NotifyMePurchased3OperationCompleted = new System.Threading.SendOrPostCallback(this.OnNotifyMePurchased3OperationCompleted);
            }
            this.InvokeAsync("NotifyMePurchased3", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML}, this.NotifyMePurchased3OperationCompleted, userState);
        }
        
        private void OnNotifyMePurchased3OperationCompleted(object arg) {
            if ((this.NotifyMePurchased3Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.NotifyMePurchased3Completed(this, new NotifyMePurchased3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/NotifyMeTrial3", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool NotifyMeTrial3(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string trialKey, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML) {
            object[] results = this.Invoke("NotifyMeTrial3", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        trialKey,
                        trialExpiresOn,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginNotifyMeTrial3(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string trialKey, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("NotifyMeTrial3", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        trialKey,
                        trialExpiresOn,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML}, callback, asyncState);
        }
        
        public bool EndNotifyMeTrial3(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void NotifyMeTrial3Async(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string trialKey, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML) {
            this.NotifyMeTrial3Async(productID, buildNumber, planName, computerName, bucketName, runOn, duration, userName, userEmail, trialKey, trialExpiresOn, filesCopied, filesFailed, filesScanned, filesToBackup, dataCopied, dataToBackup, dataScanned, backupStatus, supportCaseID, detailsXML, null);
        }
        
        public void NotifyMeTrial3Async(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string trialKey, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, object userState) {
            if ((this.NotifyMeTrial3OperationCompleted == null)) {
                this.NotifyMeTrial3OperationCompleted = new System.Threading.SendOrPostCallback(this.OnNotifyMeTrial3OperationCompleted);
            }
            this.InvokeAsync("NotifyMeTrial3", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        trialKey,
                        trialExpiresOn,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML}, this.NotifyMeTrial3OperationCompleted, userState);
        }
        
        private void OnNotifyMeTrial3OperationCompleted(object arg) {
            if ((this.NotifyMeTrial3Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.NotifyMeTrial3Completed(this, new NotifyMeTrial3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/NotifyMePurchased4", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool NotifyMePurchased4(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML) {
            object[] results = this.Invoke("NotifyMePurchased4", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        serial,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginNotifyMePurchased4(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("NotifyMePurchased4", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        serial,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML}, callback, asyncState);
        }
        
        public bool EndNotifyMePurchased4(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void NotifyMePurchased4Async(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML) {
            this.NotifyMePurchased4Async(productID, buildNumber, planName, computerName, bucketName, runOn, duration, userName, userEmail, licenseKey, serial, filesCopied, filesFailed, filesScanned, filesToBackup, dataCopied, dataToBackup, dataScanned, backupStatus, supportCaseID, detailsXML, null);
        }
        
        public void NotifyMePurchased4Async(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, object userState) {
            if ((this.NotifyMePurchased4OperationCompleted == null)) {
                this.NotifyMePurchased4OperationCompleted = new System.Threading.SendOrPostCallback(this.OnNotifyMePurchased4OperationCompleted);
            }
            this.InvokeAsync("NotifyMePurchased4", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        serial,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML}, this.NotifyMePurchased4OperationCompleted, userState);
        }
        
        private void OnNotifyMePurchased4OperationCompleted(object arg) {
            if ((this.NotifyMePurchased4Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.NotifyMePurchased4Completed(this, new NotifyMePurchased4CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/NotifyMeTrial4", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool NotifyMeTrial4(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string trialKey, string serial, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML) {
            object[] results = this.Invoke("NotifyMeTrial4", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        trialKey,
                        serial,
                        trialExpiresOn,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginNotifyMeTrial4(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string trialKey, string serial, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("NotifyMeTrial4", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        trialKey,
                        serial,
                        trialExpiresOn,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML}, callback, asyncState);
        }
        
        public bool EndNotifyMeTrial4(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void NotifyMeTrial4Async(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string trialKey, string serial, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML) {
            this.NotifyMeTrial4Async(productID, buildNumber, planName, computerName, bucketName, runOn, duration, userName, userEmail, trialKey, serial, trialExpiresOn, filesCopied, filesFailed, filesScanned, filesToBackup, dataCopied, dataToBackup, dataScanned, backupStatus, supportCaseID, detailsXML, null);
        }
        
        public void NotifyMeTrial4Async(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string trialKey, string serial, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, object userState) {
            if ((this.NotifyMeTrial4OperationCompleted == null)) {
                this.NotifyMeTrial4OperationCompleted = new System.Threading.SendOrPostCallback(this.OnNotifyMeTrial4OperationCompleted);
            }
            this.InvokeAsync("NotifyMeTrial4", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        trialKey,
                        serial,
                        trialExpiresOn,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML}, this.NotifyMeTrial4OperationCompleted, userState);
        }
        
        private void OnNotifyMeTrial4OperationCompleted(object arg) {
            if ((this.NotifyMeTrial4Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.NotifyMeTrial4Completed(this, new NotifyMeTrial4CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/NotifyMePurchased5", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool NotifyMePurchased5(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider) {
            object[] results = this.Invoke("NotifyMePurchased5", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        serial,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginNotifyMePurchased5(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("NotifyMePurchased5", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        serial,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider}, callback, asyncState);
        }
        
        public bool EndNotifyMePurchased5(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void NotifyMePurchased5Async(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider) {
            this.NotifyMePurchased5Async(productID, buildNumber, planName, computerName, bucketName, runOn, duration, userName, userEmail, licenseKey, serial, filesCopied, filesFailed, filesScanned, filesToBackup, dataCopied, dataToBackup, dataScanned, backupStatus, supportCaseID, detailsXML, daysLeftToDelete, storageProvider, null);
        }
        
        public void NotifyMePurchased5Async(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, object userState) {
            if ((this.NotifyMePurchased5OperationCompleted == null)) {
                this.NotifyMePurchased5OperationCompleted = new System.Threading.SendOrPostCallback(this.OnNotifyMePurchased5OperationCompleted);
            }
            this.InvokeAsync("NotifyMePurchased5", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        serial,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider}, this.NotifyMePurchased5OperationCompleted, userState);
        }
        
        private void OnNotifyMePurchased5OperationCompleted(object arg) {
            if ((this.NotifyMePurchased5Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.NotifyMePurchased5Completed(this, new NotifyMePurchased5CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/NotifyMeTrial5", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool NotifyMeTrial5(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string trialKey, string serial, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider) {
            object[] results = this.Invoke("NotifyMeTrial5", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        trialKey,
                        serial,
                        trialExpiresOn,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginNotifyMeTrial5(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string trialKey, string serial, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("NotifyMeTrial5", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        trialKey,
                        serial,
                        trialExpiresOn,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider}, callback, asyncState);
        }
        
        public bool EndNotifyMeTrial5(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void NotifyMeTrial5Async(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string trialKey, string serial, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider) {
            this.NotifyMeTrial5Async(productID, buildNumber, planName, computerName, bucketName, runOn, duration, userName, userEmail, trialKey, serial, trialExpiresOn, filesCopied, filesFailed, filesScanned, filesToBackup, dataCopied, dataToBackup, dataScanned, backupStatus, supportCaseID, detailsXML, daysLeftToDelete, storageProvider, null);
        }
        
        public void NotifyMeTrial5Async(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string trialKey, string serial, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, object userState) {
            if ((this.NotifyMeTrial5OperationCompleted == null)) {
                this.NotifyMeTrial5OperationCompleted = new System.Threading.SendOrPostCallback(this.OnNotifyMeTrial5OperationCompleted);
            }
            this.InvokeAsync("NotifyMeTrial5", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        trialKey,
                        serial,
                        trialExpiresOn,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider}, this.NotifyMeTrial5OperationCompleted, userState);
        }
        
        private void OnNotifyMeTrial5OperationCompleted(object arg) {
            if ((this.NotifyMeTrial5Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.NotifyMeTrial5Completed(this, new NotifyMeTrial5CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/NotifyMePurchased6", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool NotifyMePurchased6(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo) {
            object[] results = this.Invoke("NotifyMePurchased6", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        serial,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider,
                        importBackupPlanInfo});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginNotifyMePurchased6(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("NotifyMePurchased6", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        serial,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider,
                        importBackupPlanInfo}, callback, asyncState);
        }
        
        public bool EndNotifyMePurchased6(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void NotifyMePurchased6Async(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo) {
            this.NotifyMePurchased6Async(productID, buildNumber, planName, computerName, bucketName, runOn, duration, userName, userEmail, licenseKey, serial, filesCopied, filesFailed, filesScanned, filesToBackup, dataCopied, dataToBackup, dataScanned, backupStatus, supportCaseID, detailsXML, daysLeftToDelete, storageProvider, importBackupPlanInfo, null);
        }
        
        public void NotifyMePurchased6Async(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo, object userState) {
            if ((this.NotifyMePurchased6OperationCompleted == null)) {
                this.NotifyMePurchased6OperationCompleted = new System.Threading.SendOrPostCallback(this.OnNotifyMePurchased6OperationCompleted);
            }
            this.InvokeAsync("NotifyMePurchased6", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        serial,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider,
                        importBackupPlanInfo}, this.NotifyMePurchased6OperationCompleted, userState);
        }
        
        private void OnNotifyMePurchased6OperationCompleted(object arg) {
            if ((this.NotifyMePurchased6Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.NotifyMePurchased6Completed(this, new NotifyMePurchased6CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/NotifyMeTrial6", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool NotifyMeTrial6(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string trialKey, string serial, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo) {
            object[] results = this.Invoke("NotifyMeTrial6", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        trialKey,
                        serial,
                        trialExpiresOn,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider,
                        importBackupPlanInfo});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginNotifyMeTrial6(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string trialKey, string serial, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("NotifyMeTrial6", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        trialKey,
                        serial,
                        trialExpiresOn,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider,
                        importBackupPlanInfo}, callback, asyncState);
        }
        
        public bool EndNotifyMeTrial6(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void NotifyMeTrial6Async(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string trialKey, string serial, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo) {
            this.NotifyMeTrial6Async(productID, buildNumber, planName, computerName, bucketName, runOn, duration, userName, userEmail, trialKey, serial, trialExpiresOn, filesCopied, filesFailed, filesScanned, filesToBackup, dataCopied, dataToBackup, dataScanned, backupStatus, supportCaseID, detailsXML, daysLeftToDelete, storageProvider, importBackupPlanInfo, null);
        }
        
        public void NotifyMeTrial6Async(string productID, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string trialKey, string serial, string trialExpiresOn, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo, object userState) {
            if ((this.NotifyMeTrial6OperationCompleted == null)) {
                this.NotifyMeTrial6OperationCompleted = new System.Threading.SendOrPostCallback(this.OnNotifyMeTrial6OperationCompleted);
            }
            this.InvokeAsync("NotifyMeTrial6", new object[] {
                        productID,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        trialKey,
                        serial,
                        trialExpiresOn,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider,
                        importBackupPlanInfo}, this.NotifyMeTrial6OperationCompleted, userState);
        }
        
        private void OnNotifyMeTrial6OperationCompleted(object arg) {
            if ((this.NotifyMeTrial6Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.NotifyMeTrial6Completed(this, new NotifyMeTrial6CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/NotifyMe", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool NotifyMe(string productID, string alias, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string trialKey, string trialExpiresOn, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, long diffDataToBackup, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo) {
            object[] results = this.Invoke("NotifyMe", new object[] {
                        productID,
                        alias,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        trialKey,
                        trialExpiresOn,
                        serial,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        diffDataToBackup,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider,
                        importBackupPlanInfo});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginNotifyMe(string productID, string alias, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string trialKey, string trialExpiresOn, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, long diffDataToBackup, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("NotifyMe", new object[] {
                        productID,
                        alias,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        trialKey,
                        trialExpiresOn,
                        serial,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        diffDataToBackup,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider,
                        importBackupPlanInfo}, callback, asyncState);
        }
        
        public bool EndNotifyMe(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void NotifyMeAsync(string productID, string alias, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string trialKey, string trialExpiresOn, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, long diffDataToBackup, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo) {
            this.NotifyMeAsync(productID, alias, buildNumber, planName, computerName, bucketName, runOn, duration, userName, userEmail, licenseKey, trialKey, trialExpiresOn, serial, filesCopied, filesFailed, filesScanned, filesToBackup, dataCopied, dataToBackup, dataScanned, diffDataToBackup, backupStatus, supportCaseID, detailsXML, daysLeftToDelete, storageProvider, importBackupPlanInfo, null);
        }
        
        public void NotifyMeAsync(string productID, string alias, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string trialKey, string trialExpiresOn, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, long diffDataToBackup, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo, object userState) {
            if ((this.NotifyMeOperationCompleted == null)) {
                this.NotifyMeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnNotifyMeOperationCompleted);
            }
            this.InvokeAsync("NotifyMe", new object[] {
                        productID,
                        alias,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        trialKey,
                        trialExpiresOn,
                        serial,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        diffDataToBackup,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider,
                        importBackupPlanInfo}, this.NotifyMeOperationCompleted, userState);
        }
        
        private void OnNotifyMeOperationCompleted(object arg) {
            if ((this.NotifyMeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.NotifyMeCompleted(this, new NotifyMeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/NotifyMe2", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool NotifyMe2(string productID, string alias, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string trialKey, string trialExpiresOn, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, long diffDataToBackup, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo, ActionCommandInfo preBackupCommand, ActionCommandInfo postBackupCommand, CostEstimatesInfo costEstimatesInfo) {
            object[] results = this.Invoke("NotifyMe2", new object[] {
                        productID,
                        alias,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        trialKey,
                        trialExpiresOn,
                        serial,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        diffDataToBackup,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider,
                        importBackupPlanInfo,
                        preBackupCommand,
                        postBackupCommand,
                        costEstimatesInfo});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginNotifyMe2(string productID, string alias, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string trialKey, string trialExpiresOn, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, long diffDataToBackup, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo, ActionCommandInfo preBackupCommand, ActionCommandInfo postBackupCommand, CostEstimatesInfo costEstimatesInfo, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("NotifyMe2", new object[] {
                        productID,
                        alias,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        trialKey,
                        trialExpiresOn,
                        serial,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        diffDataToBackup,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider,
                        importBackupPlanInfo,
                        preBackupCommand,
                        postBackupCommand,
                        costEstimatesInfo}, callback, asyncState);
        }
        
        public bool EndNotifyMe2(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void NotifyMe2Async(string productID, string alias, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string trialKey, string trialExpiresOn, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, long diffDataToBackup, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo, ActionCommandInfo preBackupCommand, ActionCommandInfo postBackupCommand, CostEstimatesInfo costEstimatesInfo) {
            this.NotifyMe2Async(productID, alias, buildNumber, planName, computerName, bucketName, runOn, duration, userName, userEmail, licenseKey, trialKey, trialExpiresOn, serial, filesCopied, filesFailed, filesScanned, filesToBackup, dataCopied, dataToBackup, dataScanned, diffDataToBackup, backupStatus, supportCaseID, detailsXML, daysLeftToDelete, storageProvider, importBackupPlanInfo, preBackupCommand, postBackupCommand, costEstimatesInfo, null);
        }
        
        public void NotifyMe2Async(string productID, string alias, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string trialKey, string trialExpiresOn, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, long diffDataToBackup, BackupStatuses backupStatus, int supportCaseID, string detailsXML, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo, ActionCommandInfo preBackupCommand, ActionCommandInfo postBackupCommand, CostEstimatesInfo costEstimatesInfo, object userState) {
            if ((this.NotifyMe2OperationCompleted == null)) {
                this.NotifyMe2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnNotifyMe2OperationCompleted);
            }
            this.InvokeAsync("NotifyMe2", new object[] {
                        productID,
                        alias,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        trialKey,
                        trialExpiresOn,
                        serial,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        diffDataToBackup,
                        backupStatus,
                        supportCaseID,
                        detailsXML,
                        daysLeftToDelete,
                        storageProvider,
                        importBackupPlanInfo,
                        preBackupCommand,
                        postBackupCommand,
                        costEstimatesInfo}, this.NotifyMe2OperationCompleted, userState);
        }
        
        private void OnNotifyMe2OperationCompleted(object arg) {
            if ((this.NotifyMe2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.NotifyMe2Completed(this, new NotifyMe2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/NotifyMe3", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool NotifyMe3(string productID, string alias, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string trialKey, string trialExpiresOn, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, long diffDataToBackup, BackupStatuses backupStatus, int supportCaseID, string detailedReportUrl, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo, ActionCommandInfo preBackupCommand, ActionCommandInfo postBackupCommand, CostEstimatesInfo costEstimatesInfo) {
            object[] results = this.Invoke("NotifyMe3", new object[] {
                        productID,
                        alias,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        trialKey,
                        trialExpiresOn,
                        serial,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        diffDataToBackup,
                        backupStatus,
                        supportCaseID,
                        detailedReportUrl,
                        daysLeftToDelete,
                        storageProvider,
                        importBackupPlanInfo,
                        preBackupCommand,
                        postBackupCommand,
                        costEstimatesInfo});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginNotifyMe3(string productID, string alias, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string trialKey, string trialExpiresOn, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, long diffDataToBackup, BackupStatuses backupStatus, int supportCaseID, string detailedReportUrl, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo, ActionCommandInfo preBackupCommand, ActionCommandInfo postBackupCommand, CostEstimatesInfo costEstimatesInfo, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("NotifyMe3", new object[] {
                        productID,
                        alias,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        trialKey,
                        trialExpiresOn,
                        serial,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        diffDataToBackup,
                        backupStatus,
                        supportCaseID,
                        detailedReportUrl,
                        daysLeftToDelete,
                        storageProvider,
                        importBackupPlanInfo,
                        preBackupCommand,
                        postBackupCommand,
                        costEstimatesInfo}, callback, asyncState);
        }
        
        public bool EndNotifyMe3(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void NotifyMe3Async(string productID, string alias, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string trialKey, string trialExpiresOn, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, long diffDataToBackup, BackupStatuses backupStatus, int supportCaseID, string detailedReportUrl, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo, ActionCommandInfo preBackupCommand, ActionCommandInfo postBackupCommand, CostEstimatesInfo costEstimatesInfo) {
            this.NotifyMe3Async(productID, alias, buildNumber, planName, computerName, bucketName, runOn, duration, userName, userEmail, licenseKey, trialKey, trialExpiresOn, serial, filesCopied, filesFailed, filesScanned, filesToBackup, dataCopied, dataToBackup, dataScanned, diffDataToBackup, backupStatus, supportCaseID, detailedReportUrl, daysLeftToDelete, storageProvider, importBackupPlanInfo, preBackupCommand, postBackupCommand, costEstimatesInfo, null);
        }
        
        public void NotifyMe3Async(string productID, string alias, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string trialKey, string trialExpiresOn, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, long diffDataToBackup, BackupStatuses backupStatus, int supportCaseID, string detailedReportUrl, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo, ActionCommandInfo preBackupCommand, ActionCommandInfo postBackupCommand, CostEstimatesInfo costEstimatesInfo, object userState) {
            if ((this.NotifyMe3OperationCompleted == null)) {
                this.NotifyMe3OperationCompleted = new System.Threading.SendOrPostCallback(this.OnNotifyMe3OperationCompleted);
            }
            this.InvokeAsync("NotifyMe3", new object[] {
                        productID,
                        alias,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        trialKey,
                        trialExpiresOn,
                        serial,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        diffDataToBackup,
                        backupStatus,
                        supportCaseID,
                        detailedReportUrl,
                        daysLeftToDelete,
                        storageProvider,
                        importBackupPlanInfo,
                        preBackupCommand,
                        postBackupCommand,
                        costEstimatesInfo}, this.NotifyMe3OperationCompleted, userState);
        }
        
        private void OnNotifyMe3OperationCompleted(object arg) {
            if ((this.NotifyMe3Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.NotifyMe3Completed(this, new NotifyMe3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/NotifyMe4", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool NotifyMe4(string productID, string alias, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string trialKey, string trialExpiresOn, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, long diffDataToBackup, BackupStatuses backupStatus, int supportCaseID, string message, string detailedReportUrl, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo, ActionCommandInfo preBackupCommand, ActionCommandInfo postBackupCommand, CostEstimatesInfo costEstimatesInfo) {
            object[] results = this.Invoke("NotifyMe4", new object[] {
                        productID,
                        alias,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        trialKey,
                        trialExpiresOn,
                        serial,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        diffDataToBackup,
                        backupStatus,
                        supportCaseID,
                        message,
                        detailedReportUrl,
                        daysLeftToDelete,
                        storageProvider,
                        importBackupPlanInfo,
                        preBackupCommand,
                        postBackupCommand,
                        costEstimatesInfo});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginNotifyMe4(string productID, string alias, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string trialKey, string trialExpiresOn, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, long diffDataToBackup, BackupStatuses backupStatus, int supportCaseID, string message, string detailedReportUrl, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo, ActionCommandInfo preBackupCommand, ActionCommandInfo postBackupCommand, CostEstimatesInfo costEstimatesInfo, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("NotifyMe4", new object[] {
                        productID,
                        alias,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        trialKey,
                        trialExpiresOn,
                        serial,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        diffDataToBackup,
                        backupStatus,
                        supportCaseID,
                        message,
                        detailedReportUrl,
                        daysLeftToDelete,
                        storageProvider,
                        importBackupPlanInfo,
                        preBackupCommand,
                        postBackupCommand,
                        costEstimatesInfo}, callback, asyncState);
        }
        
        public bool EndNotifyMe4(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void NotifyMe4Async(string productID, string alias, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string trialKey, string trialExpiresOn, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, long diffDataToBackup, BackupStatuses backupStatus, int supportCaseID, string message, string detailedReportUrl, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo, ActionCommandInfo preBackupCommand, ActionCommandInfo postBackupCommand, CostEstimatesInfo costEstimatesInfo) {
            this.NotifyMe4Async(productID, alias, buildNumber, planName, computerName, bucketName, runOn, duration, userName, userEmail, licenseKey, trialKey, trialExpiresOn, serial, filesCopied, filesFailed, filesScanned, filesToBackup, dataCopied, dataToBackup, dataScanned, diffDataToBackup, backupStatus, supportCaseID, message, detailedReportUrl, daysLeftToDelete, storageProvider, importBackupPlanInfo, preBackupCommand, postBackupCommand, costEstimatesInfo, null);
        }
        
        public void NotifyMe4Async(string productID, string alias, string buildNumber, string planName, string computerName, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string trialKey, string trialExpiresOn, string serial, int filesCopied, int filesFailed, int filesScanned, int filesToBackup, long dataCopied, long dataToBackup, long dataScanned, long diffDataToBackup, BackupStatuses backupStatus, int supportCaseID, string message, string detailedReportUrl, int daysLeftToDelete, CloudStorageProvider storageProvider, ImportBackupPlanInfo importBackupPlanInfo, ActionCommandInfo preBackupCommand, ActionCommandInfo postBackupCommand, CostEstimatesInfo costEstimatesInfo, object userState) {
            if ((this.NotifyMe4OperationCompleted == null)) {
                this.NotifyMe4OperationCompleted = new System.Threading.SendOrPostCallback(this.OnNotifyMe4OperationCompleted);
            }
            this.InvokeAsync("NotifyMe4", new object[] {
                        productID,
                        alias,
                        buildNumber,
                        planName,
                        computerName,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        trialKey,
                        trialExpiresOn,
                        serial,
                        filesCopied,
                        filesFailed,
                        filesScanned,
                        filesToBackup,
                        dataCopied,
                        dataToBackup,
                        dataScanned,
                        diffDataToBackup,
                        backupStatus,
                        supportCaseID,
                        message,
                        detailedReportUrl,
                        daysLeftToDelete,
                        storageProvider,
                        importBackupPlanInfo,
                        preBackupCommand,
                        postBackupCommand,
                        costEstimatesInfo}, this.NotifyMe4OperationCompleted, userState);
        }
        
        private void OnNotifyMe4OperationCompleted(object arg) {
            if ((this.NotifyMe4Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.NotifyMe4Completed(this, new NotifyMe4CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/BackupSQLServerNotification", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool BackupSQLServerNotification(string productID, string alias, string buildNumber, string planName, string computerName, string instanceName, string sqlversion, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string trialKey, string trialExpiresOn, string serial, int databasesScanned, int databasesCopied, int databasesFailed, BackupStatuses backupStatus, string message, CloudStorageProvider storageProvider, ActionCommandInfo preBackupCommand, ActionCommandInfo postBackupCommand, CostEstimatesInfo costEstimatesInfo, SQLDatabaseBackupInfo[] databases) {
            object[] results = this.Invoke("BackupSQLServerNotification", new object[] {
                        productID,
                        alias,
                        buildNumber,
                        planName,
                        computerName,
                        instanceName,
                        sqlversion,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        trialKey,
                        trialExpiresOn,
                        serial,
                        databasesScanned,
                        databasesCopied,
                        databasesFailed,
                        backupStatus,
                        message,
                        storageProvider,
                        preBackupCommand,
                        postBackupCommand,
                        costEstimatesInfo,
                        databases});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginBackupSQLServerNotification(string productID, string alias, string buildNumber, string planName, string computerName, string instanceName, string sqlversion, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string trialKey, string trialExpiresOn, string serial, int databasesScanned, int databasesCopied, int databasesFailed, BackupStatuses backupStatus, string message, CloudStorageProvider storageProvider, ActionCommandInfo preBackupCommand, ActionCommandInfo postBackupCommand, CostEstimatesInfo costEstimatesInfo, SQLDatabaseBackupInfo[] databases, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("BackupSQLServerNotification", new object[] {
                        productID,
                        alias,
                        buildNumber,
                        planName,
                        computerName,
                        instanceName,
                        sqlversion,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        trialKey,
                        trialExpiresOn,
                        serial,
                        databasesScanned,
                        databasesCopied,
                        databasesFailed,
                        backupStatus,
                        message,
                        storageProvider,
                        preBackupCommand,
                        postBackupCommand,
                        costEstimatesInfo,
                        databases}, callback, asyncState);
        }
        
        public bool EndBackupSQLServerNotification(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void BackupSQLServerNotificationAsync(string productID, string alias, string buildNumber, string planName, string computerName, string instanceName, string sqlversion, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string trialKey, string trialExpiresOn, string serial, int databasesScanned, int databasesCopied, int databasesFailed, BackupStatuses backupStatus, string message, CloudStorageProvider storageProvider, ActionCommandInfo preBackupCommand, ActionCommandInfo postBackupCommand, CostEstimatesInfo costEstimatesInfo, SQLDatabaseBackupInfo[] databases) {
            this.BackupSQLServerNotificationAsync(productID, alias, buildNumber, planName, computerName, instanceName, sqlversion, bucketName, runOn, duration, userName, userEmail, licenseKey, trialKey, trialExpiresOn, serial, databasesScanned, databasesCopied, databasesFailed, backupStatus, message, storageProvider, preBackupCommand, postBackupCommand, costEstimatesInfo, databases, null);
        }
        
        public void BackupSQLServerNotificationAsync(string productID, string alias, string buildNumber, string planName, string computerName, string instanceName, string sqlversion, string bucketName, string runOn, string duration, string userName, string userEmail, string licenseKey, string trialKey, string trialExpiresOn, string serial, int databasesScanned, int databasesCopied, int databasesFailed, BackupStatuses backupStatus, string message, CloudStorageProvider storageProvider, ActionCommandInfo preBackupCommand, ActionCommandInfo postBackupCommand, CostEstimatesInfo costEstimatesInfo, SQLDatabaseBackupInfo[] databases, object userState) {
            if ((this.BackupSQLServerNotificationOperationCompleted == null)) {
                this.BackupSQLServerNotificationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnBackupSQLServerNotificationOperationCompleted);
            }
            this.InvokeAsync("BackupSQLServerNotification", new object[] {
                        productID,
                        alias,
                        buildNumber,
                        planName,
                        computerName,
                        instanceName,
                        sqlversion,
                        bucketName,
                        runOn,
                        duration,
                        userName,
                        userEmail,
                        licenseKey,
                        trialKey,
                        trialExpiresOn,
                        serial,
                        databasesScanned,
                        databasesCopied,
                        databasesFailed,
                        backupStatus,
                        message,
                        storageProvider,
                        preBackupCommand,
                        postBackupCommand,
                        costEstimatesInfo,
                        databases}, this.BackupSQLServerNotificationOperationCompleted, userState);
        }
        
        private void OnBackupSQLServerNotificationOperationCompleted(object arg) {
            if ((this.BackupSQLServerNotificationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.BackupSQLServerNotificationCompleted(this, new BackupSQLServerNotificationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}

#pragma warning restore 1591
