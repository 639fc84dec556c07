// Stand-in for System.Management.Automation.PSCredential (PowerShell is not available under Mono).
using System.Security;

namespace System.Management.Automation
{
	public class PSCredential
	{
		public PSCredential(string userName, SecureString password)
		{
			UserName = userName;
			Password = password;
		}

		public string UserName { get; private set; }

		public SecureString Password { get; private set; }
	}
}
