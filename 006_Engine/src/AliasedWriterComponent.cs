/// <summary>
/// Adds a string alias that its WriterComponent2 returns, hiding the base property of that name.
/// </summary>
internal class AliasedWriterComponent : WriterComponent
{
    private string m_alias;

    public new string WriterComponent2
    {
        get { return m_alias; }
        private set { m_alias = value; }
    }

    public AliasedWriterComponent(string alias, string componentName) : base(componentName)
    {
        WriterComponent2 = alias;
    }
}
