/// <summary>
/// The kind of action an ActionEventArgs carries.
/// </summary>
public enum ActionKind
{
    None
}
