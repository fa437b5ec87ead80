/// <summary>
/// Rendering options a drawing surface carries for its callers.
/// </summary>
[System.Flags]
public enum RenderFlags
{
    None = 0
}
