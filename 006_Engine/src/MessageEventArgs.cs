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
}
