/// <summary>
/// A writer component known only by its name, adding nothing to the base.
/// </summary>
internal class NamedWriterComponent : WriterComponent
{
    public NamedWriterComponent(string componentName) : base(componentName)
    {
    }
}
