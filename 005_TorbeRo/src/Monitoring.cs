// Hidden strings of the scheduler's monitor (Monitoring), a class the first commit names but does not hold.
// Each member returns its own name (shared/PLAN.md, "Hidden strings and missing resources"),
// except where a comment names the value another file of the first commit states in plain.
internal static class Monitoring
{
    public static string CannotNotifyListenerItsStateIsStatesubscriberstate { get { return "CannotNotifyListenerItsStateIsStatesubscriberstate"; } }
    public static string ExceptionInCurrentDomainExceptionEx { get { return "ExceptionInCurrentDomainExceptionEx"; } }
    public static string FailedToNotifyListener0 { get { return "FailedToNotifyListener0"; } }
    public static string FailedToProcessFlagForPlan0 { get { return "FailedToProcessFlagForPlan0"; } }
    public static string FailedtoProcessStatusForPlan0 { get { return "FailedtoProcessStatusForPlan0"; } }
    public static string MemberOfUnhandledExceptionIsNotAnException { get { return "MemberOfUnhandledExceptionIsNotAnException"; } }
}
