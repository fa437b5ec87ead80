/// <summary>
/// The mode a dialog was opened in.
/// </summary>
public enum OperatorMode
{
    None
}
