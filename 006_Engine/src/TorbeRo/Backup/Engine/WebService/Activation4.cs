namespace TorbeRo.Backup.Engine.WebService {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Threading;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [WebServiceBindingAttribute(Name="Activation4Soap", Namespace="http://www.vendor.example/payment")]
    public class Activation4 : SoapHttpClientProtocol {
        private SendOrPostCallback GetPurchaseUrlOperationCompleted;
        private SendOrPostCallback GetLicenseOperationCompleted;
        private SendOrPostCallback ReleaseLicenseOperationCompleted;
        private SendOrPostCallback GetTrialLicenseOperationCompleted;

        public Activation4() {
            this.Url = "https://www.vendor.example/paymentm2/activation4.asmx";
        }

        public event GetPurchaseUrlCompletedEventHandler GetPurchaseUrlCompleted;

        public event GetLicenseCompletedEventHandler GetLicenseCompleted;

        public event ReleaseLicenseCompletedEventHandler ReleaseLicenseCompleted;

        public event GetTrialLicenseCompletedEventHandler GetTrialLicenseCompleted;

        [SoapDocumentMethodAttribute("http://www.vendor.example/payment/GetPurchaseUrl", RequestNamespace="http://www.vendor.example/payment", ResponseNamespace="http://www.vendor.example/payment", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string GetPurchaseUrl(string productID, string featureSet, string info) {
            object[] results = this.Invoke("GetPurchaseUrl", new object[] {
                        productID,
                        featureSet,
                        info});
            return ((string)(results[0]));
        }

        public System.IAsyncResult BeginGetPurchaseUrl(string productID, string featureSet, string info, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPurchaseUrl", new object[] {
                        productID,
                        featureSet,
                        info}, callback, asyncState);
        }

        public string EndGetPurchaseUrl(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void GetPurchaseUrlAsync(string productID, string featureSet, string info) {
            this.GetPurchaseUrlAsync(productID, featureSet, info, null);
        }

        public void GetPurchaseUrlAsync(string productID, string featureSet, string info, object userState) {
            if ((this.GetPurchaseUrlOperationCompleted == null)) {
                this.GetPurchaseUrlOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPurchaseUrlOperationCompleted);
            }
            this.InvokeAsync("GetPurchaseUrl", new object[] {
                        productID,
                        featureSet,
                        info}, this.GetPurchaseUrlOperationCompleted, userState);
        }

        private void OnGetPurchaseUrlOperationCompleted(object arg) {
            if ((this.GetPurchaseUrlCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.GetPurchaseUrlCompleted(this, new GetPurchaseUrlCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethodAttribute("http://www.vendor.example/payment/GetLicense", RequestNamespace="http://www.vendor.example/payment", ResponseNamespace="http://www.vendor.example/payment", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string GetLicense(string code, string info, out int errorCode, out LicenseInfo licenseInfo) {
            object[] results = this.Invoke("GetLicense", new object[] {
                        code,
                        info});
            errorCode = ((int)(results[1]));
            licenseInfo = ((LicenseInfo)(results[2]));
            return ((string)(results[0]));
        }

        public System.IAsyncResult BeginGetLicense(string code, string info, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLicense", new object[] {
                        code,
                        info}, callback, asyncState);
        }

        public string EndGetLicense(System.IAsyncResult asyncResult, out int errorCode, out LicenseInfo licenseInfo) {
            object[] results = this.EndInvoke(asyncResult);
            errorCode = ((int)(results[1]));
            licenseInfo = ((LicenseInfo)(results[2]));
            return ((string)(results[0]));
        }

        public void GetLicenseAsync(string code, string info) {
            this.GetLicenseAsync(code, info, null);
        }

        public void GetLicenseAsync(string code, string info, object userState) {
            if ((this.GetLicenseOperationCompleted == null)) {
                this.GetLicenseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetLicenseOperationCompleted);
            }
            this.InvokeAsync("GetLicense", new object[] {
                        code,
                        info}, this.GetLicenseOperationCompleted, userState);
        }

        private void OnGetLicenseOperationCompleted(object arg) {
            if ((this.GetLicenseCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.GetLicenseCompleted(this, new GetLicenseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethodAttribute("http://www.vendor.example/payment/ReleaseLicense", RequestNamespace="http://www.vendor.example/payment", ResponseNamespace="http://www.vendor.example/payment", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("errorCode")]
        public int ReleaseLicense(string code, string comment) {
            object[] results = this.Invoke("ReleaseLicense", new object[] {
                        code,
                        comment});
            return ((int)(results[0]));
        }

        public System.IAsyncResult BeginReleaseLicense(string code, string comment, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ReleaseLicense", new object[] {
                        code,
                        comment}, callback, asyncState);
        }

        public int EndReleaseLicense(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void ReleaseLicenseAsync(string code, string comment) {
            this.ReleaseLicenseAsync(code, comment, null);
        }

        public void ReleaseLicenseAsync(string code, string comment, object userState) {
            if ((this.ReleaseLicenseOperationCompleted == null)) {
                this.ReleaseLicenseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReleaseLicenseOperationCompleted);
            }
            this.InvokeAsync("ReleaseLicense", new object[] {
                        code,
                        comment}, this.ReleaseLicenseOperationCompleted, userState);
        }

        private void OnReleaseLicenseOperationCompleted(object arg) {
            if ((this.ReleaseLicenseCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.ReleaseLicenseCompleted(this, new ReleaseLicenseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethodAttribute("http://www.vendor.example/payment/GetTrialLicense", RequestNamespace="http://www.vendor.example/payment", ResponseNamespace="http://www.vendor.example/payment", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string GetTrialLicense(string code, string info, string featureSet, out int errorCode, out LicenseInfo licenseInfo) {
            object[] results = this.Invoke("GetTrialLicense", new object[] {
                        code,
                        info,
                        featureSet});
            errorCode = ((int)(results[1]));
            licenseInfo = ((LicenseInfo)(results[2]));
            return ((string)(results[0]));
        }

        public System.IAsyncResult BeginGetTrialLicense(string code, string info, string featureSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetTrialLicense", new object[] {
                        code,
                        info,
                        featureSet}, callback, asyncState);
        }

        public string EndGetTrialLicense(System.IAsyncResult asyncResult, out int errorCode, out LicenseInfo licenseInfo) {
            object[] results = this.EndInvoke(asyncResult);
            errorCode = ((int)(results[1]));
            licenseInfo = ((LicenseInfo)(results[2]));
            return ((string)(results[0]));
        }

        public void GetTrialLicenseAsync(string code, string info, string featureSet) {
            this.GetTrialLicenseAsync(code, info, featureSet, null);
        }

        public void GetTrialLicenseAsync(string code, string info, string featureSet, object userState) {
            if ((this.GetTrialLicenseOperationCompleted == null)) {
                this.GetTrialLicenseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetTrialLicenseOperationCompleted);
            }
            this.InvokeAsync("GetTrialLicense", new object[] {
                        code,
                        info,
                        featureSet}, this.GetTrialLicenseOperationCompleted, userState);
        }

        private void OnGetTrialLicenseOperationCompleted(object arg) {
            if ((this.GetTrialLicenseCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.GetTrialLicenseCompleted(this, new GetTrialLicenseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://www.vendor.example/payment")]
    public class LicenseInfo {
        private string licenseKeyField;
        private System.Nullable<DateTime> createdDateField;
        private System.Nullable<DateTime> expireDateField;
        private System.Nullable<DateTime> maintenanceExpireDateField;
        private System.Nullable<DateTime> refundedDateField;
        private bool refundedField;
        private int computerNumberField;
        private string featureSetField;
        private int currentlyActivatedField;
        private Version lastVersionAvailableField;

        public string LicenseKey {
            get {
                return this.licenseKeyField;
            }
            set {
                this.licenseKeyField = value;
            }
        }

        [XmlElementAttribute(IsNullable=true)]
        public System.Nullable<DateTime> CreatedDate {
            get {
                return this.createdDateField;
            }
            set {
                this.createdDateField = value;
            }
        }

        [XmlElementAttribute(IsNullable=true)]
        public System.Nullable<DateTime> ExpireDate {
            get {
                return this.expireDateField;
            }
            set {
                this.expireDateField = value;
            }
        }

        [XmlElementAttribute(IsNullable=true)]
        public System.Nullable<DateTime> MaintenanceExpireDate {
            get {
                return this.maintenanceExpireDateField;
            }
            set {
                this.maintenanceExpireDateField = value;
            }
        }

        [XmlElementAttribute(IsNullable=true)]
        public System.Nullable<DateTime> RefundedDate {
            get {
                return this.refundedDateField;
            }
            set {
                this.refundedDateField = value;
            }
        }

        public bool Refunded {
            get {
                return this.refundedField;
            }
            set {
                this.refundedField = value;
            }
        }

        public int ComputerNumber {
            get {
                return this.computerNumberField;
            }
            set {
                this.computerNumberField = value;
            }
        }

        public string FeatureSet {
            get {
                return this.featureSetField;
            }
            set {
                this.featureSetField = value;
            }
        }

        public int CurrentlyActivated {
            get {
                return this.currentlyActivatedField;
            }
            set {
                this.currentlyActivatedField = value;
            }
        }

        public Version LastVersionAvailable {
            get {
                return this.lastVersionAvailableField;
            }
            set {
                this.lastVersionAvailableField = value;
            }
        }
    }
}
