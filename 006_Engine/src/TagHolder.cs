/*
 * Wraps one string as the data-contract member Tag; ToString returns that same string, null
 * included.
 */
using System.Runtime.Serialization;

[DataContract]
public class TagHolder
{
    private string tagValue;

    public TagHolder(string tag)
    {
        this.Tag = tag;
    }

    [DataMember]
    public string Tag { get => tagValue; set => tagValue = value; }

    public override string ToString()
    {
        return this.Tag;
    }
}
