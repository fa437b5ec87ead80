using System;

/// <summary>
/// Settings facade over the editor's current waveform; each setter writes the value and asks the
/// editor to redraw the plot.
/// </summary>
internal class WaveformSettings
{
    private AwgToolbarController _UserSettings;

    private readonly WaveformEditor _SmartView; //!< Instance of AWG Waveform Control

    private bool _volatile_Reset;
    private bool _volatile_ReGenerateWaveform;
    #region Properties

    public WaveformEditor Editor
    {
        get { return _SmartView; }
    }

    public AwgToolbarController Waveform
    {
        get { return _UserSettings; }
        set
        {
            // The reference check makes reassigning the same controller a no-op.
            if (!ReferenceEquals(_UserSettings, value))
            {
                _UserSettings = value;
            }
        }
    }

    public bool IsPending
    {
        get { return _volatile_Reset; }
        set { _volatile_Reset = value; }
    }

    public bool IsActive
    {
        get { return _volatile_ReGenerateWaveform; }
        set { _volatile_ReGenerateWaveform = value; }
    }

    /// <summary>
    /// Number of Samples for different triggering frequencies
    /// </summary>
    public int NumSamples
    {
        get { return _SmartView.Waveform.DataSettings.NumSamples; }
        // Order matters: the sample count is stored first so the data array is resized to the new
        // count before the plot is refreshed.
        set
        {
            _SmartView.Waveform.DataSettings.NumSamples = value;
            // Growing pads the new tail with zeros; shrinking drops the trailing samples.
            _SmartView.Waveform.DataPoints.Resize(_SmartView.Waveform.DataSettings.NumSamples);
            _SmartView.NotifyWaveformChanged(true, ChangeReason.RefreshWaveformPlot);
        }
    }

    /// <summary>
    ///  Get minimum and maximum trigger frequency values for the Sample points
    /// </summary>
    public IIndexBuffer<int> NumSamplesRange
    {
        get { return _SmartView.NumSamplesRange; }
    }

    /// <summary>
    /// NumSamplesDefault is setting tooltip value
    /// </summary>
    public int NumSamplesDefault
    {
        // The default is capped by the view width, so a 300 pixel wide view with a maximum of 8192
        // gives 300.
        get { return Math.Min(_SmartView.ViewArea.Width, _SmartView.NumSamplesRange.Maximum); }
    }

    /// <summary>
    /// Number of Cycles for the waveform
    /// </summary>
    public int NumCycles
    {
        get { return _SmartView.Waveform.DataSettings.NumCycles; }
        set
        {
            _SmartView.Waveform.DataSettings.NumCycles = value;
            _SmartView.NotifyWaveformChanged(true, ChangeReason.RefreshWaveformPlot);
        }
    }

    /// <summary>
    /// Give the minimum and Maximum Trigger cycles
    /// </summary>
    public IIndexBuffer<int> NumCyclesRange
    {
        get { return _SmartView.NumCyclesRange; }
    }

    /// <summary>
    /// NumCyclesDefault is setting tooltip value
    /// </summary>
    public int NumCyclesDefault
    {
        // These defaults are fixed constants and do not depend on the editor state.
        get { return 2; }
    }

    /// <summary>
    /// Get / Set minimum voltage of the waveform
    /// </summary>
    public float MinVoltage
    {
        get { return _SmartView.Waveform.DataSettings.MinVoltage; }
        set
        {
            _SmartView.Waveform.DataSettings.MinVoltage = value;
            _SmartView.NotifyWaveformChanged(true, ChangeReason.RefreshWaveformPlot);
        }
    }

    /// <summary>
    /// Get minimum and maximum minimum voltages
    /// </summary>
    public IIndexBuffer<float> MinVoltageRange
    {
        get { return _SmartView.MinVoltageRange; }
    }

    /// <summary>
    /// MinVoltageDefault is setting tooltip value
    /// </summary>
    public float MinVoltageDefault
    {
        get { return -0.5f; }
    }

    /// <summary>
    /// Get / Set maximum voltage of the waveform
    /// </summary>
    public float MaxVoltage
    {
        get { return _SmartView.Waveform.DataSettings.MaxVoltage; }
        set
        {
            _SmartView.Waveform.DataSettings.MaxVoltage = value;
            _SmartView.NotifyWaveformChanged(true, ChangeReason.RefreshWaveformPlot);
        }
    }

    /// <summary>
    /// Get minimum and maximum maximum voltages
    /// </summary>
    public IIndexBuffer<float> MaxVoltageRange
    {
        get { return _SmartView.MaxVoltageRange; }
    }

    /// <summary>
    /// MaxVoltageDefault is setting tooltip value
    /// </summary>
    public float MaxVoltageDefault
    {
        get { return 0.5f; }
    }
    #endregion

    /// <summary>
    /// Initializes a new instance of the WaveformSettings class
    /// </summary>
    /// <param name="parent">AWG waveform control instance</param>
    internal WaveformSettings(WaveformEditor parent)
    {
        _SmartView = parent;
        _UserSettings = null;
    }
}
