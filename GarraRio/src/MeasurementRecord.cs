internal partial class MeasurementRecord : ITestRunner
{
    private readonly Channel2 _channel;
    private readonly IProcessingTimed _processingTimer;
    private TrackedList<ITestRunner> _runners;
    private ValueSeries<double> _primaryValues;
    private bool _clearSuppressed;
    private readonly object _syncRoot;
    private ValueSeries<double> _secondaryValues;

    public ValueSeries<double> PrimaryValues
    {
        get { return _primaryValues; }
    }

    /// <summary>
    /// A suppressed clear is skipped only once. When _clearSuppressed is set, this call leaves the
    /// data alone and resets the flag, so the next Clear calls Reset(retest) as usual.
    /// </summary>
    public void Clear(bool retest)
    {
        if (!_clearSuppressed)
        {
            Reset(retest);
        }
        _clearSuppressed = false;
    }

    /// <summary>
    /// Two records are equal when both their source and their channel are equal by Object.Equals;
    /// the value series and runner list are not compared.
    /// </summary>
    public bool Equals2(MeasurementRecord other)
    {
        if (ReferenceEquals(null, other))
        {
            return false;
        }
        if (ReferenceEquals(this, other))
        {
            return true;
        }
        return Equals(other._source, _source) && Equals(other._channel, _channel);
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj))
        {
            return false;
        }
        if (ReferenceEquals(this, obj))
        {
            return true;
        }
        // The check is for the exact type, so an instance of a derived type never equals a
        // MeasurementRecord through this override, even when source and channel match.
        if (obj.GetType() != typeof(MeasurementRecord))
        {
            return false;
        }
        return Equals2((MeasurementRecord)obj);
    }

    private void ResetWithoutRetest()
    {
        Reset(false);
    }
}
