/*
 * Holds a signal generator's settings and computes the normalized shape of its built-in waves.
 * Properties write settings freely, while the ISiggenSetter methods store a value and report
 * whether it changed, so a caller can tell when to resend. Enabled and On read the same field, and
 * the Current* properties give the float settings as nullable values.
 */
using System;
using Velbebex.Common.DalDefinitions;

/// <summary>
/// A device's signal generator settings.
/// </summary>
public class SignalGenerator : ISiggenController, ISiggenConfig, ISiggenSetter
{
    private bool on;
    private WaveType waveType = WaveType.Sine;
    private bool sweepOn;
    private bool repeat;
    private bool dualSlope;
    private IFeatureValue.SiggenSweepType sweepType;

    /// <summary>
    /// Starts at 1 kHz, 1 V amplitude and 0 V offset, with the sine wave from waveType's
    /// initializer and every switch off.
    /// </summary>
    public SignalGenerator()
    {
        Frequency = 1000f;
        AmplitudeVolts = 1f;
        OffsetVolts = 0f;
    }

    public float Frequency { get; set; }

    public float AmplitudeVolts { get; set; }

    public float OffsetVolts { get; set; }

    public short[] ArbitraryWaveform { get; set; }

    public bool Enabled
    {
        get { return on; }
        set { on = value; }
    }

    public bool On
    {
        get { return on; }
    }

    public WaveType WaveType
    {
        get { return waveType; }
        set { waveType = value; }
    }

    public float? CurrentFrequency
    {
        get { return Frequency; }
    }

    public float? Amplitude
    {
        get { return AmplitudeVolts; }
    }

    public float? Offset
    {
        get { return OffsetVolts; }
    }

    public bool DualSlope
    {
        get { return dualSlope; }
    }

    public bool RepeatSignal
    {
        get { return repeat; }
    }

    public bool SweepOn
    {
        get { return sweepOn; }
    }

    public IFeatureValue.SiggenSweepType SweepType
    {
        get { return sweepType; }
    }

    bool ISiggenSetter.SetEnabled(bool state)
    {
        return Change(ref on, state);
    }

    bool ISiggenSetter.SetSweepEnabled(bool state)
    {
        return Change(ref sweepOn, state);
    }

    bool ISiggenSetter.SetRepeatEnabled(bool state)
    {
        return Change(ref repeat, state);
    }

    bool ISiggenSetter.SetDualSlopeEnabled(bool state)
    {
        return Change(ref dualSlope, state);
    }

    bool ISiggenSetter.SetWaveType(WaveType type)
    {
        return Change(ref waveType, type);
    }

    bool ISiggenSetter.SetSweepType(IFeatureValue.SiggenSweepType type)
    {
        return Change(ref sweepType, type);
    }

    /// <summary>
    /// Stores a setting and tells whether it changed.
    /// </summary>
    private static bool Change<T>(ref T field, T value)
    {
        // Equals(object, object) compares values, so enum settings compare by value and two nulls
        // count as equal.
        bool changed = !Equals(field, value);
        field = value;
        return changed;
    }

    /// <summary>
    /// One period of a wave type, from -1 to 1, at phase 0..1.
    /// </summary>
    public static double Shape(WaveType waveType, double phase)
    {
        // Keeps only the fractional part: 1.25 becomes 0.25, and -0.25 becomes 0.75.
        phase -= Math.Floor(phase);
        switch (waveType)
        {
            case WaveType.Square:
                return phase < 0.5 ? 1.0 : -1.0;
            case WaveType.Triangle:
                // Rises from -1 at phase 0, through 0 at 0.25, to 1 at 0.5, then falls back
                // through 0 at 0.75.
                return phase < 0.5 ? 4 * phase - 1 : 3 - 4 * phase;
            case WaveType.RampUp:
                return 2 * phase - 1;
            case WaveType.RampDown:
                return 1 - 2 * phase;
            case WaveType.DcVoltage:
                return 0.0;
            default:
                // Sine, Arbitrary and any other wave type fall through to a sine.
                return Math.Sin(2 * Math.PI * phase);
        }
    }
}
