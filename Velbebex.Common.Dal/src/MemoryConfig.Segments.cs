using System;
public partial class MemoryConfig
{
    public event Action<ushort> OnNotify
    {
        add { onNotify += value; }
        remove { onNotify -= value; }
    }

    /// <summary>
    /// Devices with memory of their own keep captures there; the rest stream to the computer.
    /// </summary>
    public bool HasOnboardBuffer
    {
        get
        {
            DeviceBase device = deviceModel.Device as DeviceBase;
            return device != null;
        }
    }

    /// <summary>
    /// Splits the device memory into up to maximum segments; MaxElements then holds how many it
    /// gave.
    /// </summary>
    public void ConfigureDeviceSegments(int maximum)
    {
        DeviceBase device = deviceModel.Device as DeviceBase;
        if (device == null || maximum < 1)
        {
            return;
        }
        int maxSamples;
        lock (device.Driver.SyncRoot)
        {
            device.Driver.MemorySegments((uint)maximum, out maxSamples);
        }
        lock (deviceModel.Lock)
        {
            maxElements = (ushort)System.Math.Min(maximum, ushort.MaxValue);
            currentSegment = 0;
        }
        if (onNotify != null)
        {
            onNotify(maxElements);
        }
    }

    public void ClearMemory()
    {
        lock (deviceModel.Lock)
        {
            currentSegment = 0;
        }
        if (onNotify != null)
        {
            onNotify(currentSegment);
        }
    }
}
