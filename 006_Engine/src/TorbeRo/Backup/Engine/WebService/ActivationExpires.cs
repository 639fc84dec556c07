using System;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace TorbeRo.Backup.Engine.WebService
{
    /// <summary>
    /// Client of the activation operations that LocalLicenseProvider calls: the activation key of
    /// a licence key with its expiry data, and the release of an activation. Its address comes
    /// from WebServiceFactory.
    /// </summary>
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "ActivationSoap", Namespace = "http://activation.example/")]
    public class ActivationExpires : SoapHttpClientProtocol
    {
        [SoapDocumentMethod("http://activation.example/GetActivationExpiresKey", RequestNamespace = "http://activation.example/", ResponseNamespace = "http://activation.example/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetActivationExpiresKey(string code, string info, out int featureSet, out string expirationDate, out DateTime expirationDateTimeUtc, out int lastVersionAvailable, out int currentlyActivated, [XmlElement(IsNullable = true)] out DateTime? licenseExpireDate)
        {
            // Invoke blocks until the reply arrives or Timeout runs out (100 s unless set). The
            // reply holds the return value at index 0 and the out values at 1 to 6 in signature
            // order; changing that order breaks every cast below.
            object[] results = this.Invoke("GetActivationExpiresKey", new object[] { code, info });
            featureSet = (int)results[1];
            expirationDate = (string)results[2];
            expirationDateTimeUtc = (DateTime)results[3];
            lastVersionAvailable = (int)results[4];
            currentlyActivated = (int)results[5];
            // The nullable cast lets a nil element arrive as null instead of throwing.
            licenseExpireDate = (DateTime?)results[6];
            return (string)results[0];
        }

        [SoapDocumentMethod("http://activation.example/ReleaseActivationKey", RequestNamespace = "http://activation.example/", ResponseNamespace = "http://activation.example/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int ReleaseActivationKey(string code, string comment)
        {
            object[] results = this.Invoke("ReleaseActivationKey", new object[] { code, comment });
            // A single-result reply: the return value is the only part, at index 0.
            return (int)results[0];
        }
    }
}
