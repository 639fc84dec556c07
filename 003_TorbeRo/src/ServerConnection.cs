/*
 * Keeps a server name and a credentials object, and exposes the object's authentication flag,
 * login and password through get/set pairs that read and write it directly. The constructor
 * creates the credentials object from the server name, so the accessors that go through
 * GetCredentials work from construction on. The _usesWindowsCredentials flag is separate from the
 * object's own IsWindowsAuthentication. Only SetUsesWindowsCredentials changes that flag, and when
 * it does it rebuilds the object and carries the entered values across. The read-only properties
 * at the end return the same values under other names.
 */
using TorbeRo.Backup.MSSQL.Server;
using ILoginCredentials = TorbeRo.Backup.MSSQL.Server.ISqlServer;
using PasswordCredentials = TorbeRo.Backup.MSSQL.Server.SqlServerClient;

public class ServerConnection
{
	private bool _usesWindowsCredentials;
	private string _serverName;
    private ILoginCredentials _credentials;

    public string GetServerName()
    {
		return _serverName;
    }

    /// <summary>
    /// The credentials object is not touched here: it keeps the name given to the constructor, and
    /// only a later SetUsesWindowsCredentials switch builds a new object from the current name.
    /// </summary>
    public void SetServerName(string value)
    {
		_serverName = value;
    }

	public bool GetIsWindowsAuthentication()
	{
        return GetCredentials().IsWindowsAuthentication;
	}

	public void SetIsWindowsAuthentication(bool value)
	{
        GetCredentials().IsWindowsAuthentication = value;
	}

    public string GetLogin()
    {
        return GetCredentials().Login;
    }

    public void SetLogin(string value)
    {
        GetCredentials().Login = value;
    }

    public string GetPassword()
    {
        return GetCredentials().Password;
    }

    public void SetPassword(string value)
    {
        GetCredentials().Password = value;
    }

    public ServerConnection(string serverName)
    {
		this.SetServerName(serverName);
		this._usesWindowsCredentials = false;

        // A new object is assigned here, so GetCredentials does not return null once the
        // constructor has finished.
        this.SetCredentials(new PasswordCredentials(serverName));
    }

    public ILoginCredentials GetCredentials()
    {
        return this._credentials;
    }

    private void SetCredentials(ILoginCredentials value)
    {
        this._credentials = value;
    }

	public bool GetUsesWindowsCredentials()
	{
		return this._usesWindowsCredentials;
	}

	/// <summary>
	/// Replaces the credentials object with a new client and copies over the authentication flag,
	/// login and password, so entered values survive the switch. Setting the current value again
	/// does nothing.
	/// </summary>
	public void SetUsesWindowsCredentials(bool value)
	{
		if (value != this._usesWindowsCredentials)
		{
            // The old object is held so its values can be copied after the field points at the
            // replacement.
            ILoginCredentials temp = this.GetCredentials();

            this.SetCredentials(new SqlServerClient(this.GetServerName()));

            this.GetCredentials().IsWindowsAuthentication = temp.IsWindowsAuthentication;
            this.GetCredentials().Login = temp.Login;
            this.GetCredentials().Password = temp.Password;

			// The flag changes only after the new object has been filled.
			this._usesWindowsCredentials = value;
		}
	}

	public override string ToString()
	{
		return GetServerName();
	}

	// The restore wizard's names for the server name and login details.
	public string InstanceName { get { return GetServerName(); } }
	/// <summary>
	/// Reads the credentials object's flag through GetIsWindowsAuthentication, not
	/// _usesWindowsCredentials.
	/// </summary>
	public bool WindowsAuthentication { get { return GetIsWindowsAuthentication(); } }
	public string UserName { get { return GetLogin(); } }
	public string Password { get { return GetPassword(); } }
}
