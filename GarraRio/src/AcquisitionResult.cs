/// <summary>
/// What a request for one channel's data in a buffer element gave: the data (null when the request
/// was cancelled or the channel has none) and the capture it came from.
/// </summary>
internal class AcquisitionResult
{
    private readonly IBufferIndexSet data;
    private readonly CaptureSignature header;

    public AcquisitionResult(IBufferIndexSet data, CaptureSignature header)
    {
        this.data = data;
        this.header = header;
    }

    public IBufferIndexSet Data
    {
        get { return data; }
    }

    public CaptureSignature Header
    {
        get { return header; }
    }

    public bool IsEmpty()
    {
        return data == null;
    }
}
