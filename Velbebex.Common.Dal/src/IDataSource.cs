/// <summary>
/// Serves data requests through a callback and maps a time to a sample index when CanQueryTimeIndex
/// is true.
/// </summary>
public interface IDataSource
{
    void RequestData(ObservableFlag cancelFlag, IDeviceModel deviceModel, DataDelivery.DataCallback callback, DataRequest dataRequest, ushort segmentIndex);

    int GetTimeIndex(double time);

    bool CanQueryTimeIndex
    {
        get;
    }

}
