/*
 * Coerces a requested value into the device's current list of allowed settings, falling back to a
 * default and then to the first allowed entry.
 */
using System.Collections.Generic;
using System;

internal class DefaultValueRule<T0> : FeatureValidatorBase<T0>, ISettableFeatureValidator<T0>, IFeatureValidator<T0>
{
    /// <summary>
    /// Fallback value; it is default(T0) when the one-argument constructor is used.
    /// </summary>
    private T0 _defaultValue;

    public DefaultValueRule(IFeatureValue<T0> configurable, T0 defaultValue)
        : base(configurable)
    {
        this._defaultValue = defaultValue;
    }

    public DefaultValueRule(IFeatureValue<T0> configurable)
        : this(configurable, default(T0))
    {
    }

    public void SetFeature(IFeatureHandle<T0> feature)
    {
        this.feature = feature;
    }

    /// <summary>
    /// For allowed [2, 4, 8] with default 4: 8 returns 8, 5 returns 4, and 5 with default 3 returns
    /// 2. The result is false only when the feature cannot be queried, leaving checkedValue at
    /// default(T0).
    /// </summary>
    public override bool Validate(IDeviceModel deviceModel, T0 newValue, out T0 checkedValue)
    {
        checkedValue = default(T0);

        bool suceeded = false;
        if (this.feature.CanQuery(deviceModel))
        {
            List<T0> allowedSettings = ((IFeatureHandle<T0>)this.feature).QueryList(deviceModel);
            if (allowedSettings.Contains(newValue))
            {
                checkedValue = newValue;
            }
            else if ((object)_defaultValue != null && allowedSettings.Contains(_defaultValue))
            {
                checkedValue = _defaultValue;
            }
            else if (allowedSettings.Count > 0)
            {
                checkedValue = allowedSettings[0];
            }
            else
            {
                // Reached only when the allowed list is empty; the default is returned and success
                // is still reported.
                checkedValue = this._defaultValue;
            }

            suceeded = true;
        }
        return suceeded;
    }
}
