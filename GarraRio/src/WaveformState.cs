/// <summary>
/// Pairs one waveform's sample values with its generation settings; WaveformHistory keeps these as
/// its undo/redo entries and the editor applies them through SetWaveform.
/// </summary>
internal class WaveformState
{
    //Data
    private SamplePoints _generatedDynamicWaveformPoints;
    private WaveformDataSettings _generatedDynamicWaveformSetting;

    /// <summary>
    /// A settable reference, so every holder of this state shares the same SamplePoints.
    /// </summary>
    public SamplePoints DataPoints
    {
        get { return _generatedDynamicWaveformPoints; }
        set { _generatedDynamicWaveformPoints = value; }
    }

    public WaveformDataSettings DataSettings
    {
        get { return _generatedDynamicWaveformSetting; }
        set { _generatedDynamicWaveformSetting = value; }
    }

    public WaveformState(SamplePoints dataPoints, WaveformDataSettings dataSettings)
    {
        _generatedDynamicWaveformPoints = dataPoints;
        _generatedDynamicWaveformSetting = dataSettings;
    }
}
