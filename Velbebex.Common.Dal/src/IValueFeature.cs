/// <summary>
/// Feature whose current value can be queried from a device model.
/// </summary>
public interface IValueFeature<T> : IFeature2<T>, IFeature
{
    T QueryValue(IDeviceModel deviceModel);
}
