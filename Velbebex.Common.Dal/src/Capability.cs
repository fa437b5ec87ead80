using System;

/// <summary>
/// Per-channel capability flags of a device definition (CapabilitySet tests them by bit).
/// </summary>
[Flags]
public enum Capability : ushort
{
    None = 0,
    Analog = 0x01,
    Capture = 0x02,
    Frame = 0x04,
    Orientation = 0x08,
    DigitalIo = 0x10,
    Pwm = 0x20
}
