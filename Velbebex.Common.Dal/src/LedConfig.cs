using System.Drawing;

/// <summary>
/// A model's RGB LED. Setting Enabled or Colour goes to the device through its features; the
/// stored value changes when the feature calls back through ILedSetter.
/// </summary>
public class LedConfig : ILedConfig, ILedSetter
{
    internal const int EnabledFeature = 74;
    internal const int ColourFeature = 75;

    private readonly IDeviceModel device;
    private bool enabled;
    private Color colour = Color.FromArgb(255, 0, 0);

    public LedConfig(IDeviceModel device)
    {
        this.device = device;
    }

    public LedConfig Clone(IDeviceModel newParent)
    {
        LedConfig copy = new LedConfig(newParent);
        copy.enabled = enabled;
        copy.colour = colour;
        return copy;
    }

    public bool Enabled
    {
        get { return enabled; }
        set { device.GetFeatures().a<bool>(FeatureId.a(EnabledFeature), device, value); }
    }

    public Color Colour
    {
        get { return colour; }
        set { device.GetFeatures().a<uint>(FeatureId.a(ColourFeature), device, (uint)value.ToArgb()); }
    }

    bool ILedSetter.SetEnabled(bool state)
    {
        lock (device.Lock)
        {
            bool changed = enabled != state;
            enabled = state;
            return changed;
        }
    }

    bool ILedSetter.SetColour(int argb)
    {
        lock (device.Lock)
        {
            bool changed = colour.ToArgb() != argb;
            colour = Color.FromArgb(argb);
            return changed;
        }
    }
}
