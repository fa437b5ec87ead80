using System;

/// <summary>
/// A unit that a search found. Open creates its device once; Release closes it again.
/// </summary>
public abstract class DeviceHandle2
{
    private readonly DeviceIdentity identity;
    private IDevice device;

    protected DeviceHandle2(DeviceIdentity identity)
    {
        this.identity = identity;
    }

    public DeviceIdentity Identity
    {
        get { return identity; }
    }

    public DeviceIdentity Model
    {
        get { return identity; }
    }

    public bool IsInUse()
    {
        return device != null;
    }

    public IDevice Open()
    {
        if (device == null)
        {
            device = CreateDevice();
        }
        return device;
    }

    protected abstract IDevice CreateDevice();

    protected abstract void CloseUnit();

    public void Release()
    {
        if (device != null)
        {
            device = null;
            CloseUnit();
        }
    }

    public void Shutdown()
    {
        Release();
    }
}

/// <summary>
/// Handle of the units that share one driver lock (DrDaq and the loggers).
/// </summary>
public abstract class DeviceHandle3 : DeviceHandle2
{
    private static readonly object driverLock = new object();

    protected DeviceHandle3(DeviceIdentity identity) : base(identity)
    {
    }

    public static object GetLock()
    {
        return driverLock;
    }

    /// <summary>
    /// The ranges of a device channel with their device codes.
    /// </summary>
    public abstract System.Collections.Generic.Dictionary<ChannelConfig, short> GetChannelRanges(short channel);

    public abstract void SetChannel(short channel, bool enabled, short rangeCode);

    public abstract short GetSingleValue(short channel);

    public abstract void RunBlock(short[] channels, int numSamples, uint intervalUs);

    public abstract bool IsReady();

    /// <summary>
    /// The block's samples, one array per channel given to RunBlock.
    /// </summary>
    public abstract short[][] GetValues();

    /// <summary>
    /// The samples of the running block that arrived since the last call.
    /// </summary>
    public abstract short[][] GetLatestValues();

    public abstract void Stop();

    public abstract bool Ping();

    public abstract void SetDigitalOutput(short line, bool high);

    /// <summary>
    /// Drives a line with a square wave high for dutyCycle percent of each period.
    /// </summary>
    public abstract void SetPwm(short line, int dutyCycle);

    public abstract void SetLed(bool enabled, System.Drawing.Color colour);
}
