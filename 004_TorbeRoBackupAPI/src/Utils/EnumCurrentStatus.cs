/*
 * Current plan states from PlanStatus.CurrentStatus; a missing status or any unmapped engine mode
 * gives NotStarted.
 */
namespace TorbeRo.Backup.API.Utils {
    public enum EnumCurrentStatus { Running, NotStarted, SearchingForModifiedFiles, PurgingFiles, Paused }
}
