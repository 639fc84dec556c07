using System;

/// <summary>
/// Carries one message string, which may be null.
/// </summary>
public class MessageEventArgs : EventArgs
{
    #region Local variables

    private string m_message;

    #endregion

    #region Constructors

    public MessageEventArgs(string message)
    {
        m_message = message;
    }

    /// <summary>
    /// The message formatted from the format and its values (the database shrink reports).
    /// </summary>
    public MessageEventArgs(string format, object[] args)
    {
        m_message = string.Format(format, args);
    }

    #endregion

    #region Public properties

    public string GetMessage()
    {
        return m_message;
    }

    /// <summary>
    /// True for both null and empty messages.
    /// </summary>
    public bool IsMessageEmpty()
    {
        return string.IsNullOrEmpty(GetMessage());
    }

    #endregion

    public string Message => GetMessage();
}
