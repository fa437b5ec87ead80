/// <summary>
/// The test store's controller: on a pass it notes the buffer and, when asked to hold on a pass,
/// keeps the publication held.
/// </summary>
internal class TestPassController
{
    private volatile bool holdOnPass;
    private volatile bool held;
    private uint passedBuffer;

    public event ValueChangedHandler<uint> Passed;

    public void SetHoldOnPass(bool hold)
    {
        holdOnPass = hold;
        if (!hold)
        {
            held = false;
        }
    }

    public uint PassedBuffer
    {
        get { return passedBuffer; }
    }

    public void OnPass(TestSyncState state, uint bufferId)
    {
        passedBuffer = bufferId;
        held = holdOnPass && state.IsWaiting();
        if (Passed != null)
        {
            Passed(bufferId);
        }
    }

    /// <summary>
    /// Whether the publication stays held after a pass.
    /// </summary>
    public bool IsHeld()
    {
        return held;
    }
}
