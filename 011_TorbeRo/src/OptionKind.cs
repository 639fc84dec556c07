/// <summary>
/// Numbers seven option values 0 to 6 and gives each an alias, so Basic equals 1 and Kerberos
/// equals 6; a static class keeps a framework-version note as a constant.
/// </summary>
public enum OptionKind
{
	Option0 = 0,
	Option1 = 1,
	Option2 = 2,
	Option3 = 3,
	Option4 = 4,
	Option5 = 5,
	Option6 = 6,
	// RemoteExchangeConnection's names, those of the remote session's authentication mechanisms.
	Default = Option0,
	Basic = Option1,
	Negotiate = Option2,
	NegotiateWithImplicitCredential = Option3,
	CredSsp = Option4,
	Digest = Option5,
	Kerberos = Option6
}

internal static class FrameworkNotes
{
	public const string ValidityNote = "Valid for .NET Framework 4.0 and higher";
}
