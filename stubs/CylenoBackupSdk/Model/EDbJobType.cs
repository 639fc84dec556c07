// Stand-in for the host product's SDK: Cyleno.Backup.Model.EDbJobType, the kind of job a session belongs to.
// Only the member the notifier uses.
namespace Cyleno.Backup.Model
{
    public enum EDbJobType
    {
        TordaFen
    }
}
