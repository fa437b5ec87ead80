/// <summary>
/// Validates a new value into checkedValue, configures it into a model while accumulating changed
/// categories, or reconfigures.
/// </summary>
public interface IFeatureValidator<T>
{
    bool Validate(IDeviceModel deviceModel, T newValue, out T checkedValue);

    bool Configure(IDeviceModel deviceModel, T newValue, ref ChangeCategories changedCategories);

    void Reconfigure(IDeviceModel deviceModel, ref ChangeCategories changedCategories);

    FeatureId FeatureId {
        get;
    }
}
