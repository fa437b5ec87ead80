/// <summary>
/// Callback that receives one message string and returns nothing.
/// </summary>
internal delegate void MessageCallback(string message);
