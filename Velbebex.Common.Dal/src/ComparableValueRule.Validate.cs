using System;

internal partial class ComparableValueRule<T0>
{
    /// <summary>
    /// Refuses values outside the feature's range; values nearer zero than its smallest step
    /// become zero.
    /// </summary>
    public override bool Validate(IDeviceModel deviceModel, T0 newValue, out T0 checkedValue)
    {
        checkedValue = newValue;
        if (!this.feature.CanQuery(deviceModel))
        {
            return false;
        }
        ValueRange<T0> range = ((IComparableFeature<T0>)this.feature).QueryRange(deviceModel);
        if (range == null || !range.Contains(newValue))
        {
            return false;
        }
        IRangeArithmetic<T0> rule = this.configurable.RuleDataTypeAdapter;
        if (rule != null && range.HasSmallestAbsolute)
        {
            checkedValue = rule.CheckSmallestAbsolute(newValue, range.Epsilon);
        }
        return true;
    }
}
