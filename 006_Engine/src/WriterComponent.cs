/*
 * Holds a VSS writer component name, fixed at construction, and the matching IVssWMComponent once
 * SetWriterComponent supplies it. HasWriterComponent reports whether that has happened.
 */
using Alphaleonis.Win32.Vss;

internal class WriterComponent
{
    private IVssWMComponent m_writerComponent;
    private string m_componentName;

    /// <summary>
    /// Hidden by AliasedWriterComponent, which returns a string under this name.
    /// </summary>
    public IVssWMComponent WriterComponent2
    {
        get { return m_writerComponent; }
    }

    public void SetWriterComponent(IVssWMComponent component)
    {
        m_writerComponent = component;
    }

    public bool HasWriterComponent
    {
        get { return WriterComponent2 != null; }
    }

    public string ComponentName
    {
        get { return m_componentName; }
        private set { m_componentName = value; }
    }

    public WriterComponent(string componentName)
    {
        ComponentName = componentName;
    }
}
