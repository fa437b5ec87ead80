using Velbebex.Common.DalDefinitions;

namespace Velbebex.Common.Dal;

internal partial class ModeAwareDevice
{
    /// <summary>
    /// Whether the unit's generator makes the built-in wave types.
    /// </summary>
    private bool i()
    {
        return HasDirectSiggen();
    }

    /// <summary>
    /// Whether the unit has a generator at all.
    /// </summary>
    private bool m()
    {
        return NumSiggens > 0;
    }

    /// <summary>
    /// Generator handler of units with a standard generator.
    /// </summary>
    internal class StandardDriver : DirectSiggenDriver
    {
        public StandardDriver(DeviceBase device) : base(device)
        {
        }
    }
}

/// <summary>
/// Generator handler of units without a generator: it can only be off.
/// </summary>
internal class BasicDriver : DeviceBase.SiggenHandler
{
    public BasicDriver(DeviceBase device) : base(device)
    {
    }

    public override StandardDriverStatusCode Send(bool on, NativeDriver.Channel channel, float frequency, float amplitude, float offset, WaveType waveType)
    {
        if (on)
        {
            throw new System.NotSupportedException("The unit has no signal generator.");
        }
        return StandardDriverStatusCode.Ok;
    }
}
