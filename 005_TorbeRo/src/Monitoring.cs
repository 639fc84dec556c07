// Hidden strings of the scheduler's monitor (Monitoring): each member returns its own name.
internal static class Monitoring
{
    public static string CannotNotifyListenerItsStateIsStatesubscriberstate { get { return "CannotNotifyListenerItsStateIsStatesubscriberstate"; } }
    public static string ExceptionInCurrentDomainExceptionEx { get { return "ExceptionInCurrentDomainExceptionEx"; } }
    /// <summary>
    /// The value holds no {0}, so string.Format with it and a listener returns
    /// "FailedToNotifyListener0" unchanged and drops the argument.
    /// </summary>
    public static string FailedToNotifyListener0 { get { return "FailedToNotifyListener0"; } }
    public static string FailedToProcessFlagForPlan0 { get { return "FailedToProcessFlagForPlan0"; } }
    public static string FailedtoProcessStatusForPlan0 { get { return "FailedtoProcessStatusForPlan0"; } }
    public static string MemberOfUnhandledExceptionIsNotAnException { get { return "MemberOfUnhandledExceptionIsNotAnException"; } }
}
