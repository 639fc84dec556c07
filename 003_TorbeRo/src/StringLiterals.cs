/// <summary>
/// Fixed texts of the console's dialogs: each member returns its own name.
/// </summary>
public static class StringLiterals
{
    public static string Value { get { return "Value"; } }

    public static string CatchAllErrorMessage { get { return "CatchAllErrorMessage"; } }

    public static string CatchCurrentDateErrorMessage { get { return "CatchCurrentDateErrorMessage"; } }

    public static string LocalSystemAccountDisplayed { get { return "LocalSystemAccountDisplayed"; } }

    public static string LocalSystemAccount { get { return "LocalSystemAccount"; } }
}
