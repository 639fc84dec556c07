namespace TorbeRo.Shared.Controls
{
    /// <summary>The console's note control under the namespace the shared forms name it in.</summary>
    public class NoteControl : TorbeRo.Backup.Console.Controls.NoteControl
    {
    }

    /// <summary>The console's folder tree under the namespace the shared forms name it in.</summary>
    public class BrowserTree : TorbeRo.Backup.Console.Controls.BrowserTree
    {
    }
}
