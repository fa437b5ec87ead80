/// <summary>
/// Comparable feature that can also query the value nearest a comparison value.
/// </summary>
public interface IRangeFeature<T> : IComparableFeature<T>, IFeature2<T>, IFeature
    where T : System.IComparable<T>
{
    T QueryNearest(IDeviceModel deviceModel, T comparisonValue);
}
