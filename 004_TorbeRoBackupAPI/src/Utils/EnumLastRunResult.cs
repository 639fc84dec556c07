/*
 * Last run results from PlanStatus.LastRunResult; a missing status gives Unknown, and any unmapped
 * engine mode gives Running.
 */
namespace TorbeRo.Backup.API.Utils {
    public enum EnumLastRunResult { Success, InterruptedByUser, Paused, Failed, Warning, Running, InterruptedBySchedule, Unknown }
}
