/// <summary>
/// Per-channel selection state: the sample window, the marker positions, and how the data was
/// reduced.
/// </summary>
internal class SampleRange
{
    /// <summary>
    /// ChannelData writes StartSample and EndSample back on a refresh only when the span falls
    /// between samples and the data is not decimated; otherwise they keep their earlier values.
    /// </summary>
    private int _startSample;
    private int _endSample;
    private bool _isBetweenSamples;
    /// <summary>
    /// When true, the refresh plots the whole capture instead of cutting out the [StartSample,
    /// EndSample) span, and the stored window stays unchanged.
    /// </summary>
    private bool _isDecimated;
    /// <summary>
    /// Despite its constructor parameter name, this holds the allowed range of sample counts, not a
    /// count.
    /// </summary>
    private IIndexBuffer<int> _sampleCountRange;
    private ChannelSource _source;
    /// <summary>
    /// The two markers are what GetSelectedRange reports for the selected channel; no ordering
    /// between them is enforced here.
    /// </summary>
    private int _marker1Position;
    private int _marker2Position;
    /// <summary>
    /// Starts as true by default, but the constructor always overwrites it.
    /// </summary>
    private bool _markerPositionsRefreshed = true;
    /// <summary>
    /// Returned by GetDisplayName for this channel; it holds whatever the constructor received,
    /// null included.
    /// </summary>
    private string _displayName;

    public int StartSample
    {
        get { return _startSample; }
        set { _startSample = value; }
    }

    public int EndSample
    {
        get { return _endSample; }
        set { _endSample = value; }
    }

    public bool IsBetweenSamples
    {
        get { return _isBetweenSamples; }
        set { _isBetweenSamples = value; }
    }

    public bool IsDecimated
    {
        get { return _isDecimated; }
        set { _isDecimated = value; }
    }

    public IIndexBuffer<int> SampleCountRange
    {
        get { return _sampleCountRange; }
        set { _sampleCountRange = value; }
    }

    public ChannelSource Source
    {
        get { return _source; }
        set { _source = value; }
    }

    public int Marker1Position
    {
        get { return _marker1Position; }
        set { _marker1Position = value; }
    }

    public int Marker2Position
    {
        get { return _marker2Position; }
        set { _marker2Position = value; }
    }

    public bool MarkerPositionsRefreshed
    {
        get { return _markerPositionsRefreshed; }
        set { _markerPositionsRefreshed = value; }
    }

    public string DisplayName
    {
        get { return _displayName; }
        set { _displayName = value; }
    }

    /// <summary>
    /// Each argument is stored as given, with no checks, so a start after the end or markers
    /// outside the data are accepted here.
    /// </summary>
    public SampleRange(int startSample, int endSample, bool isBetweenSamples, bool isDecimated, IIndexBuffer<int> numSamples,
        ChannelSource source, int marker1Pos, int marker2Pos, bool markerPositionsRefreshed, string displayName)
    {
        _startSample = startSample;
        _endSample = endSample;
        _isBetweenSamples = isBetweenSamples;
        _isDecimated = isDecimated;
        _sampleCountRange = numSamples;
        _source = source;
        _marker1Position = marker1Pos;
        _marker2Position = marker2Pos;
        _markerPositionsRefreshed = markerPositionsRefreshed;
        _displayName = displayName;
    }
}
