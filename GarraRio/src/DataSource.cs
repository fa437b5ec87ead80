using System;

/// <summary>
/// The window's filter manager: whether captures are filtered and how many extra samples the filter
/// needs at the ends of a capture.
/// </summary>
internal class DataSource : IDisposable
{
    private bool supported;
    private bool enabled;
    private int extraSamples;

    public void SetFilter(bool supported, bool enabled, int extraSamples)
    {
        this.supported = supported;
        this.enabled = enabled;
        this.extraSamples = extraSamples;
    }

    /// <summary>
    /// The device and capture mode allow filtering.
    /// </summary>
    public bool a()
    {
        return supported;
    }

    /// <summary>
    /// The user has the filter on.
    /// </summary>
    public bool lur()
    {
        return enabled;
    }

    public int ExtraSamples
    {
        get { return extraSamples; }
    }

    public void Dispose()
    {
        supported = false;
    }
}
