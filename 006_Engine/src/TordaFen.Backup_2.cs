/// <summary>
/// A plain holder. Every field stays null until its setter is called.
/// </summary>
public class FileRecord
{
  private string name;
  private string path;
  private string label;
  private byte[] data;

  public FileRecord(string value)
  {
  }

  public string Name()
  {
    return this.name;
  }

  public void Name(string value)
  {
    this.name = value;
  }

  public string Path()
  {
    return this.path;
  }

  public void Path(string value)
  {
    this.path = value;
  }

  public string Label()
  {
    return this.label;
  }

  public void Label(string value)
  {
    this.label = value;
  }

  public byte[] Data()
  {
    return this.data;
  }

  /// <summary>
  /// Keeps the given array reference as it is, so later changes by the caller show through.
  /// </summary>
  public void Data(byte[] value)
  {
    this.data = value;
  }
}
