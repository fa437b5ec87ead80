using Velbebex.Common.Dal;

/// <summary>
/// One caller's request for an element's samples; setting the flag cancels it.
/// </summary>
internal class SampleRequest : ObservableFlag
{
    private readonly uint sampleCount;
    private bool enabled = true;

    public SampleRequest(uint sampleCount)
    {
        this.sampleCount = sampleCount;
    }

    public void a(bool cancelled)
    {
        Flag = cancelled;
    }

    public bool GetEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public uint GetSampleCount()
    {
        return sampleCount;
    }
}
