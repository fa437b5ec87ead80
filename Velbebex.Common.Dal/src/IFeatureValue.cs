/// <summary>
/// Reads and writes a feature's current value on a model, with its change category and an
/// arithmetic adapter.
/// </summary>
internal interface IFeatureValue<T>
{
    IRangeArithmetic<T> RuleDataTypeAdapter {
        get;
    }

    ChangeCategories Category {
        get;
    }

    T GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId);

    bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, T newValue);
}
