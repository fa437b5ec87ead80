using System;
using Velbebex.Common.DalDefinitions;

public abstract partial class DeviceBase
{
    /// <summary>
    /// Sends a signal generator's settings in the form the unit's driver takes them.
    /// </summary>
    protected internal abstract class SiggenHandler
    {
        protected readonly DeviceBase device;

        protected SiggenHandler(DeviceBase device)
        {
            this.device = device;
        }

        public abstract StandardDriverStatusCode Send(bool on, NativeDriver.Channel channel, float frequency, float amplitude, float offset, WaveType waveType);
    }
}

/// <summary>
/// For units whose generator makes the standard wave types itself.
/// </summary>
internal class DirectSiggenDriver : DeviceBase.SiggenHandler
{
    public DirectSiggenDriver(DeviceBase device) : base(device)
    {
    }

    public override StandardDriverStatusCode Send(bool on, NativeDriver.Channel channel, float frequency, float amplitude, float offset, WaveType waveType)
    {
        return device.Driver.SetSigGenBuiltIn(on, channel, frequency, amplitude, offset, waveType);
    }
}

/// <summary>
/// For units that only play waveforms: the wave type is drawn as one period of samples.
/// </summary>
internal class ArbitrarySiggenDriver : DeviceBase.SiggenHandler
{
    private const int WaveformLength = 1024;

    public ArbitrarySiggenDriver(DeviceBase device) : base(device)
    {
    }

    public override StandardDriverStatusCode Send(bool on, NativeDriver.Channel channel, float frequency, float amplitude, float offset, WaveType waveType)
    {
        short[] waveform = new short[WaveformLength];
        for (int i = 0; i < waveform.Length; i++)
        {
            waveform[i] = (short)Math.Round(short.MaxValue * SignalGenerator.Shape(waveType, (double)i / waveform.Length));
        }
        return device.Driver.SetSigGenArbitrary(on, channel, frequency, amplitude, offset, waveform);
    }
}
