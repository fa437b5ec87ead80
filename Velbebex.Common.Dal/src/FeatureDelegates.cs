/// <summary>
/// Runs when a feature changes, so features that depend on it are brought into line.
/// </summary>
public delegate void CoreDependantFeaturesHandler(IDeviceModel deviceModel, ref ChangeCategories categories);
