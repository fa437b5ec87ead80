using Velbebex.Common.Dal;

/// <summary>
/// A buffer element that drops every capture, for places where nothing must be cached.
/// </summary>
internal class NullDataCacheAdapter : BufferElement
{
    protected override void CacheData(CaptureData downloadedData)
    {
    }
}
