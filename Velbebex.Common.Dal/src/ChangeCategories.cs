using System;

/// <summary>
/// What a feature change touched, so the device knows what to send again.
/// </summary>
[Flags]
public enum ChangeCategories
{
    None = 0,
    Voltage = 0x01,
    Capture = 0x02,
    Trigger = 0x04,
    DigitalIo = 0x08,
    Led = 0x10,
    ProbeLight = 0x20,
    SignalGen = 0x40
}
