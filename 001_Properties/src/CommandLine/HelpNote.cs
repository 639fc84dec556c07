/// <summary>
/// An example line of a command's help and what it does.
/// </summary>
public class HelpNote
{
    public HelpNote(string example, string description)
    {
        Example = example;
        Description = description;
    }

    public string Example { get; private set; }

    public string Description { get; private set; }
}
