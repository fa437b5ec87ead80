/// <summary>
/// Feature validator that can be handed the feature it observes.
/// </summary>
public interface ISettableFeature<T> : IFeatureValidator<T>
{
    void SetFeature(IFeatureObserver<T> feature);
}

internal delegate bool ValueChecker<T>(object value, out T checkedValue);
