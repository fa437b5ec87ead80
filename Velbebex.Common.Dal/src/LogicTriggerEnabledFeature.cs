/// <summary>
/// Toggles a single logic-analyser trigger enable flag, ignoring featureId, and reports the change
/// as the Trigger category.
/// </summary>
internal class LogicTriggerEnabledFeature : IFeatureValue<bool>
{
    public IRangeArithmetic<bool> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get { return ChangeCategories.Trigger; }
    }

    public bool GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.TriggerConfig.CurrentLATriggerEnabled;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, bool newValue)
    {
        // The explicit cast throws InvalidCastException if the trigger configuration does not
        // implement ITriggerSetter.
        ITriggerSetter settings = (ITriggerSetter)deviceModel.TriggerConfig;

        return settings.SetLATriggerEnabled(newValue);
    }
}
