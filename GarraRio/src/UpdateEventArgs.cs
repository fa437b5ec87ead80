/// <summary>
/// Carries whether a waveform update succeeded and the ChangeReason behind it, as ChannelData
/// raises it through its Updated event.
/// </summary>
internal class UpdateEventArgs : System.EventArgs
{

    private readonly bool _success;

    public bool Success
    {
        get { return _success; }
    }

    private readonly ChangeReason _reason;

    public ChangeReason Reason
    {
        get { return _reason; }
    }

    public UpdateEventArgs(bool sucess, ChangeReason updationType)
    {
        _success = sucess;
        _reason = updationType;
    }
}
