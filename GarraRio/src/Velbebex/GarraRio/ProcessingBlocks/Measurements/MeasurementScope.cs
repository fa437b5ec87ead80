/*
 * Flags selecting where a measurement applies. Each member is a distinct power of two and none is
 * zero, so scopes combine with bitwise OR.
 */
using System;

namespace Velbebex.GarraRio.ProcessingBlocks.Measurements
{
    [Flags]
    internal enum MeasurementScope
    {
        WholeTrace = 1,
        BetweenMarkers = 2,
        Marker1 = 4,
        Marker2 = 8,
        AtPeak = 16,
        PeakNearestMarker1 = 32,
        PeakNearestMarker2 = 64,
        AtMarkers1and2 = 128,
        AtTrigger = 256
    }
}
