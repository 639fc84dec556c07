/// <summary>
/// Holds a name, path, label and byte data as plain settable properties, without checks; every
/// property starts null until set.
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

  public string Name
  {
    get
    {
      return this.name;
    }
    set
    {
      this.name = value;
    }
  }

  public string Path
  {
    get
    {
      return this.path;
    }
    set
    {
      this.path = value;
    }
  }

  public string Label
  {
    get
    {
      return this.label;
    }
    set
    {
      this.label = value;
    }
  }

  /// <summary>
  /// Keeps the array reference it is given, so later changes to that array show through Data.
  /// </summary>
  public byte[] Data
  {
    get
    {
      return this.data;
    }
    set
    {
      this.data = value;
    }
  }
}
