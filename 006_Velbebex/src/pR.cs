/// <summary>
/// The test store's controller: on a pass it notes the buffer and, when asked to hold on a pass,
/// keeps the publication held.
/// </summary>
internal class pR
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

    public void a(pT state, uint bufferId)
    {
        passedBuffer = bufferId;
        held = holdOnPass && state.a();
        if (Passed != null)
        {
            Passed(bufferId);
        }
    }

    /// <summary>
    /// Whether the publication stays held after a pass.
    /// </summary>
    public bool b()
    {
        return held;
    }
}
