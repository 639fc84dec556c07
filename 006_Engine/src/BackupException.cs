/*
 * Exception that ignores any input and always reports the engine's account-not-defined message.
 */
using System;

public class BackupException : Exception
{
    public BackupException()
    {
    }

    public override string Message
    {
        get
        {
            return EngineMessages.MessageAccountNotDefined();
        }
    }
}
