/// <summary>
/// Reads and writes the frequency-counter input range of channel featureId.Index and reports the
/// change as the Capture category. It supplies no range arithmetic, and setting returns the success
/// flag of SetRange.
/// </summary>
internal class FreqCounterRangeFeature : IFeatureValue<ChannelConfig>
{
    public IRangeArithmetic<ChannelConfig> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get { return ChangeCategories.Capture; }
    }

    public ChannelConfig GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.ChannelConfig(featureId.Index).FreqCounterConfig.Range;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, ChannelConfig newValue)
    {
        IInputRangeSetter settings = deviceModel.ChannelConfig(featureId.Index).FreqCounterConfig as IInputRangeSetter;

        return settings.SetRange(newValue);
    }
}
