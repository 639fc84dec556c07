/*
 * Plan change kinds; BackupProvider reports every engine action other than Added or Removed as
 * Changed.
 */
namespace TorbeRo.Backup.API.Utils {
    public enum EnumAction { Added, Removed, Changed }
}
