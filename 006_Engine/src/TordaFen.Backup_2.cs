/// <summary>
/// A plain holder. Every field stays null until it is set.
/// </summary>
public class FileRecord
{
  public FileRecord(string value)
  {
  }

  public string Name { get; set; }

  public string Path { get; set; }

  public string Label { get; set; }

  /// <summary>
  /// Keeps the given array reference as it is, so later changes by the caller show through.
  /// </summary>
  public byte[] Data { get; set; }
}
