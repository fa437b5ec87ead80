internal abstract partial class FeatureValidatorBase<T0>
{
    /// <summary>
    /// Stores a validated value; a real change adds the value's category.
    /// </summary>
    public virtual bool Configure(IDeviceModel deviceModel, T0 newValue, ref ChangeCategories changedCategories)
    {
        if (this.configurable.SetCurrentValue(deviceModel, this.feature.Id, newValue))
        {
            changedCategories |= this.configurable.Category;
        }
        return true;
    }
}
