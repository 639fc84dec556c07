namespace TorbeRo.Backup.Console.Dialogs
{
    /// <summary>
    /// Tells that this edition does not back up Exchange; the links of NotSupportedForm offer the
    /// editions that do.
    /// </summary>
    public class NotSupportedExchange : NotSupportedForm
    {
        public NotSupportedExchange()
        {
            Name = "NotSupportedExchange";
        }
    }
}
