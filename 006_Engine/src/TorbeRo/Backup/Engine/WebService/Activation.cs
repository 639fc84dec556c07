using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace TorbeRo.Backup.Engine.WebService {
    using System.Web.Services.Configuration;

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Web.Services.WebServiceBindingAttribute(Name="ActivationSoap", Namespace="http://activation.example/")]
	public class Activation : System.Web.Services.Protocols.SoapHttpClientProtocol {
		
		private System.Threading.SendOrPostCallback GetActivationKeyOperationCompleted;
		
		private System.Threading.SendOrPostCallback GetTrialKeyOperationCompleted;

        private System.Threading.SendOrPostCallback GetTrialKey2OperationCompleted;
		
		private System.Threading.SendOrPostCallback ReleaseLicenseOperationCompleted;

        /// <remarks/>
		public Activation() {
			this.Url = "http://activation.example/payment/activation.asmx";
			this.AllowAutoRedirect = true;
		}
		
		/// <remarks/>
		public event GetActivationKeyCompletedEventHandler GetActivationKeyCompleted;
		
		/// <remarks/>
		public event GetTrialKeyCompletedEventHandler GetTrialKeyCompleted;

        /// <remarks/>
        public event GetTrialKey2CompletedEventHandler GetTrialKey2Completed;

		/// <remarks/>
		public event ReleaseLicenseCompletedEventHandler ReleaseLicenseCompleted;
		
		/// <remarks/>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://activation.example/GetActivationKey", RequestNamespace="http://activation.example/", ResponseNamespace="http://activation.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public string GetActivationKey(string code, out int errorCode) {
			object[] results = this.Invoke("GetActivationKey", new object[] {
						code});
			errorCode = ((int)(results[1]));
			return ((string)(results[0]));
		}
		
		/// <remarks/>
		public System.IAsyncResult BeginGetActivationKey(string code, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("GetActivationKey", new object[] {
						code}, callback, asyncState);
		}
		
		/// <remarks/>
		public string EndGetActivationKey(System.IAsyncResult asyncResult, out int errorCode) {
			object[] results = this.EndInvoke(asyncResult);
			errorCode = ((int)(results[1]));
			return ((string)(results[0]));
		}
		
		/// <remarks/>
		public void GetActivationKeyAsync(string code) {
			this.GetActivationKeyAsync(code, null);
		}
		
		/// <remarks/>
		public void GetActivationKeyAsync(string code, object userState) {
			if ((this.GetActivationKeyOperationCompleted == null)) {
				this.GetActivationKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetActivationKeyOperationCompleted);
			}
			this.InvokeAsync("GetActivationKey", new object[] {
						code}, this.GetActivationKeyOperationCompleted, userState);
		}
		
		private void OnGetActivationKeyOperationCompleted(object arg) {
			if ((this.GetActivationKeyCompleted != null)) {
				System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
				this.GetActivationKeyCompleted(this, new GetActivationKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}
		
		/// <remarks/>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://activation.example/GetTrialKey", RequestNamespace="http://activation.example/", ResponseNamespace="http://activation.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public string GetTrialKey(string code, out int errorCode) {
			object[] results = this.Invoke("GetTrialKey", new object[] {
						code});
			errorCode = ((int)(results[1]));
			return ((string)(results[0]));
		}
		
		/// <remarks/>
		public System.IAsyncResult BeginGetTrialKey(string code, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("GetTrialKey", new object[] {
						code}, callback, asyncState);
		}
		
		/// <remarks/>
		public string EndGetTrialKey(System.IAsyncResult asyncResult, out int errorCode) {
			object[] results = this.EndInvoke(asyncResult);
			errorCode = ((int)(results[1]));
			return ((string)(results[0]));
		}
		
		/// <remarks/>
		public void GetTrialKeyAsync(string code) {
			this.GetTrialKeyAsync(code, null);
		}
		
		/// <remarks/>
		public void GetTrialKeyAsync(string code, object userState) {
			if ((this.GetTrialKeyOperationCompleted == null)) {
				this.GetTrialKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetTrialKeyOperationCompleted);
			}
			this.InvokeAsync("GetTrialKey", new object[] {
						code}, this.GetTrialKeyOperationCompleted, userState);
		}
		
		private void OnGetTrialKeyOperationCompleted(object arg) {
			if ((this.GetTrialKeyCompleted != null)) {
				System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
				this.GetTrialKeyCompleted(this, new GetTrialKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}


        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://activation.example/GetTrialKey2", RequestNamespace = "http://activation.example/", ResponseNamespace = "http://activation.example/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetTrialKey2(string code, string email, out int errorCode)
        {
            object[] results = this.Invoke("GetTrialKey2", new object[] {
						code, email});
            errorCode = ((int)(results[1]));
            return ((string)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginGetTrialKey2(string code, string email, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("GetTrialKey2", new object[] {
						code,email}, callback, asyncState);
        }

        /// <remarks/>
        public string EndGetTrialKey2(System.IAsyncResult asyncResult, out int errorCode)
        {
            object[] results = this.EndInvoke(asyncResult);
            errorCode = ((int)(results[1]));
            return ((string)(results[0]));
        }

        /// <remarks/>
        public void GetTrialKey2Async(string code, string email)
        {
            this.GetTrialKey2Async(code,email, null);
        }

        /// <remarks/>
        public void GetTrialKey2Async(string code, string email, object userState)
        {
            if ((this.GetTrialKey2OperationCompleted == null))
            {
                this.GetTrialKey2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetTrialKey2OperationCompleted);
            }
            this.InvokeAsync("GetTrialKey2", new object[] {
						code,email}, this.GetTrialKey2OperationCompleted, userState);
        }

        private void OnGetTrialKey2OperationCompleted(object arg)
        {
            if ((this.GetTrialKey2Completed != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetTrialKey2Completed(this, new GetTrialKey2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }	
		
		/// <remarks/>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://activation.example/ReleaseLicense", RequestNamespace="http://activation.example/", ResponseNamespace="http://activation.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		[return: System.Xml.Serialization.XmlElementAttribute("errorCode")]
		public int ReleaseLicense(string code) {
			object[] results = this.Invoke("ReleaseLicense", new object[] {
						code});
			return ((int)(results[0]));
		}
		
		/// <remarks/>
		public System.IAsyncResult BeginReleaseLicense(string code, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("ReleaseLicense", new object[] {
						code}, callback, asyncState);
		}
		
		/// <remarks/>
		public int EndReleaseLicense(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((int)(results[0]));
		}
		
		/// <remarks/>
		public void ReleaseLicenseAsync(string code) {
			this.ReleaseLicenseAsync(code, null);
		}
		
		/// <remarks/>
		public void ReleaseLicenseAsync(string code, object userState) {
			if ((this.ReleaseLicenseOperationCompleted == null)) {
				this.ReleaseLicenseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReleaseLicenseOperationCompleted);
			}
			this.InvokeAsync("ReleaseLicense", new object[] {
						code}, this.ReleaseLicenseOperationCompleted, userState);
		}
		
		private void OnReleaseLicenseOperationCompleted(object arg) {
			if ((this.ReleaseLicenseCompleted != null)) {
				System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
				this.ReleaseLicenseCompleted(this, new ReleaseLicenseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}
		
		/// <remarks/>
		public new void CancelAsync(object userState) {
			base.CancelAsync(userState);
		}
	}
}
