using System.Drawing;

internal partial class LabelRenderer
{
    private readonly Graphics _labelSettings;
    private readonly ViewSettingsHolder _viewSettings;

    /// <summary>
    /// Draws axis labels on the given graphics in the settings' font.
    /// </summary>
    public LabelRenderer(Graphics graphics, ViewSettingsHolder viewSettings)
    {
        _labelSettings = graphics;
        _viewSettings = viewSettings;
    }
}
