/// <summary>
/// Accepts any requested value whenever the feature can be queried, without checking it against the
/// allowed list.
/// </summary>
internal class UnvalidatedRule<T0> : FeatureValidatorBase<T0>, ISettableFeatureValidator<T0>, IFeatureValidator<T0>
{
    public UnvalidatedRule(IFeatureValue<T0> configurable)
        : base(configurable)
    {
    }

    public void SetFeature(IFeatureHandle<T0> feature)
    {
        this.feature = feature;
    }

    public override bool Validate(IDeviceModel deviceModel, T0 newValue, out T0 checkedValue)
    {
        checkedValue = default(T0);

        bool suceeded = false;
        // The list is queried but its result is ignored, so newValue passes through unchanged and
        // success is reported.
        if (this.feature.CanQuery(deviceModel))
        {
            ((IFeatureHandle<T0>)this.feature).QueryList(deviceModel);

            checkedValue = newValue;
            suceeded = true;
        }

        return suceeded;
    }

    /// <summary>
    /// Overrides the base so that the current model value is only validated; Configure is never
    /// called, so nothing is written back.
    /// </summary>
    public override void Reconfigure(IDeviceModel deviceModel, ref ChangeCategories changedCategories)
    {
        T0 validatedSetting;
        this.Validate(deviceModel, this.configurable.GetCurrentValue(deviceModel, this.feature.Id), out validatedSetting);
    }
}
