public partial class CaptureBuffer
{
  private int _bufferLength;
  private readonly ProgressiveCapture _capture;
  private bool _isLastCollection;
  private bool _hasTriggered;
  private int _triggerIndex;
  private int _readPosition;
  /// <summary>
  /// Created once and exposed by reference through Channels, so callers change the selected
  /// channels by mutating this instance rather than replacing it.
  /// </summary>
  private readonly ChannelMask _channels = new ChannelMask();

  public CaptureBuffer(int bufferLength, ProgressiveCapture buffer)
  {
    _bufferLength = bufferLength;
    _capture = buffer;
  }

  public int BufferLength
  {
    get { return _bufferLength; }
  }

  public int SamplesTaken
  {
    // Read straight from the capture on each call, so it tracks the capture's count rather than
    // anything this buffer stores.
    get { return _capture.SamplesTaken; }
  }

  public bool IsLastCollection
  {
    get { return _isLastCollection; }
    set { _isLastCollection = value; }
  }

  public bool HasTriggered
  {
    get { return _hasTriggered; }
    set { _hasTriggered = value; }
  }

  /// <summary>
  /// Stored separately from HasTriggered; nothing here ties the two together, so callers set both.
  /// </summary>
  public int TriggerIndex
  {
    get { return _triggerIndex; }
    set { _triggerIndex = value; }
  }

  public int ReadPosition
  {
    get { return _readPosition; }
    set { _readPosition = value; }
  }

  public ChannelMask Channels
  {
    get { return _channels; }
  }

  internal void Push(CompletedBuffers buffers, int bufferLength)
  {
    // Each pushed block is forwarded to the owning capture, which buffers it and marks the data
    // ready.
    _capture.ProcessBlock((ISourceBuffers)buffers, bufferLength);
  }

  public void Complete()
  {
    // Only raises the capture's flag; the capture is what acts on the request.
    _capture.FinishRequested = true;
  }
}
