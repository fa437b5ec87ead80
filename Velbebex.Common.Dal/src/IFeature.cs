/// <summary>
/// Feature identity, read-only flag, suspended operations and per-model query availability.
/// </summary>
public interface IFeature
{
    FeatureId Id {
        get;
    }

    bool Readonly {
        get;
    }

    System.Collections.Generic.List<CoreDependantFeaturesHandler> SuspendedOperations {
        get;
        set;
    }

    bool CanQuery(IDeviceModel deviceModel);
}
