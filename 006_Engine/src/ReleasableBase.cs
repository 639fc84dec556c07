/*
 * Makes Dispose call the abstract Release, so a using block releases.
 */
using System;

internal abstract class ReleasableBase : IDisposable
{
    #region Public methods

    public void Dispose()
    {
        Release();
    }

    public abstract void Release();

    #endregion
}
