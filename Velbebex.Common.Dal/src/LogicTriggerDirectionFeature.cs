/*
 * Reads and writes the edge direction of the logic-analyser trigger at featureId.Index and reports
 * the change as the Trigger category. Getting and setting both fetch the same per-index trigger
 * properties from the model's trigger configuration. No range arithmetic is supplied.
 */
using Velbebex.Common.Dal;

internal class LogicTriggerDirectionFeature : IFeatureValue<LogicAnalyserTriggerDirection>
{
    public IRangeArithmetic<LogicAnalyserTriggerDirection> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get { return ChangeCategories.Trigger; }
    }

    public LogicAnalyserTriggerDirection GetCurrentValue
        (IDeviceModel deviceModel, FeatureId featureId)
    {
        TriggerConfiguration.LogicAnalyserTrigger logicAnalyserTriggerProperty = deviceModel
            .TriggerConfig
            .GetLogicAnalyserTriggerProperties(featureId.Index);

        return logicAnalyserTriggerProperty.Direction;
    }

    /// <summary>
    /// The returned trigger properties are assigned straight to IDirectionSetter, so writes go
    /// through the same object that GetCurrentValue reads.
    /// </summary>
    public bool SetCurrentValue
        (IDeviceModel deviceModel, FeatureId featureId, LogicAnalyserTriggerDirection newValue)
    {
        IDirectionSetter logicAnalyserTriggerProperty = deviceModel
            .TriggerConfig
            .GetLogicAnalyserTriggerProperties(featureId.Index);

        return logicAnalyserTriggerProperty.SetDirection(newValue);
    }
}
