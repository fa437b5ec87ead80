using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The cycle time measurement: the mean time of a whole cycle of the signal.
/// </summary>
internal class CycleTimeMeasurement : TimeMeasurementCommon
{
    public CycleTimeMeasurement()
        : base("MeasurementCycleTime", "{361BA38E-1E2C-4418-B201-D67A0E693E37}")
    {
    }
}
