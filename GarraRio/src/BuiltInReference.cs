using System.Drawing;

/// <summary>
/// A reference source built into the window rather than read from a file: a level set by the user
/// within fixed limits.
/// </summary>
internal class BuiltInReference : ChannelSource
{
    private readonly ValueLimits<float> limits;
    private float value;

    public BuiltInReference(int session, Color colour, ValueLimits<float> limits, float value) : base(session, -1, null, colour)
    {
        this.limits = limits;
        this.value = value;
    }

    public float Value()
    {
        return value;
    }

    public void SetValue(float value)
    {
        this.value = value;
    }

    public ValueLimits<float> GetLimits()
    {
        return limits;
    }
}
