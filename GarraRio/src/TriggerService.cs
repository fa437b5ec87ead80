/// <summary>
/// The kind of toolbar tool that serves the device's trigger (a ToolbarSet key).
/// </summary>
internal abstract class TriggerService : VisibilityPresenterBase
{
}
