/*
 * Validator for ordered values that is bound to an IRangeFeature.
 */
using System;

internal interface ISettableOrderedFeature<T> : IFeatureValidator<T>
    where T : IComparable<T>
{
    void SetFeature(IRangeFeature<T> feature);
}
