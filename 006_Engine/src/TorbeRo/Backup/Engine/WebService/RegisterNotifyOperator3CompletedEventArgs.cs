using System.CodeDom.Compiler;
namespace TorbeRo.Backup.Engine.WebService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void RegisterNotifyOperator3CompletedEventHandler(object sender, RegisterNotifyOperator3CompletedEventArgs e);
}
