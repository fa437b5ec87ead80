/// <summary>
/// Reads and writes the enabled flag of capture port featureId.Index and reports the change as the
/// Capture category.
/// </summary>
internal class PortEnabledFeature : IFeatureValue<bool>
{
    public IRangeArithmetic<bool> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get { return ChangeCategories.Capture; }
    }

    public bool GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.CaptureConfig.PortSetting(featureId.Index).Enabled;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, bool newValue)
    {
        // Casts the port setting to IPortSetter; this throws InvalidCastException if the setting
        // does not implement it.
        IPortSetter settings = (IPortSetter)deviceModel.CaptureConfig.PortSetting(featureId.Index);
        return settings.SetPortEnabled(newValue);
    }
}
