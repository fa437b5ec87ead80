/// <summary>
/// Validator for comparable values that is bound to an IComparableFeature.
/// </summary>
internal interface ISettableRangeValidator<T> : IFeatureValidator<T> where T : System.IComparable<T>
{
    void SetFeature(IComparableFeature<T> feature);
}
