/// <summary>
/// Hands on one value, such as a new state or a result.
/// </summary>
internal delegate void ValueChangedHandler<T>(T value);

/// <summary>
/// Hands on a value together with the object it comes from.
/// </summary>
internal delegate void TypedEventHandler<TSender, TValue>(TSender sender, TValue value);

/// <summary>
/// Asks the subscriber for a value.
/// </summary>
internal delegate T ValueQueryHandler<T>();

internal delegate void DebugInfoHandler<T1, T2, T3>(T1 first, T2 second, T3 third);

internal delegate void FileDropCallback(string fileName);

internal delegate void PingHandler(int value);
