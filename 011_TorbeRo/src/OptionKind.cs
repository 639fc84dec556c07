/// <summary>
/// Members are fixed to 0 through 6 so that stored or cast integers keep mapping to the same member
/// even if the order changes.
/// </summary>
public enum OptionKind
{
	Default = 0,
	Basic = 1,
	Negotiate = 2,
	NegotiateWithImplicitCredential = 3,
	CredSsp = 4,
	Digest = 5,
	Kerberos = 6
}

internal static class FrameworkNotes
{
	public const string ValidityNote = "Valid for .NET Framework 4.0 and higher";
}
