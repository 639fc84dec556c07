using System.Collections.Generic;

internal class CounterStore
{
    /// <summary>
    /// Has no initializer, so it stays null until assigned; one static instance serves every
    /// caller.
    /// </summary>
    internal static Dictionary<string, int> KeyCounts;
}
