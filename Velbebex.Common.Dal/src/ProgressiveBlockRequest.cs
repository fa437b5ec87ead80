/// <summary>
/// Read-only request handed to a progressive block sink, carrying the device model, two sample
/// counts and the sampling interval in nanoseconds.
/// </summary>
public class ProgressiveBlockRequest
{
  private uint _samplingIntervalNs;
  private uint _noSamples;
  private uint _noAggregateValues;
  private IDeviceModel _deviceModel;
  public ProgressiveBlockRequest(IDeviceModel deviceModel, uint numSamples,
    uint numAggregateValues, uint samplingInterval_ns)
  {
    _noSamples = numSamples;
    _noAggregateValues = numAggregateValues;
    _samplingIntervalNs = samplingInterval_ns;
    _deviceModel = deviceModel;
  }
  public IDeviceModel DeviceModel => _deviceModel;

  public uint NumSamples => _noSamples;

  public uint NumAggregateValues => _noAggregateValues;

  public uint SampleIntervalNs => _samplingIntervalNs;

  /// <summary>
  /// Integer division: 10000 samples over 3333 aggregate values gives 3, and a NumAggregateValues
  /// of zero throws.
  /// </summary>
  public uint AggregationLevel => NumSamples / NumAggregateValues;
}
