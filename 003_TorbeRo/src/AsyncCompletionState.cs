/*
 * Bundles a FeatureInstaller callback with the IAsyncResult of its asynchronous call and a
 * completion flag, each held in a plain field behind a get/set method pair. The constructor stores
 * the callback and the result; the flag starts false and changes only through SetCompleted.
 */
using System;

internal class AsyncCompletionState
{
    private FeatureInstaller.InstallerCallback m_callback;
    private IAsyncResult m_asyncResult;
    private bool m_completed;

    public AsyncCompletionState(FeatureInstaller.InstallerCallback callback, IAsyncResult asyncResult)
    {
        SetCallback(callback);
        SetAsyncResult(asyncResult);
    }

    public FeatureInstaller.InstallerCallback GetCallback()
    {
        return m_callback;
    }

    public void SetCallback(FeatureInstaller.InstallerCallback callback)
    {
        m_callback = callback;
    }

    public IAsyncResult GetAsyncResult()
    {
        return m_asyncResult;
    }

    public void SetAsyncResult(IAsyncResult asyncResult)
    {
        m_asyncResult = asyncResult;
    }

    public bool IsCompleted()
    {
        return m_completed;
    }

    public void SetCompleted(bool completed)
    {
        m_completed = completed;
    }
}
