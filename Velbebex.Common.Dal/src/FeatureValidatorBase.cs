internal abstract partial class FeatureValidatorBase<T0> : IFeatureValidator<T0>
{
    /// <summary>
    /// Reads and writes the device model value that this rule guards.
    /// </summary>
    protected readonly IFeatureValue<T0> configurable;
    /// <summary>
    /// Assigned by a derived SetFeature; it stays null until then, yet Reconfigure and FeatureId
    /// dereference it.
    /// </summary>
    protected IFeature2<T0> feature;

    public abstract bool Validate(IDeviceModel deviceModel, T0 newValue, out T0 checkedValue);

    public FeatureValidatorBase(IFeatureValue<T0> configurable)
    {
        this.configurable = configurable;
    }

    /// <summary>
    /// Re-applies the value currently held in the device model: it reads the value, validates it
    /// against the current allowed settings, and configures only if validation succeeds, so a
    /// failed validation leaves the model unchanged.
    /// </summary>
    public virtual void Reconfigure(IDeviceModel deviceModel, ref ChangeCategories changedCategories)
    {
        T0 validatedSetting;
        if (this.Validate(deviceModel, this.configurable.GetCurrentValue(deviceModel, this.feature.Id), out validatedSetting))
        {
            this.Configure(deviceModel, validatedSetting, ref changedCategories);
        }
    }

    public FeatureId FeatureId
    {
        get { return this.feature.Id; }
    }
}
