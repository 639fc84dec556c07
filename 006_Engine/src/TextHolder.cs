/*
 * Wraps one string as the data-contract member Text; ToString returns that string unchanged,
 * including null.
 */
using System.Runtime.Serialization;

[DataContract]
public class TextHolder
{
    private string textValue;

    public TextHolder(string text)
    {
        this.Text = text;
    }

    [DataMember]
    public string Text { get => textValue; set => textValue = value; }

    public override string ToString()
    {
        return this.Text;
    }
}
