/*
 * A buffer element that discards every capture given to it, caching nothing.
 */
using Velbebex.Common.Dal;

internal class NullDataCacheAdapter : BufferElement
{
    public NullDataCacheAdapter(IDevice device, CaptureWindow2 storage) : base(storage, null, null)
    {
    }

    protected override void CacheData(CaptureData downloadedData)
    {
    }
}
