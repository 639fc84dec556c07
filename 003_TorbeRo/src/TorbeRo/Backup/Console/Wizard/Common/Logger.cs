/// <summary>
/// Layout of the wizard summaries: TabOffset indents one line under its heading, as the other
/// steps' summaries do with a tab.
/// </summary>
internal static class Logger
{
    public const string TabOffset = "\t";
}
