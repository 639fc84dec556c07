/// <summary>
/// The engine's localized strings: each returns its own name.
/// </summary>
public static class LocalizationProvider
{
    public static class Strings
    {
        public static string EnumerationError
        {
            get { return "EnumerationError"; }
        }
    }
}
