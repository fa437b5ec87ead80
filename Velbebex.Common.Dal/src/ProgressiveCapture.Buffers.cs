public partial class ProgressiveCapture
{
  private SamplingProvider m_samplingProvider;

  /// <summary>
  /// Seconds between the stored samples.
  /// </summary>
  public float? SampleInterval
  {
    get { return m_sampleInterval; }
  }

  public RawDataBuffers Buffers
  {
    get { return m_rawDataBuffers; }
  }
}
