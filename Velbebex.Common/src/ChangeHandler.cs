/// <summary>
/// Tells a listener that something changed.
/// </summary>
public delegate void ChangeHandler();

/// <summary>
/// Tells a listener what changed, or the new value.
/// </summary>
public delegate void ChangeHandler2<T>(T value);
