using System.Collections.Generic;

/// <summary>
/// The features of one device by id. Every setting goes through a<T>: the feature validates and
/// stores it, and the device is configured again with what changed.
/// </summary>
public class FeatureSet
{
    private readonly Dictionary<FeatureId, IFeature> features = new Dictionary<FeatureId, IFeature>();
    private readonly DriverBase device;

    public FeatureSet(DriverBase device)
    {
        this.device = device;
    }

    internal void Add(IFeature feature)
    {
        features[feature.Id] = feature;
    }

    public IFeature Find(FeatureId id)
    {
        IFeature feature;
        features.TryGetValue(id, out feature);
        return feature;
    }

    /// <summary>
    /// Whether the device has the feature.
    /// </summary>
    public bool a(FeatureId id)
    {
        return features.ContainsKey(id);
    }

    /// <summary>
    /// Sets a feature's value on a model. Returns false when the device lacks the feature or its
    /// rule refuses the value.
    /// </summary>
    public bool a<T>(FeatureId id, IDeviceModel deviceModel, T value)
    {
        IFeature2<T> feature = Find(id) as IFeature2<T>;
        if (feature == null)
        {
            return false;
        }
        ChangeCategories changed = ChangeCategories.None;
        bool result = feature.Set(deviceModel, value, ref changed);
        if (changed != ChangeCategories.None)
        {
            device.Configure(deviceModel, changed);
        }
        return result;
    }
}
