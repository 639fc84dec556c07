using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace TorbeRo.Backup.Engine.WebService
{
    /// <summary>
    /// Client of the backup report service (v2): one report per plan kind with the messages of
    /// ApiMessages.cs, and the check that report addresses are confirmed. Its address comes from
    /// WebServiceFactory.
    /// </summary>
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "NotificationSoap", Namespace = "http://reportservice.example/service/v2")]
    public class Notification2 : SoapHttpClientProtocol
    {
        /// <summary>
        /// Ns is both the SOAPAction prefix and the request and response namespace of every method
        /// below. It has to match the binding namespace and the service's own, or the calls are not
        /// understood.
        /// </summary>
        private const string Ns = "http://reportservice.example/service/v2";

        [SoapDocumentMethod(Ns + "/BackupFilesNotification", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void BackupFilesNotification(BackupNotificationFiles notification)
        {
            // Invoke looks up this method's SoapDocumentMethod settings by name, so the string has
            // to stay equal to the C# method name.
            this.Invoke("BackupFilesNotification", new object[] { notification });
        }

        [SoapDocumentMethod(Ns + "/BackupSQLNotification", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void BackupSQLNotification(BackupNotificationSQLServer notification)
        {
            this.Invoke("BackupSQLNotification", new object[] { notification });
        }

        [SoapDocumentMethod(Ns + "/BackupExchangeNotification", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void BackupExchangeNotification(BackupNotificationExchangeServer notification)
        {
            this.Invoke("BackupExchangeNotification", new object[] { notification });
        }

        [SoapDocumentMethod(Ns + "/BackupSystemImageNotification", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void BackupSystemImageNotification(BackupNotificationSystemImage notification)
        {
            this.Invoke("BackupSystemImageNotification", new object[] { notification });
        }

        [SoapDocumentMethod(Ns + "/BackupVMWareNotification", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void BackupVMWareNotification(BackupNotificationVMWare notification)
        {
            this.Invoke("BackupVMWareNotification", new object[] { notification });
        }

        /// <summary>
        /// Literal use with Wrapped style puts the arguments inside one element named after the
        /// method, in the order passed to Invoke.
        /// </summary>
        [SoapDocumentMethod(Ns + "/IsEmailAddressesConfirmed", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool IsEmailAddressesConfirmed(string emails, string name, string productAlias, out string error)
        {
            // Invoke returns the return value first and then each out parameter in order, so
            // results[0] is the bool and results[1] the error text.
            object[] results = this.Invoke("IsEmailAddressesConfirmed", new object[] { emails, name, productAlias });
            error = (string)results[1];
            return (bool)results[0];
        }
    }
}
