/// <summary>
/// The kind of toolbar tool that follows the selected viewport (a ToolbarSet key).
/// </summary>
internal abstract class ViewportNotifier : VisibilityPresenterBase
{
}
