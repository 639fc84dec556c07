/// <summary>
/// Holds a label with an integer offset and length, each read and written through a pair of
/// methods; no value is checked.
/// </summary>
internal class FileRange
{
	private string label;

	private int offset;

	private int length;

	public string Label()
	{
		return label;
	}

	public void Label(string value)
	{
		label = value;
	}

	public int Offset()
	{
		return offset;
	}

	public void Offset(int value)
	{
		offset = value;
	}

	public int Length()
	{
		return length;
	}

	public void Length(int value)
	{
		length = value;
	}
}
