using System.Drawing;
using Velbebex.Common.DalDefinitions;

/// <summary>
/// Capture-wide settings of a model.
/// </summary>
public interface ICaptureConfig
{
    bool UseMissingDataValue { get; }

    ILogicAnalyserPort PortSetting(int port);

    IChannelConfig a(int channel);
}

/// <summary>
/// The model a working copy was taken from.
/// </summary>
public interface IConfigParent
{
    ICaptureConfig CaptureConfig { get; }
}

public interface ILedConfig
{
    Color Colour { get; }

    bool Enabled { get; }
}

/// <summary>
/// A device's LED.
/// </summary>
public interface ILedController
{
}

/// <summary>
/// A device's signal generator as the driver sends it.
/// </summary>
public interface ISiggenController
{
    WaveType WaveType { get; }

    short[] ArbitraryWaveform { get; }

    bool Enabled { get; }

    float? CurrentFrequency { get; }

    float? Amplitude { get; }

    float? Offset { get; }
}

/// <summary>
/// Signal generator settings of a model.
/// </summary>
public interface ISiggenConfig
{
    bool DualSlope { get; }

    bool On { get; }

    bool RepeatSignal { get; }

    bool SweepOn { get; }

    IFeatureValue.SiggenSweepType SweepType { get; }

    WaveType WaveType { get; }
}

public static class SettingValueExtensions
{
    /// <summary>
    /// The value of a setting that must have been given.
    /// </summary>
    public static float GetOrThrow(this float? value)
    {
        if (!value.HasValue)
        {
            throw new System.InvalidOperationException("Setting has no value.");
        }
        return value.Value;
    }
}
