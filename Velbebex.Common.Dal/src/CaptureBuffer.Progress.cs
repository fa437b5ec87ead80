public partial class CaptureBuffer
{
  private int _samplesCollected;

  public void SetNumSamples(int numSamples)
  {
    // Adds to the running total instead of replacing it; both streamers call it once per pushed
    // batch.
    _samplesCollected += numSamples;
  }

  public void SetComplete(bool complete)
  {
    _isLastCollection = complete;
  }

  public void SetTriggered(bool triggered)
  {
    _hasTriggered = triggered;
  }

  public void SetTriggerOffset(int offset)
  {
    _triggerIndex = offset;
  }

  /// <summary>
  /// Samples handed over so far.
  /// </summary>
  public int SamplesCollected()
  {
    return _samplesCollected;
  }
}
