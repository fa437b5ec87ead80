/// <summary>
/// Fills a DataBuffer by reference for a sample span, down-sample ratio, segment and cancel flag.
/// </summary>
public interface IDataCollector
{
    void CollectData(ref DataBuffer data, IDeviceModel deviceModel, uint startSample, uint count, uint downSampleRatio, ushort segmentIndex, ObservableFlag cancel);
}
