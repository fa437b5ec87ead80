internal partial class RangedFeature<T0>
{
    /// <summary>
    /// Gives false for a null model or for a model with no device attached.
    /// </summary>
    public override bool CanQuery(IDeviceModel deviceModel)
    {
        return deviceModel != null && deviceModel.Device != null;
    }
}
