using System;
using System.Management.Automation.Runspaces;
using System.Security;
using StringData;

/// <summary>
/// Remote powershell session.
/// </summary>
public class RemoteExchangeConnection : ConnectionBase
{
	/// <summary>
	/// Gets a computer name.
	/// </summary>
	public string Host { get; }

	/// <summary>
	/// Gets a authentication type.
	/// </summary>
	public OptionKind Authentication { get; }

	/// <summary>
	/// Gets a user name.
	/// </summary>
	public string UserName { get; }

	/// <summary>
	/// Gets a password.
	/// </summary>
	public string Password { get; }

	/// <summary>
	/// Initializes a new instance of the <see cref="RemoteExchangeConnection"/> class.
	/// </summary>
	/// <param name="host">A computer name.</param>
	/// <param name="authentication">A authentication type.</param>
	/// <param name="userName">A user name.</param>
	/// <param name="password">A password.</param>
	public RemoteExchangeConnection(string host, OptionKind authentication, string userName, string password)
	{
		Host = host;
		Authentication = authentication;
		UserName = userName;
		Password = password;
	}
	
	/// <summary>
	/// Perform openning process of session.
	/// </summary>
	/// <param name="cancel">Optional <see cref="QueryOptions"/> object is used to track operation cancallation.
	/// If <c>null</c> this parameter is ignored. </param>
	protected override void Connect(QueryOptions cancel)
	{
		// The host is inserted into a format string to build the WinRM endpoint address.
		var uri = string.Format(StringTable.LoadText16(), Host);

		// The SecureString is disposed when the block ends, after Open has used the credentials.
		using (var password = GetPassword(Password))
		{
			var credentials = new System.Management.Automation.PSCredential(UserName, password);
			var connectionInfo = new WSManConnectionInfo(new Uri(uri), StringTable.LoadText17(), credentials)
			{
				AuthenticationMechanism = GetAuthMechanism(Authentication)
			};
			ExchangeLog.LogInfoFormat(StringTable.LoadText18(), uri, StringTable.LoadText17(),
				UserName);

			// The runspace is stored before opening so it stays reachable even if cancellation
			// throws below.
			SetRunspace(RunspaceFactory.CreateRunspace(connectionInfo));

			// Cancellation is checked before and after Open, since Open itself is not interrupted
			// here.
			if (cancel != null && cancel.IsCancelled)
			{
				throw new OperationCanceledException();
			}

			GetRunspace().Open();

			if (cancel != null && cancel.IsCancelled)
			{
				throw new OperationCanceledException();
			}
		}
	}

	/// <summary>
	/// Returns SecureString for password.
	/// </summary>
	/// <param name="password">A password.</param>
	/// <returns>A SecureString instance.</returns>
	private static SecureString GetPassword(string password)
	{
		var securePassword = new SecureString();

		// A null password throws NullReferenceException here; an empty one yields an empty
		// SecureString.
		foreach (var passwordChar in password)
		{
			securePassword.AppendChar(passwordChar);
		}

		// Read-only so the credential cannot be changed after it is handed to PSCredential.
		securePassword.MakeReadOnly();
		return securePassword;
	}

	/// <summary>
	/// Converts to native WinRM <see cref="AuthenticationMechanism"/> value.
	/// </summary>
	/// <param name="authenticationType"><see cref="OptionKind"/> value.</param>
	/// <returns>A native WinRM <see cref="AuthenticationMechanism"/> value.</returns>
	private static AuthenticationMechanism GetAuthMechanism(OptionKind authenticationType)
	{
		// Maps one to one by name; any other OptionKind value throws ArgumentException.
		switch (authenticationType)
		{
			case OptionKind.Basic:
				return System.Management.Automation.Runspaces.AuthenticationMechanism.Basic;
			case OptionKind.CredSsp:
				return System.Management.Automation.Runspaces.AuthenticationMechanism.Credssp;
			case OptionKind.Default:
				return System.Management.Automation.Runspaces.AuthenticationMechanism.Default;
			case OptionKind.Digest:
				return System.Management.Automation.Runspaces.AuthenticationMechanism.Digest;
			case OptionKind.Kerberos:
				return System.Management.Automation.Runspaces.AuthenticationMechanism.Kerberos;
			case OptionKind.Negotiate:
				return System.Management.Automation.Runspaces.AuthenticationMechanism.Negotiate;
			case OptionKind.NegotiateWithImplicitCredential:
				return System.Management.Automation.Runspaces.AuthenticationMechanism.NegotiateWithImplicitCredential;
			default:
				throw new ArgumentException(string.Format(StringTable.LoadText15(), authenticationType));
		}
	}
}
