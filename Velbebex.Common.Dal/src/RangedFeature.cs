using System;

internal partial class RangedFeature<T0> :
    FeatureBase<T0>,
    IComparableFeature<T0>,
    IFeature2<T0>,
    IFeature
    where T0 : IComparable<T0>
{
    /// <summary>
    /// Query for the range that applies in the current device state
    /// </summary>
    private readonly RangeQueryHandler _query;
    /// <summary>
    /// Range used when no query has been given
    /// </summary>
    private readonly ValueRange<T0> _fixedRange;
    /// <summary>
    /// Rule to validate and configure new values.
    /// </summary>
    private readonly ISettableRangeValidator<T0> _rule;

    /// <param name="id">Feature ID</param>
    /// <param name="query">Query for the current range</param>
    /// <param name="rule">Validation rule</param>
    public RangedFeature(FeatureId id, RangeQueryHandler query, ISettableRangeValidator<T0> rule)
        : base(id, rule == null)
    {
        this._query = query;

        this._rule = rule;
        if (this._rule != null)
        { // Bind setting to this feature
            // Binding happens in the constructor so the rule has a feature before any Validate
            // call.
            this._rule.SetFeature(this);
        }
    }

    /// <param name="id">Feature ID</param>
    /// <param name="fixedRange">Range that always applies</param>
    /// <param name="rule">Validation rule</param>
    public RangedFeature(FeatureId id, ValueRange<T0> fixedRange, ISettableRangeValidator<T0> rule)
        : base(id, rule == null)
    {
        this._fixedRange = fixedRange;

        this._rule = rule;
        if (this._rule != null)
        { // Bind setting to this feature
            this._rule.SetFeature(this);
        }
    }

    /// <summary>
    /// Returns the range of allowed values in the current state
    /// </summary>
    /// <param name="deviceModel">Device state to refer to</param>
    /// <returns>queried or fixed range</returns>
    public ValueRange<T0> QueryRange(IDeviceModel deviceModel)
    {
        // A query takes priority. The fixed-range constructor leaves _query null, and the query
        // constructor leaves _fixedRange null.
        if (this._query != null)
        {
            return this._query(deviceModel, this);
        }
        return this._fixedRange;
    }

    /// <summary>
    /// Check whether to do the validation part of Set before transmitting data to the scope
    /// </summary>
    /// <param name="deviceModel">DeviceModel to update</param>
    /// <param name="newValue">The value to be validated for use</param>
    /// <param name="checkedValue">The new checked value</param>
    /// <returns></returns>
    protected override bool DoValidate(IDeviceModel deviceModel, T0 newValue, out T0 checkedValue)
    {
        return this._rule.Validate(deviceModel, newValue, out checkedValue);
    }

    /// <summary>
    /// Check whether to do the configuration part of Set after transmitting data
    /// </summary>
    /// <param name="deviceModel">DeviceModel to update</param>
    /// <param name="newValue">The new validated value</param>
    /// <param name="changedCategories">Categories this feature may affect</param>
    /// <returns></returns>
    protected override bool DoConfigure(IDeviceModel deviceModel, T0 newValue, ref ChangeCategories changedCategories)
    {
        return this._rule.Configure(deviceModel, newValue, ref changedCategories);
    }

    /// <summary>
    /// Check whether to do the configuration part of Set after transmitting data (must succeed)
    /// </summary>
    /// <param name="deviceModel">DeviceModel to update</param>
    /// <param name="changedCategories">Categories this feature may affect - failures are logged</param>
    protected override void DoReconfigure(IDeviceModel deviceModel, ref ChangeCategories changedCategories)
    {
        this._rule.Reconfigure(deviceModel, ref changedCategories);
    }

    internal delegate ValueRange<T0> RangeQueryHandler(IDeviceModel deviceModel, IComparableFeature<T0> feature);
}
