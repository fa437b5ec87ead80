/*
 * Snaps a requested value to the nearest entry in the feature's current list of allowed settings,
 * using the configurable's RuleDataTypeAdapter for comparison and subtraction.
 */
using System.Collections.Generic;
using System;

internal class NearestValueRule<T0> : FeatureValidatorBase<T0>, ISettableFeatureValidator<T0>, IFeatureValidator<T0>
{
    public NearestValueRule(IFeatureValue<T0> configurable)
        : base(configurable)
    {
    }

    public void SetFeature(IFeatureHandle<T0> feature)
    {
        this.feature = feature;
    }

    /// <summary>
    /// Returns false when the feature cannot be queried, and otherwise stores the nearest allowed
    /// value in checkedValue.
    /// </summary>
    public override bool Validate(IDeviceModel deviceModel, T0 newValue, out T0 checkedValue)
    {
        checkedValue = default(T0);

        bool suceeded = false;
        if (this.feature.CanQuery(deviceModel))
        {
            List<T0> allowedSettings = ((IFeatureHandle<T0>)this.feature).QueryList(deviceModel);

            T0 checkedSetting = this.FindClosestValue(newValue, allowedSettings);

            if (checkedSetting != null)
            {
                checkedValue = checkedSetting;
                suceeded = true;
            }
        }

        return suceeded;
    }

    /// <summary>
    /// find the closest value in the list to the newValue
    /// </summary>
    private T0 FindClosestValue(T0 newValue, List<T0> allowedSettings)
    {
        // Must be non-null; the features in this project that return null here cannot be used with
        // this rule.
        IRangeArithmetic<T0> rule = this.configurable.RuleDataTypeAdapter;

        T0 closestSetting;

        int i = 0;
        // The scan assumes allowedSettings is sorted ascending; a value below the first entry
        // clamps to that entry.
        if (rule.LessThan(newValue, allowedSettings[0]))
        {
            closestSetting = allowedSettings[0];
        }
        else
        {
            // Stops at the first entry greater than newValue. For example, for [10, 20, 50] and
            // 32, i ends at 2.
            while (i < allowedSettings.Count && !rule.LessThan(newValue, allowedSettings[i]))
            {
                i++;
            }
            if (i < allowedSettings.Count)
            {
                T0 upperDelta = rule.Subtract(allowedSettings[i], newValue);
                T0 lowerDelta = rule.Subtract(newValue, allowedSettings[i - 1]);

                // Continuing the example, the upper delta is 18 and the lower delta is 12, so 20
                // wins. A tie, such as 35, keeps the lower neighbour.
                if (rule.LessThan(upperDelta, lowerDelta))
                {
                    closestSetting = allowedSettings[i];
                }
                else
                {
                    closestSetting = allowedSettings[i - 1];
                }
            }
            else
            {
                // No entry exceeded newValue, so the value clamps to the last, largest entry.
                closestSetting = allowedSettings[allowedSettings.Count - 1];
            }
        }

        return closestSetting;
    }
}
