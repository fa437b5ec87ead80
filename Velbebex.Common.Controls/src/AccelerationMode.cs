/// <summary>
/// How a spinner speeds up its steps while a button is held.
/// </summary>
public enum AccelerationMode
{
    None
}
