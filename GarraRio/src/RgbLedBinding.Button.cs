internal partial class RgbLedBinding
{
    private readonly LedConfig led;
    private readonly PopupButton button;

    /// <summary>
    /// The toolbar button dropping down the enable box and colour picker of the device's LED.
    /// </summary>
    public RgbLedBinding(LedConfig led, string text)
    {
        this.led = led;
        popup = new RgbLedPopup(this);
        button = new PopupButton(text, popup);
        ApplyState(true);
    }

    public System.Windows.Forms.ToolStripItem Button
    {
        get { return button; }
    }
}
