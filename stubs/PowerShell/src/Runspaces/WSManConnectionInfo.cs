// Stand-in for System.Management.Automation.Runspaces.WSManConnectionInfo (PowerShell is not
// available under Mono): where a remote runspace connects to. The stand-in Exchange answers only
// on this machine (127.0.0.1, localhost).
namespace System.Management.Automation.Runspaces
{
	public class WSManConnectionInfo
	{
		public WSManConnectionInfo(Uri uri, string shellUri, PSCredential credential)
		{
			ConnectionUri = uri;
			ShellUri = shellUri;
			Credential = credential;
		}

		public Uri ConnectionUri { get; private set; }

		public string ShellUri { get; private set; }

		public PSCredential Credential { get; private set; }

		public AuthenticationMechanism AuthenticationMechanism { get; set; }
	}
}
