/// <summary>
/// Groups a sample interval with minimum and maximum sample counts and an opaque timebase object.
/// Each field is set only in the constructor and exposed through read-only properties.
/// </summary>
internal class TimebaseSettings
{
    private uint _minSamples;
    private uint _maxSamples;
    private TimeInterval _interval;
    private object _timebaseInfo;

    public TimebaseSettings(TimeInterval interval, uint minSamples, uint maxSamples, object timebaseInfo)
    {
        this._interval = interval;
        this._minSamples = minSamples;
        this._maxSamples = maxSamples;
        this._timebaseInfo = timebaseInfo;
    }

    public TimeInterval Interval
    {
        get { return this._interval; }
    }

    public uint MinSamples
    {
        get { return this._minSamples; }
    }

    public uint MaxSamples
    {
        get { return this._maxSamples; }
    }

    public object TimebaseInfo
    {
        get { return this._timebaseInfo; }
    }
}
