// Stand-in for System.Management.Automation.Runspaces.AuthenticationMechanism (PowerShell is not
// available under Mono); same members and values as PowerShell's.
namespace System.Management.Automation.Runspaces
{
	public enum AuthenticationMechanism
	{
		Default = 0,
		Basic = 1,
		Negotiate = 2,
		NegotiateWithImplicitCredential = 3,
		Credssp = 4,
		Digest = 5,
		Kerberos = 6
	}
}
