/*
 * Wraps a query and a rule into a list or ranged feature keyed by FeatureId.a(number, index) and
 * adds it to the set. The overload chosen follows from the query delegate's type.
 */
using System.Collections.Generic;

/// <summary>
/// The feature set a driver builds in its constructor (RegisterFeatures).
/// </summary>
internal class FeatureRegistry : FeatureSet
{
    public FeatureRegistry(DriverBase device) : base(device)
    {
    }

    public void Register<T>(int number, int index, ListFeature<T>.ListQueryHandler query, ISettableFeatureValidator<T> rule)
    {
        Add(new ListFeature<T>(FeatureId.a(number, index), query, rule));
    }

    public void Register<T>(int number, int index, RangedFeature<T>.RangeQueryHandler query, ISettableRangeValidator<T> rule) where T : System.IComparable<T>
    {
        Add(new RangedFeature<T>(FeatureId.a(number, index), query, rule));
    }
}
