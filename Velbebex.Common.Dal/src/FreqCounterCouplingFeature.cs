/*
 * Reads and writes the frequency-counter coupling of channel featureId.Index and reports the
 * change as the Capture category. RuleDataTypeAdapter is null, so rules that need range arithmetic
 * cannot work on this value. SetCurrentValue returns the setter's success flag.
 */
using Velbebex.Common.DalDefinitions;

internal class FreqCounterCouplingFeature : IFeatureValue<Coupling>
{
    public IRangeArithmetic<Coupling> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get { return ChangeCategories.Capture; }
    }

    public Coupling GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.ChannelConfig(featureId.Index).FreqCounterConfig.Coupling;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, Coupling newValue)
    {
        IInputRangeSetter settings = deviceModel.ChannelConfig(featureId.Index).FreqCounterConfig as IInputRangeSetter;

        return settings.SetCouplingMode(newValue);
    }
}
