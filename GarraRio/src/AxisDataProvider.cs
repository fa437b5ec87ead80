/// <summary>
/// Parameterless callback that returns a Series to whoever invokes it.
/// </summary>
internal delegate Series AxisDataProvider();
