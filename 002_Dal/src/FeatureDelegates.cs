/// <summary>
/// Notifies one value change.
/// </summary>
public delegate void HistoryList<T>(T value);

/// <summary>
/// Runs when a feature changes, so features that depend on it are brought into line.
/// </summary>
public delegate void CoreDependantFeaturesHandler(IDeviceModel deviceModel, ref ChangeCategories categories);

/// <summary>
/// Raised when a setting object changed.
/// </summary>
public delegate void ISettableFeature(object sender, System.EventArgs e);
