using System;

/// <summary>
/// What a trigger needs of its source channels; the trigger registry combines them as flags
/// (an edge needs Threshold, a window Threshold, Hysteresis and SourceSupportsWindow …).
/// </summary>
[Flags]
internal enum SourceCapabilities
{
    None = 0,
    SourceSupportsWindow = 1,
    PulseWidth = 2,
    Logic = 4,
    Hysteresis = 8,
    Runt = 16,
    Threshold = 32,
    Digital = 64
}
