using Velbebex.Common.Dal;

internal partial class DataCacheAdapter
{
    private CaptureData myCachedData;
    private int myWindowSize;

    /// <summary>
    /// An element holding a capture already downloaded from the device; a progressive capture
    /// replaces it through LoadData as more samples arrive.
    /// </summary>
    public DataCacheAdapter(CaptureWindow2 storage, DataPool pool, DataSource dataSource, CaptureData data)
        : base(storage, pool, dataSource)
    {
        this.size = (int)data.GetSampleCount();
        Load(data);
        LoadData(data);
    }

    protected override CaptureData GetData()
    {
        return myCachedData;
    }
}
