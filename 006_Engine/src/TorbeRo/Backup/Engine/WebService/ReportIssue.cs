using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace TorbeRo.Backup.Engine.WebService
{
    /// <summary>
    /// Client of the issue report service: ReportSubmitter sends the contact details and the
    /// diagnostic archive (base64). Its address comes from WebServiceFactory.
    /// </summary>
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "ReportIssueSoap", Namespace = "http://reportissue.example/")]
    public class ReportIssue : SoapHttpClientProtocol
    {
        [SoapDocumentMethod("http://reportissue.example/SubmitNotRegistered4", RequestNamespace = "http://reportissue.example/", ResponseNamespace = "http://reportissue.example/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool SubmitNotRegistered4(string productID, string version, string email, string name, string company, bool anonymous, string logFile, string machineKey, string activateKey, out int issueID)
        {
            object[] results = this.Invoke("SubmitNotRegistered4", new object[] { productID, version, email, name, company, anonymous, logFile, machineKey, activateKey });
            issueID = (int)results[1];
            return (bool)results[0];
        }
    }
}
