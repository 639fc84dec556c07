/*
 * A list-view row that shows one stored file version. SetVersion fills the name column and the
 * detail columns from a StoredVersion. The version-info object is only held for callers and plays
 * no part in the display.
 */
using System.Windows.Forms;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Console.Properties;

public class FileVersionListItem : ListViewItem
{
  private StoredVersion m_cloudFileVersion;
  private FileVersionItem m_versionInfo;

  public StoredVersion GetVersion()
  {
    return m_cloudFileVersion;
  }

  public void SetVersion(StoredVersion value)
  {
    // Each call appends five subitems, so call this once per item. The order of the SubItems.Add
    // calls sets the column order after the name: modification date and time, original size,
    // compressed size, encrypted flag and version type.
    m_cloudFileVersion = value;
    this.Text = PathHelper.GetFileName(m_cloudFileVersion.CloudPath);
    this.SubItems.Add(m_cloudFileVersion.ModificationDate.ToShortDateString() + Resources.CommonPhraseAt + m_cloudFileVersion.ModificationDate.ToShortTimeString());
    this.SubItems.Add(SizeFormatter.FormatSizeToString(m_cloudFileVersion.OriginalSize));
    this.SubItems.Add(SizeFormatter.FormatSizeToString(m_cloudFileVersion.CompressedSize));
    this.SubItems.Add(SizeFormatter.FormatBoolToString(m_cloudFileVersion.IsEncrypted));
    this.SubItems.Add(m_cloudFileVersion.IsDifferential ? Resources.FileVersionType_Blocklevel : Resources.FileVersionType_Full);
  }

  public FileVersionItem GetVersionInfo()
  {
    return this.m_versionInfo;
  }

  public void SetVersionInfo(FileVersionItem value)
  {
    this.m_versionInfo = value;
  }

  public FileVersionListItem()
  {
  }
}
