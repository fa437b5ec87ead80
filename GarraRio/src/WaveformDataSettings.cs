/// <summary>
/// Holds the generation parameters of one waveform: voltage limits, duty cycle, sample and cycle
/// counts, wave type, manual drawing mode and whether controls are enabled. Each value is a plain
/// field behind a get/set property with no checks or change notification; WaveformSettings writes
/// NumSamples, NumCycles and the voltages here and then notifies the editor itself.
/// </summary>
internal class WaveformDataSettings
{
    private float _minVoltage;
    private float _maxVoltage;
    private float _dutyCycle;
    private int _numSamples;
    private int _numCycles;
    private Velbebex.GarraRio.Toolbars.Siggen.ArbitraryWaveformGenerator.AWGWaveType _waveType;
    private ManualDrawMode _manualDrawType;
    private bool _areControlsEnabled;

    public float MinVoltage
    {
        get { return _minVoltage; }
        set { _minVoltage = value; }
    }

    public float MaxVoltage
    {
        get { return _maxVoltage; }
        set { _maxVoltage = value; }
    }

    public float DutyCycle
    {
        get { return _dutyCycle; }
        set { _dutyCycle = value; }
    }

    /// <summary>
    /// Setting this alone does not resize the sample array; WaveformSettings.NumSamples also
    /// resizes DataPoints after writing it.
    /// </summary>
    public int NumSamples
    {
        get { return _numSamples; }
        set { _numSamples = value; }
    }

    public int NumCycles
    {
        get { return _numCycles; }
        set { _numCycles = value; }
    }

    public Velbebex.GarraRio.Toolbars.Siggen.ArbitraryWaveformGenerator.AWGWaveType WaveType
    {
        get { return _waveType; }
        set { _waveType = value; }
    }

    public ManualDrawMode ManualDrawType
    {
        get { return _manualDrawType; }
        set { _manualDrawType = value; }
    }

    public bool AreControlsEnabled
    {
        get { return _areControlsEnabled; }
        set { _areControlsEnabled = value; }
    }

    /// <summary>
    /// Stores every argument as given, without range checks, so limits and counts are only as
    /// consistent as the caller makes them.
    /// </summary>
    public WaveformDataSettings(float minVoltage, float maxVoltage, float dutyCycle, int numSamples, int numCycles,
        Velbebex.GarraRio.Toolbars.Siggen.ArbitraryWaveformGenerator.AWGWaveType waveType, ManualDrawMode manualDrawType, bool areControlsEnabled)
    {
        _minVoltage = minVoltage;
        _maxVoltage = maxVoltage;
        _dutyCycle = dutyCycle;
        _numSamples = numSamples;
        _numCycles = numCycles;
        _waveType = waveType;
        _manualDrawType = manualDrawType;
        _areControlsEnabled = areControlsEnabled;
    }
}
