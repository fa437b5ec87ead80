/// <summary>
/// The kind of toolbar tool shown over the whole document window (a ToolbarSet key).
/// </summary>
internal abstract class ScopeContextProvider : VisibilityPresenterBase
{
}
