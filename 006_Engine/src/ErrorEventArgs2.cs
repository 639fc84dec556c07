/*
 * Carries a plan's numeric ID and an error message to ErrorRaised subscribers, with a check for a
 * missing message.
 */
using System;

public class ErrorEventArgs2 : EventArgs
{
    public ErrorEventArgs2(long planId, string message)
    {
        PlanId = planId;
        Message = message;
    }

    public long PlanId { get; private set; }

    public String Message { get; private set; }
    
    public bool IsMessageEmpty
    {
        get { return String.IsNullOrEmpty(Message); }
    }
}
