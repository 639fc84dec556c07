/*
 * Wraps one string as the data-contract member Label; ToString returns that string unchanged,
 * including null.
 */
using System.Runtime.Serialization;

[DataContract]
public class LabelHolder
{
    private string labelValue;

    public LabelHolder(string label)
    {
        this.Label = label;
    }

    [DataMember]
    public string Label { get => labelValue; set => labelValue = value; }

    public override string ToString()
    {
        return this.Label;
    }
}
