/// <summary>
/// Feature validator that is given a feature handle to work on.
/// </summary>
internal interface ISettableFeatureValidator<T> : IFeatureValidator<T>
{
    void SetFeature(IFeatureHandle<T> feature);
}
