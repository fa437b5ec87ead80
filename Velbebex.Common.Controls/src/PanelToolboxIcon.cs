/// <summary>
/// Names the toolbox bitmap of the panels.
/// </summary>
internal sealed class PanelToolboxIcon
{
}
