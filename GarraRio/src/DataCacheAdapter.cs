/*
 * Holds one capture buffer: CacheData keeps only the first capture it is given, LoadData replaces
 * it and resets the window size, and disposal releases it.
 */
using Velbebex.Common.Dal;


internal partial class DataCacheAdapter : BufferElement
{
    protected override void CacheData(CaptureData data)
    {
        // Later captures are ignored until LoadData replaces this one.
        if (myCachedData == null)
        {
            myCachedData = data;
        }
    }


    public override void Dispose()
    {
        Dispose(true);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && myCachedData != null)
        {
            myCachedData.Dispose();
        }
        base.Dispose(disposing);
    }

    #region DataPool Management

    public void LoadData(CaptureData data)
    {
        myCachedData = data;
        myWindowSize = (int)myCachedData.GetSampleCount();
    }

    #endregion
}
