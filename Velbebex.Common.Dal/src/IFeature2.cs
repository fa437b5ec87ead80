/// <summary>
/// A typed feature: a value set is validated, sent to the device and stored through the feature's rule.
/// </summary>
public interface IFeature2<T> : IFeature
{
    bool Set(IDeviceModel deviceModel, T newValue, ref ChangeCategories changedCategories);

    void Reconfigure(IDeviceModel deviceModel, ref ChangeCategories changedCategories);
}

/// <summary>
/// Feature whose allowed values are a list.
/// </summary>
public interface IFeatureHandle<T> : IFeature2<T>
{
    System.Collections.Generic.List<T> QueryList(IDeviceModel deviceModel);
}

/// <summary>
/// Feature whose allowed values are a range.
/// </summary>
public interface IComparableFeature<T> : IFeature2<T> where T : System.IComparable<T>
{
    ValueRange<T> QueryRange(IDeviceModel deviceModel);
}

/// <summary>
/// Feature that observes a value without a list or range of choices.
/// </summary>
public interface IFeatureObserver<T> : IFeature2<T>
{
}

/// <summary>
/// Values stored by feature id.
/// </summary>
public interface IFeatureBag<T>
{
    T a(FeatureId id);
}
