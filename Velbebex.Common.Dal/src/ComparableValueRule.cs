/*
 * Validator for comparable values whose SetFeature binds the feature; it must be called before
 * Reconfigure or FeatureId, which both read feature.Id.
 */
using System;

internal partial class ComparableValueRule<T0> : FeatureValidatorBase<T0>, ISettableRangeValidator<T0>, IFeatureValidator<T0>
    where T0 : IComparable<T0>
{
    public ComparableValueRule(IFeatureValue<T0> configurable)
        : base(configurable)
    {
    }

    public void SetFeature(IComparableFeature<T0> feature)
    {
        this.feature = feature;
    }
}
