/*
 * Range feature whose range comes either from a query delegate run against a model or from a fixed
 * range given at construction. Validation accepts any value as it is, and configuring always
 * throws, so values are never applied through this feature.
 */
using System;

internal class RangeFeature<T> : FeatureBase<T>, IComparableFeature<T>, IFeature2<T>, IFeature where T : IComparable<T>
{
    private readonly RangeQueryHandler query;

    private readonly ValueRange<T> fixedRange;

    public RangeFeature(FeatureId id, RangeQueryHandler query) : base(id, true)
    {
        this.query = query;
    }

    public RangeFeature(FeatureId id, ValueRange<T> fixedRange) : base(id, true)
    {
        this.fixedRange = fixedRange;
    }

    public ValueRange<T> QueryRange(IDeviceModel deviceModel)
    {
        // A query, when one is given, takes priority; otherwise the fixed range is returned.
        if (query != null)
        {
            return query(deviceModel, this);
        }
        return fixedRange;
    }

    protected override bool DoValidate(IDeviceModel deviceModel, T newValue, out T checkedValue)
    { 
        // Any value passes unchanged: 5 gives a checkedValue of 5 and true.
        checkedValue = newValue;

        return true;
    }

    protected override bool DoConfigure(IDeviceModel deviceModel, T newValue, ref ChangeCategories changedCategories)
    {
        throw new InvalidOperationException("MinMax features cannot be configured directly.");
    }

    protected override void DoReconfigure(IDeviceModel deviceModel, ref ChangeCategories changedCategories)
    {
    }

    public delegate ValueRange<T> RangeQueryHandler(IDeviceModel deviceModel, IComparableFeature<T> feature);
}
