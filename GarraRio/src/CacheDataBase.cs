using System;

/// <summary>
/// A store of captures downloaded from the device; each kind decides what it keeps.
/// </summary>
internal abstract class CacheDataBase : IDisposable
{
    protected abstract void CacheData(CaptureData data);

    public void Dispose()
    {
        Dispose(true);
    }

    protected virtual void Dispose(bool disposing)
    {
    }
}
