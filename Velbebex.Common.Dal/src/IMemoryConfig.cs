/*
 * Capture memory settings: onboard buffer and rapid-capture support, current segment, segment
 * limit and scratch use.
 */
using System;
public interface IMemoryConfig
{
    bool HasOnboardBuffer
    {
        get;
    }

    bool CanRapidCapture
    {
        get;
    }

    ushort CurrentSegment
    {
        get; set;
    }

    ushort MaxElements
    {
        get;
    }

    /// <summary>
    /// MemoryConfig reports false here whenever the trigger mode is Single or Rapid.
    /// </summary>
    bool UseScratch
    {
        get;
        set;
    }

    void ConfigureDeviceSegments(int maximum);

    void ClearMemory();

    IMemoryConfig Clone(IDeviceModel settings);

    event Action<ushort> OnNotify;
}
