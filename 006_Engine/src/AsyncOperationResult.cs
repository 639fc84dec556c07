/*
 * Wraps a value of type T0 as an IAsyncResult whose result is fixed at construction: GetResult and
 * AsyncState return the constructor argument, and SetError/GetError keep an optional exception
 * beside it. Complete signals an internal ManualResetEvent, but no caller can wait on it, since
 * AsyncWaitHandle throws NotSupportedException. IsCompleted and CompletedSynchronously return true
 * whether or not Complete was called.
 */
using System;

using Obfuscated.Strings;

public class AsyncOperationResult<T0> : IAsyncResult
{
    System.Threading.ManualResetEvent m_handle;

    T0 m_AsyncState;
    Exception m_Exception;

    public AsyncOperationResult(T0 asyncState)
    {
        SetResult(asyncState);
        
        m_handle = new System.Threading.ManualResetEvent(false);
    }

    public T0 GetResult()
    {
        return m_AsyncState;
    }

    private void SetResult(T0 asyncState)
    {
        m_AsyncState = asyncState;
    }

    public Exception GetError()
    {
        return m_Exception;
    }

    public void SetError(Exception exception)
    {
        m_Exception = exception;
    }

    public void Complete()
    {
        m_handle.Set();
    }
    
    public object AsyncState
    {
        get { return GetResult(); }
    }
    public System.Threading.WaitHandle AsyncWaitHandle
    {
        get { throw new NotSupportedException(); }
    }
    public bool CompletedSynchronously
    {
        get
        {
            Log2.Info3(StringTable.Ci());
            return true;
        }
    }
    public bool IsCompleted
    {
        get
        {
            Log2.Info3(StringTable.CJ());
            return true;
        }
    }
}
