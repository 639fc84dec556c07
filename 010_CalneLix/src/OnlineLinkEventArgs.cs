/*
 * Carries a single URL, set at construction, from a link click to its handlers.
 */
using System;

public class OnlineLinkEventArgs : EventArgs
{
    private string url;

    public OnlineLinkEventArgs(string url)
    {
        SetUrl(url);
    }

    public string GetUrl()
    {
        return url;
    }

    private void SetUrl(string value)
    {
        url = value;
    }
}
