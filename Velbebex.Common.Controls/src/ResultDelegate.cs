/// <summary>
/// A call that returns its result, as handed to the UI thread.
/// </summary>
public delegate T ResultDelegate<T>();
